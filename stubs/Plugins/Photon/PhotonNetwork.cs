// Stand-in for Photon PUN's PhotonNetwork, offline for now: there is no relay yet, so the client stays
// disconnected, in no room and alone; RPCs to All run locally, Instantiate makes the object locally.
// The state below is what a relay transport will set (and then send the PUN callbacks).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public static class PhotonNetwork
{
	public static bool connected { get; internal set; }
	public static Room room { get; internal set; }
	public static PhotonPlayer player { get; internal set; } = new PhotonPlayer(true, -1, "");
	public static PhotonPlayer[] otherPlayers { get; internal set; } = new PhotonPlayer[0];
	/// <summary>Players online on the relay.</summary>
	public static int countOfPlayers { get; internal set; }
	internal static RoomInfo[] roomList = new RoomInfo[0];
	static int lastViewSubId;

	public static RoomInfo[] GetRoomList() { return (RoomInfo[])roomList.Clone(); }

	public static bool ConnectUsingSettings(string gameVersion)
	{
		EngineHost.Print("[photon] no relay");
		return false;
	}

	public static void Disconnect() { }
	public static bool CreateRoom(string roomName) { return CreateRoom(roomName, new RoomOptions(), null); }
	public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby) { return NotConnected("create room " + roomName); }
	public static bool JoinRoom(string roomName) { return NotConnected("join room " + roomName); }
	public static bool LeaveRoom() { return false; }

	static bool NotConnected(string what)
	{
		EngineHost.Print("[photon] " + what + ": not connected");
		return false;
	}

	/// <summary>Makes the prefab from Resources; its PhotonViews get new IDs owned by this player (set on the prefab
	/// while it is copied, so Awake already sees them, as PUN does).</summary>
	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
	{
		GameObject prefab = (GameObject)Resources.Load(prefabName);
		PhotonView[] views = prefab.GetComponentsInChildren<PhotonView>(true);
		foreach (PhotonView v in views) { v.viewID = Math.Max(player.ID, 1) * 1000 + ++lastViewSubId; v.ownerId = player.ID; }
		GameObject go = (GameObject)Object.Instantiate(prefab, position, rotation);
		foreach (PhotonView v in views) v.viewID = v.ownerId = 0;
		return go;
	}

	public static void Destroy(GameObject go) { Object.Destroy(go); }

	internal static void RPC(PhotonView view, string methodName, PhotonTargets target, object[] args)
	{
		if (target == PhotonTargets.All) ExecuteRpc(view, methodName, args, player);
		// The others' part of All, and Others, go through the relay once there is one; offline nobody else hears it.
	}

	/// <summary>Calls the [PunRPC] method (any access level) on every MonoBehaviour of the view's object.</summary>
	internal static void ExecuteRpc(PhotonView view, string methodName, object[] args, PhotonPlayer sender)
	{
		PhotonMessageInfo info = new PhotonMessageInfo(sender, view);
		bool found = false;
		foreach (MonoBehaviour mb in view.GetComponents<MonoBehaviour>())
		{
			object[] call = null;
			MethodInfo m = null;
			for (Type t = mb.GetType(); t != null && call == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == methodName && x.IsDefined(typeof(PunRPC), false) && (call = RpcArgs(x.GetParameters(), args, info)) != null);
			if (call == null) continue;
			found = true;
			try { m.Invoke(mb, call); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
		}
		if (!found) Debug.LogError("PhotonView " + view.viewID + " has no [PunRPC] method " + methodName + " taking " + args.Length + " argument(s)");
	}

	/// <summary>The call's arguments: a lone array parameter gets all arguments as that array, a trailing
	/// PhotonMessageInfo gets info; null when the arguments don't fit the parameters.</summary>
	static object[] RpcArgs(ParameterInfo[] ps, object[] args, PhotonMessageInfo info)
	{
		List<Type> types = ps.Select(p => p.ParameterType).ToList();
		bool wantsInfo = types.Count > 0 && types[types.Count - 1] == typeof(PhotonMessageInfo);
		if (wantsInfo) types.RemoveAt(types.Count - 1);
		List<object> call = new List<object>(args);
		if (types.Count == 1 && types[0].IsArray && !(args.Length == 1 && types[0].IsInstanceOfType(args[0])))
		{
			Type element = types[0].GetElementType();
			if (!args.All(a => a == null ? !element.IsValueType : element.IsInstanceOfType(a))) return null;
			Array array = Array.CreateInstance(element, args.Length);
			Array.Copy(args, array, args.Length);
			call = new List<object> { array };
		}
		if (call.Count != types.Count) return null;
		for (int i = 0; i < call.Count; i++)
			if (call[i] == null ? types[i].IsValueType : !types[i].IsInstanceOfType(call[i])) return null;
		if (wantsInfo) call.Add(info);
		return call.ToArray();
	}
}
