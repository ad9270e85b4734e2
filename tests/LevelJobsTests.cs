// The level-side jobs (JOBS.md 3, 4, 5, 6, 7, 8, 18, 20), each played in the host's level scenes by typed commands:
// menus to a level, swipes from the stick, clicks on the HUD, waits.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives the host's level scenes with typed commands and checks the objects, HUD labels, prefs and
/// captured output lines that result. Each test calls Start to write a prefs file and build a host
/// at MainMenu. It then calls Play to pass through the menus into a level with a fixed seed, so
/// layouts such as the net's position repeat from run to run. After that it swipes, clicks and
/// waits, inspecting state through Find, Text, Pos and Clock. Count and NoErrors read the
/// StringWriter that the base constructor installed as EngineHost.Out, so they see everything
/// written since the test began.
/// </summary>
public class LevelJobsTests : HostTest
{
	/// <summary>Starts the host at MainMenu with these saved prefs, the tutorial already seen.</summary>
	void Start(params string[] prefs)
	{
		// PopupUI.show is a static field, so it is cleared on every Start, including a second
		// Start within one test, rather than left as the previous host set it.
		PopupUI.show = false;
		// The two fixed entries come first and the caller's follow, each in the KEY=i:VALUE form
		// the prefs file uses.
		StartHost(new[] { "FirstRun=i:1", "HighscoreLevel1=i:0" }.Concat(prefs));
	}

	/// <summary>MainMenu's Challenge or Practice, then a level's button on LevelSelect; the level's layout is seeded.</summary>
	void Play(string mode, string level, int seed) { Run("wait 2", "click " + mode, "wait 2", "seed " + seed, "click " + level, "wait 3"); }

	/// <summary>A saved power-up count (PowerupManager keys them by a salted hash).</summary>
	static string Powerups(PowerupType type, int count) { return HashManager.Instance.GetSHAHash(type.ToString()) + "=i:" + count; }

	static GameObject Find(string name) { return Host.Find(name); }
	/// <summary>
	/// Reads the first UILabel on the object or its children, so a button's name returns its
	/// caption; a name Find cannot resolve gives null and this throws.
	/// </summary>
	static string Text(string name) { return Find(name).GetComponentInChildren<UILabel>().text; }
	static Vector3 Pos(string name) { return Find(name).transform.position; }
	/// <summary>
	/// The Time label starts with an eight-character colour tag such as "[FFFFFF]", which Substring
	/// skips: "[FF0000]09" parses as 9.
	/// </summary>
	static int Clock() { return int.Parse(Text("Time").Substring(8)); }
	/// <summary>
	/// Each trimmed line must equal the text exactly, so "[sound] Sounds/Crowd_Boo" does not also
	/// count "[sound] Sounds/Crowd_Boo2"; a second Start in the same test does not reset the count.
	/// </summary>
	int Count(string line) { return output.ToString().Split('\n').Count(l => l.Trim() == line); }
	/// <summary>
	/// Scans the whole accumulated output, so an error logged at any earlier step fails the test
	/// here.
	/// </summary>
	void NoErrors() { Assert.DoesNotContain("[error]", output.ToString()); }

	[Fact]
	public void Job3_FirmSwipeScoresWeakSwipeMisses()
	{
		Start();
		Play("Challenge", "Level 1", 333);
		Assert.Equal("Level1", ScoreManager.lastLevel);
		Vector3 net = Pos("Net");
		// The expected y is written into the actual vector too, so only x and z are compared, each
		// rounded to 0.1.
		Assert.Equal(new Vector3(-97.8f, 0.19f, -50.0f), new Vector3((float)Math.Round(net.x, 1), 0.19f, (float)Math.Round(net.z, 1)));
		Assert.Equal("Wind: 00mph", Text("Wind"));

		Run("swipe 200 100 200 300 0.2", "wait 0.5");   // starts left of the allowed area: no shot
		// A swipe the game rejects leaves no Shoot sound, so a zero count is the evidence that
		// nothing was fired.
		Assert.Equal(0, Count("[sound] Sounds/Shoot"));
		Run("swipe 480 100 480 300 0.2", "wait 0.5");   // 20 m out, straight ahead
		Camera follow = GameObject.FindGameObjectWithTag("FollowCamera").GetComponent<Camera>();
		Assert.True(follow.enabled && !Camera.main.enabled);
		// Exact equality: while the puck flies, the follow camera sits 1 above and 3 behind it.
		Assert.Equal(Pos("Puck") + new Vector3(0, 1, -3), follow.transform.position);
		Run("wait 1");
		Assert.Equal(1, Count("[sound] Sounds/Shoot"));
		Assert.Equal(1, Count("[sound] Sounds/Goal"));
		// Expected scores run at ten points per metre: this 20 m shot gives 200, and the 29 m can
		// shot below gives 290 plus a 100 bonus.
		Assert.Equal("200", Text("Score"));
		Assert.Equal("1/1 - 100%", Text("Accuracy"));
		Assert.Equal(200, PlayerPrefs.GetInt("HighscoreLevel1"));
		Assert.Contains(GameObject.FindGameObjectsWithTag("GoalPopup"), g => g.activeInHierarchy);
		Assert.True(Find("Time10").activeInHierarchy);

		Run("wait 2");   // back on the stick, the goal moved
		Assert.True(Camera.main.enabled && !follow.enabled);
		// -70.6 is the puck's starting z, which Job8 also uses as the origin when measuring goal
		// distance.
		Assert.Equal(-70.6f, Pos("Puck").z, 1);
		Assert.NotEqual(net, Pos("Net"));
		for (int i = 0; i < 4; i++) Run("swipe 480 100 480 180 0.2", "wait 3.5");   // too weak: it stops short
		// One goal out of five shots reads "1/5 - 20%".
		Assert.Equal("1/5 - 20%", Text("Accuracy"));
		Assert.Equal(1, Count("[sound] Sounds/Goal"));
		Assert.Contains(GameObject.FindGameObjectsWithTag("MissPopup"), g => g.activeInHierarchy);
		// Summing the three sounds accepts whichever one the game picks, while still requiring
		// exactly one across all four misses.
		Assert.Equal(1, Count("[sound] Sounds/Crowd_Boo") + Count("[sound] Sounds/Crowd_Boo2") + Count("[sound] Sounds/Miss_Buzzer"));   // the fourth miss
		NoErrors();

		// Start again overwrites the same prefsFile and replaces host, but output is kept, so the
		// counts below also cover the first round.
		Start();
		Play("Challenge", "Level 1", 16);   // the trash can, 29 m out: a lob drops in for the can bonus
		// An x of -300 is also where Job7 finds the net once the can is chosen as the goal, so in
		// this layout the can is the target.
		Assert.Equal(-300f, Pos("Net").x);
		Run("swipe 480 100 480 378 0.2", "wait 1.5");
		Assert.Equal(1, Count("[sound] Sounds/Puck_Hit_Trashcan"));
		Assert.Equal(290 + 100, ScoreManager.score);
		NoErrors();
	}

	[Fact]
	public void Job4_SidewaysSwipesDangleLeftThenRight()
	{
		Start();
		Play("Challenge", "Level 1", 333);
		Animation model = UnityEngine.Object.FindObjectOfType<NewPlayerControl>().model.GetComponent<Animation>();
		Run("swipe 400 100 800 170 0.2");
		Assert.True(model.IsPlaying("handle_forward"));
		Run("wait 0.5", "swipe 400 100 800 170 0.2");
		Assert.True(model.IsPlaying("handle_backward"));
		Assert.Equal(2, Count("[sound] Sounds/Dangle"));
		Assert.Equal(0, Count("[sound] Sounds/Shoot"));
		Assert.Equal("0/0 - 0%", Text("Accuracy"));
		NoErrors();
	}

	[Fact]
	public void Job5_TimedRoundEndsInTimeResetPopupAndGameOver()
	{
		Start(Powerups(PowerupType.TimeReset, 1), Powerups(PowerupType.GongerVision, 10));
		Play("Challenge", "Level 1", 333);
		Run("wait 10");
		// The clock starts at 60, so after 10 s it shows 50 or, allowing for frame timing, 49.
		Assert.InRange(Clock(), 49, 50);
		for (int i = 0; i < 10; i++) Run("click GongerVision", "swipe 480 100 480 200 0.2", "wait 3.5");   // ten homing goals
		Assert.Equal(10, ScoreManager.shotsMade);
		Assert.True(ScoreManager.score >= 2000);
		Assert.Equal(5, PlayerPrefs.GetInt("credit"));   // Level 1 passed: 5 coins
		Assert.InRange(Clock(), 55, 60);   // each goal gave time back

		// Leaves about eight seconds on the clock: for example, a clock of 58 gives "wait 50".
		Run("wait " + (Clock() - 8));
		Assert.StartsWith("[FF0000]0", Text("Time"));   // red under 10 s
		Assert.True(Count("[sound] Sounds/Countdown_Beep") >= 1);
		Run("wait 10");
		Assert.Equal("Time Reset", Text("Title"));
		Run("click ButtonLeft", "wait 1");   // Yes: the Time Reset is spent
		Assert.InRange(Clock(), 59, 60);
		Assert.Equal("0", Text("TimeReset"));
		Assert.Null(Find("Popup(Clone)"));

		// The 61 s wait lets the restored 60 s run out again so the popup returns; with no Time
		// Reset left, Yes opens the store instead.
		Run("wait 61", "click ButtonLeft");   // Yes without one: the power-up store
		Assert.Null(Find("Popup(Clone)"));
		Assert.Equal("Camera", GameObject.FindGameObjectWithTag("PowerupStore").transform.parent.name);
		Run("click CloseButton");   // its close brings the popup back
		Assert.Equal("Time Reset", Text("Title"));
		Run("click ButtonRight", "wait 2");   // No: game over
		Assert.True(Find("GameOver").activeInHierarchy);
		Assert.Equal("Next level unlocked!", Text("Header"));
		Assert.Equal(ScoreManager.score.ToString(), Text("EndScore"));
		Assert.Equal("10/10", Text("Shots"));
		Assert.Equal("You've earned 5 Coins!", Text("GongCoins"));
		Assert.True(Find("NextLevel").activeInHierarchy);
		Run("wait 2");
		Assert.Equal(5, PlayerPrefs.GetInt("credit"));   // once
		Run("swipe 480 100 480 300 0.2");
		// A swipe after game over adds no shot, so the total stays at ten.
		Assert.Equal(10, ScoreManager.shots);
		NoErrors();
	}

	[Fact]
	public void Job6_PowerupButtonsInPlay()
	{
		// Each later level here starts with a saved highscore on the level before it, so Level 5
		// can be selected without buying it.
		Start("HighscoreLevel4=i:7000", Powerups(PowerupType.TimeReset, 1), Powerups(PowerupType.GongerVision, 2), Powerups(PowerupType.WindStomper, 1));
		Play("Challenge", "Level 5", 5);
		Assert.Equal(new[] { "1", "2", "1" }, new[] { "TimeReset", "GongerVision", "WindStomper" }.Select(Text));
		Assert.Equal("Wind: 34mph", Text("Wind"));
		Run("click WindStomper");
		Assert.Equal("Wind: 00mph", Text("Wind"));
		// The Wind Stomper count drops as soon as it is clicked, whereas Gonger Vision is charged
		// only when the shot scores.
		Assert.Equal("0", Text("WindStomper"));

		Run("click GongerVision", "wait 0.1");
		GameObject glow = Find("GongerVision(Clone)");
		Assert.Equal("Puck", glow.transform.parent.name);
		Assert.True(Find("Puck").GetComponent<PuckControl>().gongerVisionActive);
		Assert.Equal("2", Text("GongerVision"));   // paid for on scoring
		// Counts the standing obstacles before the shot so the explosion's effect can be measured
		// against this number.
		int standing = LevelSettings.instance.obstacleScript.ActiveObstacles();
		Run("swipe 480 100 480 200 0.2", "wait 1.5");   // a weak swipe, yet it homes in past the obstacles
		Assert.Equal(1, Count("[sound] Sounds/Goal"));
		Assert.Equal("1", Text("GongerVision"));
		Assert.NotNull(Find("Explosion(Clone)"));   // the glow blew up those in its way
		Assert.True(LevelSettings.instance.obstacleScript.ActiveObstacles() < standing);
		Run("wait 2");
		// Unity's bool conversion is false for a destroyed object, so this shows the glow was
		// removed within 2 s.
		Assert.False(glow);
		Assert.True(Find("SnowmanA").GetComponent<Collider>().enabled);

		Run("wait 10", "click TimeReset");
		Assert.Equal("[FFFFFF]60", Text("Time"));
		Assert.Equal("0", Text("TimeReset"));
		// A click with no Time Reset left changes nothing, and the count never goes below zero.
		Run("click TimeReset");
		Assert.Equal("0", Text("TimeReset"));
		NoErrors();
	}

	[Fact]
	public void Job7_PracticeConfigSetsWindAndGoal()
	{
		Start();
		Play("Practice", "Level 1", 333);
		Assert.True(Constants.isPracticeMode);
		Assert.Equal("Practice", Text("Score"));
		Assert.False(Find("Powerups").activeInHierarchy);
		Run("wait 5");
		Assert.Equal("[FFFFFF]00", Text("Time"));
		Assert.False(Find("LevelConfig").activeInHierarchy);

		Run("click ConfigButton");
		Assert.True(Pause.paused);
		// Four steps up and one down give 15 mph, which fits a step of 5 mph: 4 × 5 − 5 = 15.
		Run("click WindPlus", "click WindPlus", "click WindPlus", "click WindPlus", "click WindMinus");
		Assert.Equal("15 mph", Text("SpeedLabel"));
		Run("click RightWindButton", "click NetButton");
		Assert.Equal("button_goaltype_can@2x", Find("NetButton").GetComponent<UISprite>().spriteName);
		Run("click ConfirmButton");
		Assert.False(Pause.paused);
		Assert.False(Find("LevelConfig").activeInHierarchy);
		Assert.Equal("Wind: 15mph", Text("Wind"));
		Assert.Equal(-50.6f, Pos("Can").z, 1);
		Assert.Equal(-300f, Pos("Net").x);

		Run("swipe 480 100 480 300 0.2", "wait 1");   // the wind carries the puck right
		Assert.True(Pos("Puck").x > -97.9f);
		Run("wait 3");
		// Practice shots are still counted in ScoreManager.shots while the Score label keeps
		// showing "Practice".
		Assert.Equal(1, ScoreManager.shots);
		Assert.Equal(-50.6f, Pos("Can").z, 1);   // the custom goal stays
		Assert.Equal("Practice", Text("Score"));

		Run("click PauseButton");
		// Pausing stops game time entirely, and Resume sets the time scale back to 1.
		Assert.Equal(0f, Time.timeScale);
		Assert.True(Find("PauseMenu").activeInHierarchy);
		Run("click Resume");
		Assert.Equal(1f, Time.timeScale);
		Assert.False(Find("PauseMenu").activeInHierarchy);
		NoErrors();
	}

	[Fact]
	public void Job8_ProLevelStagesRiseWithScore()
	{
		// The flag is static, so the finally block resets it even when an assertion fails;
		// otherwise it would carry into later tests.
		GlobalDebug.EASY_PRO_LEVEL_STAGES = true;   // the game's own switch: stages at 50, 100, 150, 200, 250, 700
		try
		{
			Start("HighscoreLevel5=i:10000", Powerups(PowerupType.GongerVision, 3));
			Play("Challenge", "Pro Level 1", 7);
			Assert.Equal("ProLevel1", Application.loadedLevelName);
			Assert.Equal(Pos("Node18").z, Pos("Net").z);   // on a goal node
			Assert.Equal(0.02f, LevelSettings.instance.maxWind);
			// The 180 points pass the thresholds 50, 100 and 150 but not 200, which takes the
			// stage from 1 to 4.
			Run("click GongerVision", "swipe 480 100 480 200 0.2", "wait 1.5");   // 18 m: 180 points
			Assert.Contains("Stage increased to stage 4", output.ToString());
			Assert.Equal("Stage 4", Text("StageIncrease/Label"));
			Assert.Equal(0.04f, LevelSettings.instance.maxWind);
			Assert.Equal(30f, LevelSettings.instance.goalScript.minDistance);
			Assert.Equal(4, UnityEngine.Object.FindObjectOfType<LakeControl>().pulls.Count);
			Assert.True(Find("Fish").GetComponent<Animation>().isPlaying);

			Run("wait 3");   // the next goal 30 to 40 m out, its holes open, fish jump from them
			// Distance is measured from the puck's start at z -70.6: a net at z -35 gives 35.6 m.
			float distance = Pos("Net").z + 70.6f;
			Assert.InRange(distance, 30f, 40f);
			GoalNode node = LevelSettings.instance.goalScript.currentGoalNode;
			// Hole colliders are sorted by name so that the node's first hole index picks the same
			// object on every run.
			Assert.True(GameObject.FindGameObjectsWithTag("HoleCollision").OrderBy(h => h.name).ElementAt(node.holes[0]).GetComponent<Collider>().enabled);
			Assert.Contains(GameObject.FindGameObjectsWithTag("Obstacle"), o => o.name == "Fish" && o.transform.position.x != -300);
			Assert.NotNull(Find("SnowHill(Clone)"));

			// A goal 30 to 40 m out adds 300 to 400 points, giving 480 to 580 in total; that
			// passes 250 but not 700, so the stage reaches 6.
			Run("click GongerVision", "swipe 480 100 480 200 0.2", "wait 3.5");
			Assert.Contains("Stage increased to stage 6", output.ToString());
			Assert.Equal(new Vector3(-98f, 12f, -50f), Pos("Heavy Snow(Clone)"));   // the storm falls over the field
			Assert.True(LevelSettings.instance.basket);
			Assert.True(Find("Bear").GetComponent<Animation>().isPlaying);
			NoErrors();
		}
		finally { GlobalDebug.EASY_PRO_LEVEL_STAGES = false; }
	}

	[Fact]
	public void Job18_ShotsAreRecordedAndReplayed()
	{
		Start();
		Play("Challenge", "Level 1", 333);
		// Recording is expected to be running as soon as the level loads.
		Assert.True(Everyplay.IsRecording());   // the kept EveryplayManager restarted it for the level
		Run("swipe 480 100 480 300 0.2", "wait 4");
		Assert.True(Everyplay.IsRecording());
		Run("click ReplayButton");   // the HUD button pauses first
		Assert.True(Pause.paused);
		Assert.True(Find("PauseMenu").activeInHierarchy);
		Assert.False(Everyplay.IsRecording());
		Assert.Equal(1, Count("[everyplay] play last recording"));
		Run("click Replay");   // the pause menu's button
		// The HUD button and the pause menu's button each play the last recording, so the count
		// rises to 2.
		Assert.Equal(2, Count("[everyplay] play last recording"));
		Run("click Resume");
		Assert.False(Pause.paused);
		NoErrors();
	}

	[Fact]
	public void Job20_SceneryMovesWithTheLevel()
	{
		Start("HighscoreLevel3=i:5000");
		Play("Challenge", "Level 4", 3);
		Transform sky = Find("SkyDome").transform, boat = Find("Boat1").transform;
		Quaternion skyBefore = sky.rotation;
		float boatY = boat.position.y;
		Material water = Find("Water").GetComponent<WaveControl>().waterMaterial;
		// Vector2 is a struct, so offset holds a copy and the later comparison can see the
		// material's offset move.
		Vector2 offset = water.mainTextureOffset;
		Run("wait 1");
		Assert.NotEqual(skyBefore, sky.rotation);
		Assert.NotEqual(offset, water.mainTextureOffset);
		Assert.NotEqual(boatY, boat.position.y);   // the boat rides its wave bone
		Assert.True(boat.GetComponentInChildren<Animation>().IsPlaying("rocking"));
		float wind = LevelSettings.instance.wind.x;
		Transform fog = Find("Rolling Fog").transform;
		// The fog turns to face the wind: a yaw of 180 when wind x is negative, 0 otherwise.
		Assert.Equal(wind < 0 ? 180f : 0f, fog.eulerAngles.y, 1);
		// Speed is |wind × 625| with a floor of 15: a wind of 0.04 gives 25, while 0.01 gives 6.25
		// and is raised to 15.
		Assert.Equal(Mathf.Max(15f, Mathf.Abs(wind * 625f)), fog.GetComponentInChildren<ParticleSystem>().startSpeed, 3);
		Vector3 shadow = Pos("PuckShadow");
		Assert.Equal(Pos("Puck").x, shadow.x, 3);
		Assert.Equal(0f, shadow.y, 3);   // on the dock under the puck

		Run("swipe 480 100 480 300 0.2", "wait 1.2");   // lands in the sea
		Assert.Equal(1, Count("[sound] Sounds/Puck_Splash"));
		GameObject splash = Find("splash(Clone)");
		Assert.True(splash.GetComponent<Animation>().IsPlaying("Take 001"));
		Assert.InRange(splash.transform.position.z, -56f, -50f);

		Assert.Null(Find("LoadingPanel").GetComponent<UIPanel>());
		Assert.True(Find("Spinner").GetComponent<UISlider>().sliderValue > 0f);
		Assert.Null(Find("GameCenter"));
		Run("click PauseButton");
		Assert.Equal(new Vector3(2000, 2000, 1), Find("PauseMenu").GetComponent<BoxCollider>().size);
		// "load Level5" switches scenes directly, without going through the menus.
		Run("click Resume", "load Level5", "wait 0.5");
		Transform snow = Find("Heavy Snow").transform;
		// The expected yaw is 90 × −wind.x / 0.14, so a wind x of 0.07 gives −45; DeltaAngle maps
		// the stored 315 to −45 so the two values can be compared.
		Assert.Equal(90f * -LevelSettings.instance.wind.x / 0.14f, Mathf.DeltaAngle(0f, snow.eulerAngles.y), 1);
		NoErrors();
	}
}
