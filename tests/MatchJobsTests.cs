// The two-player jobs (JOBS.md 15, 16 and 17's game invite), played as two players would: two host processes
// (`dotnet Example.dll`, each with its own prefs) against one server (web and relay) started here on free loopback
// ports. Each player types host commands; every step waits for the line it expects, bounded in time.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using Xunit;

public sealed class MatchJobsTests : IDisposable
{
	readonly WebServer web = new WebServer();
	readonly Relay relay = new Relay();
	readonly List<Player> players = new List<Player>();

	public MatchJobsTests()
	{
		web.Start(GameTest.FreePort());
		relay.Start(0);
	}

	public void Dispose()
	{
		foreach (Player p in players) p.Quit();
		relay.Stop();
		web.Stop();
	}

	/// <summary>One host process: commands go to its input, its output lines are read as they come.</summary>
	sealed class Player
	{
		readonly Process process;
		readonly List<string> lines = new List<string>();
		int seen;

		public Player(MatchJobsTests t, string prefs)
		{
			string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");
			File.WriteAllText(file, "FirstRun=i:1\n" + prefs);
			ProcessStartInfo start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false };
			start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Example.dll"));
			start.ArgumentList.Add("--prefs");
			start.ArgumentList.Add(file);
			start.Environment["GAME_SERVER_URL"] = t.web.BaseUrl;
			start.Environment["PHOTON_RELAY"] = "127.0.0.1:" + t.relay.Port;
			process = Process.Start(start);
			process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (lines) lines.Add(e.Data); };
			process.BeginOutputReadLine();
			t.players.Add(this);
		}

		public Player Do(params string[] commands)
		{
			foreach (string c in commands) process.StandardInput.WriteLine(c);
			return this;
		}

		/// <summary>The next output line containing text (the lines before it are passed over).</summary>
		public string Expect(string text, int seconds = 30)
		{
			for (DateTime end = DateTime.Now.AddSeconds(seconds); DateTime.Now < end; Thread.Sleep(10))
				lock (lines)
					for (; seen < lines.Count; seen++)
						if (lines[seen].Contains(text)) return lines[seen++];
			lock (lines) throw new Exception("no \"" + text + "\" in:\n" + string.Join("\n", lines));
		}

		/// <summary>Runs commands and expects, in order, one line for each text.</summary>
		public Player Sees(string command, params string[] texts)
		{
			Do(command);
			foreach (string t in texts) Expect(t);
			return this;
		}

		/// <summary>The line `show NAME` prints (the object, or "no NAME").</summary>
		public string Show(string name)
		{
			Do("show " + name);
			string head = name.Substring(name.LastIndexOf('/') + 1) + " ";
			for (string line; ; ) if ((line = Expect(name.Substring(name.LastIndexOf('/') + 1))).StartsWith(head) || line == "no " + name) return line;
		}

		/// <summary>Shows NAME every 0.2 s of game time until it has text.</summary>
		public string Until(string name, string text)
		{
			for (int i = 0; i < 200; i++, Sees("wait 0.2", "waited"))
			{
				string line = Show(name);
				if (line.Contains(text)) return line;
			}
			throw new Exception(name + " never showed " + text);
		}

		public void Quit()
		{
			if (!process.HasExited) process.StandardInput.WriteLine("quit");
			if (!process.WaitForExit(5000)) process.Kill();
		}
	}

	/// <summary>Waits until the server holds count of this counter for the player. (The game syncs a game over's two
	/// results one request after the other, a while after the game over shows.)</summary>
	void Recorded(string user, string counter, int count = 1)
	{
		string record = "", held = "\"" + counter + "\":\"" + count + "\"";
		for (int i = 0; i < 100 && !record.Contains(held); i++, Thread.Sleep(50))
			using (var client = new System.Net.Http.HttpClient())
				record = client.PostAsync(web.BaseUrl + "sync-scores.php", new System.Net.Http.FormUrlEncodedContent(
					new Dictionary<string, string> { { "username", user } })).Result.Content.ReadAsStringAsync().Result;
		Assert.Contains(held, record);
	}

	/// <summary>A new player: registers and logs in on the Multiplayer screen, leaves for the main menu and comes
	/// back to the lobby.</summary>
	Player Enter(string name, string prefs = "")
	{
		Player p = new Player(this, prefs);
		p.Do("speed 10", "wait 2").Sees("click Camera/Multiplayer", "clicked", "[photon] OnJoinedLobby");
		p.Do("click LoginPanel/Register", "type RegisterPanel/Username " + name, "type RegisterPanel/Email " + name + "@example.com",
			"type RegisterPanel/Password secret1", "type RegisterPanel/ConfirmPassword secret1").Sees("click RegisterPanel/Submit", "[push] registered");
		p.Until("Lobby", "Lobby active"); // logged in: no answer is left to reconnect after Back
		p.Sees("click Back", "[photon] OnDisconnectedFromPhoton");
		p.Do("wait 2").Sees("click Camera/Multiplayer", "clicked", "[photon] OnJoinedLobby");
		return p;
	}

	[Fact]
	public void Job15_LobbyRandomRankedAndNoOpponent()
	{
		Player a = Enter("alice"), b = Enter("bob", "ranked_wins=i:1\n");
		a.Sees("show PlayerCountLabel", "text=\"2 players online\"");
		// Alone in a random room: after 30 s "Sorry!" and back to the lobby.
		a.Sees("click PlayRandom", "Found rooms: 0", "[photon] OnCreatedRoom").Sees("show StatusLabel", "Searching for a player...");
		a.Sees("wait 31", "ShowLobby").Sees("show Popup(Clone)/Message", "We could not find a player").Sees("click Popup(Clone)/ButtonMiddle", "clicked");
		// Random: alice's room is found by bob.
		a.Sees("click PlayRandom", "[photon] OnCreatedRoom");
		b.Sees("click PlayRandom", "Found rooms: 1", "[photon] OnJoinedRoom").Sees("show StatusLabel", "text=\"alice\"");
		a.Expect("[photon] OnPhotonPlayerConnected #2 'bob'");
		a.Sees("show StatusLabel", "text=\"bob\"").Sees("show WaitingLabel", "inactive").Sees("show PlayButton", "PlayButton active");
		b.Sees("show WaitingLabel", "Host is configuring game...");
		// Bob backs out to the lobby; alice is told and is back in the lobby too.
		b.Sees("click Back", "ShowLobby");
		a.Expect("[alert] Multiplayer: Opponent has left the game.");
		a.Expect("ShowLobby");
		a.Sees("alert Okay", "answered");
		// Ranked: carol's room (skill -5) is listed first but full, so alice (skill 0) makes "1~0"; bob (skill 1)
		// tries the nearest room first and joins alice.
		using (TcpClient carol = new TcpClient("127.0.0.1", relay.Port))
		{
			StreamWriter w = new StreamWriter(carol.GetStream()) { AutoFlush = true };
			w.WriteLine("{\"t\":\"hello\",\"name\":\"carol (-5)\"}");
			w.WriteLine("{\"t\":\"create\",\"room\":\"3~-5\",\"max\":1,\"open\":true,\"visible\":true}");
			a.Sees("wait 1", "waited").Sees("click PlayRanked", "JOINING 3~-5", "[photon] OnPhotonJoinRoomFailed", "[photon] OnCreatedRoom");
			b.Sees("click PlayRanked", "RANKED LENGTH: 2", "JOINING 1~0", "[photon] OnJoinedRoom").Sees("show StatusLabel", "text=\"alice (0)\"");
			a.Expect("[photon] OnPhotonPlayerConnected #2 'bob (1)'");
		}
	}

	static float[] Pos(string shown)
	{
		string p = shown.Split("pos=(")[1].Split(')')[0];
		return Array.ConvertAll(p.Split(", "), x => float.Parse(x, CultureInfo.InvariantCulture));
	}

	/// <summary>Swipes up from the stick at the net (easy control). The swipe's height h pushes the puck forward
	/// h/16 and up 0.66 of that (at least 7), turned by the behind camera's 15 degree tilt; the puck lands and
	/// slides on, so h picks the range. Its sideways part is 10 times the swipe's unit x, so x sets the line.</summary>
	static void Shoot(Player p, bool miss, string sent)
	{
		float[] g = Pos(p.Show("Net")), k = Pos(p.Show("Puck"));
		float dx = g[0] - k[0], dz = g[2] - k[2];
		int h = dz < 12.5f ? 115 : dz < 17f ? 160 : dz < 24f ? 200 : 250;
		float z = h / 16f, up = Math.Clamp(0.66f * z, 7f, 20f);
		float nx = Math.Clamp((up * 0.2588f + z * 0.9659f) / 10f * dx / dz, -0.8f, 0.8f);
		int x = (int)Math.Round(600 + nx * h / Math.Sqrt(1 - nx * nx) + (miss ? 150 : 0));
		p.Sees("swipe 600 100 " + x + " " + (100 + h), sent, "swiped");
	}

	[Fact]
	public void Job16_ClassicThenTimeChallengeChatPlayAgainAndLeave()
	{
		Player a = Enter("alice"), b = Enter("bob");
		a.Sees("click PlayRandom", "[photon] OnCreatedRoom");
		b.Sees("click PlayRandom", "[photon] OnJoinedRoom");
		a.Expect("[photon] OnPhotonPlayerConnected");
		// The host picks classic and Level1; the other sees it. Play loads the same goals on both.
		a.Sees("click Classic", "getModeAndLevel").Sees("click Level1", "getModeAndLevel");
		b.Expect("getModeAndLevel");
		b.Expect("getModeAndLevel");
		Assert.Contains("sprite=button_blank", b.Show("Classic"));
		Assert.Contains("sprite=button_blank", b.Show("Level1"));
		Assert.Contains("sprite=Previewimg_multiplayer_1", b.Show("Preview"));
		a.Do("seed 6", "click PlayButton");
		foreach (Player p in new[] { a, b }) p.Sees("wait 2", "getLoadLevel", "Instantiating player mode 1", "waited");
		Assert.Equal(a.Show("Net"), b.Show("Net"));
		// Chat both ways.
		a.Sees("click ChatButton", "clicked").Do("type EntryLabel hi bob").Sees("click Chat/Send", "clicked");
		b.Until("Chat/Lines", "alice: hi bob");
		b.Sees("click ChatButton", "clicked").Do("type EntryLabel hi alice").Sees("click Chat/Send", "clicked");
		a.Until("Chat/Lines", "bob: hi alice");
		// Classic: turns alternate, each shot is replayed on the other side; bob misses once, alice gets 8 first.
		Player[] shooters = { a, b };
		for (int turn = 0; !a.Sees("wait 0.3", "waited").Show("NetworkGameOver").Contains("NetworkGameOver active"); turn++)
		{
			Assert.True(turn < 40, "no winner after 40 shots");
			Player s = shooters[turn % 2], o = shooters[1 - turn % 2];
			s.Until("TurnLabel", "Your Turn");
			Shoot(s, turn == 1, "Sending networkShot");
			o.Expect("Reset called from networkshot");
			o.Until("TurnLabel", "Your Turn");
		}
		a.Until("netHeader", "You win!");
		b.Until("netHeader", "You lose!");
		Assert.Contains("\"8\"", a.Show("netEndScore"));
		Assert.Contains("\"7\"", a.Show("OppScore"));
		Recorded("alice", "multi_classic_wins");
		Recorded("bob", "multi_classic_losses");
		// Play again: a time challenge; alice scores once, the clocks run out, the scores are compared.
		b.Sees("click NetworkGameOver/PlayAgain", "sendPlayAgain");
		a.Expect("getPlayAgain");
		a.Sees("click NetworkGameOver/PlayAgain", "sendPlayAgain");
		a.Until("PlayButton", "PlayButton active");
		a.Sees("click TimeChallenge", "getModeAndLevel");
		b.Until("TimeChallenge", "sprite=button_blank");
		a.Do("seed 6", "click PlayButton");
		foreach (Player p in new[] { a, b }) p.Sees("wait 2", "getLoadLevel", "Instantiating player", "waited");
		Shoot(a, false, "[sound] Sounds/Shoot");
		b.Until("Highscore", "text=\"2");
		a.Until("netHeader", "You win!");
		b.Until("netHeader", "You lose!");
		Assert.Equal(a.Show("netEndScore").Split('"')[1], b.Show("OppScore").Split('"')[1]);
		Recorded("alice", "multi_tc_wins");
		Recorded("bob", "multi_tc_losses");
		// Each decided match counts once in the ranked totals.
		Recorded("alice", "ranked_wins", 2);
		Recorded("bob", "ranked_losses", 2);
		// Alice quits: bob is told and goes back to the lobby.
		a.Sees("click NetworkGameOver/Quit", "clicked");
		b.Expect("[alert] Multiplayer: Opponent has left the game.");
		b.Until("StatusLabel", "PLAYER LOBBY");
	}

	[Fact]
	public void Job17_InviteAFriendWhoSeesItAndJoins()
	{
		Player a = Enter("alice"), b = Enter("bob");
		a.Sees("click Lobby/Friends", "clicked").Until("RecentTab", "sprite=button_blank");
		a.Sees("click AllTab", "clicked").Do("type SearchBox bob");
		a.Sees("click SearchButton", "RESULT:[{\"username\":\"bob\"").Sees("wait 0.5", "waited");
		a.Sees("click PlayerButton(Clone)/Player", "Inviting bob", "[photon] OnCreatedRoom").Sees("show StatusLabel", "Waiting for player...");
		b.Until("GameA/Name", "Name active text=\"alice W:0 L:0\"");
		b.Sees("click GameA/Join", "[photon] OnJoinedRoom").Sees("show StatusLabel", "text=\"alice\"");
		a.Expect("[photon] OnPhotonPlayerConnected #2 'bob'");
		a.Sees("show StatusLabel", "text=\"bob\"");
	}
}
