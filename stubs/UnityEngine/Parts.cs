// Stand-in for Unity's sound, animation, camera, input, settings and logging types (UnityEngine), with only the
// members that the game, the example and the tests call. No sound is made: each clip that starts prints a line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class AudioClip : Object {}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool isPlaying { get; private set; }
		bool paused;

		public void Play()
		{
			isPlaying = true;
			Debug.Log("Sound: " + clip.name);
		}

		public void PlayOneShot(AudioClip one) => Debug.Log("Sound: " + one.name);

		public void Pause()
		{
			paused = isPlaying;
			isPlaying = false;
		}

		public void UnPause()
		{
			isPlaying |= paused;
			paused = false;
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) => Debug.Log("Sound: " + clip.name + " at " + position);
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		public void SetBool(string name, bool value) => parameters[name] = value;
		public void SetFloat(string name, float value) => parameters[name] = value;
		public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && (bool)v;
		public float GetFloat(string name) => parameters.TryGetValue(name, out object v) ? (float)v : 0;
	}

	public class Light : Behaviour {}

	public class MeshRenderer : Component {}

	public class Camera : Behaviour
	{
		public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera");
	}

	// The keyboard and mouse: they answer with what the host sets (UnityPlayer.SetInput).
	public static class Input
	{
		internal static readonly Dictionary<string, float> values = new Dictionary<string, float>();
		internal static readonly HashSet<string> down = new HashSet<string>();
		public static float GetAxis(string axisName) => values.GetValueOrDefault(axisName);
		public static bool GetButton(string buttonName) => GetAxis(buttonName) != 0;
		public static bool GetButtonDown(string buttonName) => down.Contains(buttonName);
		public static bool GetMouseButtonDown(int button) => down.Contains("Mouse" + button);
	}

	// Kept in a file, one key and value a line, so that they are there at the next start.
	public static class PlayerPrefs
	{
		public static string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".meleearena-prefs");

		static Dictionary<string, string> Read() => File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Split('\t', 2)).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
		public static bool HasKey(string key) => Read().ContainsKey(key);
		public static string GetString(string key) => Read().GetValueOrDefault(key, "");

		public static void SetString(string key, string value)
		{
			Dictionary<string, string> prefs = Read();
			prefs[key] = value;
			File.WriteAllLines(path, prefs.Select(p => p.Key + "\t" + p.Value));
		}
	}

	public enum RuntimePlatform { LinuxPlayer, Android }

	public static class Application
	{
		public static string bundleIdentifier = "com.mivetia.arena";
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
	}

	public static class Resources
	{
		public static Object Load(string path) => UnityPlayer.prefabs.GetValueOrDefault(path);
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogError(object message) => Console.WriteLine("Error: " + message);
	}
}
