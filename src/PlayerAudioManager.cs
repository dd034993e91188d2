/*
 * Adds PlayHit to the sibling PlayerNetworkMover's PlayHitSound in Start and removes it in
 * OnDisable. PlayHit plays a random hit clip when passed true and the death clip when passed
 * false, through this object's AudioSource.
 */
using UnityEngine;

public class PlayerAudioManager : MonoBehaviour {

	private AudioSource audioSource;
	public AudioClip[] playerHitClips;
	public AudioClip playerDeathClip;

	void Start () {
		audioSource = GetComponent<AudioSource> ();
		PlayerNetworkMover pm = GetComponent<PlayerNetworkMover> ();
		if (pm != null)
			pm.PlayHitSound += PlayHit;
	}

	void OnDisable(){
		PlayerNetworkMover pm = GetComponent<PlayerNetworkMover> ();
		if (pm != null)
			pm.PlayHitSound -= PlayHit;
	}

	public void PlayHit(bool hit){
		if (hit)
			audioSource.PlayOneShot (playerHitClips [Random.Range (0, playerHitClips.Length)]);
		else
			audioSource.PlayOneShot (playerDeathClip);
	}
}
