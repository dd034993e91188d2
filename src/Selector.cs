using UnityEngine;
using UnityEngine.Events;

public class Selector : MonoBehaviour {

	public GameObject[] prefabs;
	protected GameObject[] instances; // List of instantiated gameObjects in front of player
	public SelectionEvent mySelectionEvent; // Whenever the gameObject in front of the player is switched
	protected int currentObject = -1; // Index of currently shown gameObject
	public Transform instanceTransform; // Position of here gameObjects are instantiated
	protected Transform hand;
	protected GameObject currentChild;
	protected GameObject currentlyDisplayed;

	// Use this for initialization
	void Start () {
		// Every prefab is instantiated once up front, with its behaviours disabled and itself
		// hidden; switching then just shows another instance.
		instances = new GameObject[prefabs.Length];
		for (int i = 0; i < prefabs.Length; i++) {
			if (instanceTransform != null) {
				instances [i] = Instantiate (prefabs [i], instanceTransform.position, instanceTransform.rotation);
			} else {
				instances [i] = Instantiate (prefabs [i], Vector3.zero, Quaternion.identity);
				// ActivateChild runs only when no instanceTransform is set.
				ActivateChild (instances [i]);
			}
			foreach (MonoBehaviour mb in instances [i].GetComponentsInChildren<MonoBehaviour> ())
				mb.enabled = false;
			instances [i].SetActive (false);
		}

		Switch (true);
	}

	/// <summary>
	/// to is ignored; each call steps forward and wraps with Mathf.Repeat, e.g. with 3 instances -1
	/// becomes 0, then 1, 2, 0.
	/// </summary>
	public void Switch(bool to) {
		currentObject++;
		currentObject = (int)Mathf.Repeat (currentObject, instances.Length);

		DisplayInstance ();
		Select ();
	}

	/// <summary>
	/// DisplayInstance must set currentlyDisplayed, because the base version leaves it null.
	/// </summary>
	public void Select() {
		mySelectionEvent.Invoke (currentlyDisplayed.name);
	}
		
	protected virtual void DisplayInstance(){}
	protected virtual void ActivateChild(GameObject obj){}
}

/*
 * Add custom event here so it is exposed to unity inspector panel
 */
[System.Serializable]
public class SelectionEvent : UnityEvent<string> {}
