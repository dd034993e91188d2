// Stand-in for Photon PUN's (classic) views, behaviours, RPCs and serialization streams. Only the members that the
// game, the example and the tests call.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		public PhotonView photonView => GetComponent<PhotonView>();
	}

	public class PunBehaviour : MonoBehaviour
	{
		public virtual void OnJoinedRoom() {}
		public virtual void OnLeftRoom() {}
		public virtual void OnPhotonRandomJoinFailed(object[] codeAndMsg) {}
	}
}

public enum PhotonTargets { All, Others, AllBuffered }

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute {}

public struct PhotonMessageInfo {}

// Copies of one networked object share a viewID; a copy is this client's when its owner is this client's player.
public class PhotonView : Photon.MonoBehaviour
{
	public int viewID;
	public PhotonPlayer owner;

	public bool isMine => PhotonNetwork.offlineMode || owner == PhotonNetwork.player;

	// Runs the [PunRPC] method on every copy of this view that this process holds; for Others, on those not owned here.
	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		foreach (PhotonView v in FindObjectsOfType<PhotonView>())
			if (v.viewID == viewID && (target != PhotonTargets.Others || !v.isMine))
				foreach (UnityEngine.MonoBehaviour m in v.Behaviours())
					if (UnityPlayer.Method(m.GetType(), methodName)?.IsDefined(typeof(PunRPC), false) == true)
						UnityPlayer.Send(m, methodName, parameters);
	}

	internal void Serialize(PhotonStream stream)
	{
		foreach (UnityEngine.MonoBehaviour m in Behaviours())
			UnityPlayer.Send(m, "OnPhotonSerializeView", stream, new PhotonMessageInfo());
	}

	UnityEngine.MonoBehaviour[] Behaviours() => gameObject.components.OfType<UnityEngine.MonoBehaviour>().ToArray();
}

public class PhotonStream
{
	public readonly bool isWriting;
	internal readonly Queue<object> data;

	public PhotonStream(bool write, IEnumerable<object> received = null)
	{
		isWriting = write;
		data = new Queue<object>(received ?? new object[0]);
	}

	public void SendNext(object obj) => data.Enqueue(obj);
	public object ReceiveNext() => data.Dequeue();
}
