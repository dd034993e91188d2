/*
 * In offline mode only, spawns one AICharacter at Start, at a position and rotation chosen by
 * GameManager.
 */
using UnityEngine;

public class SingleplayerSpawnManager : Photon.MonoBehaviour {

	private Orientation o;

	// Use this for initialization
	void Start () {
		if (PhotonNetwork.offlineMode) {
			o = GameManager.Instance.FindPosition ();
			PhotonNetwork.Instantiate ("AICharacter", o.position, o.rotation, 0);
		}
	}
}
