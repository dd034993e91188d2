using UnityEngine;
using ExitGames.Client.Photon;

/**
 * Our own Interface, for all the OnPhotonSerializeView's
 **/
public interface IPunObservable {
	void OnPhotonSerializeView (PhotonStream stream, PhotonMessageInfo info);
}

/**
* Provides loading sub-system, with "pooling" support
**/
public interface IPunPrefabPool {
	GameObject Instantiate (string prefabId, Vector3 position, Quaternion rotation);

	void Destroy (GameObject gameObject);
}

/// <summary>
/// Options to define how Transforms are synchronized in a PhotonView.
/// </summary>
/// 
public enum OnSerializeTransform
{
	/// <summary>
	/// The values are set explicitly, so reordering members keeps them; changing a number changes
	/// what any stored or sent value means.
	/// </summary>
	OnlyPosition = 0,
	OnlyRotation = 1,
	OnlyScale = 2,
	PositionAndRotation = 3,
	All = 4,
}

/// <summary>
/// Options to define how rigidbodies are synchronized in a PhotonView.
/// </summary>
/// 
public enum OnSerializeRigidBody
{
	OnlyVelocity = 0,
	OnlyAngularVelocity = 1,
	All = 2,
}

/// <summary>
/// Only 0 and 10 are defined; casting any other number still compiles but matches no member.
/// </summary>
public enum EncryptionMode
{
	PayloadEncryption = 0,

	DatagramEncryption = 10,
}

/**
* Mapping of type to avoid direct reference
**/
public static class EncryptionDataParameters
{
	/// <summary>
	/// These three byte constants are 0, 1 and 2; each must stay distinct from the others.
	/// </summary>
	public const byte Mode = 0;
	public const byte Secret1 = 1;
	public const byte Secret2 = 2;
}

/// <summary>
/// Available per-application operation-constraints for authentication
/// </summary>
public enum AuthModeOption
{
	Auth = 0,

	AuthOnce = 1,

	AuthOnceWss = 2,
}

public enum CharacterState {
	Idle = 0,
	Walking = 1,
	Trotting = 2,
	Running = 3,
	Jumping = 4,
}

/// <summary>
/// Define connection states that are internally used to maintain the connection. From "Disconneced" to "ConnectedToMaster" and back.
/// </summary>
public enum ConnectionState
{
	/// <summary>
	/// There are no explicit values, so members number 0 to 4 in order; inserting one shifts every
	/// later value.
	/// </summary>
	Disconnected,
	Connecting,
	Connected,
	Disconnecting,
	InitializingApplication
}

/// <summary>
/// The byte base keeps values in 0..255; 1 is skipped, so a cast from 1 names no member.
/// </summary>
public enum LobbyType : byte
{
	/// <summary>This lobby is used unless another is defined by game or JoinLobby. The room list is sent to players on this lobby and the JoinRandom method makes use of them automatically.</summary>
	Default = 0,
	SqlLobby = 2,
	AsyncRandomLobby = 3
}

public enum JoinMode : byte
{
	Default = 0,

	CreateIfNotExists = 1,

	JoinOrRejoin = 2,

	RejoinOnly = 3
}

public enum MatchmakingMode : byte
{
	/// <summary>Fills up rooms (oldest first) to get all users in matching rooms.</summary>
	FillRoom = 0,

	/// <summary>Distributes players across available rooms sequentially but takes filter into account. Without filter, rooms get no more players than necessary to keep all rooms equally occupied.</summary>
	SerialMatching = 1,

	/// <summary>Joins a (fully) random room. Expected properties must match but aside from this, any available room might be selected.</summary>
	RandomMatching = 2
}

/// <summary>
/// Members are implicitly numbered from 0, so reordering changes their numeric values.
/// </summary>
internal enum JoinType
{
	CreateRoom,
	JoinRoom,
	JoinRandomRoom,
	JoinOrCreateRoom
}

public enum PhotonLogLevel
{
	ErrorsOnly,
	Informational,
	Full
}

public enum OwnershipOption
{
	Fixed,
	Takeover,
	Request
}
