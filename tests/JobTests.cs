using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// One test for each job of ../shared/JOBS.md, through the example's scenes.
public class JobTests : World
{
	[Fact]
	public void Job01_PlayerName()
	{
		Load("MainMenu");
		var field = Object.FindObjectOfType<InputField>();
		Assert.Matches(new Regex("^Player[0-9]{6}$"), field.text);
		field.onEndEdit.Invoke("Alice");
		Assert.Equal("Alice", GameOptions.PlayerName);
		Assert.Equal("Alice", PhotonNetwork.player.NickName);
		string saved = PlayerPrefs.path;
		new JobTests(); // a restart, with the prefs kept
		PlayerPrefs.path = saved;
		Load("MainMenu");
		Assert.Equal("Alice", Object.FindObjectOfType<InputField>().text);
	}

	[Fact]
	public void Job02_LevelChoice()
	{
		Load("MainMenu");
		Assert.Equal("Exterior", GameOptions.SelectedLevel.GetLevelName());
		Object.FindObjectOfType<Dropdown>().value = 1;
		Assert.Equal(2, GameOptions.SelectedLevel.GetLevelNumber());
	}

	[Fact]
	public void Job03_CharacterChoice()
	{
		Load("MainMenu");
		Assert.Equal("Knight", GameOptions.SelectedVehicle);
		Object.FindObjectOfType<CharacterSelector>().Switch(true);
		Assert.Equal("Viking", GameOptions.SelectedVehicle);
		Assert.Null(GameObject.Find("Knight(Clone)"));
		Assert.Same(GameObject.Find("Viking(Clone)").transform, GameObject.Find("Sword(Clone)").transform.parent.parent.parent);
		Object.FindObjectOfType<CharacterSelector>().Switch(true);
		Assert.Equal("Knight", GameOptions.SelectedVehicle);
	}

	[Fact]
	public void Job04_WeaponChoice()
	{
		Load("MainMenu");
		Assert.Equal("Sword", GameOptions.SelectedWeapon);
		Object.FindObjectOfType<WeaponSelector>().Switch(true);
		Assert.Equal("Axe", GameOptions.SelectedWeapon);
		Assert.Null(GameObject.Find("Sword(Clone)"));
		Assert.Equal("TPSWeaponTransform", GameObject.Find("Axe(Clone)").transform.parent.gameObject.name);
		Object.FindObjectOfType<WeaponSelector>().Switch(true);
		Assert.Equal("Sword", GameOptions.SelectedWeapon);
	}

	[Fact]
	public void Job05_SinglePlayer()
	{
		Load("MainMenu");
		Object.FindObjectOfType<Launcher>().StartSingleplayer();
		UnityPlayer.Run(1);
		Assert.True(PhotonNetwork.offlineMode);
		Assert.NotNull(PhotonNetwork.room);
		Assert.Equal("Exterior", scene);
	}

	[Fact]
	public void Job06_OnlineMatch()
	{
		Load("MainMenu");
		Assert.True(PhotonNetwork.connectedAndReady);
		Object.FindObjectOfType<Launcher>().StartMultiplayer(false);
		UnityPlayer.Run(1);
		Room room = Assert.Single(PhotonServer.rooms);
		Assert.Same(room, PhotonNetwork.room);
		Assert.Equal(1, room.options.CustomRoomProperties["level"]);
		Assert.Equal("true", room.options.CustomRoomProperties["open"]);
		Assert.Equal(4, room.options.MaxPlayers);
		Assert.True(PhotonNetwork.isMasterClient);
		Assert.Equal("Exterior", scene);
	}

	[Fact]
	public void Job07_Spawn()
	{
		Load("MainMenu");
		Object.FindObjectOfType<Launcher>().StartMultiplayer(false);
		UnityPlayer.Run(1);
		Assert.Single(GameManager.Instance.spectatorCameras, c => c.activeSelf);
		Assert.True(PlayerNetworkMover.localPlayerInstance == null);
		UnityPlayer.Run(3);
		GameObject player = PlayerNetworkMover.localPlayerInstance;
		Assert.Equal("Knight(Clone)", player.name);
		Assert.Contains(GameManager.Instance.spawnPoints, p => Vector3.Distance(p.position, player.transform.position) < 0.5f);
		Assert.DoesNotContain(GameManager.Instance.spectatorCameras, c => c.activeSelf);
	}

	[Fact]
	public void Job08_PlayerSetup()
	{
		GameObject player = Play(false);
		var mover = player.GetComponent<PlayerNetworkMover>();
		Assert.False(mover.characterModel.activeSelf);
		Assert.True(mover.playerCamera.activeSelf);
		Assert.True(player.GetComponent<FPSCharacterInputManager>().enabled && player.GetComponent<FPSCharacterRigidbodyMovement>().enabled && player.GetComponent<Exit>().enabled);
		Assert.NotNull(GameObject.Find("HUD(Clone)"));
		Assert.Equal(RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ, player.GetComponent<Rigidbody>().constraints);
		Assert.Equal("Sword(Clone)", mover.tpsWeaponTransform.GetChild(0).gameObject.name);
		Assert.Equal("Sword(Clone)", mover.fpsWeaponTransform.GetChild(0).gameObject.name);

		var other = Other("Bob", new Vector3(3, 1, 0)).GetComponent<PlayerNetworkMover>();
		Assert.True(other.TPSDisplay.activeSelf);
		Assert.Equal("Bob", other.tpsPlayerNameText.text);
		Assert.Equal(100, other.tpsPlayerHealthSlider.value);
		Assert.Equal(RigidbodyConstraints.FreezePosition, other.GetComponent<Rigidbody>().constraints & RigidbodyConstraints.FreezePosition);

		var copy = Other("Bob", new Vector3(-3, 1, 0), mover.photonView.viewID).GetComponent<PlayerNetworkMover>();
		mover.GetHit(100);
		UnityPlayer.Run(0.1f);
		Assert.True(copy.GetDead());
	}

	[Fact]
	public void Job09_Movement()
	{
		Transform player = Play(false).transform;
		Vector3 start = player.position;
		Press("Vertical", 1);
		UnityPlayer.Run(0.5f);
		Assert.InRange(player.position.z - start.z, 1.5f, 2.5f);
		Press("Vertical", -1);
		UnityPlayer.Run(0.5f);
		Assert.InRange(player.position.z - start.z, 0.5f, 1.5f);
		Press("Vertical", 0);
		Press("Horizontal", 1);
		UnityPlayer.Run(0.5f);
		Assert.InRange(player.position.x - start.x, 1, 2);
		Press("Horizontal", 0);
		Press("Mouse X", 1);
		Press("Mouse Y", 1);
		UnityPlayer.Run(0.5f);
		Assert.True(player.forward.x > 0.9f);
		Assert.True(player.GetComponent<PlayerNetworkMover>().playerCamera.transform.forward.y > 0.5f);
		Press("Jump", 1);
		UnityPlayer.Run(0.3f);
		Assert.True(player.position.y > start.y + 0.5f);
		player.position += Vector3.up * 3;
		float high = player.position.y;
		UnityPlayer.Run(0.1f);
		Assert.True(player.position.y < high);
	}

	[Fact]
	public void Job10_Attack()
	{
		GameObject player = Play(false);
		var target = Other("Bob", player.transform.position + new Vector3(0, 0, 1.5f)).GetComponent<PlayerNetworkMover>();
		var bystander = Other("Carol", player.transform.position + new Vector3(3, 0, 0), 1002).GetComponent<PlayerNetworkMover>();
		Press("Fire1", 1);
		string sounds = Printed(() => UnityPlayer.Run(0.1f));
		Assert.Contains("swoosh", sounds);
		Assert.True(player.GetComponent<Animator>().GetBool("Attack"));
		UnityPlayer.Run(0.2f);
		Assert.Equal(66, target.tpsPlayerHealthSlider.value);
		Assert.Equal(100, bystander.tpsPlayerHealthSlider.value);
	}

	[Fact]
	public void Job11_HitDeathRespawn()
	{
		var mover = Play(false).GetComponent<PlayerNetworkMover>();
		Assert.Contains("hit grunt", Printed(() => mover.GetHit(40)));
		Assert.Equal(60, Hud().value);
		Assert.Contains("death cry", Printed(() => mover.GetHit(60)));
		Assert.True(mover.GetDead());
		Assert.True(mover.GetComponent<FPSCharacterInputManager>().dead);
		UnityPlayer.Run(2.1f);
		Assert.Equal("You will be respawned in 3 seconds", GameObject.Find("RepositionDisplay").GetComponent<Text>().text);
		mover.transform.position = new Vector3(50, 1, 50);
		UnityPlayer.Run(3.5f);
		Assert.False(mover.GetDead());
		Assert.Equal(100, Hud().value);
		Assert.Equal(100, mover.tpsPlayerHealthSlider.value);
		Assert.Contains(GameManager.Instance.spawnPoints, p => Vector3.Distance(p.position, mover.transform.position) < 0.5f);
	}

	[Fact]
	public void Job12_Hud()
	{
		var mover = Play(false).GetComponent<PlayerNetworkMover>();
		mover.GetHit(10);
		Assert.Equal(90, Hud().value);
		Assert.True(HudImage("HitImage").enabled);
		UnityPlayer.Run(0.1f);
		Assert.False(HudImage("HitImage").enabled);
		Assert.False(HudImage("EnemyIndicatorImage").enabled);
		Other("Bob", mover.transform.position + new Vector3(5, 0, 0));
		mover.photonView.RPC("PlayerConnected", PhotonTargets.All);
		UnityPlayer.Run(0.1f);
		Assert.True(HudImage("EnemyIndicatorImage").enabled);
		Assert.True((HudImage("EnemyIndicatorImage").transform.rotation * Vector3.up).x > 0.99f);
		mover.GetHit(90);
		Assert.True(GameObject.Find("RepositionDisplay").activeSelf);
	}

	[Fact]
	public void Job13_AIEnemy()
	{
		GameObject player = Play(true);
		var ai = Object.FindObjectOfType<AIMovement>();
		ai.transform.position = new Vector3(0, 1, -5);
		ai.transform.rotation = Quaternion.identity;
		player.transform.position = new Vector3(20, 1, -5);
		UnityPlayer.Run(0.5f);
		Assert.InRange(ai.transform.position.z, -4.6f, -4.4f);
		player.transform.position = new Vector3(0, 1, 3);
		UnityPlayer.Run(0.2f);
		Assert.Equal(3, ai.GetComponent<Rigidbody>().velocity.magnitude, 1);
		UnityPlayer.Run(3);
		Assert.True(Hud().value < 100);
		ai.photonView.RPC("GetHit", PhotonTargets.All, 100f);
		Assert.Equal(0, ai.healthSlider.value);
		UnityPlayer.Run(3.2f);
		Assert.Equal(100, ai.healthSlider.value);
	}

	[Fact]
	public void Job14_AISpawn()
	{
		Play(true);
		Assert.Equal("AICharacter(Clone)", Object.FindObjectOfType<AIMovement>().gameObject.name);
		UnityPlayer.Clear();
		Scenes.Register();
		Play(false);
		Assert.Null(Object.FindObjectOfType<AIMovement>());
	}

	[Fact]
	public void Job15_Leave()
	{
		GameObject player = Play(false);
		Press("Cancel", 1);
		UnityPlayer.Run(0.2f);
		Assert.True(player == null);
		Assert.Null(PhotonNetwork.room);
		Assert.Empty(PhotonServer.rooms);
		Assert.Equal("MainMenu", scene);
		Play(true);
		GameManager.Instance.LeaveRoom();
		UnityPlayer.Frame();
		Assert.Equal("MainMenu", scene);
	}

	[Fact]
	public void Job16_Pause()
	{
		Load("MainMenu");
		var music = Object.FindObjectOfType<AudioManager>().GetComponent<AudioSource>();
		Assert.True(music.isPlaying);
		GameOptions.instance.Pause();
		Assert.False(music.isPlaying);
		Assert.Equal(0, Time.timeScale);
		GameOptions.instance.Resume();
		Assert.True(music.isPlaying);
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void Job17_Music()
	{
		Load("MainMenu");
		var manager = Object.FindObjectOfType<AudioManager>();
		Assert.Contains(manager.GetComponent<AudioSource>().clip, manager.menu_clips);
		Load("Interior");
		Assert.Contains(manager.GetComponent<AudioSource>().clip, manager.interior_clips);
		Load("MainMenu");
		Assert.Same(manager, Assert.Single(Object.FindObjectsOfType<AudioManager>()));
	}

	[Fact]
	public void Job18_MenuSounds()
	{
		Load("MainMenu");
		var menu = Object.FindObjectOfType<MenuAudio>();
		Assert.Matches("^Sound: click( 2)? at \\(0.00, 1.00, -5.00\\)", Printed(menu.NormalInteraction));
		Assert.StartsWith("Sound: start at (0.00, 1.00, -5.00)", Printed(menu.StartBtnInteraction));
	}

	[Fact]
	public void Job19_Lights()
	{
		var lamp = new GameObject("Lamp");
		lamp.AddComponent<Lights>();
		var light = new GameObject("Light").AddComponent<Light>();
		light.transform.SetParent(lamp.transform);
		UnityPlayer.Frame();
		Assert.False(light.enabled);
		Press("Mouse0", 1);
		UnityPlayer.Frame();
		Assert.True(light.enabled);
	}

	[Fact]
	public void Job20_LevelPortal()
	{
		var portal = new GameObject("Portal");
		portal.AddComponent<BoxCollider>().isTrigger = true;
		portal.AddComponent<LoadLevel>().levelName = "Interior";
		var walker = new GameObject("Walker") { tag = "Player" };
		walker.transform.position = new Vector3(0, 0, -3);
		walker.AddComponent<BoxCollider>();
		walker.AddComponent<Rigidbody>().useGravity = false;
		UnityPlayer.Run(0.5f);
		Assert.Null(scene);
		walker.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 10);
		UnityPlayer.Run(0.5f);
		Assert.Equal("Interior", scene);
	}

	[Fact]
	public void Job21_FaceThePlayer()
	{
		var sign = new GameObject("Sign").AddComponent<TurnToPlayer>();
		UnityPlayer.Run(0.1f);
		PlayerNetworkMover.localPlayerInstance = new GameObject("Player");
		PlayerNetworkMover.localPlayerInstance.transform.position = new Vector3(-4, 0, 0);
		UnityPlayer.Run(0.1f);
		Assert.True(sign.transform.forward.x < -0.99f);
	}
}
