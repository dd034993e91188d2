// Stand-in for Photon PUN (classic) and, in the same process, for Photon's server: connection, rooms, matchmaking,
// callbacks, scene loading, networked instantiation and the per-frame OnPhotonSerializeView. Only the members that the
// game, the example and the tests call; PUN's enums stay in src/EnumScript.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

public static class PhotonNetwork
{
	public static bool offlineMode;
	public static PhotonLogLevel logLevel;
	public static bool automaticallySyncScene;
	public static PhotonPlayer player = new PhotonPlayer();
	public static Room room { get; private set; }
	static bool connected;
	static int lastViewID;
	static List<(string, object[])> sent = new List<(string, object[])>(), arrived = new List<(string, object[])>();

	static PhotonNetwork()
	{
		UnityPlayer.frameEnd += Update;
		UnityPlayer.cleared += () => {
			offlineMode = connected = false;
			player = new PhotonPlayer();
			room = null;
			lastViewID = 0;
			sent.Clear();
			arrived.Clear();
			PhotonServer.rooms.Clear();
		};
	}

	public static bool connectedAndReady => offlineMode || connected;
	public static bool isMasterClient => offlineMode || room != null && room.master == player;

	public static string playerName
	{
		get { return player.NickName; }
		set { player.NickName = value; }
	}

	/// <summary>
	/// This stub connects at once and sends no connection callback, unlike PUN, where connecting is
	/// asynchronous and connectedAndReady becomes true only later.
	/// </summary>
	public static void ConnectUsingSettings(string gameVersion) => connected = true;

	public static void Disconnect()
	{
		connected = false;
		room = null;
	}

	public static void CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		room = new Room(roomName ?? Guid.NewGuid().ToString(), roomOptions, player);
		if (!offlineMode)
			PhotonServer.rooms.Add(room);
		Callback("OnJoinedRoom");
	}

	public static void JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers)
	{
		if (offlineMode)
		{
			CreateRoom("offline room", new RoomOptions(), null);
			return;
		}
		// This stub requires MaxPlayers to equal expectedMaxPlayers exactly, unlike PUN, where 0
		// accepts rooms of any size.
		room = PhotonServer.rooms.FirstOrDefault(r => r.PlayerCount < r.options.MaxPlayers && r.options.MaxPlayers == expectedMaxPlayers
			&& expectedCustomRoomProperties.All(p => r.options.CustomRoomProperties.TryGetValue(p.Key, out object v) && v.Equals(p.Value)));
		if (room == null)
			Callback("OnPhotonRandomJoinFailed", (object)new object[] { (short)32760, "No match found" });
		else
		{
			room.players.Add(player);
			Callback("OnJoinedRoom");
		}
	}

	public static void LeaveRoom()
	{
		PhotonServer.Leave(room, player);
		room = null;
		Callback("OnLeftRoom");
	}

	public static void LoadLevel(string levelName) => SceneManager.LoadScene(levelName);

	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
	{
		// The group argument is ignored, and the object is made only in this process, unlike PUN,
		// which instantiates it on every client in the room.
		GameObject go = Object.Instantiate((GameObject)Resources.Load(prefabName), position, rotation);
		PhotonView view = go.GetComponent<PhotonView>();
		view.viewID = ++lastViewID;
		view.owner = player;
		return go;
	}

	public static void Destroy(GameObject targetGo) => Destroy(targetGo.GetComponent<PhotonView>());

	// On every client: here, every copy of the view that this process holds.
	public static void Destroy(PhotonView targetView)
	{
		foreach (PhotonView v in Object.FindObjectsOfType<PhotonView>())
			if (v.viewID == targetView.viewID)
				Object.Destroy(v.gameObject);
	}

	// A server's answer comes on a later frame, to every active MonoBehaviour, by name.
	internal static void Callback(string message, params object[] args) => sent.Add((message, args));

	static void Update()
	{
		List<(string, object[])> now = arrived;
		arrived = sent;
		sent = new List<(string, object[])>();
		foreach (var (message, args) in now)
			foreach (MonoBehaviour m in Object.FindObjectsOfType<MonoBehaviour>())
				UnityPlayer.Send(m, message, args);
		PhotonView[] views = Object.FindObjectsOfType<PhotonView>();
		foreach (PhotonView mine in views.Where(v => v.isMine))
		{
			var written = new PhotonStream(true);
			mine.Serialize(written);
			foreach (PhotonView copy in views.Where(v => v.viewID == mine.viewID && !v.isMine))
				copy.Serialize(new PhotonStream(false, written.data));
		}
	}
}

// The in-process Photon server: the rooms made on it, with their options, properties and players.
public static class PhotonServer
{
	public static readonly List<Room> rooms = new List<Room>();

	public static void Leave(Room room, PhotonPlayer leaving)
	{
		room.players.Remove(leaving);
		if (room.PlayerCount == 0)
			rooms.Remove(room);
		else if (room == PhotonNetwork.room && leaving != PhotonNetwork.player)
			PhotonNetwork.Callback("OnPhotonPlayerDisconnected", leaving);
	}
}

public class Room
{
	public readonly string name;
	public readonly RoomOptions options;
	public readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
	public readonly PhotonPlayer master;

	public Room(string name, RoomOptions options, PhotonPlayer master)
	{
		this.name = name;
		this.options = options;
		this.master = master;
		players.Add(master);
	}

	public int PlayerCount => players.Count;
}

public class RoomOptions
{
	public byte MaxPlayers;
	public Hashtable CustomRoomProperties = new Hashtable();
	public string[] CustomRoomPropertiesForLobby;
}

public class TypedLobby
{
	public static readonly TypedLobby Default = new TypedLobby();
}

public class PhotonPlayer
{
	public string NickName;
}

namespace ExitGames.Client.Photon
{
	public class Hashtable : Dictionary<object, object> {}
}
