/*
 * Destroys the local player's networked object and leaves the Photon room once exit input is set.
 */
using UnityEngine;

public class Exit : Photon.MonoBehaviour
{
	private FPSCharacterInputManager inputManager;

	void Start()
	{
		inputManager = GetComponent<FPSCharacterInputManager>();
	}

	void Update()
	{
		if(inputManager.exit)
		{
			PhotonNetwork.Destroy(inputManager.GetComponent<PhotonView>());
			PhotonNetwork.LeaveRoom();
		}
	}
}
