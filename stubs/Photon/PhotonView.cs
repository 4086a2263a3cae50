// Stand-in for PUN's network view side: PhotonView (a view id, its owner, RPCs), Photon.MonoBehaviour,
// the PunRPC attribute, PhotonStream for OnPhotonSerializeView and the RPC targets.
using System;
using System.Collections.Generic;

public enum PhotonTargets { Others, OthersBuffered }

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public struct PhotonMessageInfo { }

public class PhotonView : UnityEngine.MonoBehaviour
{
    // 0 for a view placed in the scene; PhotonNetwork sets both on the views it instantiates.
    public int viewID;
    public int ownerId;

    public bool isMine { get { return ownerId == 0 || ownerId == PhotonNetwork.player.ID; } }

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        PhotonNetwork.SendRpc(this, methodName, target, parameters);
    }
}

public class PhotonStream
{
    readonly List<object> data;
    int read;

    public bool isWriting { get; private set; }

    internal PhotonStream(bool writing, object[] values)
    {
        isWriting = writing;
        data = new List<object>(values ?? new object[0]);
    }

    public void Serialize<T>(ref T value)
    {
        if (isWriting) data.Add(value);
        else if (read < data.Count) value = (T)data[read++];
    }

    internal object[] ToArray() { return data.ToArray(); }
}

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
    }
}
