// The rules the game's jobs rest on, through the game's own classes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>
/// Scoring rules checked through ScoreManager's static fields, with Mgr() setting up a fresh
/// manager for each test.
/// </summary>
public class ScoreRulesTests : GameTest
{
	public ScoreRulesTests() { Mgr(); }

	[Fact]
	public void Goal_ScoresTenPerMeterAndFiftyPerObstacle()
	{
		ScoreManager.misses = 2;
		// 12 meters at 10 points each gives 120 and 2 obstacles at 50 each give 100, so the goal
		// scores 220; it also resets misses and counts one shot made.
		ScoreManager.Score(12, 2);
		Assert.Equal(220, ScoreManager.score);
		Assert.Equal(0, ScoreManager.misses);
		Assert.Equal(1, ScoreManager.shotsMade);
		Assert.Equal(1, ScoreManager.shots);
	}

	[Fact]
	public void Streak_AddsBonusesAfterThreeSixAndTenGoalsThenRestarts()
	{
		var scores = new List<int>();
		for (int i = 0; i < 11; i++) { ScoreManager.Score(0, 0); scores.Add(ScoreManager.score); }
		// With no meters or obstacles only bonuses count: 100 at the third goal, 250 more at the
		// sixth (350), 500 more at the tenth (850), nothing at the eleventh.
		Assert.Equal(new[] { 0, 0, 100, 100, 100, 350, 350, 350, 350, 850, 850 }, scores);
		// The eleventh goal starts the count again at 1.
		Assert.Equal(1, ScoreManager.multiplier);
		Assert.True(ScoreManager.bonusStreak);
	}

	[Fact]
	public void PostHit_AddsPostBonus()
	{
		ScoreManager.hitPost = true;
		ScoreManager.Score(10, 0);
		// Ten meters give 100, so the post bonus makes up the other 250.
		Assert.Equal(350, ScoreManager.score);
	}

	[Fact]
	public void Misses_BreakStreakAndBooAfterMoreThanThree()
	{
		// A sound manager with its source and the three clips registered lets Miss play a sound;
		// the step starts it and clearing the output keeps only sounds from the misses.
		var sound = new GameObject("SoundManager");
		sound.AddComponent<AudioSource>();
		sound.AddComponent<SoundManager>();
		foreach (string clip in new[] { "Sounds/Crowd_Boo", "Sounds/Crowd_Boo2", "Sounds/Miss_Buzzer" })
			EngineHost.RegisterResource(clip, new AudioClip { name = clip });
		EngineHost.Step();
		output.GetStringBuilder().Clear();
		ScoreManager.Score(0, 0);
		ScoreManager.Score(0, 0);
		// After two goals, three misses drop the multiplier to 0 but start no miss streak and play
		// nothing.
		for (int i = 0; i < 3; i++) ScoreManager.Miss();
		Assert.Equal(0, ScoreManager.multiplier);
		Assert.False(ScoreManager.missStreak);
		Assert.DoesNotContain("[sound]", output.ToString());
		ScoreManager.Miss();
		Assert.True(ScoreManager.missStreak);
		// The fourth miss starts the streak and plays exactly one of the three clips.
		Assert.Matches(@"^\[sound\] Sounds/(Crowd_Boo2?|Miss_Buzzer)\r?\n$", output.ToString());
		// Shots count both goals and all four misses: 2+4=6.
		Assert.Equal(6, ScoreManager.shots);
	}

	[Fact]
	public void Unlock_NeedsEachLevelsThreshold()
	{
		var thresholds = new Dictionary<string, int> { { "Level1", 2000 }, { "Level2", 4000 }, { "Level3", 5000 }, { "Level4", 7000 }, { "Level5", 10000 }, { "ProLevel1", 40000 } };
		foreach (var t in thresholds)
		{
			ScoreManager.lastLevel = t.Key;
			// One point below the level's threshold fails; the threshold itself passes.
			ScoreManager.score = t.Value - 1;
			Assert.False(ScoreManager.Unlock(), t.Key);
			ScoreManager.score = t.Value;
			Assert.True(ScoreManager.Unlock(), t.Key);
		}
	}

	[Fact]
	public void Highscore_KeepsHigherSavedScoreAndSavesANewBest()
	{
		ScoreManager.lastLevel = "Level2";
		PlayerPrefs.SetInt("HighscoreLevel2", 500);
		ScoreManager.score = 300;
		// The saved 500 beats the current 300, so it is returned and left as it is; a current 800
		// replaces it.
		Assert.Equal(500, ScoreManager.Highscore());
		Assert.Equal(500, PlayerPrefs.GetInt("HighscoreLevel2"));
		ScoreManager.score = 800;
		Assert.Equal(800, ScoreManager.Highscore());
		Assert.Equal(800, PlayerPrefs.GetInt("HighscoreLevel2"));
	}
}

/// <summary>
/// Every test starts with 3000 coins, set before the store object is made.
/// </summary>
public class StoreRulesTests : GameTest
{
	public StoreRulesTests()
	{
		Mgr();
		PlayerPrefs.SetInt("credit", 3000);
		Make<StoreManager>("Store");
	}

	static ItemSyncManager Sync { get { return ItemSyncManager.Instance; } }

	[Fact]
	public void Unlock_WithEnoughCoins_SpendsAndRecordsClothing()
	{
		Assert.True(StoreManager.isLocked("hat-1"));
		Assert.False(StoreManager.isLocked("powerup"));
		// 1000+2000 spends all 3000 coins.
		Assert.True(StoreManager.unlock("hat-1", 1000));
		Assert.True(StoreManager.unlock("shirt-2", 2000));
		Assert.Equal(0, StoreManager.credit);
		Assert.Equal(0, PlayerPrefs.GetInt("credit"));
		// Bought items are appended with "|" to the saved list, and also listed with the spent
		// coins as not yet uploaded.
		Assert.EndsWith("|powerup|hat-1|shirt-2", PlayerPrefs.GetString("unlocked_clothing"));
		Assert.False(StoreManager.isLocked("hat-1"));
		Assert.Equal(-3000, Sync.UnsyncedCoins);
		Assert.Equal("hat-1|shirt-2", PlayerPrefs.GetString("unsynced_clothing"));
		Assert.Contains("[flurry] bought_hat-1", output.ToString());
	}

	[Fact]
	public void UnlockLevel_WithEnoughCoins_SpendsAndRecordsLevel()
	{
		// 3000-2500 leaves 500.
		Assert.True(StoreManager.unlockLevel("Level5", 2500));
		Assert.Equal(500, PlayerPrefs.GetInt("credit"));
		Assert.Equal("|Level5", PlayerPrefs.GetString("purchased_levels"));
		Assert.True(StoreManager.isLevelPurchased("Level5"));
		Assert.Equal(-2500, PlayerPrefs.GetInt("unsynced_coins"));
		Assert.Equal("Level5", Sync.UnsyncedPurchasedLevels);
	}

	[Fact]
	public void Purchases_WithTooFewCoins_ChangeNothing()
	{
		// 3001 is one coin more than the credit, so both purchases are refused.
		Assert.False(StoreManager.unlock("hat-1", 3001));
		Assert.False(StoreManager.unlockLevel("ProLevel1", 3001));
		Assert.Equal(3000, StoreManager.credit);
		Assert.Equal(3000, PlayerPrefs.GetInt("credit"));
		Assert.True(StoreManager.isLocked("hat-1"));
		Assert.False(StoreManager.isLevelPurchased("ProLevel1"));
		Assert.Equal("", PlayerPrefs.GetString("purchased_levels"));
		Assert.False(PlayerPrefs.HasKey("unsynced_coins"));
	}

	[Fact]
	public void GetCoins_CreditsAPassedLevelOnce()
	{
		// 4999 is below Level3's 5000 threshold and credits nothing; 5200 credits 25, and the same
		// call again adds nothing.
		Assert.Equal(3000, StoreManager.getCoins("Level3", 4999));
		Assert.Equal(3025, StoreManager.getCoins("Level3", 5200));
		Assert.Equal(3025, StoreManager.getCoins("Level3", 5200));
		Assert.True(StoreManager.credited);
		Assert.Equal(3025, PlayerPrefs.GetInt("credit"));
		Assert.Equal(25, Sync.UnsyncedCoins);
	}

	[Fact]
	public void GetCoins_CreditsNothingInPractice()
	{
		// With NoTime set, even a score of 20000 on Level5 credits no coins.
		PlayerPrefs.SetInt("NoTime", 1);
		Assert.Equal(3000, StoreManager.getCoins("Level5", 20000));
		Assert.False(StoreManager.credited);
	}
}

public class PowerupRulesTests : GameTest
{
	/// <summary>
	/// Recomputes the pref key: the lowercase hex SHA-256 of the powerup name between a fixed
	/// prefix and suffix.
	/// </summary>
	static string Key(string name)
	{
		byte[] h = SHA256.HashData(Encoding.UTF8.GetBytes("Super" + name + "Boise"));
		return Convert.ToHexString(h).ToLowerInvariant();
	}

	static PowerupManager Powerups { get { return PowerupManager.Instance; } }

	public PowerupRulesTests()
	{
		LevelSettings.instance = Make<LevelSettings>("LevelSettings");
		// A nonzero wind, so the wind stomper's effect and its absence can both be seen.
		LevelSettings.instance.wind = new Vector3(0.05f, -0.02f, 0f);
	}

	[Fact]
	public void Counts_AreStoredUnderTheHashedName()
	{
		Assert.Equal(5, Powerups.ModifyPowerupCountByAmount(PowerupType.TimeReset, 5));
		Assert.Equal(5, PlayerPrefs.GetInt(Key("TimeReset")));
		Assert.False(PlayerPrefs.HasKey("TimeReset"));
		Assert.Equal(5, Powerups.GetPowerupCount(PowerupType.TimeReset));
	}

	[Fact]
	public void Activate_WithNoneLeft_FailsAndChangesNothing()
	{
		Assert.False(Powerups.ActivatePowerup(PowerupType.WindStomper));
		Assert.Equal(new Vector3(0.05f, -0.02f, 0f), LevelSettings.instance.wind);
		Assert.Equal(0, Powerups.GetPowerupCount(PowerupType.WindStomper));
	}

	[Fact]
	public void WindStomper_ZeroesWindAndUsesOne()
	{
		Powerups.SetPowerupCount(PowerupType.WindStomper, 1);
		Assert.True(Powerups.ActivatePowerup(PowerupType.WindStomper));
		Assert.Equal(Vector3.zero, LevelSettings.instance.wind);
		Assert.Equal(0, PlayerPrefs.GetInt(Key("WindStomper")));
	}

	[Fact]
	public void GongerVision_TappedInFlight_FailsAndTheNextGoalCostsNone()
	{
		Powerups.SetPowerupCount(PowerupType.GongerVision, 1);
		// Places the puck away from its start so that it counts as in flight.
		Make<PuckControl>("Puck").transform.position = new Vector3(0f, 1f, 5f);   // past its start: in flight
		Powerups.ActivatePowerup(PowerupType.GongerVision);
		Powerups.JustScored();
		Assert.Equal(1, Powerups.GetPowerupCount(PowerupType.GongerVision));
	}
}

public class LevelDataTests : GameTest
{
	[Fact]
	public void DataString_RoundTripsGoalsWindsAndObstacles()
	{
		// The data string is '&'-separated; these checks compare its first two parts and the
		// obstacle positions.
		Mgr().level = "Level5";
		LevelSettings.load();
		string data = LevelSettings.getDataString();
		Vector3[][] obstacles = LevelSettings.obstaclePosns;
		Assert.Equal(5, obstacles[0].Length);
		// Ensures that not every obstacle sits at x -300, so the round trip compares real
		// positions.
		Assert.Contains(obstacles, set => set.Any(o => o.x != -300f));
		LevelSettings.loadFromString(data);
		string[] sent = data.Split('&'), back = LevelSettings.getDataString().Split('&');
		Assert.Equal(sent[0], back[0]);
		Assert.Equal(sent[1], back[1]);
		for (int i = 0; i < obstacles.Length; i++)
			Assert.Equal(obstacles[i], LevelSettings.obstaclePosns[i].Take(obstacles[i].Length));
		// a device whose locale writes decimal commas reads and sends the same data
		CultureInfo culture = CultureInfo.CurrentCulture, comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
		// A culture with comma decimals and dot grouping, restored in the finally block.
		comma.NumberFormat.NumberDecimalSeparator = ",";
		comma.NumberFormat.NumberGroupSeparator = ".";
		CultureInfo.CurrentCulture = comma;
		try
		{
			LevelSettings.loadFromString(data);
			Assert.StartsWith(sent[0] + "&" + sent[1] + "&", LevelSettings.getDataString());
		}
		finally { CultureInfo.CurrentCulture = culture; }
	}
}

public class ProLevelTests : GameTest
{
	readonly List<string> raised = new List<string>();
	readonly ProLevel pro;

	public ProLevelTests()
	{
		pro = Make<ProLevel>("ProLevel");
		pro.proLevelNumber = 1;
		// Records each raised stage as "level:stage".
		pro.StageIncreased += (level, stage) => raised.Add(level + ":" + stage);
	}

	[Fact]
	public void CheckScore_RaisesEachStageOnceAtItsThreshold()
	{
		// Repeated scores raise nothing new: the six stages 2 to 7 come once each, in order.
		foreach (int score in new[] { 1999, 2000, 2000, 10000, 14999, 15000, 25000, 40000 }) pro.CheckScore(score);
		Assert.Equal(new[] { "1:2", "1:3", "1:4", "1:5", "1:6", "1:7" }, raised);
	}

	[Fact]
	public void CheckScore_BeyondLastThreshold_RaisesEveryFurther10000()
	{
		pro.CheckScore(40000);
		raised.Clear();
		// Past 40000 each further 10000 raises one stage: 50000 gives 8 and 60000 gives 9, while
		// 50001 and 60001 add none.
		foreach (int score in new[] { 50000, 50001, 50001, 60000, 60001 }) pro.CheckScore(score);
		Assert.Equal(new[] { "1:8", "1:9" }, raised);
	}
}

public class RankedRoomTests : GameTest
{
	[Fact]
	public void RoomCompare_SortsRoomsNearestToSkillFirst()
	{
		PropertyInfo name = typeof(RoomInfo).GetProperty("name");
		var rooms = new ArrayList();
		// Room names are "id~skill"; against a skill of 2 the distances are 1 for 14, 3 for 11, 5
		// for 12 and 10 for 13, which gives the expected order.
		foreach (string n in new[] { "11~5", "12~-3", "13~12", "14~1" })
		{
			var room = new RoomInfo();
			name.SetValue(room, n);
			rooms.Add(room);
		}
		// The comparer is private and nested, so it is built by reflection with the player's skill
		// of 2.
		Type compare = typeof(MultiplayerMGR).GetNestedType("RoomCompare", BindingFlags.NonPublic);
		rooms.Sort((IComparer)Activator.CreateInstance(compare, 2));
		Assert.Equal(new[] { "14~1", "11~5", "12~-3", "13~12" }, rooms.Cast<RoomInfo>().Select(r => r.name));
	}
}
