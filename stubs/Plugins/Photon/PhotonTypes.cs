// Stand-in for Photon PUN's client types: PhotonTargets, the PunRPC attribute, PhotonPlayer, RoomInfo/Room,
// RoomOptions, TypedLobby, PhotonMessageInfo, PhotonStream and Photon.MonoBehaviour (a MonoBehaviour with photonView).
using System;
using System.Collections.Generic;

public enum PhotonTargets { All, Others }

/// <summary>Marks a method that PhotonView.RPC may call.</summary>
[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public class PhotonPlayer
{
	public PhotonPlayer(bool isLocal, int actorID, string name) { this.isLocal = isLocal; ID = actorID; this.name = name; }
	/// <summary>The player's number in the room (-1 while not in one).</summary>
	public int ID { get; internal set; }
	public bool isLocal { get; private set; }
	public string name { get; set; }
	public override string ToString() { return "#" + ID + " '" + name + "'"; }
}

/// <summary>A room as listed in the lobby.</summary>
public class RoomInfo
{
	public string name { get; internal set; }
	public int playerCount { get; internal set; }
	public int maxPlayers { get; set; }
	public bool open { get; set; } = true;
	public bool visible { get; set; } = true;
}

/// <summary>The room this client is in; setting maxPlayers sets it on the relay too.</summary>
public class Room : RoomInfo
{
	public new int maxPlayers
	{
		get { return base.maxPlayers; }
		set { base.maxPlayers = value; PhotonNetwork.Send(new System.Text.Json.Nodes.JsonObject { ["t"] = "max", ["max"] = value }); }
	}
}

public class RoomOptions
{
	public bool isVisible = true;
	public bool isOpen = true;
	public int maxPlayers;
}

/// <summary>A lobby to list a room in (the game always passes null: the default lobby).</summary>
public class TypedLobby { }

public class PhotonMessageInfo
{
	public readonly PhotonPlayer sender;
	public readonly PhotonView photonView;
	public PhotonMessageInfo(PhotonPlayer sender, PhotonView view) { this.sender = sender; photonView = view; }
}

/// <summary>The values an observed component writes (owner) or reads back in the same order (others).</summary>
public class PhotonStream
{
	readonly List<object> data;
	int read;
	public PhotonStream(bool write, object[] incomingData) { isWriting = write; data = new List<object>(incomingData ?? new object[0]); }
	public bool isWriting { get; private set; }
	public void SendNext(object obj) { data.Add(obj); }
	public object ReceiveNext() { return data[read++]; }
}

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		public PhotonView photonView { get { return PhotonView.Get(this); } }
	}
}
