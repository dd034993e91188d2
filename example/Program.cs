// The start: does what the Unity player does (builds the scenes and prefabs, runs frames, gives input) and plays one
// session as a player would. Arguments: the player's name (none: an empty entry) and the level's index (default 0).
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

static class Program
{
	static string countdown;

	static void Main(string[] args)
	{
		Scenes.Register();
		SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("Scene loaded: " + scene.name);
		SceneManager.LoadScene("MainMenu");
		UnityPlayer.Run(0.1f);

		var nameField = Object.FindObjectOfType<InputField>();
		nameField.text = args.Length > 0 ? args[0] : "";
		nameField.onEndEdit.Invoke(nameField.text);
		Console.WriteLine("Name: " + GameOptions.PlayerName + " (Photon nickname " + PhotonNetwork.player.NickName + ")");
		Object.FindObjectOfType<CharacterSelector>().Switch(true);
		Console.WriteLine("Character: " + GameOptions.SelectedVehicle);
		Object.FindObjectOfType<WeaponSelector>().Switch(true);
		Console.WriteLine("Weapon: " + GameOptions.SelectedWeapon);
		Object.FindObjectOfType<Dropdown>().value = args.Length > 1 ? int.Parse(args[1]) : 0;
		Console.WriteLine("Level: " + GameOptions.SelectedLevel.GetLevelName());

		Object.FindObjectOfType<Launcher>().StartSingleplayer();
		UnityPlayer.Run(10, () => PlayerNetworkMover.localPlayerInstance != null);
		GameObject player = PlayerNetworkMover.localPlayerInstance;
		var mover = player.GetComponent<PlayerNetworkMover>();
		var enemy = Object.FindObjectOfType<AIMovement>();
		Console.WriteLine("Spawned " + player.name + " at " + player.transform.position + ", the AI enemy at " + enemy.transform.position);
		bool dead = false;
		mover.PlayerHit += (health, flash) => Console.WriteLine(flash ? "Player hit, health " + health : "Player respawned at " + player.transform.position + ", health " + health);
		mover.PlayerDeath += time => {
			dead = true;
			Console.WriteLine("Player died");
		};

		Watch("Fight the AI enemy until it dies", () => Steer(player.transform, enemy.transform.position, true), () => enemy.healthSlider.value == 0, enemy);
		Watch("Let the AI enemy hit back until the player dies", () => Steer(player.transform, enemy.transform.position, false), () => dead, enemy);
		Watch("Wait for the respawn", () => Steer(player.transform, player.transform.position, false), () => !mover.GetDead(), enemy);
		UnityPlayer.SetInput("Cancel", 1);
		UnityPlayer.Run(2, () => player == null && Object.FindObjectOfType<Launcher>() != null);
		Console.WriteLine("Left the match: the player is " + (player == null ? "gone" : "still there") + ", back in the menu: " + (Object.FindObjectOfType<Launcher>() != null));
	}

	// Runs frames with the given input until done, printing the AI's health and the respawn countdown as they change.
	static void Watch(string what, Action input, Func<bool> done, AIMovement enemy)
	{
		Console.WriteLine(what);
		float enemyHealth = enemy.healthSlider.value;
		UnityPlayer.Run(60, () => {
			input();
			if (enemy.healthSlider.value != enemyHealth)
				Console.WriteLine("AI enemy " + (enemy.healthSlider.value > enemyHealth ? "respawned at " + enemy.transform.position + ", health " : "hit, health ") + (enemyHealth = enemy.healthSlider.value) + (enemyHealth == 0 ? ": it died" : ""));
			GameObject display = GameObject.Find("RepositionDisplay");
			if (display != null && display.GetComponent<Text>().text != countdown)
				Console.WriteLine(countdown = display.GetComponent<Text>().text);
			return done();
		});
	}

	// A player's hands on the mouse and keys: turn toward the target, walk up to it, hold the attack button if asked.
	static void Steer(Transform me, Vector3 target, bool attack)
	{
		Vector3 to = target - me.position;
		to.y = 0;
		float angle = Vector3.Angle(me.forward, to) * Math.Sign(Vector3.Cross(me.forward, to).y);
		UnityPlayer.SetInput("Mouse X", Mathf.Clamp(angle / 3.6f, -1, 1));
		UnityPlayer.SetInput("Vertical", to.magnitude > 1.6f ? 1 : 0);
		UnityPlayer.SetInput("Fire1", attack && to.magnitude < 2.5f ? 1 : 0);
	}
}
