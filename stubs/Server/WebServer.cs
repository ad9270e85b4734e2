// Stands in for the game's web server (the PHP API at URLManager.baseURL): accounts, leaderboards, win/loss
// records, synced coins/clothing/levels, friends, game invites and the files in data/. State in memory.
// Answers are in the forms the game's callers parse: numbers in player rows are JSON strings (they int.Parse them).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;

public class WebServer
{
	static readonly string[] Counters = { "ranked_wins", "ranked_losses", "multi_tc_wins", "multi_tc_losses", "multi_classic_wins", "multi_classic_losses" };
	static readonly string[] Boards = { "callup", "grinder", "dangler", "beauty", "allstar", "mptime", "mpclassic", "proLevel1" };
	// What a new account owns, as StoreManager gives a new player.
	const string StarterClothing = "player_tshirt_style-0|player_pants_style-0|player_hat-2|player_stick-2|powerup";

	class User
	{
		public int Id;
		public string Name, Email, Password, FbId = "", InviteFriend = "", InviteRoom = "";
		public int Credit;
		public Dictionary<string, int> Counts = Counters.ToDictionary(c => c, c => 0);
		public Dictionary<string, int> Best = new Dictionary<string, int>();
		public List<string> Clothing = StarterClothing.Split('|').ToList(), Levels = new List<string>();
		public HashSet<User> Friends = new HashSet<User>(), Sent = new HashSet<User>();
		public List<User> Recent = new List<User>();
	}

	readonly List<User> users = new List<User>();
	readonly Random random = new Random();
	HttpListener listener;
	Thread loop;

	public string BaseUrl { get; private set; }
	public string DataDir = Path.Combine(AppContext.BaseDirectory, "data");

	public void Start(int port)
	{
		BaseUrl = "http://localhost:" + port + "/";
		listener = new HttpListener();
		listener.Prefixes.Add(BaseUrl);
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		loop = new Thread(Serve) { IsBackground = true, Name = "web" };
		loop.Start();
	}

	public void Stop()
	{
		listener.Close();
		loop.Join();
	}

	// One request at a time, so the state needs no locks.
	void Serve()
	{
		while (true)
		{
			HttpListenerContext ctx;
			try { ctx = listener.GetContext(); }
			catch (Exception) { return; } // Stop closed the listener
			HttpListenerRequest req = ctx.Request;
			NameValueCollection f = HttpUtility.ParseQueryString(req.Url.Query);
			if (req.HasEntityBody)
				using (StreamReader r = new StreamReader(req.InputStream)) f.Add(HttpUtility.ParseQueryString(r.ReadToEnd()));
			string path = req.Url.AbsolutePath.TrimStart('/');
			string file = Path.Combine(DataDir, path), type = "text/plain", note;
			byte[] body;
			if (path != "" && Path.GetFileName(path) == path && File.Exists(file))
			{
				body = File.ReadAllBytes(file);
				if (path.EndsWith(".png")) type = "image/png";
				// Text files may name the server's own address (an ad's image) as {base}.
				else body = Encoding.UTF8.GetBytes(Encoding.UTF8.GetString(body).Replace("{base}", BaseUrl));
				if (path.EndsWith(".json")) type = "application/json";
				note = body.Length + " bytes";
			}
			else
			{
				string answer = Answer(path, f);
				if (answer == null) { ctx.Response.StatusCode = 404; answer = "Not found"; }
				body = Encoding.UTF8.GetBytes(answer);
				note = answer.Length > 160 ? answer.Substring(0, 160) + "..." : answer;
			}
			string fields = string.Join(" ", f.AllKeys.Where(k => k != "message").Select(k => k + "=" + f[k]));
			Console.WriteLine("[server] " + req.HttpMethod + " " + path + (fields == "" ? "" : " " + fields) + " -> " + note);
			try
			{
				ctx.Response.ContentType = type;
				ctx.Response.ContentLength64 = body.Length;
				ctx.Response.OutputStream.Write(body, 0, body.Length);
				ctx.Response.Close();
			}
			catch (Exception) { } // Stop closed the listener, or the caller left, during this answer
		}
	}

	string Answer(string path, NameValueCollection f)
	{
		User me = f["user_id"] != null ? users.Find(u => u.Id.ToString() == f["user_id"]) : Find(f["username"]);
		User other = Find(f["friendname"]);
		switch (path)
		{
		case "create-user.php":
			if (me != null) return "-2";
			string email = f["email"] ?? "";
			if (!Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$")) return "-4";
			if (users.Exists(u => Same(u.Email, email))) return "-3";
			return Add(f["username"], email, f["message"]).Id.ToString();

		case "login.php":
			return me != null && me.Password != null && me.Password == f["message"] ? me.Id.ToString() : "-1";

		case "facebook-login.php":
		{
			string fb = f["fb_id"] ?? "", mail = f["email"] ?? "";
			User u = users.Find(x => fb != "" && x.FbId == fb) ?? users.Find(x => mail != "" && Same(x.Email, mail));
			if (u == null)
			{
				string name = f["username"] ?? "";
				for (int n = 2; Find(name) != null; n++) name = f["username"] + n;
				u = Add(name, mail, null);
			}
			if (fb != "") u.FbId = fb;
			return Json(new Dictionary<string, object> { { "user_id", u.Id.ToString() }, { "username", u.Name } });
		}

		case "forgotPassword.php":
			me = Find(f["UserName"]);
			if (me == null) return "-1";
			if (me.Email == "") return "-2";
			me.Password = new string(Enumerable.Range(0, 8).Select(i => "abcdefghjkmnpqrstuvwxyz23456789"[random.Next(31)]).ToArray());
			Console.WriteLine("[mail] To: " + me.Email + " | Subject: Password reset | Hello " + me.Name + ", your password has been reset. Your new password is: " + me.Password);
			return "0";

		case "post-score.php":
			if (me == null) return "-1";
			foreach (string b in Boards)
				if (int.TryParse(f[b], out int s) && (!me.Best.TryGetValue(b, out int old) || s > old)) me.Best[b] = s;
			return "0";

		case "get-scores.php":
			return Json(Boards.ToDictionary(b => b, b => (object)users.Where(u => u.Best.ContainsKey(b)).OrderByDescending(u => u.Best[b]).Take(10)
				.Select(u => new Dictionary<string, object> { { "username", u.Name }, { "score", u.Best[b] } }).ToList()));

		case "sync-scores.php":
		{
			if (me == null) return Fail("Unknown user");
			foreach (string c in Counters) // an upload carries what the device holds: it adds to the account's counters
				if (int.TryParse(f[c], out int v)) me.Counts[c] += v;
			return Json(Counters.ToDictionary(c => c, c => (object)me.Counts[c].ToString()));
		}

		case "sync-stats.php":
			if (me == null) return Fail("Unknown user");
			int.TryParse(f["unsynced_credit"], out int credit);
			me.Credit += credit;
			Union(me.Clothing, f["unsynced_unlocked_clothing"]);
			Union(me.Levels, f["unsynced_unlocked_levels"]);
			return Json(new Dictionary<string, object> { { "success", true }, { "credit", me.Credit },
				{ "unlocked_clothing", string.Join("|", me.Clothing) }, { "unlocked_levels", string.Join("|", me.Levels) } });

		case "get-rooms.php":
			return Json(new Dictionary<string, object> { { "friendRequests", Requests(me).Count().ToString() },
				{ "roomData", users.Where(u => me != null && u.InviteRoom != "" && Same(u.InviteFriend, me.Name)).Select(u => Row(u, true)).ToList() } });

		case "create-room.php":
			if (me == null) return "-1";
			me.InviteFriend = f["friendname"] ?? "";
			me.InviteRoom = f["roomname"] ?? "";
			return "0";

		case "get-friends.php":
			return Json(new Dictionary<string, object> { { "friends", Rows(me?.Friends) }, { "requests", Rows(Requests(me)) },
				{ "sent_requests", Rows(me?.Sent) }, { "recent", Rows(me?.Recent) } });

		case "set-status.php":
			if (me == null || other == null || me == other) return "-1";
			switch (f["status"])
			{
			case "sent_request": // a request to someone who already asked us makes friends
				if (me.Friends.Contains(other)) return "0";
				if (other.Sent.Contains(me)) Befriend(me, other); else me.Sent.Add(other);
				return "0";
			case "friends":
				if (!other.Sent.Contains(me)) return "-1";
				Befriend(me, other);
				return "0";
			case "remove":
				me.Friends.Remove(other); other.Friends.Remove(me);
				me.Sent.Remove(other); other.Sent.Remove(me);
				return "0";
			}
			return "-1";

		case "set-recent.php":
			if (me == null || other == null || me == other) return "-1";
			me.Recent.Remove(other);
			me.Recent.Insert(0, other);
			if (me.Recent.Count > 10) me.Recent.RemoveAt(10);
			return "0";

		case "search.php":
			return Json(users.Where(u => u.Name.Contains(f["query"] ?? "", StringComparison.OrdinalIgnoreCase)).Select(u => Row(u, false)).ToList());

		case "set-my-fb.php":
			if (me == null) return "-1";
			me.FbId = f["myID"] ?? "";
			return "0";

		case "add-fb.php": // friends who play: befriend the accounts with those Facebook ids
		{
			if (me == null) return "-1";
			string[] ids = (f["list"] ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries);
			List<User> found = users.Where(u => u != me && u.FbId != "" && ids.Contains(u.FbId)).ToList();
			foreach (User u in found) Befriend(me, u);
			return found.Count.ToString();
		}
		}
		return null;
	}

	User Add(string name, string email, string password)
	{
		User u = new User { Id = users.Count + 1, Name = name ?? "", Email = email, Password = password };
		users.Add(u);
		return u;
	}

	User Find(string name) { return name == null ? null : users.Find(u => Same(u.Name, name)); }

	static bool Same(string a, string b) { return string.Equals(a, b, StringComparison.OrdinalIgnoreCase); }

	IEnumerable<User> Requests(User me) { return users.Where(u => me != null && u.Sent.Contains(me)); }

	static void Befriend(User a, User b)
	{
		a.Friends.Add(b); b.Friends.Add(a);
		a.Sent.Remove(b); b.Sent.Remove(a);
	}

	static void Union(List<string> have, string items)
	{
		foreach (string i in (items ?? "").Split('|', StringSplitOptions.RemoveEmptyEntries))
			if (!have.Contains(i)) have.Add(i);
	}

	// A player as the game's Player.LoadData reads one; an invite also names its room.
	static Dictionary<string, object> Row(User u, bool invite)
	{
		Dictionary<string, object> row = new Dictionary<string, object> { { "username", u.Name } };
		foreach (string c in Counters) row[c] = u.Counts[c].ToString();
		if (invite) row["roomname"] = u.InviteRoom;
		return row;
	}

	static List<Dictionary<string, object>> Rows(IEnumerable<User> us)
	{
		return (us ?? Enumerable.Empty<User>()).Select(u => Row(u, false)).ToList();
	}

	static string Fail(string message)
	{
		return Json(new Dictionary<string, object> { { "success", false }, { "error_message", message } });
	}

	static string Json(object o) { return JsonSerializer.Serialize(o); }
}
