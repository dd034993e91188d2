// Stand-in for Unity's UnityEngine object model (not the engine): objects, components, transforms and
// coroutines, with only the members that the game, the example and the tests call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		static bool Alive(Object o) => !(o is null) && !o.destroyed;
		public static bool operator ==(Object a, Object b) => Alive(a) ? ReferenceEquals(a, b) : !Alive(b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => ReferenceEquals(this, o);
		public override int GetHashCode() => base.GetHashCode();

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			var map = new Dictionary<Object, Object>();
			// Only a GameObject original can be copied here; Unity also accepts a component and
			// returns the copy's matching component.
			GameObject copy = Copy(original as GameObject, null, map);
			copy.name += "(Clone)";
			foreach (var pair in map)
				if (pair.Key is Component c && !(c is Transform))
					CopyFields(c, (Component)pair.Value, map);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			if (copy.activeSelf)
				UnityPlayer.Activate(copy, true);
			return copy as T;
		}

		static GameObject Copy(GameObject g, Transform parent, Dictionary<Object, Object> map)
		{
			var n = new GameObject(g.name) { tag = g.tag, layer = g.layer, activeSelf = g.activeSelf };
			map[g] = n;
			map[g.transform] = n.transform;
			n.transform.SetParent(parent, false);
			n.transform.localPosition = g.transform.localPosition;
			n.transform.localRotation = g.transform.localRotation;
			foreach (Component c in g.components)
				map[c] = n.Add(c.GetType());
			foreach (Transform child in g.transform.children)
				Copy(child.gameObject, n.transform, map);
			return n;
		}

		// What Unity serializes: public fields and [SerializeField] ones; references into the copied tree point into the copy.
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			if (from is Behaviour b)
				((Behaviour)to).enabled = b.enabled;
			for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (f.IsPublic || f.IsDefined(typeof(SerializeField)))
						f.SetValue(to, Map(f.GetValue(from), map));
		}

		static object Map(object v, Dictionary<Object, Object> map)
		{
			if (v is Object o && map.TryGetValue(o, out Object n))
				return n;
			if (v is Object[] a)
			{
				var copy = (Array)a.Clone();
				for (int i = 0; i < a.Length; i++)
					copy.SetValue(Map(a[i], map), i);
				return copy;
			}
			return v;
		}

		public static void Destroy(Object o)
		{
			// Given a component, this stub destroys its whole GameObject, unlike Unity, which
			// removes only that component.
			UnityPlayer.doomed.Add(o as GameObject ?? ((Component)o).gameObject);
		}

		public static void DontDestroyOnLoad(Object o)
		{
			(o as GameObject ?? ((Component)o).gameObject).kept = true;
		}

		public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
		public static T[] FindObjectsOfType<T>() where T : Object => UnityPlayer.Live().SelectMany(g => g.components.OfType<T>()).ToArray();
		public static Object[] FindObjectsOfType(Type type) => UnityPlayer.Live().SelectMany(g => g.components.Where(type.IsInstanceOfType)).ToArray();
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public int layer;
		public bool activeSelf { get; internal set; } = true;
		internal bool awoken, asset, kept;
		internal List<Component> components = new List<Component>();
		public Transform transform { get; }

		public GameObject(string name = "GameObject")
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			UnityPlayer.objects.Add(this);
		}

		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			bool was = activeInHierarchy;
			activeSelf = value;
			if (was != activeInHierarchy && !asset)
				UnityPlayer.Activate(this, value);
		}

		internal Component Add(Type type)
		{
			var c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public T AddComponent<T>() where T : Component => (T)Add(typeof(T));
		public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();
		public T GetComponentInChildren<T>() where T : class => GetComponentsInChildren<T>().FirstOrDefault();
		public T[] GetComponentsInChildren<T>() where T : class => Tree(false).SelectMany(g => g.components.OfType<T>()).ToArray();
		public T GetComponentInParent<T>() where T : class => GetComponent<T>() ?? transform.parent?.gameObject.GetComponentInParent<T>();

		// This object and its descendants; inactive children only when asked.
		internal IEnumerable<GameObject> Tree(bool inactive)
		{
			yield return this;
			foreach (Transform child in transform.children.ToArray())
				if (inactive || child.gameObject.activeSelf)
					foreach (GameObject g in child.gameObject.Tree(inactive))
						yield return g;
		}

		public static GameObject Find(string name) => UnityPlayer.Live().FirstOrDefault(g => g.name == name);
		public static GameObject[] FindGameObjectsWithTag(string tag) => UnityPlayer.Live().Where(g => g.tag == tag).ToArray();
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
		public T GetComponentInChildren<T>() where T : class => gameObject.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>() where T : class => gameObject.GetComponentsInChildren<T>();
		public T GetComponentInParent<T>() where T : class => gameObject.GetComponentInParent<T>();
	}

	public class Behaviour : Component
	{
		bool on = true;

		public bool enabled
		{
			get { return on; }
			set
			{
				if (on == value)
					return;
				on = value;
				if (this is MonoBehaviour m && gameObject.awoken && gameObject.activeInHierarchy)
					UnityPlayer.Send(m, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
		internal List<Coroutine> routines = new List<Coroutine>();

		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = UnityPlayer.Method(GetType(), methodName);
			return Run(methodName, (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }));
		}

		internal Coroutine Run(string name, IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy || destroyed)
				return null;
			var c = new Coroutine { name = name, routine = routine };
			routines.Add(c);
			c.Step(this);
			return c;
		}

		public void StopCoroutine(string methodName)
		{
			routines.RemoveAll(c => c.name == methodName);
		}
	}

	public class Coroutine
	{
		internal string name;
		internal IEnumerator routine;
		internal float due;
		internal AsyncOperation waitFor;
		internal int frame;

		internal bool Ready => (waitFor == null || waitFor.isDone) && Time.time >= due && frame != UnityPlayer.frameCount;

		internal void Step(MonoBehaviour owner)
		{
			frame = UnityPlayer.frameCount;
			bool more;
			try
			{
				more = routine.MoveNext();
			}
			catch (Exception e)
			{
				UnityPlayer.Report(owner, name, e);
				more = false;
			}
			if (!more)
			{
				owner.routines.Remove(this);
				return;
			}
			waitFor = routine.Current as AsyncOperation;
			// Any other yielded value, such as a Coroutine, only waits for a later frame here,
			// unlike Unity, which waits until that coroutine ends.
			due = Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0);
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public class AsyncOperation
	{
		public bool allowSceneActivation = true;
		public bool isDone { get; internal set; }
		internal string scene;
	}

	public class Transform : Component
	{
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Transform parent { get; private set; }
		internal List<Transform> children = new List<Transform>();

		public Vector3 position
		{
			// There is no scale in this stub: a child's position is the parent's position plus the
			// rotated localPosition, whereas Unity also applies the parent's scale.
			get { return parent == null ? localPosition : parent.position + parent.rotation * localPosition; }
			set { localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position); }
		}

		public Quaternion rotation
		{
			get { return parent == null ? localRotation : parent.rotation * localRotation; }
			set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value); }
		}

		public Vector3 right => rotation * Vector3.right;
		public Vector3 up => rotation * Vector3.up;

		public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
		{
			if (relativeTo == Space.Self)
				localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
			else
				rotation = Quaternion.AngleAxis(angle, axis) * rotation;
		}

		public void SetParent(Transform p, bool worldPositionStays = true)
		{
			Vector3 pos = position;
			Quaternion rot = rotation;
			parent?.children.Remove(this);
			parent = p;
			p?.children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
			}
		}

		public Transform GetChild(int index) => children[index];
	}

	public enum Space { World, Self }

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute {}

	[AttributeUsage(AttributeTargets.Class)]
	public class RequireComponent : Attribute
	{
		/// <summary>
		/// The types are ignored in this stub; Unity adds the required components when the script
		/// is added.
		/// </summary>
		public RequireComponent(params Type[] types) {}
	}
}
