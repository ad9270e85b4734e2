// The menu-side jobs (JOBS.md 1, 2, 9, 10, 11, 12, 19), each run from the host's scenes by typed commands.
using System;
using System.Linq;
using System.Reflection;
using Prime31;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives the host's menu scenes with typed commands and checks scene names, sprites, labels, saved
/// prefs and captured output. Start clears StoreManager.lockButtons and writes the prefs file
/// through StartHost; each test then clicks, waits and answers alerts through Run, and inspects the
/// results through Find, Text and Sprite. Two paths are reached through reflection rather than
/// commands: Raise fires GoogleIABManager's private static purchase events, and Job19 resets
/// MasterNotificationSystem's private popup clock. NoErrors scans everything written to the shared
/// output since the test began.
/// </summary>
public class MenuJobsTests : HostTest
{
	/// <summary>Starts the host at MainMenu with these saved prefs ("FirstRun=i:1" skips the tutorial).</summary>
	void Start(params string[] prefs)
	{
		// lockButtons is a static field, so it is cleared before each host starts instead of
		// keeping a value from an earlier test.
		StoreManager.lockButtons = false;
		StartHost(prefs);
	}

	void NoErrors() { Assert.DoesNotContain("[error]", output.ToString()); }

	static GameObject Find(string name) { return Host.Find(name); }
	static string Text(string name) { return Find(name).GetComponentInChildren<UILabel>().text; }
	/// <summary>
	/// Takes the first UISprite on the object or its children, so a button's name returns its
	/// background sprite.
	/// </summary>
	static string Sprite(string name) { return Find(name).GetComponentInChildren<UISprite>().spriteName; }

	[Fact]
	public void Job1_FirstStartPlaysTutorialOnceThenMainMenu()
	{
		// No prefs are given, so FirstRun is absent and the tutorial loads in place of MainMenu.
		Start();
		Run("wait 0.5");
		Assert.Equal("Tutorial", Application.loadedLevelName);
		Assert.Equal(1, PlayerPrefs.GetInt("FirstRun"));
		Assert.Equal("easy", PlayerPrefs.GetString("Control"));
		Assert.Equal(0, PlayerPrefs.GetInt("credit"));
		// The first run writes these defaults: FirstRun 1, easy control, 0 credit and hat 2.
		Assert.Equal(2, PlayerPrefs.GetInt("player_hat"));
		Assert.NotNull(GameObject.FindGameObjectWithTag("GlobalObject"));
		Assert.NotNull(SoundManager.instance);
		Assert.NotNull(MultiplayerMGR.instance);
		UISprite page = Find("Page").GetComponent<UISprite>();
		Run("click Page", "click Page");
		Assert.Equal("tutorial3", page.spriteName);
		Assert.Equal("TutorialAtlas1", page.atlas.name);
		Run("click Page");
		Assert.Equal("tutorial4", page.spriteName);
		Assert.Equal("TutorialAtlas2", page.atlas.name);
		// Two more page clicks end the tutorial; after the scene change, each persistent object
		// must still exist exactly once.
		Run("click Page", "click Page", "wait 1");
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Single(GameObject.FindGameObjectsWithTag("GlobalObject"));
		Assert.Single(GameObject.FindGameObjectsWithTag("SoundMGR"));
		// Saves the prefs before a second Host is built on the same prefsFile; that host is
		// expected to start at MainMenu.
		PlayerPrefs.Save();

		host = new Host(prefsFile);
		Run("wait 1");
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.NotNull(Find("Challenge"));
		NoErrors();
	}

	[Fact]
	public void Job2_LevelSelectShowsScoresLocksAndBuysLevel5()
	{
		Start("FirstRun=i:1", "credit=i:2500", "HighscoreLevel1=i:2500", "HighscoreLevel2=i:100");
		Run("wait 2", "click Challenge", "wait 2");
		Assert.Equal("Level_Select_challenge_header", Sprite("Header"));
		Assert.Equal("2500", Text("Highscore1"));
		Assert.False(Find("Lock2").activeInHierarchy);
		// Level 1's highscore unlocks Level 2, but Level 2's 100 leaves Level 3 locked.
		Assert.True(Find("Lock3").activeInHierarchy);
		Assert.True(Find("Level5UnlockNowLabel").activeInHierarchy);

		Run("click Level 5");   // the price exactly
		Assert.Contains("Purchasing level", output.ToString());
		// 2500 coins minus Level 5's price leaves 0.
		Assert.Equal(0, PlayerPrefs.GetInt("credit"));
		Assert.False(Find("Lock5").activeInHierarchy);
		Assert.True(StoreManager.isLevelPurchased("level5"));

		Assert.Contains("clicked", Run("click Pro Level 1"));
		// With no coins left, Pro Level 1 opens the coin store instead of loading the level.
		Assert.Contains("Not enough coins, opening IAP Store", output.ToString());
		Assert.True(Find("IAPStore(Clone)").activeInHierarchy);
		Run("click CloseButton", "click Level 1", "wait 3");
		Assert.Equal("Level1", Redirect.level);
		Assert.Equal("Level1", Application.loadedLevelName);
		Assert.NotNull(Find("Puck"));
		Assert.False(Find("LoadingPanel").activeInHierarchy);
		NoErrors();
	}

	[Fact]
	public void Job9_SettingsSaveEachChoice()
	{
		Start("FirstRun=i:1");
		Run("wait 2", "click Settings", "wait 2");
		Assert.Equal("btn_toggleleft_selected", Sprite("Music"));
		Run("click Music", "click Sounds", "click Voice", "click ProButton", "click LeftControlButton", "click LeftModelButton");
		Assert.Equal("btn_toggleright_selected", Sprite("Music"));
		Assert.Equal("btn_toggleleft_selected", Sprite("Voice"));
		// Each toggle was clicked once; a Music value of 1 goes with the muted AudioSource checked
		// below.
		Assert.Equal(new[] { 1, 1, 0, 1, 1 }, new[] { "Music", "Sounds", "Voice", "Lefthanded", "LeftModel" }.Select(k => PlayerPrefs.GetInt(k)));
		Assert.Equal("pro", PlayerPrefs.GetString("Control"));
		Assert.Equal("btn_selected", Sprite("ProButton"));
		Assert.Equal("btn_unselected", Sprite("EasyButton"));
		Assert.Equal("btn_arrow_selected", Sprite("LeftControlButton"));
		Run("click Scheme");
		Assert.Equal("Default", Text("Scheme"));
		// Scheme restores the defaults, which sets the control back to easy as well.
		Assert.Equal("easy", PlayerPrefs.GetString("Control"));

		// used by play: music muted, sounds silent, the left stick model in the character code
		Run("click Back", "wait 2");
		Assert.Equal("MainMenu", ScoreManager.lastLevel);
		Assert.True(SoundManager.instance.GetComponent<AudioSource>().mute);
		// Clearing the captured output makes the next check cover only what Play("goal") writes.
		output.GetStringBuilder().Clear();
		SoundManager.instance.Play("goal");
		Assert.DoesNotContain("[sound]", output.ToString());
		// The left stick model shows up as a trailing "|1" in the character code.
		Assert.EndsWith("|1", NewPlayerControl.CharacterCode());
		NoErrors();
	}

	[Fact]
	public void Job10_ClothingStoreBuysAfterAlertAndRebuildsCharacter()
	{
		Start("FirstRun=i:1", "credit=i:500");
		Run("wait 2", "click Store", "wait 3");
		NewPlayerControl player = GameObject.FindGameObjectWithTag("Player").GetComponent<NewPlayerControl>();
		Assert.Equal("player_male_tshirt(Clone)", player.model.name);
		Assert.Equal("tab_shirt_active", Sprite("ShirtTab"));
		Assert.False(Find("PantsGrid").activeInHierarchy);
		Assert.Equal("200 C", Text("TshirtDangler"));
		Assert.Equal("tshirt_dangler_locked", Sprite("TshirtDangler"));
		Assert.Equal("500 Coins", Text("CreditLabel"));

		Run("click HatTab");
		Assert.True(Find("HatGrid").activeInHierarchy);
		Assert.False(Find("ShirtGrid").activeInHierarchy);
		GameObject oldModel = player.model;
		Run("click HatCowboy");
		Assert.Contains("[alert] Purchase: Are you sure you'd like to buy this item? [Buy|Cancel]", output.ToString());
		Run("alert Buy", "wait 2");
		// The cowboy hat costs 250: 500 − 250 = 250.
		Assert.Equal(250, PlayerPrefs.GetInt("credit"));
		Assert.Equal(3, PlayerPrefs.GetInt("player_hat"));
		Assert.False(StoreManager.isLocked("player_hat-3"));
		// Rebuilding the character destroys the old model, so Unity's bool conversion gives false.
		Assert.False(oldModel);
		Assert.Equal("hat_cowboy(Clone)", player.hat.name);
		Assert.Equal("NODE_HAT", player.hat.transform.parent.name);
		Texture2D combined = (Texture2D)player.model.GetComponentInChildren<SkinnedMeshRenderer>().materials[0].mainTexture;
		Assert.Equal(512, combined.width);
		Assert.Equal("250 Coins", Text("CreditLabel"));

		Run("click HatCap", "wait 2", "click Female", "wait 2");
		Assert.Equal("hat_cap_hfip(Clone)", player.hat.name);
		Assert.Equal("player_female_tshirt(Clone)", player.model.name);
		// Choosing the cap and the female model leaves the credit unchanged at 250.
		Assert.Equal(250, PlayerPrefs.GetInt("credit"));

		Quaternion facing = player.transform.rotation;
		Run("key d 0.5");
		Assert.NotEqual(facing, player.transform.rotation);
		NoErrors();
	}

	[Fact]
	public void Job11_PowerupStoreBuysAfterConfirm()
	{
		Start("FirstRun=i:1", "credit=i:500");
		Run("wait 2", "click Challenge", "wait 2", "click Level 1", "wait 3", "click GetPowerups");
		const string item = "PowerupStore(Clone)/Panel/TimeReset";
		Assert.Equal("0", Text(item + "/CountLabel"));
		Run("click " + item);
		Assert.Contains("[alert] Purchase: Are you sure you'd like to buy this item? [Buy|Cancel]", output.ToString());
		Run("alert Buy", "wait 1.5");
		Assert.Equal("1", Text(item + "/CountLabel"));
		Assert.Equal("1", Text("Powerups/TimeReset/Count"));
		Assert.Equal(1, PowerupManager.Instance.GetPowerupCount(PowerupType.TimeReset));
		// A Time Reset costs 100: 500 − 100 = 400, and the HUD count label updates as well.
		Assert.Equal(400, StoreManager.credit);
		Assert.Equal("400", Text("Balance"));
		Run("click PowerupStore(Clone)/Panel/WindStomper", "alert Cancel", "wait 1.5");
		Assert.Equal(0, PowerupManager.Instance.GetPowerupCount(PowerupType.WindStomper));
		// After Cancel, neither the count nor the credit changes.
		Assert.Equal(400, PlayerPrefs.GetInt("credit"));
		Run("click CloseButton");
		Assert.Null(GameObject.FindGameObjectWithTag("PowerupStore"));
		NoErrors();
	}

	[Fact]
	public void Job12_CoinStorePurchaseFailsUnpaidAndCreditsWhenPaid()
	{
		Start("FirstRun=i:1", "credit=i:20");
		Run("wait 2", "click Coins", "wait 0.5", "click Bundle2", "wait 0.5");
		Assert.Contains("[alert] Failure: Purchase failed [Ok]", output.ToString());
		// The unpaid purchase leaves the credit at 20.
		Assert.Equal(20, PlayerPrefs.GetInt("credit"));
		Run("alert Ok");

		// paid path (test only): Google Play answers the purchase and its consumption
		Raise("purchaseSucceededEvent", new GooglePurchase { productId = "points2" });
		Raise("consumePurchaseSucceededEvent", new GooglePurchase { productId = "points2" });
		Run("wait 0.5");
		// The points2 bundle adds 3000 once the purchase and its consumption have both been
		// answered: 20 + 3000 = 3020.
		Assert.Equal(3020, PlayerPrefs.GetInt("credit"));
		Assert.Equal("3020", Text("IAPStore(Clone)/Balance"));
		Run("click CloseButton");
		Assert.Null(GameObject.FindGameObjectWithTag("IAPStore"));
		NoErrors();
	}

	static void Raise(string eventName, GooglePurchase purchase)
	{
		// The private static field holds the event's delegate, so calling it reaches every
		// subscriber directly; with no subscriber the value is null and the call throws.
		var handler = (Action<GooglePurchase>)typeof(GoogleIABManager).GetField(eventName, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
		handler(purchase);
	}

	[Fact]
	public void Job19_OutsideLinksAndMessages()
	{
		Start("FirstRun=i:1");
		// Run returns each command's reply joined by newlines, so the reply to the alert command
		// can be checked in shown.
		string shown = Run("wait 2", "click Support", "click Info", "alert Okay", "click Facebook", "click Twitter", "click MoreGames", "click Terms");
		string text = output.ToString();
		Assert.Contains("[email] to support@game-support.example", text);
		Assert.Contains("[flurry] clicked_support", text);
		Assert.Contains("[alert] Credits: ", text);
		Assert.Contains("[url] http://www.facebook.com/", text);
		Assert.Contains("[flurry] clicked_facebook_page", text);
		Assert.Contains("[flurry] url_market://search?q=pub:example", text);
		Assert.Contains("[url] market://search?q=pub:example", text);
		Assert.Contains("answered Okay", shown);
		Assert.True(Find("TermsOfService").activeInHierarchy);
		Run("click Continue");
		Assert.False(Find("TermsOfService").activeInHierarchy);

		// notifications: at most one alert per 10 s (the clock of the last one starts fresh, as in a new game);
		// the saved push message is scheduled for tomorrow
		typeof(MasterNotificationSystem).GetField("timeOfLastPopup", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0f);
		// Waiting 11 s puts the first request past the 10 s gap.
		Run("wait 11");
		MasterNotificationSystem.RequestToShowNotification("Multiplayer", "Opponent has left the game.", "Okay");
		// This second request arrives within 10 s of the first, so it is refused.
		MasterNotificationSystem.RequestToShowNotification("Multiplayer", "You have left the game.", "Okay");
		PlayerPrefs.SetString("local_push_message", "Your stick misses you");
		PushNotificationManager.ScheduleNotification();
		text = output.ToString();
		Assert.Contains("[alert] Multiplayer: Opponent has left the game. [Okay]", text);
		Assert.Contains("Not Showing Message: You have left the game.", text);
		// 86400 s is one day.
		Assert.Contains("[notification] in 86400 s: Come back and play!: Your stick misses you", text);
		Run("alert Okay");
		NoErrors();
	}
}
