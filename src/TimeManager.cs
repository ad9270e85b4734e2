/*
 * Round timer for single-player play. Update finds the puck, sets startTime and timeRemaining from
 * the no-time rules, and starts the one-second CountDown whenever time remains and no countdown is
 * running. When time hits zero with the puck at rest, it opens the multiplayer game-over or a
 * time-reset popup whose buttons call ButtonLeft and ButtonRight. Score adds bonus seconds per
 * goal by distance, and OnStageIncrease shortens startTime in pro stages.
 */
using UnityEngine;
using System.Collections;

public class TimeManager : MonoBehaviour {
	int maxTime = 60;

	/// <summary>
	/// Upper bound for timeRemaining in both CountDown and Score.
	/// </summary>
	int startTime;
	public int timeRemaining;
	bool isRunning;
	/// <summary>
	/// Blocks a second popup until the first is resolved by ButtonLeft.
	/// </summary>
	bool popupEnabled;
	bool fromBuyTimeReset;
	public bool noTime;
	public bool bonus5;
	public bool bonus10;
	public bool bonus15;
	PuckControl puck;

	void Start() {
		if (ProLevel.instance) {
			ProLevel.instance.StageIncreased += OnStageIncrease;
		}
	}

	/// <summary>
	/// Pro level 1: stage 7 sets 55 s, each later stage takes off 5 s while above 10, so 55, 50,
	/// and so on down to 10.
	/// </summary>
	public void OnStageIncrease(int proLevel, int stage) {
		switch (proLevel) {
			case 1:
				if (stage == 7) {
					startTime = 55;
				} else if (stage >= 8 && startTime > 10) {
					startTime -= 5;
				}
				break;
		}
	}
	
	void Update () {
		// While no puck is found this re-runs every frame and resets the timer each time; once the
		// puck is cached it runs no more.
		if (puck == null) {
			GameObject puckObject = GameObject.Find("Puck");
			if (puckObject != null) {
				puck = puckObject.GetComponent<PuckControl>();
			}
			// The timer is off when the NoTime pref is 1 outside multiplayer, or in any
			// network-mode multiplayer game.
			noTime = (PlayerPrefs.GetInt("NoTime") == 1 && !MultiplayerMGR.instance.inGame) || (MultiplayerMGR.instance.inGame && MultiplayerMGR.instance.mode == MultiplayerMGR.NETWORK);
			if (noTime) {
				startTime = 0;
				timeRemaining = 0;
			} else {
				startTime = maxTime;
				timeRemaining = maxTime;
			}
			isRunning = false;
		}

		// Time-out waits until the puck is at rest and not in the air, so a shot in flight can
		// still score before the round ends.
		if (!isRunning && !noTime && timeRemaining == 0 && !puck.hasMoved () && !popupEnabled && !puck.puckInAir) {
			if (MultiplayerMGR.instance.inGame) {
				NetworkGameOverManager.show = true;
			} else {
				GameObject popupObject = (GameObject)Instantiate(Resources.Load("Menus/Popup"));
				PopupUI popupUI = popupObject.GetComponent<PopupUI>();
				popupUI.SetTitleMessageAndButtons("Time Reset", 
				                                  "A time reset can extend this round! Would you like to use one?", 
				                                  "Yes", "No", 
				                                  null,
				                                  this.gameObject,
				                                  2);
				popupEnabled = true;
			}
		}
		
		// isRunning keeps Update from stacking a second CountDown on top of the running one.
		if (timeRemaining > 0 && !isRunning) {
			StartCoroutine (CountDown ());
		}
	}
	
	public void ButtonLeft(PopupUI popup) {
		// With no TimeReset powerup held, the popup is closed and the powerup store opened,
		// flagged to show the time-reset popup again when it closes; popupEnabled stays true.
		if (Singleton<PowerupManager>.Instance.GetPowerupCount(PowerupType.TimeReset) == 0) {
			Destroy (popup.gameObject);
			GameObject panel = GameObject.FindGameObjectWithTag("HUD");
			GameObject root = panel.transform.FindChild("Camera").gameObject;
			GameObject powerupStore = NGUITools.AddChild(root, Resources.Load("Menus/PowerupStore") as GameObject);

			GameObject closeButton = powerupStore.transform.Find("Panel/CloseButton").gameObject;
			ClosePowerupStoreButton closePowerupStoreButton = closeButton.GetComponent<ClosePowerupStoreButton>();
			closePowerupStoreButton.spawnTimeResetPopup = true;
		}
		else {
			// Using a powerup clears popupEnabled so the popup can appear again the next time time
			// runs out.
			Singleton<PowerupManager>.Instance.ActivatePowerup(PowerupType.TimeReset);
			Destroy (popup.gameObject);
			popupEnabled = false;
		}
	}
	
	public void ButtonRight(PopupUI popup) {
		DisplayGameOver ();
		Destroy (popup.gameObject);
	}

	void DisplayGameOver() {
		Singleton<GameOverManager>.Instance.ShowGameOver();
	}
	
	/// <summary>
	/// Each tick waits one second, lowers the time and starts itself again; when time is zero it
	/// clears isRunning and stops.
	/// </summary>
	IEnumerator CountDown() {
		if (timeRemaining > 0) {
			isRunning = true;
			yield return new WaitForSeconds(1);
			
			timeRemaining = Mathf.Clamp (timeRemaining - 1, 0, startTime);
			
			// Beeps after each drop into 9..1 s; e.g. 10 going to 9 beeps, 1 going to 0 does not.
			if (timeRemaining < 10 && timeRemaining > 0) {
				SoundManager.instance.Play("beep");
			}
			
			StartCoroutine (CountDown ());
		} else {
			isRunning = false;
		}
	}

	public void Score(int distance) {
		if (!Singleton<GameOverManager>.Instance.isDisplayed && !NetworkGameOverManager.show && !noTime && !MultiplayerMGR.instance.inGame) {
			int timeGain = 0;
			
			// Reward the player to get a score in the less time.  The quicker the better!
			// Very close shot gains 5 seconds.
			// A little far shot gains 10 seconds.
			// Very far shot gains 15 seconds.
			if (distance < 20) {
				timeGain = 5;
				bonus5 = true;
			} else if (distance >= 20 && distance < 50) {
				timeGain = 10;
				bonus10 = true;
			} else if (distance >= 50) {
				timeGain = 15;
				bonus15 = true;
			}
			// The lower bound of 1 keeps the timer from ending on a scoring tick; e.g. 50 s plus a
			// 15 s bonus with startTime 60 gives 60.
			timeRemaining = Mathf.Clamp (timeRemaining + timeGain, 1, startTime);
		}
	}

	/// <summary>
	/// Clears the bonus flags that Score sets; Score itself never clears them.
	/// </summary>
	public void clear() {
		bonus5 = false;
		bonus10 = false;
		bonus15 = false;
	}

	public void ResetTime() {
		timeRemaining = startTime;
	}
}
