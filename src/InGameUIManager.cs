/*
 * Builds the local player's HUD from uiPrefab when this component is enabled, finding the health
 * slider, respawn text, hit flash and enemy arrow by child names and hooking them to the sibling
 * PlayerNetworkMover's hit and death delegates. A looping coroutine picks the nearest other
 * Player-tagged object every 0.01 s and turns the arrow toward it in the horizontal plane. The
 * target list is rebuilt when a Photon player leaves or when RebuildPlayers is called, with the
 * coroutine stopped and restarted around the rebuild. OnDisable removes the delegate handlers and
 * destroys the HUD instance.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

public class InGameUIManager : Photon.MonoBehaviour {

	// Vars for regular game network stuff and references to important game objects/components
	public GameObject uiPrefab;
	private GameObject uiInstance;
	private GameObject repositionDisplay;
	private Slider healthSlider;
	private Text repoDisplayText;
	private Image hitImage;
	private Image enemyIndicatorImage;
	/// <summary>
	/// Countdown fills {0} with the whole seconds left.
	/// </summary>
	private string repoStr = "You will be respawned in {0} seconds";

	/// <summary>
	/// Transforms of the other Player-tagged objects; this object's own transform is removed, and
	/// entries that become null are dropped by GetClosest.
	/// </summary>
	private List<Transform> players;
	private Transform closest;

	private Vector3 closestPosition;
	private Vector3 modifiedForward;
	private Vector3 modifiedPosition;
	private Vector3 cross;
	/// <summary>
	/// ManageIndicator only waits while this is true, so it does no lookups during RebuildPlayers.
	/// </summary>
	private bool playersLocked;

	private void OnEnable(){
		players = GameObject.FindGameObjectsWithTag ("Player").Select (x => x.transform).ToList ();
		// Removing self keeps the arrow from pointing at the local player.
		players.Remove (transform);
		uiInstance = Instantiate (uiPrefab, Vector3.zero, Quaternion.identity);
		healthSlider = uiInstance.GetComponentInChildren<Slider> ();
		healthSlider.minValue = 0f;

		foreach (Text t in uiInstance.GetComponentsInChildren<Text>()) {
			// Matched by exact object name, so the prefab must contain a Text named
			// RepositionDisplay or the SetActive call below fails on null.
			if (t.gameObject.name == "RepositionDisplay") {
				repositionDisplay = t.gameObject;
				repoDisplayText = t;
				break;
			}
		}
		repositionDisplay.SetActive (false);

		foreach (Image i in uiInstance.GetComponentsInChildren<Image>()) {
			if (i.gameObject.name == "HitImage") {
				hitImage = i;
			} else if (i.gameObject.name == "EnemyIndicatorImage") {
				enemyIndicatorImage = i;
			}
		}
		if (hitImage.enabled) {
			hitImage.enabled = false;
		}

		// Requires a PlayerNetworkMover on the same GameObject; the slider runs from 0 to
		// maxHealth, so health values can be assigned directly.
		PlayerNetworkMover player = GetComponent<PlayerNetworkMover> ();
		healthSlider.maxValue = player.maxHealth;
		healthSlider.value = player.maxHealth;

		// PlayerNetworkMover "Events"
		player.PlayerHit += UpdateDisplay;
		// PlayerHit passes the new health and a flash flag, and PlayerDeath passes the respawn
		// time; OnDisable removes both handlers.
		player.PlayerDeath += StartCountdown;

		// Started by name so that StopCoroutine("ManageIndicator") in RebuildPlayers can stop it.
		StartCoroutine ("ManageIndicator");
	}

	private void OnDisable(){
		// Unsubscribe from PlayerNetworkMover events
		PlayerNetworkMover player = GetComponent<PlayerNetworkMover> ();
		player.PlayerHit -= UpdateDisplay;
		player.PlayerDeath -= StartCountdown;

		// Get rid of the UI
		if (uiInstance != null) {
			Destroy (uiInstance);
			uiInstance = null;
		}
	}

	private IEnumerator Flash(){
		hitImage.enabled = true;
		yield return new WaitForSeconds (0.01f);
		hitImage.enabled = false;
	}

	// This will be called whenever a player gets hit
	public void UpdateDisplay(float val, bool flash){
		if (flash)
			StartCoroutine ("Flash");
		healthSlider.value = val;
	}

	// Start the countdown
	public void StartCountdown(float time){
		StartCoroutine ("Countdown", time);
	}

	private IEnumerator Countdown(float t){
		// The cast truncates, so a time of 5.7 shows 5, 4, 3, 2, 1, one second apart, and then
		// hides the text; a time of 0 or less hides it at once.
		int time = (int)t;
		repositionDisplay.SetActive (true);
		while (time > 0) {
			repoDisplayText.text = string.Format (repoStr, time);
			yield return new WaitForSeconds (1f);
			time--;
		}
		repositionDisplay.SetActive (false);
	}

	private IEnumerator ManageIndicator(){
		while (true) {
			if (playersLocked)
				yield return new WaitForSeconds (0.01f);
			else if (players.Count > 0) {
				// Any exception thrown during lookup or rotation is swallowed, and the loop tries
				// again on the next tick.
				try {
					if (!enemyIndicatorImage.enabled)
						enemyIndicatorImage.enabled = true;
					closest = GetClosest ();
					// GetClosest returns null when it fails, and the arrow then keeps its last
					// rotation.
					if (closest != null) {
						enemyIndicatorImage.transform.rotation = GetRotation ();
					}
				} catch (System.Exception) {
				}
			} else {
				if (enemyIndicatorImage.enabled)
					enemyIndicatorImage.enabled = false;
			}
			yield return new WaitForSeconds (0.01f);
		}
	}

	/// <summary>
	/// Scans linearly for the smallest distance, using 0 to mean no candidate yet; with distances
	/// 4, 2 and 3 it returns index 1. Null entries are removed from the list in place.
	/// </summary>
	private Transform GetClosest(){
		try {
			float closestDistance = 0f;
			int closestIndex = 0;
			for (int j = 0; j < players.Count; j++) {
				if (players [j] == null) {
					players.Remove (players [j]);
				} else if (closestDistance == 0f) {
					closestDistance = Vector3.Distance (transform.position, players [j].position);
					closestIndex = j;
				} else {
					float d = Vector3.Distance (transform.position, players [j].position);
					if (d < closestDistance) {
						closestDistance = d;
						closestIndex = j;
					}
				}
			}
			// If the list is empty after nulls are removed, this index throws, the exception is
			// caught, and null is returned.
			return players [closestIndex];
		} catch (System.Exception) {
		}
		return null;
	}

	/// <summary>
	/// Drops all positions to y = 0 and measures the unsigned angle from forward to the target,
	/// then takes its sign from the cross product. For example, forward (0,0,1) with a target
	/// offset of (1,0,0) gives an angle of 90 and a cross of (0,1,0), so the result is -90.
	/// </summary>
	private Quaternion GetRotation(){
		closestPosition = closest.position;
		closestPosition.y = 0f;
		modifiedForward = transform.forward;
		modifiedForward.y = 0f;
		modifiedPosition = transform.position;
		modifiedPosition.y = 0f;
		closestPosition -= modifiedPosition;
		float angle = Vector3.Angle (modifiedForward, closestPosition);
		cross = Vector3.Cross (modifiedForward, closestPosition);
		if (cross.y > 0f)
			angle = -angle;
		// The angle is applied around z because the indicator is a screen-space Image.
		return Quaternion.Euler (new Vector3 (0f, 0f, angle));
	}

	/*
	 * This method gets called when a Photon Player leaves to keep the player list updated
	 * This is used for the directional indicator
	 */
	private void OnPhotonPlayerDisconnected(PhotonPlayer player){
		RebuildPlayers ();
	}

	/// <summary>
	/// Also called by PlayerNetworkMover.PlayerConnected on the owner's client when another
	/// player's avatar announces itself.
	/// </summary>
	public void RebuildPlayers(){
		StopCoroutine ("ManageIndicator");
		playersLocked = true;
		// Cleared so that no stale transform is used after the list is replaced.
		closest = null;
		players = null;
		players = GameObject.FindGameObjectsWithTag ("Player").Select (x => x.transform).ToList ();
		players.Remove (transform);
		playersLocked = false;
		StartCoroutine ("ManageIndicator");
	}
}
