/*
 * Holds the current game's score and shot state as static fields. Score and Miss update it for
 * each shot, clear resets the per-shot flags, and Reset starts a new game. Score also feeds
 * ProLevel stages and shows the level-complete popup once per level when Unlock's threshold is
 * met.
 */
using UnityEngine;

public class ScoreManager : MonoBehaviour {
	
	private static string mLastLevel;
	
	public static bool unlockPopupShown = false;
	public static string lastLevel
	{
		get { return mLastLevel; }
		// Setting a level re-arms the unlock popup so it can show again.
		set { unlockPopupShown = false; mLastLevel = value; }
	}
	
	public static int score;
	public static int shotsMade;
	public static int shots;
	public static int multiplier;
	public static int misses;
	public static bool bonusStreak;
	public static bool missStreak;
	public static bool hitPost;
	public static bool hitCan;
	public static bool canMade;
	public static bool goal; 
	public static bool showCelly; 
	
	public static void Reset()
	{
		PowerupManager.Reset();
		score = 0;
		multiplier = 0;
		shots = 0;
		shotsMade = 0;
		misses = 0;
		showCelly = false;
	}
	
	public static void Score(int distance, int obstacles)
	{
		goal = true;
		multiplier++;
		int points = 0;
		// For example, distance 20 with 2 obstacles as the third goal in a row scores 200 + 100 +
		// 100 = 400.
		points += 10 * distance;
		points += 50 * obstacles;
		
		//Bonus points happen after 3, 6, then 10 goals
		switch(multiplier)
		{
			case 3:
				points += 100;
				bonusStreak = true;
				showCelly = true;
				break;
			case 6:
				points += 250;
				bonusStreak = true;
				showCelly = true;
				break;
			case 10:
				points += 500;
				// The streak counter restarts after the tenth goal, so the bonuses repeat every
				// ten goals.
				multiplier = 0;
				bonusStreak = true;
				showCelly = true;
				break;
			default:
				showCelly= false;
				break;
		}
		score += points;
		misses = 0;
		if(hitPost) {
			score+=250;
		}
		// Practice mode keeps the score at 0. Networked multiplayer replaces it with the number of
		// goals made.
		if(Constants.isPracticeMode) {
			score = 0;
		}
		hitCan = false;
		shotsMade++;
		shots++;
		
		//Multiplayer Mode
		if(MultiplayerMGR.instance.inGame && MultiplayerMGR.instance.mode == MultiplayerMGR.NETWORK)
		{
			score = shotsMade;
		}
		
		
		if(ProLevel.instance)
			ProLevel.instance.CheckScore(score);
		
		if(Unlock() && !unlockPopupShown) {
			unlockPopupShown = true;
			GameObject.Find("HUD").GetComponent<HUDManager>().ShowLevelCompletePopup();
		}
		
	}
	
	public static void Miss()
	{
		showCelly = false;
		multiplier = 0;
		shots++;
		misses++;
		
		// The boo plays from the fourth miss in a row onward. missStreak stays set until clear
		// runs.
		if (misses>3) {
			missStreak = true;
			SoundManager.instance.Play("boo");
		}
	}
	
	public static int Highscore()
	{
		string levelStr = lastLevel;
		// Saves the score as the new best when it is at least the stored value. A level with no
		// saved score reads as 0.
		int highScore = PlayerPrefs.GetInt ("Highscore" + levelStr);
		// if the high score is greater than the score, return that
		if (highScore>score) {
			return highScore;
		} else { //if the new score was higher, set it to that score
			PlayerPrefs.SetInt ("Highscore" + levelStr, score);
			return score;
		}	
	}
	
	// sets all the shit back to the start
	public static void clear() {
		hitPost = false;
		hitCan = false;
		canMade = false;
		bonusStreak = false;
		missStreak = false;
		goal = false;
	}
	
	public static bool Unlock()
	{
		bool unlockable = false;
		switch(lastLevel)
		{
			case "Level1":
				unlockable = score >= 2000;
				break;
				
			case "Level2":
				unlockable = score >= 4000;
				break;
			
			case "Level3":
				unlockable = score >= 5000;
				break;
			
			case "Level4":
				unlockable = score >= 7000;
				break;
			
			case "Level5":
				unlockable = score >= 10000;
				break;
				
			case "ProLevel1":
				unlockable = score >= 40000;
				break;
		}
		
		return unlockable;
	}
}
