/*
 * Flips every child Light on each left click; the flip in Start makes each light begin opposite to
 * its scene state.
 */
using UnityEngine;

public class Lights : MonoBehaviour {

	private Light[] lights;

	void Start(){
		lights = GetComponentsInChildren<Light> ();
		SwitchLights ();
	}

	void Update(){
		if (Input.GetMouseButtonDown (0))
			SwitchLights ();
	}

	void SwitchLights(){
		foreach (Light l in lights) {
			l.enabled = !l.enabled;
		}
	}
}
