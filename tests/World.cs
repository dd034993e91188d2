using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A new start of the game for each test: the world cleared, the example's scenes and prefabs registered, no saved prefs.
public abstract class World
{
	protected string scene;

	protected World()
	{
		UnityPlayer.Clear();
		// A fresh temp file per test, so no prefs carry over.
		PlayerPrefs.path = Path.GetTempFileName();
		foreach (string chosen in new[] { "SelectedLevel", "SelectedVehicle", "SelectedWeapon", "PlayerName" })
			typeof(GameOptions).GetProperty(chosen).SetValue(null, null);
		Scenes.Register();
		// Keeps the name of the last loaded scene for tests to compare.
		SceneManager.sceneLoaded += (loaded, mode) => scene = loaded.name;
	}

	protected void Load(string name)
	{
		SceneManager.LoadScene(name);
		UnityPlayer.Run(0.04f);
	}

	// From the main menu into a level, single player or online, until the own player has started.
	protected GameObject Play(bool single)
	{
		Load("MainMenu");
		Object.FindObjectOfType<Launcher>().StartMultiplayer(single);
		// Waits up to 10 seconds for the own player, then one frame more so it has started.
		UnityPlayer.Run(10, () => PlayerNetworkMover.localPlayerInstance != null);
		UnityPlayer.Frame();
		return PlayerNetworkMover.localPlayerInstance;
	}

	// Another player's object, as this client holds it.
	protected static GameObject Other(string owner, Vector3 position, int viewID = 1001)
	{
		GameObject other = Object.Instantiate((GameObject)Resources.Load("Viking"), position, Quaternion.identity);
		other.GetComponent<PhotonView>().viewID = viewID;
		other.GetComponent<PhotonView>().owner = new PhotonPlayer { NickName = owner };
		UnityPlayer.Frame();
		return other;
	}

	protected static string Printed(Action action)
	{
		TextWriter console = Console.Out;
		var output = new StringWriter();
		Console.SetOut(output);
		action();
		Console.SetOut(console);
		return output.ToString();
	}

	protected static Slider Hud() => GameObject.Find("HUD(Clone)").GetComponentInChildren<Slider>();
	protected static Image HudImage(string name) => GameObject.Find(name).GetComponent<Image>();
	protected static void Press(string name, float value) => UnityPlayer.SetInput(name, value);
}
