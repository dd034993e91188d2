/*
 * Connects to Photon on Awake and handles matchmaking. Join asks for a random room whose level
 * number and open flag match the selected level. If that fails, Create makes a room with the same
 * properties exposed to the lobby. The client that enters an empty room loads the level, and
 * automaticallySyncScene makes the others follow. The single-player path goes offline before
 * taking the same Join route.
 */
using UnityEngine;
using System.Collections;

public class Launcher : Photon.PunBehaviour {

	string gameVersion;
	public PhotonLogLevel logLevel;

	// Use this for initialization
	void Awake () {
		PhotonNetwork.Disconnect ();
		PhotonNetwork.offlineMode = false;
		PhotonNetwork.logLevel = logLevel;
		PhotonNetwork.automaticallySyncScene = true;
		// The bundle identifier is passed as the Photon game version, so only clients with the
		// same identifier are matched.
		gameVersion = Application.bundleIdentifier;
		Connect ();
	}

	public void Connect(){
		if (!PhotonNetwork.connectedAndReady)
			PhotonNetwork.ConnectUsingSettings (gameVersion);
	}

	public override void OnJoinedRoom(){
		Debug.Log ("Launcher: OnJoinedRoom() called by PUN. Now this client is in a room.");
		// Only the room's first occupant loads the level; later joiners are moved into the same
		// scene by automaticallySyncScene.
		if (PhotonNetwork.room.PlayerCount == 1) {
			PhotonNetwork.LoadLevel(GameOptions.SelectedLevel.GetLevelName());
		}
	}

	public void Create(){
		RoomOptions ro = new RoomOptions ();
		// Both keys are listed for the lobby so that JoinRandomRoom in Join can filter on them.
		ro.CustomRoomPropertiesForLobby = new string[]{ "level", "open"};
		ExitGames.Client.Photon.Hashtable prop = new ExitGames.Client.Photon.Hashtable (){ { "level", GameOptions.SelectedLevel.GetLevelNumber() }, { "open", "true" } };
		ro.CustomRoomProperties = prop;
		ro.MaxPlayers = GameOptions.SelectedLevel.GetMaxPlayers();
		PhotonNetwork.CreateRoom(null, ro, TypedLobby.Default);
	}

	public void Join(){
		ExitGames.Client.Photon.Hashtable expected = new ExitGames.Client.Photon.Hashtable (){ { "level", GameOptions.SelectedLevel.GetLevelNumber() }, { "open", "true" } };
		PhotonNetwork.JoinRandomRoom (expected, GameOptions.SelectedLevel.GetMaxPlayers());
	}

	/// <summary>
	/// Any random-join failure, such as no matching room, falls back to creating a new room.
	/// </summary>
	public override void OnPhotonRandomJoinFailed(object[] codeAndMsg) {
		Create ();
	}

	public void StartMultiplayer(bool singlePlayer){
		StartCoroutine ("StartGame", singlePlayer);
	}

	public void StartSingleplayer(){
		StartMultiplayer (true);
	}

	/// <summary>
	/// When single is true, the client disconnects and switches to offline mode; in both cases Join
	/// runs half a second later.
	/// </summary>
	private IEnumerator StartGame(bool single){
		PhotonNetwork.playerName = GameOptions.PlayerName;
		if (single) {
			PhotonNetwork.Disconnect ();
			PhotonNetwork.offlineMode = true;
		}
		yield return new WaitForSeconds (0.5f);
		Join ();
	}
}
