/*
 * Boot-time setup. Start makes the "NetworkInfo" object persist across scenes, loads or seeds the
 * stored credit and writes defaults for each preference key that is missing, then saves and starts
 * an analytics session and a review prompt. On the first run Update writes a default character and
 * loads the tutorial scene. The application focus, pause and quit callbacks open and close the
 * analytics session.
 */
using UnityEngine;
using System.Collections;
using Prime31;

public class Setup : MonoBehaviour
{
    private bool playTutorial;
    private bool initialized;

    // Use this for initialization
    void Start()
    {
        initialized = false;
        // Kept alive across scene loads so later scenes can still find it.
        DontDestroyOnLoad(GameObject.Find("NetworkInfo"));

        // "0" matches no level name, so SoundManager falls back to the menu music.
        ScoreManager.lastLevel = "0";

        // Player first run
        if (!PlayerPrefs.HasKey("FirstRun"))
        {
            // The FirstRun key is written right away, so the tutorial is triggered only on the
            // first launch.
            playTutorial = true;
            PlayerPrefs.SetInt("FirstRun", 1);
        }
        else
        {
            playTutorial = false;
        }

        // Credit
        if (!PlayerPrefs.HasKey("credit"))
        {
            StoreManager.credit = 0; // credit starts at 0
            PlayerPrefs.SetInt("credit", StoreManager.credit);
        }
        else
        {
            // StoreManager.credit is loaded from storage on every launch after the first.
            StoreManager.credit = PlayerPrefs.GetInt("credit");
        }

        // Lefthanded
        if (!PlayerPrefs.HasKey("Lefthanded"))
        {
            PlayerPrefs.SetInt("Lefthanded", 0);
        }

        // Left stick model
        if (!PlayerPrefs.HasKey("LeftModel"))
        {
            PlayerPrefs.SetInt("LeftModel", 0);
        }

        // easy control
        if (!PlayerPrefs.HasKey("Control"))
        {
            PlayerPrefs.SetString("Control", "easy");
        }

        // Music preference
        if (!PlayerPrefs.HasKey("Music"))
        {
            PlayerPrefs.SetInt("Music", 0);
        }

        // Sound preference
        if (!PlayerPrefs.HasKey("Sounds"))
        {
            PlayerPrefs.SetInt("Sounds", 0);
        }

        // Voice preference
        if (!PlayerPrefs.HasKey("Voice"))
        {
            PlayerPrefs.SetInt("Voice", 1);
        }

        if (!PlayerPrefs.HasKey("ranked_wins"))
        {
            PlayerPrefs.SetInt("ranked_wins", 0);
        }

        if (!PlayerPrefs.HasKey("ranked_losses"))
        {
            PlayerPrefs.SetInt("ranked_losses", 0);
        }

        if (!PlayerPrefs.HasKey("multi_classic_losses"))
        {
            PlayerPrefs.SetInt("multi_classic_losses", 0);
        }

        if (!PlayerPrefs.HasKey("multi_classic_wins"))
        {
            PlayerPrefs.SetInt("multi_classic_wins", 0);
        }

        if (!PlayerPrefs.HasKey("multi_tc_losses"))
        {
            PlayerPrefs.SetInt("multi_tc_losses", 0);
        }

        if (!PlayerPrefs.HasKey("multi_tc_wins"))
        {
            PlayerPrefs.SetInt("multi_tc_wins", 0);
        }

        // Only the first highscore key is checked; when it is missing all six level highscores are
        // seeded together.
        if (!PlayerPrefs.HasKey("HighscoreLevel1"))
        {
            PlayerPrefs.SetInt("HighscoreLevel1", 0);
            PlayerPrefs.SetInt("HighscoreLevel2", 0);
            PlayerPrefs.SetInt("HighscoreLevel3", 0);
            PlayerPrefs.SetInt("HighscoreLevel4", 0);
            PlayerPrefs.SetInt("HighscoreLevel5", 0);
            PlayerPrefs.SetInt("HighscoreProLevel1", 0);
        }

        // These two keys are reset to 0 on every launch, unlike the defaults above that are
        // written only when missing.
        PlayerPrefs.SetInt("TimeAttack", 0);
        PlayerPrefs.SetInt("Network", 0);

        // starting user settings
        if (!PlayerPrefs.HasKey("user_id"))
        {
            // A user_id of -1 with an empty username is the starting state before any account
            // values are stored.
            PlayerPrefs.SetInt("user_id", -1);
            PlayerPrefs.SetString("username", string.Empty);
        }

        // Save writes the defaults now, so they survive even if the app is killed before Unity
        // saves on its own.
        PlayerPrefs.Save();
        FlurryAnalytics.startSession("YOUR_FLURRY_API_KEY", false);
        EtceteraAndroid.askForReview(3, 1, 1, "Please Rate Us!", "Please rate Saucer King if you've been enjoying it!", false);
    }

    /// <summary>
    /// Gaining focus opens a new analytics session to match the one closed in OnApplicationPause.
    /// </summary>
    void OnApplicationFocus(bool focus)
    {
        if (focus) FlurryAnalytics.startSession("YOUR_FLURRY_API_KEY", false);
    }

    void OnApplicationPause(bool paused)
    {
        if (paused) FlurryAnalytics.onEndSession();
    }

    void OnApplicationQuit()
    {
        FlurryAnalytics.onEndSession();
    }

	/// <summary>
	/// Sends the form as a POST through WWW and finishes when the request completes; the response
	/// is not read.
	/// </summary>
	IEnumerator sendData(string url, WWWForm form)
	{
		WWW w  = new WWW(url, form);
		yield return w;
	}

    // Update is called once per frame
    void Update()
    {
        if (!initialized)
        {
            initialized = true;
        }

        // race-condition where set in Start was not getting read early enough
        if (playTutorial)
        {
			// Setup a tutorial
			PlayerPrefs.SetInt("player_sex", 1);
			PlayerPrefs.SetInt("player_shirt_type", 0);
			PlayerPrefs.SetInt("player_shirt_style", 0);
			PlayerPrefs.SetInt("player_pants_style", 0);
			PlayerPrefs.SetInt ("player_hair", 0);
			PlayerPrefs.SetInt("player_scalphair", 0);
			PlayerPrefs.SetInt ("player_skin", 0);
			PlayerPrefs.SetInt ("player_hat", 2);
			PlayerPrefs.SetInt ("player_stick", 2);
			// The flag is cleared before the scene load, so the tutorial is started only once.
			playTutorial = false;
            Application.LoadLevel("Tutorial");
        }
    }
}
