// Stand-in for Unity's UI, events and scene manager (UnityEngine.UI, UnityEngine.Events, UnityEngine.SceneManagement),
// with only the members that the game, the example and the tests call.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	public class UnityEvent<T0>
	{
		readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) => listeners.Add(call);

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> call in listeners.ToArray())
				call(arg0);
		}
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public class Text : MonoBehaviour
	{
		public string text;
	}

	public class Image : MonoBehaviour {}

	public class Slider : MonoBehaviour
	{
		public float minValue, maxValue, value;
	}

	public class InputField : MonoBehaviour
	{
		public string text;
		public UnityEvent<string> onEndEdit = new UnityEvent<string>();
	}

	public class Dropdown : MonoBehaviour
	{
		int selected;
		public UnityEvent<int> onValueChanged = new UnityEvent<int>();

		public int value
		{
			get { return selected; }
			set
			{
				if (selected == value)
					return;
				selected = value;
				onValueChanged.Invoke(value);
			}
		}
	}
}

namespace UnityEngine.SceneManagement
{
	using UnityEngine.Events;

	public struct Scene
	{
		public string name;
	}

	public enum LoadSceneMode { Single }

	// A load happens at the end of the frame, over the scenes registered in UnityPlayer.scenes.
	public static class SceneManager
	{
		public static UnityAction<Scene, LoadSceneMode> sceneLoaded;

		public static void LoadScene(string sceneName) => LoadSceneAsync(sceneName);

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			var load = new AsyncOperation { scene = sceneName };
			UnityPlayer.loads.Add(load);
			return load;
		}
	}
}
