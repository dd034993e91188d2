/*
 * Networked avatar logic. The owner hides its own model, enables its child scripts and camera,
 * keeps itself across scene loads as localPlayerInstance, and sends buffered weapon and join RPCs.
 * Remote copies freeze their rigidbody, show a name and health bar, and mirror the owner's dead
 * flag. GetHit lowers health on every copy and notifies the UI and audio through delegates. Only
 * the owner handles death, disabling input and respawning through Reposition after respawnTime.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class PlayerNetworkMover : Photon.MonoBehaviour {

	/// <summary>
	/// Receives the new health value and whether the hit image should flash.
	/// </summary>
	public delegate void HitDelegate(float h, bool flash);
	public delegate void DeathDelegate(float t);
	public delegate void HitSoundDelegate(bool hit);
	public delegate void Respawn(float time);
	/// <summary>
	/// Set only in the owner's Start; TurnToPlayer waits for it to be non-null.
	/// </summary>
	public static GameObject localPlayerInstance;
	public GameObject playerCamera;
	public GameObject characterModel;
	public GameObject TPSDisplay;

	public Text tpsPlayerNameText;
	public Slider tpsPlayerHealthSlider;
	public float maxHealth = 100f;
	public float respawnTime = 5f;
	/// <summary>
	/// Health is not serialized; each copy changes it only through the GetHit and ResetHealth RPCs.
	/// </summary>
	private float health;
	private float receivedHealth;
	private bool receivedDead;

	private Animator animator;

	public Transform fpsWeaponTransform;
	public Transform tpsWeaponTransform;

	private Vector3 position;
	private Quaternion rotation;

	private bool dead;

	private FPSCharacterInputManager inputManager;
	private InGameUIManager uiManager;
		
	public HitDelegate PlayerHit;
	public DeathDelegate PlayerDeath;
	public HitSoundDelegate PlayHitSound;

	void Start () {
		InitAd ();
		animator = GetComponent<Animator> ();
		health = maxHealth;
		if (photonView.isMine) {
			characterModel.SetActive (false);
			uiManager = GetComponent<InGameUIManager> ();
			localPlayerInstance = gameObject;
			DontDestroyOnLoad (localPlayerInstance);
			UnlockRigidbody (true);
			// Enables every child MonoBehaviour, including InGameUIManager, whose OnEnable builds
			// the HUD.
			foreach (MonoBehaviour m in GetComponentsInChildren<MonoBehaviour>())
				m.enabled = true;
			playerCamera.SetActive (true);
			inputManager = GetComponent<FPSCharacterInputManager> ();
			// AllBuffered, so players who join later also create the weapon on this avatar.
			photonView.RPC("SetWeapon", PhotonTargets.AllBuffered, new object[]{GameOptions.SelectedWeapon});

			foreach (PhotonView pv in FindObjectsOfType<PhotonView> ()) {
				if (pv != photonView) {
					// Sent on the other avatars' views; PlayerConnected acts only where that view
					// is owned, so each other owner rebuilds its indicator list.
					pv.RPC ("PlayerConnected", PhotonTargets.Others);
				}
			}
		} else {
			UnlockRigidbody (false);
			TPSDisplay.SetActive (true);
			tpsPlayerHealthSlider.minValue = 0f;
			tpsPlayerHealthSlider.maxValue = maxHealth;
			tpsPlayerNameText.text = photonView.owner.NickName;
			tpsPlayerHealthSlider.value = health;
			StartCoroutine ("UpdateData");
		}
	}

	/// <summary>
	/// Passing true enables gravity and freezes rotation; passing false also freezes position and
	/// disables gravity.
	/// </summary>
	public void UnlockRigidbody(bool to){
		Rigidbody rb = GetComponent<Rigidbody> ();
		if (rb != null) {
			rb.useGravity = to;
			if (to) {
				rb.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
			} else {
				rb.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezePosition;
			}
		}
	}
	
	private IEnumerator UpdateData(){
		while (true) {
			// On remote copies, dead only mirrors the value last serialized by the owner.
			dead = receivedDead;
			yield return null;
		}
	}
		
	/*
	 * Set the bool for dead
	 */
	private void SwitchDead(bool to){
		dead = to;
		// inputManager is assigned only on the owner, and SwitchDead is reached only from
		// owner-only paths.
		inputManager.dead = to;
		animator.SetBool ("Dead", to);
	}

	/*
	 * Unity Ads
	 */
	private void InitAd () {
		switch (Application.platform) {
		case RuntimePlatform.Android:
			Advertisement.Initialize ("YOUR_UNITY_ADS_GAME_ID");
			break;
		default:
			break;
		}
	}

	private void ShowAd(){
		if (Advertisement.IsReady()) {
			ShowOptions options = new ShowOptions { resultCallback = HandleShowResult };
			Advertisement.Show("video");
		}
	}

	void HandleShowResult (ShowResult result){
		switch (result) {
		case ShowResult.Failed:
			break;
		case ShowResult.Skipped:
			break;
		case ShowResult.Finished:
			break;
		default:
			break;
		}
	}

	/*
	 * Find a new random position and re-set the player
	 */
	private IEnumerator Reposition(float delay){
		yield return new WaitForSeconds (delay);
		Vector3 pos = GameManager.Instance.FindPosition().position;
		transform.position = pos;
		// Sent to All so that every copy restores health and its overhead slider.
		photonView.RPC ("ResetHealth", PhotonTargets.All);
		if (PlayerHit != null)
			PlayerHit (maxHealth, false);
		yield return new WaitForSeconds (0.1f);
		// dead is cleared 0.1 s after the move, so GetHit keeps ignoring damage until then.
		SwitchDead (false);
	}

	/*
	 * Sync the dead state over the network
	 */
	private void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info){
		// The owner writes and the other clients read; both sides must handle the same items in
		// the same order for the bool cast to hold.
		if (stream.isWriting) {
			stream.SendNext (dead);
		} else {
			receivedDead = (bool)stream.ReceiveNext ();
		}
	}
		
	/*
	 * Handles when the player gets hit. Also checks when the player dies
	 */
	[PunRPC]
	public void GetHit(float damage){
		// Hits are ignored while dead. With maxHealth 100 and four hits of 30, health goes to 70,
		// 40 and 10, then to -20, which is clamped to 0 and counts as a death.
		if (!dead) {
			health -= damage;
			if (health <= 0f) {
				health = 0f;
				if (PlayHitSound != null)
					PlayHitSound (false);
				// Only the owner runs death handling and respawn; the other copies only play the
				// sound and update the bar.
				if (photonView.isMine) {
					SwitchDead (true);
					if (PlayerDeath != null)
						PlayerDeath (respawnTime);
					ShowAd ();
					StartCoroutine ("Reposition", respawnTime);
				}
			} else {
				if (PlayHitSound != null)
					PlayHitSound (true);
			}
			if (PlayerHit != null)
				PlayerHit (health, true);
			tpsPlayerHealthSlider.value = health;
		}
	}

	[PunRPC]
	public void ResetHealth(){
		health = maxHealth;
		tpsPlayerHealthSlider.value = maxHealth;
	}

	[PunRPC]
	/*
	 * Rebuild the players on the player joining for the directional indicator
	 */
	public void PlayerConnected(){
		if (photonView.isMine)
			uiManager.RebuildPlayers ();
	}

	[PunRPC]
	/*
	 * Create the weapons for the players that will be seen for both FPS and TPS
	 */
	public void SetWeapon(string weapon){
		// The weapon name is a Resources path; the prefab is instantiated twice, once under the
		// third-person mount and once under the first-person mount.
		GameObject prefab = Resources.Load (weapon) as GameObject;
		GameObject inst = Instantiate (prefab, Vector3.zero, Quaternion.identity);
		inst.transform.SetParent (tpsWeaponTransform, false);
		// Only objects that carry a MeshRenderer are moved: to the Default layer for the
		// third-person copy and to the Weapon layer for the first-person copy.
		SetLayerOfRenderer (inst, LayerMask.NameToLayer ("Default"));
		inst = Instantiate (prefab, Vector3.zero, Quaternion.identity);
		inst.transform.SetParent (fpsWeaponTransform, false);
		SetLayerOfRenderer (inst, LayerMask.NameToLayer ("Weapon"));
	}

	private void SetLayerOfRenderer(GameObject obj, int layer){
		foreach (MeshRenderer r in obj.GetComponentsInChildren<MeshRenderer> ()) {
			r.gameObject.layer = layer;
		}
	}

	public bool GetDead(){
		return dead;
	}
}
