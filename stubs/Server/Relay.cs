// Stands in for the Photon cloud: a room relay over TCP on loopback, one JSON object a line each way. Players with
// names, a lobby room list, rooms with actor numbers, player joined/left events, RPC and Instantiate forwarding to
// the others in a room, the players-online count. Prints one `[relay] ...` line per event.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using System.Threading;

public class Relay
{
	class Client
	{
		public TcpClient Tcp;
		public StreamWriter Out;
		public string Name = "";
		public Room Room;
		public int Actor;
	}

	class Room
	{
		public string Name;
		public int Max, LastActor;
		public bool Open, Visible;
		public List<Client> Players = new List<Client>();
	}

	readonly List<Client> clients = new List<Client>();
	readonly Dictionary<string, Room> rooms = new Dictionary<string, Room>();
	TcpListener listener;
	public int Port { get; private set; }

	/// <summary>The relay's port: --relay-port N, else PHOTON_RELAY_PORT, else 5055 (the client's default).</summary>
	public static int PortSetting(string[] args)
	{
		int i = Array.IndexOf(args, "--relay-port");
		return int.Parse(i >= 0 ? args[i + 1] : Environment.GetEnvironmentVariable("PHOTON_RELAY_PORT") ?? "5055");
	}

	/// <summary>Listens on 127.0.0.1:port (0 picks a free port, then read Port).</summary>
	public void Start(int port)
	{
		listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		Port = ((IPEndPoint)listener.LocalEndpoint).Port;
		Log("listening on 127.0.0.1:" + Port);
		new Thread(() =>
		{
			try { while (true) { TcpClient t = listener.AcceptTcpClient(); new Thread(() => Serve(t)) { IsBackground = true }.Start(); } }
			catch (SocketException) { }
			catch (ObjectDisposedException) { }
		}) { IsBackground = true }.Start();
	}

	public void Stop()
	{
		listener.Stop();
		lock (clients) foreach (Client c in clients.ToArray()) c.Tcp.Close();
	}

	static void Log(string line) { Console.WriteLine("[relay] " + line); }

	void Serve(TcpClient tcp)
	{
		Client c = new Client { Tcp = tcp, Out = new StreamWriter(tcp.GetStream()) { AutoFlush = true } };
		try
		{
			StreamReader r = new StreamReader(tcp.GetStream());
			for (string line; (line = r.ReadLine()) != null; )
			{
				JsonObject m = JsonNode.Parse(line).AsObject();
				lock (clients) Handle(c, m);
			}
		}
		catch (IOException) { }
		catch (ObjectDisposedException) { }
		tcp.Close();
		lock (clients)
		{
			if (!clients.Remove(c)) return;
			Log("'" + c.Name + "' disconnected (" + clients.Count + " online)");
			Leave(c);
			Lobby();
		}
	}

	void Handle(Client c, JsonObject m)
	{
		if (m["name"] != null) c.Name = (string)m["name"];
		string name = (string)m["room"];
		Room r;
		switch ((string)m["t"])
		{
			case "hello":
				clients.Add(c);
				Log("'" + c.Name + "' connected (" + clients.Count + " online)");
				Send(c, new JsonObject { ["t"] = "welcome" });
				Lobby();
				break;
			case "create":
				if (rooms.ContainsKey(name))
				{
					Log("'" + c.Name + "' create room " + name + " failed: exists");
					Send(c, new JsonObject { ["t"] = "createFailed" });
					break;
				}
				r = rooms[name] = new Room { Name = name, Max = (int)m["max"], Open = (bool)m["open"], Visible = (bool)m["visible"] };
				Log("'" + c.Name + "' created room " + name + " (max " + r.Max + (r.Visible ? "" : ", hidden") + ")");
				Enter(c, r, true);
				break;
			case "join":
				rooms.TryGetValue(name, out r);
				string why = r == null ? "missing" : !r.Open ? "closed" : r.Max > 0 && r.Players.Count >= r.Max ? "full" : null;
				if (why == null) { Enter(c, r, false); break; }
				Log("'" + c.Name + "' join room " + name + " failed: " + why);
				// The client gets a bare joinFailed and the reason only reaches the log; a failed
				// join on Photon answers with an error code naming the cause, such as a full,
				// closed or missing room.
				Send(c, new JsonObject { ["t"] = "joinFailed" });
				break;
			case "leave":
				Leave(c);
				Lobby();
				break;
			case "max":
				c.Room.Max = (int)m["max"];
				Log("room " + c.Room.Name + " max " + c.Room.Max);
				Lobby();
				break;
			case "rpc":
			case "inst":
				m["from"] = c.Actor;
				Log((string)m["t"] + " " + (m["method"] ?? m["prefab"]) + " from #" + c.Actor + " in room " + c.Room.Name);
				string line = m.ToJsonString();
				foreach (Client o in c.Room.Players) if (o != c) Send(o, line);
				break;
		}
	}

	void Enter(Client c, Room r, bool created)
	{
		Leave(c);
		c.Room = r;
		c.Actor = ++r.LastActor;
		JsonArray others = new JsonArray();
		foreach (Client o in r.Players)
		{
			others.Add(new JsonObject { ["id"] = o.Actor, ["name"] = o.Name });
			Send(o, new JsonObject { ["t"] = "playerJoined", ["id"] = c.Actor, ["name"] = c.Name });
		}
		r.Players.Add(c);
		Log("'" + c.Name + "' joined room " + r.Name + " as #" + c.Actor);
		Send(c, new JsonObject { ["t"] = "joined", ["created"] = created, ["actor"] = c.Actor, ["room"] = Info(r), ["players"] = others });
		Lobby();
	}

	void Leave(Client c)
	{
		Room r = c.Room;
		if (r == null) return;
		c.Room = null;
		r.Players.Remove(c);
		Log("'" + c.Name + "' left room " + r.Name);
		foreach (Client o in r.Players) Send(o, new JsonObject { ["t"] = "playerLeft", ["id"] = c.Actor });
		if (r.Players.Count == 0) rooms.Remove(r.Name);
	}

	static JsonObject Info(Room r)
	{
		return new JsonObject { ["name"] = r.Name, ["playerCount"] = r.Players.Count, ["maxPlayers"] = r.Max, ["open"] = r.Open, ["visible"] = r.Visible };
	}

	/// <summary>Pushes the online count to everyone and the visible rooms to those in the lobby.</summary>
	void Lobby()
	{
		JsonArray list = new JsonArray(rooms.Values.Where(r => r.Visible).Select(r => (JsonNode)Info(r)).ToArray());
		string inLobby = new JsonObject { ["t"] = "lobby", ["players"] = clients.Count, ["rooms"] = list }.ToJsonString();
		string inRoom = new JsonObject { ["t"] = "lobby", ["players"] = clients.Count }.ToJsonString();
		foreach (Client c in clients) Send(c, c.Room == null ? inLobby : inRoom);
	}

	static void Send(Client c, JsonObject m) { Send(c, m.ToJsonString()); }

	/// <summary>A client that has gone is dropped by its own reader.</summary>
	static void Send(Client c, string line)
	{
		try { c.Out.WriteLine(line); }
		catch (IOException) { }
		catch (ObjectDisposedException) { }
	}
}
