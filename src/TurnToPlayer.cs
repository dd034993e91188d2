/*
 * Polls every 0.01 s until the local player exists, then turns this object's forward toward that
 * player every 0.01 s; the height difference is kept, so the object can tilt.
 */
using UnityEngine;
using System.Collections;

public class TurnToPlayer : MonoBehaviour {
	private Transform localPlayer;
	// Use this for initialization
	IEnumerator Start () {
		while (PlayerNetworkMover.localPlayerInstance == null) {
			yield return new WaitForSeconds (0.01f);
		}
		localPlayer = PlayerNetworkMover.localPlayerInstance.transform;
		StartCoroutine ("FaceLocalPlayer");
	}
	
	IEnumerator FaceLocalPlayer () {
		while (true) {
			if (localPlayer != null) {
				transform.forward = localPlayer.position - transform.position;
			}
			yield return new WaitForSeconds (0.01f);
		}
	}
}
