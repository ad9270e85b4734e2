// Stand-in for Photon PUN's PhotonNetwork: a client of the room relay in stubs/Server (the Photon cloud's stand-in),
// reached over TCP at the PHOTON_RELAY setting (host:port, 127.0.0.1:5055 by default), one JSON object a line.
// Messages are read on a background thread and dispatched on the game thread at the start of each frame, until a
// level load is pending (the rest wait for the new scene). PUN's callbacks go to every active MonoBehaviour.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Text.Json.Nodes;
using System.Threading;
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
	static RoomInfo[] roomList = new RoomInfo[0];
	static int lastViewSubId;
	static TcpClient conn;
	static int connectFrame = -9;
	static string scene;
	static StreamWriter writer;
	static readonly ConcurrentQueue<Action> inbox = new ConcurrentQueue<Action>();

	public static RoomInfo[] GetRoomList() { return (RoomInfo[])roomList.Clone(); }

	public static bool ConnectUsingSettings(string gameVersion)
	{
		if (conn != null) return false;
		EngineHost.FrameStarted -= Dispatch;
		EngineHost.FrameStarted += Dispatch;
		string address = Environment.GetEnvironmentVariable("PHOTON_RELAY") ?? "127.0.0.1:5055";
		TcpClient c = new TcpClient();
		try { c.Connect(address.Split(':')[0], int.Parse(address.Split(':')[1])); }
		catch (SocketException)
		{
			EngineHost.Print("[photon] relay " + address + " unreachable");
			inbox.Enqueue(() => Callback("OnFailedToConnectToPhoton"));
			return false;
		}
		conn = c;
		connectFrame = Time.frameCount;
		writer = new StreamWriter(c.GetStream()) { AutoFlush = true };
		new Thread(() => Receive(c)) { IsBackground = true }.Start();
		Send(new JsonObject { ["t"] = "hello", ["name"] = player.name });
		return true;
	}

	static void Receive(TcpClient c)
	{
		try
		{
			StreamReader r = new StreamReader(c.GetStream());
			for (string line; (line = r.ReadLine()) != null; )
			{
				JsonObject m = JsonNode.Parse(line).AsObject();
				inbox.Enqueue(() => { if (conn == c) Handle(m); });
			}
		}
		catch (IOException) { }
		catch (ObjectDisposedException) { }
		inbox.Enqueue(() => { if (conn == c) Disconnect(); });
	}

	// The cloud's answers never come in the frame that connected (a Start connects before that frame's dispatch).
	// Nor in a new scene's first frame, which may load the next (the loading scene Redirect does, in its Update).
	static void Dispatch()
	{
		Action a;
		if (Time.frameCount == connectFrame || Time.frameCount == connectFrame + 1) return;
		if (Application.loadedLevelName != scene) { scene = Application.loadedLevelName; return; }
		while (!EngineHost.LevelLoadPending && inbox.TryDequeue(out a)) a();
	}

	static void Handle(JsonObject m)
	{
		string t = (string)m["t"];
		if (room == null && (t == "rpc" || t == "inst" || t.StartsWith("player"))) return;
		switch (t)
		{
			case "welcome":
				connected = true;
				Callback("OnConnectedToPhoton");
				Callback("OnJoinedLobby");
				break;
			case "lobby":
				countOfPlayers = (int)m["players"];
				if (m["rooms"] != null) roomList = m["rooms"].AsArray().Select(r => Info(new RoomInfo(), r)).ToArray();
				break;
			case "joined":
				room = (Room)Info(new Room(), m["room"]);
				player.ID = (int)m["actor"];
				otherPlayers = m["players"].AsArray().Select(p => new PhotonPlayer(false, (int)p["id"], (string)p["name"])).ToArray();
				if ((bool)m["created"]) Callback("OnCreatedRoom");
				Callback("OnJoinedRoom");
				break;
			case "createFailed": Callback("OnPhotonCreateRoomFailed"); break;
			case "joinFailed": Callback("OnPhotonJoinRoomFailed"); break;
			case "playerJoined":
				PhotonPlayer joined = new PhotonPlayer(false, (int)m["id"], (string)m["name"]);
				otherPlayers = otherPlayers.Append(joined).ToArray();
				room.playerCount = otherPlayers.Length + 1;
				Callback("OnPhotonPlayerConnected", joined);
				break;
			case "playerLeft":
				PhotonPlayer left = otherPlayers.First(p => p.ID == (int)m["id"]);
				otherPlayers = otherPlayers.Where(p => p != left).ToArray();
				room.playerCount = otherPlayers.Length + 1;
				Callback("OnPhotonPlayerDisconnected", left);
				break;
			case "rpc":
				PhotonView view = Object.FindObjectsOfType(typeof(PhotonView)).Cast<PhotonView>().FirstOrDefault(v => v.viewID == (int)m["view"]);
				if (view == null) Debug.LogError("Received RPC " + m["method"] + " for missing PhotonView " + m["view"]);
				else ExecuteRpc(view, (string)m["method"], m["args"].AsArray().Select(Decode).ToArray(), Sender(m));
				break;
			case "inst":
				Make((string)m["prefab"], (Vector3)Decode(m["pos"]), (Quaternion)Decode(m["rot"]), m["ids"].AsArray().Select(i => (int)i).ToArray(), (int)m["from"]);
				break;
		}
	}

	static RoomInfo Info(RoomInfo r, JsonNode n)
	{
		r.name = (string)n["name"];
		r.playerCount = (int)n["playerCount"];
		r.maxPlayers = (int)n["maxPlayers"];
		r.open = (bool)n["open"];
		r.visible = (bool)n["visible"];
		return r;
	}

	static PhotonPlayer Sender(JsonObject m) { return otherPlayers.FirstOrDefault(p => p.ID == (int)m["from"]); }

	/// <summary>Sends a PUN callback (with its one argument, if any) to every active object with a MonoBehaviour.</summary>
	static void Callback(string name, object arg = null)
	{
		EngineHost.Print("[photon] " + name + (arg == null ? "" : " " + arg));
		HashSet<GameObject> sent = new HashSet<GameObject>();
		foreach (MonoBehaviour mb in Object.FindObjectsOfType(typeof(MonoBehaviour)))
		{
			if (!sent.Add(mb.gameObject)) continue;
			if (arg == null) mb.gameObject.SendMessage(name, SendMessageOptions.DontRequireReceiver);
			else mb.gameObject.SendMessage(name, arg, SendMessageOptions.DontRequireReceiver);
		}
	}

	internal static void Send(JsonObject m) { writer.WriteLine(m.ToJsonString()); }

	static bool Request(string what, JsonObject m)
	{
		if (!connected)
		{
			EngineHost.Print("[photon] " + what + ": not connected");
			return false;
		}
		m["name"] = player.name;
		Send(m);
		return true;
	}

	public static void Disconnect()
	{
		if (conn == null) return;
		conn.Close();
		conn = null;
		connected = false;
		room = null;
		player.ID = -1;
		otherPlayers = new PhotonPlayer[0];
		roomList = new RoomInfo[0];
		countOfPlayers = 0;
		inbox.Enqueue(() => Callback("OnDisconnectedFromPhoton"));
	}

	public static bool CreateRoom(string roomName) { return CreateRoom(roomName, new RoomOptions(), null); }
	public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		return Request("create room " + roomName, new JsonObject { ["t"] = "create", ["room"] = roomName, ["max"] = roomOptions.maxPlayers, ["open"] = roomOptions.isOpen, ["visible"] = roomOptions.isVisible });
	}
	public static bool JoinRoom(string roomName) { return Request("join room " + roomName, new JsonObject { ["t"] = "join", ["room"] = roomName }); }

	/// <summary>Leaves at once; OnLeftRoom, then OnJoinedLobby (PUN's return to the lobby), follow on the next frame.</summary>
	public static bool LeaveRoom()
	{
		if (room == null) return false;
		Send(new JsonObject { ["t"] = "leave" });
		room = null;
		player.ID = -1;
		otherPlayers = new PhotonPlayer[0];
		inbox.Enqueue(() => { Callback("OnLeftRoom"); if (connected) Callback("OnJoinedLobby"); });
		return true;
	}

	/// <summary>Makes the prefab from Resources; its PhotonViews get new IDs owned by this player, and the others in
	/// the room make the same object.</summary>
	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
	{
		GameObject prefab = (GameObject)Resources.Load(prefabName);
		int[] ids = prefab.GetComponentsInChildren<PhotonView>(true).Select(v => Math.Max(player.ID, 1) * 1000 + ++lastViewSubId).ToArray();
		if (room != null)
			Send(new JsonObject { ["t"] = "inst", ["prefab"] = prefabName, ["pos"] = Encode(position), ["rot"] = Encode(rotation), ["ids"] = new JsonArray(ids.Select(i => (JsonNode)i).ToArray()) });
		return Make(prefabName, position, rotation, ids, player.ID);
	}

	/// <summary>The IDs and owner are set on the prefab while it is copied, so Awake already sees them, as in PUN.</summary>
	static GameObject Make(string prefabName, Vector3 position, Quaternion rotation, int[] ids, int owner)
	{
		GameObject prefab = (GameObject)Resources.Load(prefabName);
		PhotonView[] views = prefab.GetComponentsInChildren<PhotonView>(true);
		for (int i = 0; i < views.Length; i++) { views[i].viewID = ids[i]; views[i].ownerId = owner; }
		GameObject go = (GameObject)Object.Instantiate(prefab, position, rotation);
		foreach (PhotonView v in views) v.viewID = v.ownerId = 0;
		return go;
	}

	/// <summary>All sends to the others and runs here at once; Others only sends.</summary>
	internal static void RPC(PhotonView view, string methodName, PhotonTargets target, object[] args)
	{
		if (room != null)
			Send(new JsonObject { ["t"] = "rpc", ["view"] = view.viewID, ["method"] = methodName, ["args"] = new JsonArray(args.Select(Encode).ToArray()) });
		if (target == PhotonTargets.All) ExecuteRpc(view, methodName, args, player);
	}

	/// <summary>An argument as type-tagged JSON: {"i":1}, {"f":1.5}, {"b":true}, {"s":"x"}, {"v":[x,y,z]},
	/// {"q":[x,y,z,w]}, {"a":[...]}; null as null.</summary>
	static JsonNode Encode(object o)
	{
		switch (o)
		{
			case null: return null;
			case int i: return new JsonObject { ["i"] = i };
			case float f: return new JsonObject { ["f"] = f };
			case bool b: return new JsonObject { ["b"] = b };
			case string s: return new JsonObject { ["s"] = s };
			case Vector3 v: return new JsonObject { ["v"] = new JsonArray(v.x, v.y, v.z) };
			case Quaternion q: return new JsonObject { ["q"] = new JsonArray(q.x, q.y, q.z, q.w) };
			case object[] a: return new JsonObject { ["a"] = new JsonArray(a.Select(Encode).ToArray()) };
		}
		throw new ArgumentException("PUN cannot send a " + o.GetType().Name);
	}

	static object Decode(JsonNode n)
	{
		if (n == null) return null;
		KeyValuePair<string, JsonNode> p = n.AsObject().First();
		JsonNode x = p.Value;
		switch (p.Key)
		{
			case "i": return (int)x;
			case "f": return (float)x;
			case "b": return (bool)x;
			case "s": return (string)x;
			case "v": return new Vector3((float)x[0], (float)x[1], (float)x[2]);
			case "q": return new Quaternion((float)x[0], (float)x[1], (float)x[2], (float)x[3]);
			default: return x.AsArray().Select(Decode).ToArray();
		}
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
