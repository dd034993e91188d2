/*
 * Gives each subclass a single shared instance. The getter finds the instance on first use, keeps
 * it across scene loads and logs an error if more than one exists. The setter keeps the first
 * object assigned and destroys any other one.
 */
using UnityEngine;

namespace MIVETIA
{
	public class GenericSingleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		private static T _instance;

		public static T INSTANCE
		{
			get
			{
				if(_instance == null)
				{
					_instance = FindObjectOfType<T>();
					DontDestroyOnLoad(_instance.gameObject);
					if(FindObjectsOfType(typeof(T)).Length > 1)
					{
						Debug.LogError("[Singleton] Something went really wrong  - there should never be more than 1 singleton! Reopening the scene might fix it.");
					}
				}
				return _instance;
			}
			set
			{
				if(_instance == null)
				{
					_instance = value;
					DontDestroyOnLoad(value.gameObject);
				}
				else if(_instance != value)
				Destroy(value.gameObject);
			}
		}
	}
}
