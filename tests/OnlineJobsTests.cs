// The online jobs (JOBS.md 13, 14, 17's friends lists and the Facebook tab, 19's house ad and push message), each
// run from the host's scenes by typed commands against the web server stand-in (and the Photon relay for the
// lobby), both started here on free loopback ports.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// Runs each online job against this class's own web server and relay. The constructor resets the
/// static state that the jobs share (base URL, relay setting, multiplayer singleton, push text
/// flag, cached Facebook friends, Facebook session). Dispose puts that state back, so one test's
/// log-in or connection never carries into the next.
/// </summary>
public class OnlineJobsTests : HostTest, IDisposable
{
	readonly WebServer server = new WebServer();
	readonly Relay relay = new Relay();
	/// <summary>
	/// The relay setting from before the test; the constructor points the variable at the local
	/// relay and Dispose restores this value.
	/// </summary>
	readonly string relaySetting = Environment.GetEnvironmentVariable("PHOTON_RELAY");
	/// <summary>
	/// Built from a second free port on which nothing is started, so requests sent there fail with
	/// a connection error instead of hanging.
	/// </summary>
	readonly string unreachable; // a web server address nothing answers

	public OnlineJobsTests()
	{
		server.Start(FreePort());
		URLManager.baseURL = server.BaseUrl;
		// Port 0 lets the system choose a port, which relay.Port reports once started.
		relay.Start(0);
		Environment.SetEnvironmentVariable("PHOTON_RELAY", "127.0.0.1:" + relay.Port);
		unreachable = "http://127.0.0.1:" + FreePort() + "/";
		// Cleared so a lobby test makes its own multiplayer manager rather than reusing one from
		// an earlier test.
		MultiplayerMGR.instance = null;
		// Marks the push text as loaded so it is not fetched at start; only the house ad job sets
		// this back to false.
		PushNotificationManager.textLoaded = true;
		ShowFriendList.fbFriends = null;
		FB.Logout();
	}

	public void Dispose()
	{
		// Disconnect comes before the relay stops; the steps below let the disconnect run to its
		// end inside this test.
		PhotonNetwork.Disconnect();
		EngineHost.Step(); // its callback is dispatched here, not in the next test
		EngineHost.Step();
		EngineHost.Step();
		relay.Stop();
		server.Stop();
		Environment.SetEnvironmentVariable("PHOTON_RELAY", relaySetting);
	}

	/// <summary>
	/// Every host starts as a first run; extra prefs follow the "key=i:number" or "key=s:text" form
	/// used by the tests.
	/// </summary>
	void Start(params string[] prefs) { StartHost(new[] { "FirstRun=i:1" }.Concat(prefs)); }

	/// <summary>Runs frames in real time until the server's answer has come through, then two more (new objects start).</summary>
	static void Until(Func<bool> done)
	{
		// At most 1000 frames with a 5 ms sleep after each, so a missing answer fails the assert
		// after roughly five seconds plus frame time.
		for (int i = 0; i < 1000 && !done(); i++) { EngineHost.Step(); Thread.Sleep(5); }
		Assert.True(done());
		EngineHost.Step();
		EngineHost.Step();
	}

	static bool Active(string name) { GameObject go = Host.Find(name); return go != null && go.activeInHierarchy; }
	/// <summary>
	/// Returns the first UILabel text under the object, or null when the object or its label is
	/// absent.
	/// </summary>
	static string Text(string name) { UILabel l = Host.Find(name)?.GetComponentInChildren<UILabel>(); return l == null ? null : l.text; }
	/// <summary>
	/// Paths to the first cloned row in a player list and to that row's button.
	/// </summary>
	const string Row = "PlayerButton(Clone)/Player", RowButton = "PlayerButton(Clone)/Button";

	/// <summary>
	/// Talks to the server directly, not through the game, to seed accounts or read what the server
	/// stored; blocks on each result.
	/// </summary>
	string Post(string path, string form)
	{
		using (HttpClient client = new HttpClient())
			return client.PostAsync(server.BaseUrl + path, new StringContent(form, System.Text.Encoding.UTF8, "application/x-www-form-urlencoded")).Result.Content.ReadAsStringAsync().Result;
	}

	/// <summary>
	/// The waits before and after the click let the current and the next scene settle.
	/// </summary>
	void Go(string scene) { Run("wait 2", "click " + scene, "wait 2"); }

	void Register(string name, string email, string pass, string confirm)
	{
		Run("type RegisterPanel/Username " + name, "type RegisterPanel/Email " + email, "type RegisterPanel/Password " + pass,
			"type RegisterPanel/ConfirmPassword " + confirm, "click Submit");
	}

	/// <summary>
	/// Waits for the alert line to be printed, then dismisses it; the reply "answered Okay" shows
	/// that an alert was actually open.
	/// </summary>
	void Alert(string line)
	{
		Until(() => output.ToString().Contains(line));
		Assert.Equal("answered Okay", Run("alert Okay"));
	}

	[Fact]
	public void Job13_AccountLeaderboardAndSync()
	{
		// Alice already exists on the server, so a later registration under her name is refused as
		// taken.
		Post("create-user.php", "username=alice&email=alice@example.com&message=secret1");
		// Prefs saved before any account exists: the 2500 level score becomes carl's leaderboard
		// entry, and the counters and credit are uploaded after log-in.
		Start("HighscoreLevel1=i:2500", "multi_tc_wins=i:3", "multi_tc_losses=i:1", "credit=i:700",
			"unlocked_clothing=s:player_tshirt_style-0|player_pants_style-0|player_hat-2|player_hat-3|player_stick-2|powerup");
		Go("Leaderboard");
		Assert.True(Active("LoginPanel"));
		// Each registration below breaks one rule in turn (empty fields, mismatch, short password,
		// bad character, taken name) before a valid one.
		Run("click Register", "click Submit");
		Alert("[alert] Error: Please complete all fields. [Okay]");
		Register("carl", "carl@example.com", "secret1", "secret2");
		Alert("[alert] Error: Passwords do not match [Okay]");
		Register("carl", "carl@example.com", "abc", "abc");
		Alert("[alert] Error: Password must be at least 6 characters long. [Okay]");
		Register("carl!", "carl@example.com", "secret1", "secret1");
		Alert("[alert] Error: Username can only be letters and numbers. [Okay]");
		Register("alice", "carl@example.com", "secret1", "secret1");
		Alert("[alert] Error: Username is taken. [Okay]");
		Register("carl", "carl@example.com", "secret1", "secret1");
		Until(() => Text("Callup") == "1. carl 2500\n");
		Assert.Equal("carl", PlayerPrefs.GetString("username"));
		Assert.True(Active("MainPanel") && Active("Logout"));

		// win/loss counters: the saved ones uploaded at log-in, a recorded win added and the server's totals kept
		Until(() => Post("sync-scores.php", "username=carl").Contains("\"multi_tc_wins\":\"3\""));
		// The server holds 3 wins, so one more win comes back as 4 in the local pref.
		WinLossManager.instance.AddTCWin();
		Until(() => PlayerPrefs.GetInt("multi_tc_wins") == 4);
		Assert.Equal("none", PlayerPrefs.GetString("scoreToSync"));
		// with the server out of reach: both results wait for the next sync, and so does a device's first full upload
		URLManager.baseURL = unreachable;
		WinLossManager.instance.AddTCWin();
		WinLossManager.instance.AddTCLoss();
		URLManager.baseURL = server.BaseUrl;
		WinLossManager.instance.CheckSavedSync();
		Until(() => PlayerPrefs.GetInt("multi_tc_wins") == 5 && PlayerPrefs.GetInt("multi_tc_losses") == 2);
		URLManager.baseURL = unreachable;
		// Zero marks a device that has not yet made its full upload, which fails here while the
		// server is out of reach.
		PlayerPrefs.SetInt("IsLatestVersion", 0);
		WinLossManager.instance.CheckSavedSync();
		// Splitting into three parts means "Error Syncing Scores" appears exactly twice in all
		// output so far.
		Until(() => output.ToString().Split("Error Syncing Scores").Length == 3);
		Assert.Equal(0, PlayerPrefs.GetInt("IsLatestVersion"));
		URLManager.baseURL = server.BaseUrl;
		WinLossManager.instance.CheckSavedSync();
		Until(() => PlayerPrefs.GetInt("IsLatestVersion") == 1);
		// coins and clothing: uploaded by ItemSyncManager when the main panel opened
		Until(() => PlayerPrefs.HasKey("unsynced_coins"));
		string stats = Post("sync-stats.php", "user_id=" + PlayerPrefs.GetInt("user_id"));
		Assert.Contains("\"credit\":700", stats);
		Assert.Contains("player_hat-3", stats);

		Run("click Logout");
		// Logging out writes -1 as the user id.
		Assert.Equal(-1, PlayerPrefs.GetInt("user_id"));
		URLManager.baseURL = unreachable;
		Run("type LoginPanel/Username carl", "type LoginPanel/Password secret1", "click Login");
		Alert("[alert] Error: Could not reach the server. [Okay]");
		URLManager.baseURL = server.BaseUrl;
		Run("type LoginPanel/Username carl", "type LoginPanel/Password wrong99", "click Login");
		Alert("[alert] Error: Username or password is incorrect. [Okay]");
		Run("type LoginPanel/Password secret1", "click Login");
		// Carl was the second account created, after alice, so his id is 2.
		Until(() => PlayerPrefs.GetInt("user_id") == 2);
		Run("click Logout", "type LoginPanel/Username nobody", "click ResetPassword");
		Alert("[alert] Error: No user exists with that username. [Okay]");
		Run("type LoginPanel/Username carl", "click ResetPassword");
		Alert("[alert] Email Sent: Please check your email to reset your password. [Okay]");
		// After the reset the old password no longer logs in, and the server answers -1.
		Assert.Equal("-1", Post("login.php", "username=carl&message=secret1"));
		Assert.DoesNotContain("[error]", output.ToString());
	}

	[Fact]
	public void Job14_FacebookLogInAndLikeScore()
	{
		Start();
		Go("Leaderboard");
		// A first Facebook log-in with the server unreachable cannot create the user and leaves
		// the login panel showing.
		URLManager.baseURL = unreachable;
		Run("click LoginPanel/Facebook");
		Alert("[alert] Error: Error Creating User. [Okay]");
		Assert.True(Active("LoginPanel"));
		URLManager.baseURL = server.BaseUrl;
		Run("click LoginPanel/Facebook");
		Until(() => PlayerPrefs.GetInt("user_id") > 0);
		int id = PlayerPrefs.GetInt("user_id");
		Assert.Equal("Sam Skater", PlayerPrefs.GetString("username"));
		Assert.Contains("[facebook] logged in as Sam Skater", output.ToString());
		Run("click Logout", "click LoginPanel/Facebook");
		// A second Facebook log-in reaches the same user id, so no new account is made.
		Until(() => PlayerPrefs.GetInt("user_id") == id);
		Assert.Contains("\"user_id\":\"" + id + "\"", Post("facebook-login.php", "fb_id=100000000000001"));
		// Sets the score directly; Like then posts that score as a Facebook object.
		ScoreManager.score = 1234;
		Run("click Like");
		Assert.Contains("[facebook] POST /me/objects/", output.ToString());
		Assert.Contains("[alert] Success: You liked your score on Facebook. [Okay]", output.ToString());
		Run("alert Okay");
		// a player who grants no email is logged in all the same
		string userFile = Facebook.FacebookSettings.UserFile;
		Facebook.FacebookSettings.UserFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
		File.WriteAllText(Facebook.FacebookSettings.UserFile, "{\"id\":\"100000000000009\",\"name\":\"Pat Quiet\",\"first_name\":\"Pat\",\"last_name\":\"Quiet\",\"friends\":[]}");
		try
		{
			Run("click Logout", "click LoginPanel/Facebook");
			Until(() => PlayerPrefs.GetString("username") == "Pat Quiet" && Active("MainPanel"));
		}
		finally { Facebook.FacebookSettings.UserFile = userFile; }
		Assert.DoesNotContain("[error]", output.ToString());
	}

	void OpenFriends()
	{
		Go("Multiplayer");
		// The lobby appears only once the relay connection is made.
		Until(() => Active("Lobby"));
		Run("click Friends");
		Until(() => Active("FriendsMenu"));
		Run("wait 0.2");
	}

	[Fact]
	public void Job17_FriendsSearchRequestAcceptRemove()
	{
		Post("create-user.php", "username=alice&email=alice@example.com&message=secret1");
		Post("create-user.php", "username=bob&email=bob@example.com&message=secret1");
		// These prefs start the host already logged in as bob, the second account created.
		Start("user_id=i:2", "username=s:bob");
		OpenFriends();
		Run("click AllTab", "type SearchBox ali", "click SearchButton");
		Until(() => Active(Row));
		Assert.Equal("alice W:0 L:0", Text(Row));
		Run("click " + RowButton);
		Assert.Equal("Send frend request to alice?", Text("Message"));
		Run("click ButtonLeft");
		// The button reads Sent once the server has stored the request.
		Until(() => Text(RowButton) == "Sent");
		Run("click SentTab");
		Until(() => Text(Row) == "alice W:0 L:0");

		// alice logs in on this device, sees the request and accepts, then removes bob
		Run("click Back", "click Logout", "type LoginPanel/Username alice", "type LoginPanel/Password secret1", "click Login");
		Until(() => PlayerPrefs.GetString("username") == "alice" && Active("MainPanel"));
		Run("click Back");
		OpenFriends();
		// The tab title carries the number of pending requests.
		Assert.Equal("Requests (1)", Text("RequestsTab"));
		Run("click RequestsTab");
		Assert.Equal("bob W:0 L:0", Text(Row));
		Assert.Equal("Accept", Text(RowButton));
		Run("click " + RowButton);
		Until(() => Text("RequestsTab") == "Requests (0)");
		Run("click FriendsTab");
		Assert.Equal("bob W:0 L:0", Text(Row));
		Assert.Equal("Remove", Text(RowButton));
		Run("click " + RowButton);
		Assert.Equal("Are you sure you want to remove bob?", Text("Message"));
		Run("click ButtonLeft");
		// First confirms the removal on the server, then waits for the row to leave the list on
		// screen.
		Until(() => Post("get-friends.php", "username=alice").Contains("\"friends\":[]"));
		Until(() => !Active(Row));
		Assert.DoesNotContain("[error]", output.ToString());
	}

	[Fact]
	public void Job17_FacebookTabInvitesAndBefriends()
	{
		// Alex is registered under one of the profile's Facebook ids, so after log-in he shows up
		// as a friend while the others are listed for invitation.
		Post("facebook-login.php", "fb_id=100000000000002&email=alex@example.com&username=Alex Player");
		Start();
		Go("Leaderboard");
		Run("click LoginPanel/Facebook");
		Until(() => Active("MainPanel"));
		Run("click Back");
		OpenFriends();
		Run("click FacebookTab");
		Assert.Equal("Jordan Friend", Text(Row));
		Assert.Equal("Invite", Text(RowButton));
		// Only the two Facebook friends without accounts are listed, in this order.
		Assert.Equal(new[] { "Jordan Friend", "Riley Stone" }, Host.Find("ButtonHolder").GetComponentsInChildren<PlayerButton>().Select(b => b.playerLabel.text));
		Run("click " + RowButton);
		Assert.Contains("[facebook] app invite: ", output.ToString());
		Run("click FriendsTab");
		Until(() => Active(Row) && Text(Row) == "Alex Player W:0 L:0");
		// a friends upload that fails is made again at the next Facebook session
		FB.Logout();
		ShowFriendList.fbFriends = null;
		PlayerPrefs.SetInt("HasSyncedWithFacebook", 0);
		URLManager.baseURL = unreachable;
		FB.Login("email", null);
		Until(() => ShowFriendList.fbFriends != null);
		// The sleep and extra frame give the failed upload time to finish before the flag is
		// checked.
		Thread.Sleep(500);
		Run("wait 0.1");
		Assert.Equal(0, PlayerPrefs.GetInt("HasSyncedWithFacebook"));
		Assert.DoesNotContain("[error]", output.ToString());
	}

	[Fact]
	public void Job19_HouseAdAndPushMessage()
	{
		// Sets the private last-ad time far in the past, so the interval between ads has already
		// passed and the house ad can show at once.
		typeof(Advertisement).GetField("timeOfLastAddShown", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, -10000f);
		// Lets the push manager load its text, which saves the message and schedules the
		// notification 86400 s (one day) ahead.
		PushNotificationManager.textLoaded = false;
		Start();
		Until(() => PlayerPrefs.GetString("local_push_message").StartsWith("Your rink misses you!"));
		Assert.Contains("[notification] in 86400 s: Come back and play!: Your rink misses you!", output.ToString());
		Go("Leaderboard");
		Until(() => Active("AdButton"));
		Assert.True(Active("Cancel"));
		Run("click AdButton");
		Assert.Contains("[url] https://example.com/more-games", output.ToString());
		Run("click Cancel");
		// Cancel closes the ad and its own button together.
		Assert.False(Active("AdButton") || Active("Cancel"));
		Assert.DoesNotContain("[error]", output.ToString());
	}
}
