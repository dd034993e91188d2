/*
 * Plays background music per scene. On each scene load it picks a random clip from the array
 * matching the scene name and plays it if the AudioSource is enabled. Assigning INSTANCE in Awake
 * keeps the first object across loads and destroys later ones.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class AudioManager : MIVETIA.GenericSingleton<AudioManager> {

	public AudioClip[] menu_clips;
	public AudioClip[] exterior_clips;
	public AudioClip[] interior_clips;
	private AudioSource audioSource;

	
	void Awake () {
		INSTANCE = this;
		audioSource = GetComponent<AudioSource>();
		SceneManager.sceneLoaded += SceneChanged;
	}

	void OnDestroy()
	{
		SceneManager.sceneLoaded -= SceneChanged;
	}


	public void SceneChanged(Scene sc, LoadSceneMode lsm)
	{
		switch(sc.name)
		{
			case "MainMenu":
				audioSource.clip = menu_clips[Random.Range(0, menu_clips.Length)];
				break;
			case "Exterior":
				audioSource.clip = exterior_clips[Random.Range(0, exterior_clips.Length)];
				break;
			case "Interior":
				audioSource.clip = interior_clips[Random.Range(0, interior_clips.Length)];
				break;

		}

		// For a scene name that matches no case, the previous clip stays selected and is played
		// again from the start.
		if(audioSource.enabled)
		audioSource.Play();
	}
}
