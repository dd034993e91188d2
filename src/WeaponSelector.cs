/*
 * Detaches and hides the previous instance, then parents the current one under the
 * TPSWeaponTransform object, keeping its local pose.
 */
using UnityEngine;

public class WeaponSelector : Selector {

	protected override void DisplayInstance(){
		if (currentlyDisplayed != null) {
			currentlyDisplayed.transform.SetParent (null, false);
			currentlyDisplayed.SetActive (false);
		}

		currentlyDisplayed = instances [currentObject];
		currentlyDisplayed.transform.SetParent (GameObject.Find ("TPSWeaponTransform").transform, false);
		currentlyDisplayed.SetActive (true);
	}
}
