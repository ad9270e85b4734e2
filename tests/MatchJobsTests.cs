// The two-player jobs (JOBS.md 15, 16 and 17's game invite), played as two players would: two host processes
// (`dotnet Example.dll`, each with its own prefs) against one server (web and relay) started here on free loopback
// ports. Each player types host commands; every step waits for the line it expects, bounded in time.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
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
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		int port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		web.Start(port);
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

		public void Quit()
		{
			if (!process.HasExited) process.StandardInput.WriteLine("quit");
			if (!process.WaitForExit(5000)) process.Kill();
		}
	}

	/// <summary>A new player: registers and logs in on the Multiplayer screen, leaves for the main menu and comes
	/// back to the lobby.</summary>
	Player Enter(string name, string prefs = "")
	{
		Player p = new Player(this, prefs);
		p.Do("speed 10", "wait 2").Sees("click Camera/Multiplayer", "clicked", "[photon] OnJoinedLobby");
		p.Do("click LoginPanel/Register", "type RegisterPanel/Username " + name, "type RegisterPanel/Email " + name + "@example.com",
			"type RegisterPanel/Password secret1", "type RegisterPanel/ConfirmPassword secret1").Sees("click RegisterPanel/Submit", "[push] registered");
		p.Sees("wait 1", "waited").Sees("click Back", "[photon] OnDisconnectedFromPhoton");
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

	[Fact]
	public void Job17_InviteAFriendWhoSeesItAndJoins()
	{
		Player a = Enter("alice"), b = Enter("bob");
		a.Sees("click Lobby/Friends", "clicked").Sees("click AllTab", "clicked").Do("type SearchBox bob");
		a.Sees("click SearchButton", "RESULT:[{\"username\":\"bob\"").Sees("wait 0.5", "waited");
		a.Sees("click PlayerButton(Clone)/Player", "Inviting bob", "[photon] OnCreatedRoom").Sees("show StatusLabel", "Waiting for player...");
		b.Sees("wait 6", "waited").Sees("show GameA/Name", "Name active text=\"alice W:0 L:0\"");
		b.Sees("click GameA/Join", "[photon] OnJoinedRoom").Sees("show StatusLabel", "text=\"alice\"");
		a.Expect("[photon] OnPhotonPlayerConnected #2 'bob'");
		a.Sees("show StatusLabel", "text=\"bob\"");
	}
}
