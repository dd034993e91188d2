/*
 * Starts loading levelName in the background at Start but holds its activation. A Player-tagged
 * collider entering this trigger releases it, which makes the scene switch.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class LoadLevel : MonoBehaviour {

	public string levelName;
	private AsyncOperation levelLoading;

	void OnTriggerEnter(Collider other){
		if (other.gameObject.tag.Equals ("Player"))
			ActivateLevel ();
	}

	// Use this for initialization
	IEnumerator Start () {
		Debug.Log ("Loading");
		levelLoading = SceneManager.LoadSceneAsync (levelName);
		levelLoading.allowSceneActivation = false;
		yield return levelLoading;
	}

	public void ActivateLevel(){
		levelLoading.allowSceneActivation = true;
	}
}
