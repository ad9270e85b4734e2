/*
 * Drives the in-game NGUI HUD. Start looks up labels, sprites and popups by name or tag, hides the
 * popups by scaling them to zero, applies the left-handed layout and hooks stage increases from
 * ProLevel. Every frame, Update rewrites score, highscore, time, accuracy and wind from
 * ScoreManager, TimeManager and LevelSettings, switching between the single-player and multiplayer
 * holders. It reads event flags for time bonuses, goals and streaks, starts the matching popup
 * coroutines, and then calls clear on both managers. Every popup coroutine follows the same
 * sequence: grow, hold, shrink, deactivate.
 */
using UnityEngine;
using System.Collections;
using System;

public class HUDManager : MonoBehaviour  {
	
	/// <summary>
	/// These are cached in Start through GameObject.Find. Each named object must exist when Start
	/// runs, because GetComponent is called on the result straight away.
	/// </summary>
	private UILabel scoreLabel;
    private UILabel highscoreLabel;
    private UILabel timeLabel;
    private UILabel windLabel;
    private UILabel verticalWindLabel;
    private UILabel accuracyLabel;
    private UILabel currentCoinLabel;
    private UISprite windSprite;
    private UISprite verticalWindSprite;
	private TimeManager timeManager;
    /// <summary>
    /// Popup pools found by tag. scorePopups is sorted by name so that indexes 0 to 2 refer to
    /// fixed popups.
    /// </summary>
    private GameObject[] goalPopups;
    private GameObject[] bonusPopups;
    private GameObject[] scorePopups;
    private GameObject[] missPopups;
    private LevelCompletePopup levelCompletePopup;
    private GameObject timeBonus5Popup;
    private GameObject timeBonus10Popup;
    private GameObject timeBonus15Popup;
    private GameObject postGoalPopup;
    private UILabel countdownLabel;
    private UILabel turnLabel;
    private GameObject scoreHolder;
    private GameObject multiHolder;
    private GameObject powerupUI;
    private GameObject stageIncrease;
    private TweenPosition stageTween;
    private UILabel stageLabel;

    /// <summary>
    /// Endpoints of the stage banner's tween, copied from its from and to values so ShowStage and
    /// HideStage can replay the movement in either direction.
    /// </summary>
    private Vector3 hiddenPos;
    private Vector3 shownPos;

    void Start () {
        currentCoinLabel = GameObject.Find("CurrentCoinLabel").GetComponent<UILabel>();
        scoreLabel = GameObject.Find("Score").GetComponent<UILabel>();
        highscoreLabel = GameObject.Find ("Highscore").GetComponent<UILabel>();
        timeLabel = GameObject.Find("Time").GetComponent<UILabel>();
        windLabel = GameObject.Find("Wind").GetComponent<UILabel>();
        verticalWindLabel = GameObject.Find("VerticalWind").GetComponent<UILabel>();
        accuracyLabel = GameObject.Find("Accuracy").GetComponent<UILabel>();
        countdownLabel = GameObject.Find("CountDown").GetComponent<UILabel>();
        turnLabel = GameObject.Find("TurnLabel").GetComponent<UILabel>();
        // Both labels start empty. Update later fills turnLabel, but only in network multiplayer.
        countdownLabel.text = string.Empty;
        turnLabel.text = string.Empty;

        windSprite = GameObject.Find("WindSprite").GetComponent<UISprite>();
        verticalWindSprite = GameObject.Find("VerticalWindSprite").GetComponent<UISprite>();

        postGoalPopup = GameObject.Find("PostGoal");
        // A zero-duration scale tween to (0,0,1) collapses the popup at once, so the display
        // coroutines can grow it from nothing when it is shown.
        TweenScale.Begin(postGoalPopup, 0, new Vector3(0,0,1));
        NGUITools.SetActive(postGoalPopup, false);

        timeBonus5Popup = GameObject.Find("Time5");
        TweenScale.Begin(timeBonus5Popup, 0, new Vector3(0,0,1));
        NGUITools.SetActive(timeBonus5Popup, false);

        timeBonus10Popup = GameObject.Find("Time10");
        TweenScale.Begin(timeBonus10Popup, 0, new Vector3(0,0,1));
        NGUITools.SetActive(timeBonus10Popup, false);

        timeBonus15Popup = GameObject.Find("Time15");
        TweenScale.Begin(timeBonus15Popup, 0, new Vector3(0,0,1));
        NGUITools.SetActive(timeBonus15Popup, false);

        levelCompletePopup = GameObject.Find("LevelCompletePopup").GetComponent<LevelCompletePopup>();

        goalPopups = GameObject.FindGameObjectsWithTag("GoalPopup");
        missPopups = GameObject.FindGameObjectsWithTag("MissPopup");
        bonusPopups = GameObject.FindGameObjectsWithTag("BonusPopup");
        scorePopups = GameObject.FindGameObjectsWithTag("ScorePopup");

        // FindGameObjectsWithTag returns objects in no guaranteed order, so the pool is sorted by
        // name. DisplayBonusPopup and DisplayPostScorePopup pick score popups by fixed index.
        Array.Sort( scorePopups, delegate( GameObject a, GameObject b ) 
            { 
                return a.name.CompareTo( b.name ); 
            }
        );

        // Every tagged popup is collapsed and hidden the same way as the single popups above.
        foreach (GameObject goal in goalPopups) {
            TweenScale.Begin(goal, 0, new Vector3(0,0,1));
            NGUITools.SetActive(goal, false);
        }
        foreach (GameObject bonus in bonusPopups) {
            TweenScale.Begin(bonus, 0, new Vector3(0,0,1));
            NGUITools.SetActive(bonus, false);
        }
        foreach (GameObject score in scorePopups) {
            TweenScale.Begin(score, 0, new Vector3(0,0,1));
            NGUITools.SetActive(score, false);
        } 
        foreach (GameObject miss in missPopups) {
            TweenScale.Begin(miss, 0, new Vector3(0,0,1));
            NGUITools.SetActive(miss, false);
        }
        
        timeManager = GameObject.Find("TimeManager").GetComponent<TimeManager>();
        // Practice mode shows the word Practice instead of numbers. Update repeats this choice
        // every frame.
        if(!Constants.isPracticeMode) {
            highscoreLabel.text = ScoreManager.Highscore().ToString();
        } else {
            highscoreLabel.text = "Practice";
            scoreLabel.text = "Practice";
        }

        // When the Lefthanded preference is 1, the layout is mirrored: camera control goes to the
        // bottom right and the powerup anchor to the bottom left with a 0.43 relative offset.
        // Otherwise camera control goes to the bottom left and powerups to the bottom right with
        // no offset.
        if(PlayerPrefs.GetInt("Lefthanded") == 1) {
            GameObject go = GameObject.Find("HUDCameraControl");
            UISprite sprite = go.GetComponent<UISprite>();
            UIAnchor anchor = go.GetComponent<UIAnchor>();
            // Unity objects convert to bool, so a component missing from the object skips its
            // change.
            if(sprite) {
                sprite.pivot = UIWidget.Pivot.BottomRight;
            }
            if(anchor) {
                anchor.side = UIAnchor.Side.BottomRight;
            }

            GameObject go2 = GameObject.Find("PowerupAnchor");
            UIAnchor anchor2 = go2.GetComponent<UIAnchor>();
            if(anchor2) {
                anchor2.side = UIAnchor.Side.BottomLeft;
            }
            if(anchor2) {
                anchor2.relativeOffset = new Vector2(.43f,0);
            }
        }
        else {
            GameObject go = GameObject.Find("HUDCameraControl");
            UISprite sprite = go.GetComponent<UISprite>();
            UIAnchor anchor = go.GetComponent<UIAnchor>();
            if(sprite) {
                sprite.pivot = UIWidget.Pivot.BottomLeft;
            }
            if(anchor) {
                anchor.side = UIAnchor.Side.BottomLeft;
            }

             GameObject go2 = GameObject.Find("PowerupAnchor");
            UIAnchor anchor2 = go2.GetComponent<UIAnchor>();
            if(anchor2) {
                anchor2.side = UIAnchor.Side.BottomRight;
            }
            if(anchor2) {
                anchor2.relativeOffset = new Vector2(0,0);
            }

        }

        scoreHolder = GameObject.Find("ScoreHolder");
        multiHolder = GameObject.Find("MultiplayerScoreHolder");

        // The powerup UI is hidden when the NoTime preference is 1 or a multiplayer game is
        // running.
        int noTime = PlayerPrefs.GetInt("NoTime");

        powerupUI = GameObject.FindGameObjectWithTag("PowerupUI");
        if(noTime == 1 || MultiplayerMGR.instance.inGame) {
            powerupUI.SetActiveRecursively(false);
        }

        stageIncrease = GameObject.FindGameObjectWithTag("StageIncrease");
        // Only scenes with a ProLevel instance use the stage banner. Those subscribe
        // OnStageIncrease and record the tween's endpoints; otherwise the banner is simply
        // deactivated.
        if(ProLevel.instance) {
            ProLevel.instance.StageIncreased += OnStageIncrease;

            stageTween = stageIncrease.GetComponent<TweenPosition>();
            hiddenPos = stageTween.from;
            shownPos = stageTween.to;
            // The tween calls HideStage by name when it finishes, so a shown banner slides back
            // out on its own.
            stageTween.eventReceiver = gameObject;
            stageTween.callWhenFinished = "HideStage";

            stageLabel = stageIncrease.transform.Find("Label").GetComponent<UILabel>();
        }
        else {
            NGUITools.SetActive(stageIncrease, false);
        }
	}
    

    /// <summary>
    /// Moves the banner back to its hidden position over the tween's configured duration.
    /// </summary>
    private void HideStage() {
        TweenPosition.Begin(stageIncrease, stageTween.duration, hiddenPos);
    }
    /// <summary>
    /// Slides the banner in, then sets the finish callback so that reaching shownPos triggers
    /// HideStage.
    /// </summary>
    private void ShowStage() {
        TweenPosition.Begin(stageIncrease, stageTween.duration, shownPos);
        stageTween.eventReceiver = gameObject;
        stageTween.callWhenFinished = "HideStage";
    }
    /// <summary>
    /// Handler for ProLevel.StageIncreased. For example, stage 3 sets the label to "Stage 3" before
    /// the banner slides in.
    /// </summary>
    public void OnStageIncrease (int proLevel, int stage) {
        stageLabel.text = "Stage " + stage;
        ShowStage();
    }

    /// <summary>
    /// The level complete animation is skipped while a multiplayer game is running.
    /// </summary>
    public void ShowLevelCompletePopup () {
        if(MultiplayerMGR.instance.inGame) {
            return;
        }

        levelCompletePopup.PlayAnimation();
    }
	/// <summary>
	/// Runs every frame. It refreshes every label from the managers, starts popups for this frame's
	/// event flags, then clears those flags.
	/// </summary>
	void Update () {
        if(MultiplayerMGR.instance.inGame) {
            NGUITools.SetActive(scoreHolder, false);
            NGUITools.SetActive(multiHolder, true);
            // Network games show both scores as partial words from GetWord and show whose turn it
            // is instead of a timer. Local multiplayer shows numeric scores and the clock.
            if(MultiplayerMGR.instance.mode == MultiplayerMGR.NETWORK) {
                highscoreLabel.text = GetWord(MultiplayerMGR.instance.opponentScore);
                scoreLabel.text = "" + GetWord(ScoreManager.score);
                timeLabel.text = string.Empty;
                turnLabel.text = MultiplayerMGR.instance.myTurn ? "Your Turn" : "Opponent's Turn";
            }
            else {
                highscoreLabel.text = MultiplayerMGR.instance.opponentScore.ToString();
                scoreLabel.text = "" + ScoreManager.score;
                // The [RRGGBB] prefix is NGUI colour markup. Under 10 seconds, unless the timer is
                // disabled, the time turns red. Format "00" pads to two digits, so 7 remaining
                // seconds shows as 07.
                if(timeManager.timeRemaining < 10 && !timeManager.noTime) {
                    timeLabel.text = "[FF0000]" + timeManager.timeRemaining.ToString("00");
                } else {
                    timeLabel.text = "[FFFFFF]" + timeManager.timeRemaining.ToString("00");
                }
            }
        }
        else {
            NGUITools.SetActive(scoreHolder, true);
            NGUITools.SetActive(multiHolder, false);
            if(!Constants.isPracticeMode) {
                highscoreLabel.text = ScoreManager.Highscore().ToString();
                scoreLabel.text = "" + ScoreManager.score;
            } else {
                highscoreLabel.text = "Practice";
                scoreLabel.text = "Practice";
            }
            if(timeManager.timeRemaining < 10 && !timeManager.noTime) {
                timeLabel.text = "[FF0000]" + timeManager.timeRemaining.ToString("00");
            } else {
                timeLabel.text = "[FFFFFF]" + timeManager.timeRemaining.ToString("00");
            }
        }

        // Coins shown are computed by StoreManager.getCoins from the last level and the current
        // score.
        currentCoinLabel.text = StoreManager.getCoins(ScoreManager.lastLevel,ScoreManager.score).ToString();
        // The divisor is at least 1 so zero shots never divides by zero, and zero shots shows 0%.
        // For example, 3 made of 4 gives 75 and the label "3/4 - 75%".
        float accuracy = ((float)ScoreManager.shotsMade / (ScoreManager.shots <= 0 ? 1 : (float)ScoreManager.shots) ) * 100;
        int accuracyPercentage = ScoreManager.shots == 0 ? 0 : (int)accuracy;
        accuracyLabel.text = ScoreManager.shotsMade + "/" + ScoreManager.shots + " - " + accuracyPercentage + "%";

        // The arrow follows the sign of wind.x and is hidden when there is no horizontal wind. The
        // label shows the magnitude times 500, so a wind.x of -0.02 reads "Wind: 10mph".
        if(LevelSettings.instance.wind.x > 0) {
            NGUITools.SetActive(windSprite.gameObject, true);
            windSprite.spriteName = "Wind_direction_arrowright";
        } else if(LevelSettings.instance.wind.x < 0) {
            NGUITools.SetActive(windSprite.gameObject, true);
            windSprite.spriteName = "Wind_direction_arrowleft";
        } else {
            NGUITools.SetActive(windSprite.gameObject, false);
        }
        windLabel.text = "Wind: " + Mathf.Abs(LevelSettings.instance.wind.x * 500).ToString("00") + "mph";

        // Vertical wind uses the same arrows and scale, but also hides its label when wind.y is
        // zero.
        if(LevelSettings.instance.wind.y > 0) {
            NGUITools.SetActive(verticalWindSprite.gameObject, true);
            NGUITools.SetActive(verticalWindLabel.gameObject, true);
            verticalWindSprite.spriteName = "Wind_direction_arrowright";
        } else if(LevelSettings.instance.wind.y < 0) {
            NGUITools.SetActive(verticalWindSprite.gameObject, true);
            NGUITools.SetActive(verticalWindLabel.gameObject, true);
            verticalWindSprite.spriteName = "Wind_direction_arrowleft";
        } else {
            NGUITools.SetActive(verticalWindSprite.gameObject, false);
            NGUITools.SetActive(verticalWindLabel.gameObject, false);
        }
        verticalWindLabel.text = "Wind: " + Mathf.Abs(LevelSettings.instance.wind.y * 500).ToString("00") + "mph";
           
        // At most one time bonus popup starts per frame, checked in the order 5, 10, 15.
        if(timeManager.bonus5) {
            StartCoroutine(DisplayTimeBonus5Popup());
        } else if(timeManager.bonus10) {
            StartCoroutine(DisplayTimeBonus10Popup());
        } else if(timeManager.bonus15) {
            StartCoroutine(DisplayTimeBonus15Popup());
        }
        
        // A bonus streak takes priority over a goal, and a goal over a miss streak. A goal that
        // hit the post shows the post popup alongside a goal popup.
        if(ScoreManager.bonusStreak) {
            StartCoroutine(DisplayBonusPopup());
        } else if (ScoreManager.goal) {
            if(ScoreManager.hitPost) {
                StartCoroutine(DisplayPostGoalPopup());
            }
            StartCoroutine(DisplayGoalPopup());
        } else if(ScoreManager.missStreak) {
            StartCoroutine(DisplayMissPopup());
        }

        // Both managers are cleared only after the HUD has read all their values for this frame.
        timeManager.clear();
        ScoreManager.clear();
	}

    /// <summary>
    /// Maps a score to a prefix of one of three words, cycling every 19 points: 0-8 use GONGSHOW,
    /// 9-14 use SAUCER and 15-18 use KING. For example, 11 gives "SAU" (11-8 = 3 letters), 20 wraps
    /// to 1 and gives "G", and 0 gives an empty string.
    /// </summary>
    private string GetWord(int score) {

        score %= 19;
        string word;
        int letterCount;
        if(score <= 8) {
            word = "GONGSHOW";
            letterCount = score;
        }
        else if(score > 8 && score <= 14) {
            word = "SAUCER";
            letterCount = score - 8;
        }
        else {
            word = "KING";
            letterCount = score - 14;
        }


        return word.Substring(0, letterCount);
    }

    /// <summary>
    /// Activates the popup, waits 0.1 s, grows it to 60 by 50 over 0.2 s, holds about a second,
    /// collapses it almost instantly, then deactivates it a second later.
    /// </summary>
    private IEnumerator DisplayTimeBonus5Popup() {
        NGUITools.SetActive(timeBonus5Popup, true);
        yield return new WaitForSeconds(.1f);
        TweenScale.Begin(timeBonus5Popup, .2f, new Vector3(60,50,1));
        yield return new WaitForSeconds(1);
        TweenScale.Begin(timeBonus5Popup, .0001f, new Vector3(0,0,1));
        yield return new WaitForSeconds(1);
        NGUITools.SetActive(timeBonus5Popup, false);
    }
    /// <summary>
    /// Same sequence as the 5-second bonus, but grown to 80 by 50.
    /// </summary>
    private IEnumerator DisplayTimeBonus10Popup() {
        NGUITools.SetActive(timeBonus10Popup, true);
        yield return new WaitForSeconds(.1f);
        TweenScale.Begin(timeBonus10Popup, .2f, new Vector3(80,50,1));
        yield return new WaitForSeconds(1);
        TweenScale.Begin(timeBonus10Popup, .0001f, new Vector3(0,0,1));
        yield return new WaitForSeconds(1);
        NGUITools.SetActive(timeBonus10Popup, false);
    }
    /// <summary>
    /// Same sequence and 80 by 50 size as the 10-second bonus.
    /// </summary>
    private IEnumerator DisplayTimeBonus15Popup() {
        NGUITools.SetActive(timeBonus15Popup, true);
        yield return new WaitForSeconds(.1f);
        TweenScale.Begin(timeBonus15Popup, .2f, new Vector3(80,50,1));
        yield return new WaitForSeconds(1);
        TweenScale.Begin(timeBonus15Popup, .0001f, new Vector3(0,0,1));
        yield return new WaitForSeconds(1);
        NGUITools.SetActive(timeBonus15Popup, false);
    }
    /// <summary>
    /// Uses the 300 by 125 size shared by the goal, miss and bonus popups.
    /// </summary>
    private IEnumerator DisplayPostGoalPopup() {
        NGUITools.SetActive(postGoalPopup, true);
        yield return new WaitForSeconds(.1f);
        TweenScale.Begin(postGoalPopup, .2f, new Vector3(300,125,1));
        yield return new WaitForSeconds(1);
        TweenScale.Begin(postGoalPopup, .0001f, new Vector3(0,0,1));
        yield return new WaitForSeconds(1);
        NGUITools.SetActive(postGoalPopup, false);
    }
    /// <summary>
    /// Random.Range with ints excludes its upper bound, so any index from 0 to Length-1 can be
    /// picked.
    /// </summary>
    private IEnumerator DisplayGoalPopup() {
        GameObject go = goalPopups[UnityEngine.Random.Range(0, goalPopups.Length)];
        NGUITools.SetActive(go, true);
        yield return new WaitForSeconds(.1f);
        TweenScale.Begin(go, .2f, new Vector3(300,125,1));
        yield return new WaitForSeconds(1);
        TweenScale.Begin(go, .0001f, new Vector3(0,0,1));
        yield return new WaitForSeconds(1);
        NGUITools.SetActive(go, false);
    }
    /// <summary>
    /// Same as the goal popup, but drawn from the miss pool.
    /// </summary>
    private IEnumerator DisplayMissPopup() {
        GameObject go = missPopups[UnityEngine.Random.Range(0, missPopups.Length)];
        NGUITools.SetActive(go, true);
        yield return new WaitForSeconds(.1f);
        TweenScale.Begin(go, .2f, new Vector3(300,125,1));
        yield return new WaitForSeconds(1);
        TweenScale.Begin(go, .0001f, new Vector3(0,0,1));
        yield return new WaitForSeconds(1);
        NGUITools.SetActive(go, false);
    }
    /// <summary>
    /// Always shows the second name-sorted score popup, the same one DisplayBonusPopup uses for
    /// multiplier 6.
    /// </summary>
    private IEnumerator DisplayPostScorePopup() {
        GameObject go = scorePopups[1];
        NGUITools.SetActive(go, true);
        yield return new WaitForSeconds(.1f);
        TweenScale.Begin(go, .2f, new Vector3(125,100,1));
        yield return new WaitForSeconds(1);
        TweenScale.Begin(go, .0001f, new Vector3(0,0,1));
        yield return new WaitForSeconds(1);
        NGUITools.SetActive(go, false);
    }
    /// <summary>
    /// Shows a random bonus popup together with the score popup for the current multiplier.
    /// Multiplier 3 uses sorted index 0, 6 uses index 1 and 0 uses index 2, and both popups scale
    /// in and out together.
    /// </summary>
    private IEnumerator DisplayBonusPopup() {
        GameObject goBonus = bonusPopups[UnityEngine.Random.Range(0, bonusPopups.Length)];
        GameObject goScore = null;
        switch(ScoreManager.multiplier) {
            case 3: goScore = scorePopups[0]; break;
            case 6: goScore = scorePopups[1]; break;
            case 0: goScore = scorePopups[2]; break;
        }
        NGUITools.SetActive(goBonus, true);
        NGUITools.SetActive(goScore, true);
        yield return new WaitForSeconds(.1f);
        TweenScale.Begin(goBonus, .2f, new Vector3(300,125,1));
        TweenScale.Begin(goScore, .2f, new Vector3(125,100,1));
        
        yield return new WaitForSeconds(1);
        TweenScale.Begin(goBonus, .0001f, new Vector3(0,0,1));
        TweenScale.Begin(goScore, .0001f, new Vector3(0,0,1));
        yield return new WaitForSeconds(1);
        NGUITools.SetActive(goBonus, false);
        NGUITools.SetActive(goScore, false);
    }
}
