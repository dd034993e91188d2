/*
 * Plays a random clip from either array at the main camera's position at full volume; the integer
 * Random.Range excludes the array length, and an empty array fails.
 */
using UnityEngine;

public class MenuAudio : MonoBehaviour {

	public AudioClip[] uiInteractions;
	public AudioClip[] startInteractions;

	public void NormalInteraction(){
		AudioSource.PlayClipAtPoint (uiInteractions [Random.Range (0, uiInteractions.Length)], Camera.main.transform.position, 1);
	}

	public void StartBtnInteraction(){
		AudioSource.PlayClipAtPoint (startInteractions [Random.Range (0, startInteractions.Length)], Camera.main.transform.position, 1);
	}

}
