// The game's scenes and prefabs, as the Unity editor would hold them, built from the game's own classes with the
// plainest objects that its scripts look up. No art: a clip or a model is a blank placeholder with only a name.
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
	/// <summary>
	/// Layer numbers are looked up once by name. The same names, "Player" and "Terrain", are also
	/// passed as strings to the scripts below, so renaming a layer means changing both.
	/// </summary>
	public static readonly int playerLayer = LayerMask.NameToLayer("Player"), terrainLayer = LayerMask.NameToLayer("Terrain");

	/// <summary>
	/// Prefabs are built once here and shared, while each registered scene delegate builds a fresh
	/// scene from them whenever it is called. The HUD comes first because every character prefab
	/// keeps a reference to it.
	/// </summary>
	public static void Register()
	{
		GameObject hud = HUD();
		GameObject[] characters = { Character("Knight", hud), Character("Viking", hud) };
		GameObject[] weapons = { Weapon("Sword"), Weapon("Axe") };
		AICharacter();
		UnityPlayer.scenes["MainMenu"] = () => MainMenu(characters, weapons);
		// The keys match the level names given in MainMenu. Exterior gets two spawn points at
		// opposite corners, (-8, 1, -8) and (8, 1, 8). Interior passes none, so its spawnPoints
		// array is empty.
		UnityPlayer.scenes["Exterior"] = () => Level(new Vector3(-8, 1, -8), new Vector3(8, 1, 8));
		UnityPlayer.scenes["Interior"] = () => Level();
	}

	/// <summary>
	/// worldPositionStays is false and the position is set afterwards, so x, y and z are local to
	/// the parent. For example, Make("Eyes", go, 0, 0.6f) sits 0.6 above its body's origin. A null
	/// parent makes a root object.
	/// </summary>
	static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent?.transform, false);
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	static AudioClip[] Clips(params string[] names) => System.Array.ConvertAll(names, n => new AudioClip { name = n });

	// What the editor's inspector sets in a private [SerializeField].
	static void Set(object target, string field, object value) => target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

	static GameLevel Level(int number, string name, byte maxPlayers)
	{
		var level = new GameLevel();
		// These strings must match GameLevel's private field names exactly: GetField returns null
		// for any other name, and the SetValue call then throws.
		Set(level, "levelNumber", number);
		Set(level, "levelname", name);
		Set(level, "maxPlayers", maxPlayers);
		return level;
	}

	static void MainMenu(GameObject[] characters, GameObject[] weapons)
	{
		var options = Make("GameOptions").AddComponent<GameOptions>();
		options.DEFAULT_VEHICLE = "Knight";
		options.DEFAULT_LEVEL = 0;
		options.DEFAULT_WEAPON = "Sword";
		// The array order fixes each level's index: 0 is Exterior with maxPlayers 4, and 1 is
		// Interior with maxPlayers 2.
		options.availableLevels = new[] { Level(1, "Exterior", 4), Level(2, "Interior", 2) };
		Make("Launcher").AddComponent<Launcher>().logLevel = PhotonLogLevel.ErrorsOnly;
		GameObject music = Make("AudioManager");
		music.AddComponent<AudioSource>();
		var audioManager = music.AddComponent<AudioManager>();
		audioManager.menu_clips = Clips("menu theme", "menu theme 2");
		audioManager.exterior_clips = Clips("exterior theme");
		audioManager.interior_clips = Clips("interior theme");
		var menuAudio = Make("MenuAudio").AddComponent<MenuAudio>();
		menuAudio.uiInteractions = Clips("click", "click 2");
		menuAudio.startInteractions = Clips("start");
		GameObject camera = Make("Main Camera", null, 0, 1, -5);
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		// Program finds these menu widgets with FindObjectOfType, which returns the first match,
		// so a second object of the same type could be picked instead.
		Make("NameInput").AddComponent<InputField>();
		Make("LevelDropdown").AddComponent<Dropdown>();
		var characterSelector = Make("CharacterSelector").AddComponent<CharacterSelector>();
		characterSelector.prefabs = characters;
		characterSelector.instanceTransform = Make("Podium").transform;
		characterSelector.mySelectionEvent = new SelectionEvent();
		var weaponSelector = Make("WeaponSelector").AddComponent<WeaponSelector>();
		weaponSelector.prefabs = weapons;
		weaponSelector.mySelectionEvent = new SelectionEvent();
	}

	// A level: ground on the terrain layer, a wall, spawn points where given (else GameManager looks for the ground).
	static void Level(params Vector3[] spawnPoints)
	{
		// A box 1 high centred at y -0.5 spans y -1 to 0, so the ground's top is at y 0. Its 200
		// by 200 size covers both spawn corners.
		GameObject ground = Make("Ground", null, 0, -0.5f);
		ground.layer = terrainLayer;
		ground.AddComponent<BoxCollider>().size = new Vector3(200, 1, 200);
		// Centred at z 12 and 30 by 4 in size, the wall spans x -15 to 15 and y 0 to 4, just
		// beyond the spawn area, which stays within ±8.
		Make("Wall", null, 0, 2, 12).AddComponent<BoxCollider>().size = new Vector3(30, 4, 1);
		var manager = Make("GameManager").AddComponent<GameManager>();
		manager.spectatorCameras = new[] { Make("Spectator Camera 1", null, 0, 10, -20), Make("Spectator Camera 2", null, 0, 10, 20) };
		foreach (GameObject camera in manager.spectatorCameras)
		{
			camera.AddComponent<Camera>();
			camera.SetActive(false);
		}
		manager.spawnPoints = System.Array.ConvertAll(spawnPoints, p => Make("SpawnPoint", null, p.x, p.y, p.z).transform);
		// These bounds cover the same x and z range, -8 to 8, as Exterior's spawn points, at
		// height 10.
		manager.minpos = new Vector3(-8, 10, -8);
		manager.maxpos = new Vector3(8, 10, 8);
		manager.layername = "Terrain";
		Make("SingleplayerSpawnManager").AddComponent<SingleplayerSpawnManager>();
	}

	static GameObject Body(string name)
	{
		GameObject go = Make(name);
		go.tag = "Player";
		go.layer = playerLayer;
		go.AddComponent<PhotonView>();
		go.AddComponent<Rigidbody>();
		// Centred on the origin, the 1 by 2 by 1 box spans y -1 to 1, so a body at a spawn point's
		// y of 1 has its bottom on the ground's top at y 0.
		go.AddComponent<BoxCollider>().size = new Vector3(1, 2, 1);
		go.AddComponent<Animator>();
		go.AddComponent<AudioSource>();
		return go;
	}

	static Slider Bar(GameObject parent, string name)
	{
		var slider = Make(name, parent).AddComponent<Slider>();
		slider.maxValue = 100;
		slider.value = 100;
		return slider;
	}

	static PlayerAudioManager Voice(GameObject go)
	{
		var voice = go.AddComponent<PlayerAudioManager>();
		voice.playerHitClips = Clips("hit grunt");
		voice.playerDeathClip = new AudioClip { name = "death cry" };
		return voice;
	}

	// A character: the scripts that only the own player runs start disabled; PlayerNetworkMover enables them.
	static GameObject Character(string name, GameObject hud)
	{
		GameObject go = Body(name);
		var mover = go.AddComponent<PlayerNetworkMover>();
		go.AddComponent<FPSCharacterInputManager>().enabled = false;
		var movement = go.AddComponent<FPSCharacterRigidbodyMovement>();
		movement.enabled = false;
		movement.movementSpeedForward = 4;
		movement.movementSpeedBackward = 2;
		movement.strafeSpeed = 3;
		movement.horizontalRotationSpeed = 180;
		movement.verticalRotationSpeed = 90;
		movement.jumpForceMagnitude = 5;
		movement.groundLayerName = "Terrain";
		var ui = go.AddComponent<InGameUIManager>();
		ui.enabled = false;
		ui.uiPrefab = hud;
		Voice(go);
		go.AddComponent<Exit>().enabled = false;

		// The camera sits 0.6 above the body's origin; the object is set inactive further down,
		// once its components are configured.
		GameObject camera = Make("PlayerCamera", go, 0, 0.6f);
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.AddComponent<AudioSource>();
		camera.AddComponent<Animator>();
		var attack = camera.AddComponent<Attack>();
		// Against the AI's maxHealth of 100, two hits of 34 make 68 and three make 102, so three
		// hits are enough.
		attack.damage = 34;
		attack.attackDistance = 1.5f;
		attack.playerLayerName = "Player";
		attack.tpsAnimator = go.GetComponent<Animator>();
		attack.swooshClip = new AudioClip { name = "swoosh" };
		attack.randomHits = Clips("thud", "clang");
		camera.SetActive(false);
		// These references point into the body's own children. When the prefab is instantiated
		// they are mapped to the clone's copies, so each player gets its own camera and weapon
		// slots.
		movement.cameraContainer = camera.transform;
		mover.playerCamera = camera;
		mover.fpsWeaponTransform = Make("FPSWeaponTransform", camera, 0.3f, -0.3f, 0.5f).transform;
		mover.characterModel = Make("Model", go);
		mover.tpsWeaponTransform = Make("TPSWeaponTransform", mover.characterModel, 0.4f).transform;
		mover.TPSDisplay = Make("TPSDisplay", go, 0, 1.3f);
		mover.TPSDisplay.AddComponent<TurnToPlayer>();
		mover.tpsPlayerNameText = Make("Name", mover.TPSDisplay).AddComponent<Text>();
		mover.tpsPlayerHealthSlider = Bar(mover.TPSDisplay, "HealthBar");
		mover.TPSDisplay.SetActive(false);
		return UnityPlayer.Prefab(go);
	}

	static void AICharacter()
	{
		GameObject go = Body("AICharacter");
		Voice(go);
		var ai = go.AddComponent<AIMovement>();
		ai.sensorDistance = 12;
		// The AI's reach of 1.8 is longer than the player's 1.5. Program walks the player to
		// within 1.6 and attacks at under 2.5.
		ai.attackDistance = 1.8f;
		ai.movementSpeed = 1;
		ai.runSpeed = 3;
		ai.randomHits = Clips("thud");
		ai.attackInterval = 1;
		ai.playerLayerName = "Player";
		ai.terrainLayerName = "Terrain";
		ai.damage = 25;
		ai.maxHealth = 100;
		ai.respawnTime = 3;
		ai.healthSlider = Bar(go, "HealthBar");
		ai.eyesTransform = Make("Eyes", go, 0, 0.6f).transform;
		ai.verticalDistance = 2;
		// This prefab is registered but not kept, unlike the characters and weapons, which are
		// handed to the menu's selectors.
		UnityPlayer.Prefab(go);
	}

	static GameObject Weapon(string name)
	{
		GameObject go = Make(name);
		go.AddComponent<MeshRenderer>();
		return UnityPlayer.Prefab(go);
	}

	static GameObject HUD()
	{
		GameObject go = Make("HUD");
		Bar(go, "HealthBar");
		// Program finds this object by its name and prints its text whenever it changes.
		Make("RepositionDisplay", go).AddComponent<Text>();
		Make("HitImage", go).AddComponent<Image>();
		Make("EnemyIndicatorImage", go).AddComponent<Image>();
		return UnityPlayer.Prefab(go);
	}
}
