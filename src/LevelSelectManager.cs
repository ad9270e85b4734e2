/*
 * Drives the level-select screen. Start loads the saved credit, finds the buttons, locks,
 * lock-score labels and high-score labels by scene name, fills each high-score label from
 * PlayerPrefs, then calls LockUnlockLevels. Each level unlocks from the previous level's saved
 * high score or a debug flag; level 5 and pro level 1 can also be unlocked by a store purchase.
 * Unlocking hides the lock sprites, while with locking set a still-locked level either loses its
 * click collider or switches into purchase-to-unlock mode.
 */
using UnityEngine;
using System.Collections;

public class LevelSelectManager : MonoBehaviour
{
    /// <summary>
    /// Static, so other code can read it without this instance; on first run it starts at 0 and is
    /// written to PlayerPrefs.
    /// </summary>
    public static int credit;

    GameObject button2;
    GameObject button3;
    GameObject button4;
    GameObject button5;

    GameObject proButton1;

    /// <summary>
    /// When false, locked levels keep their lock sprites but stay clickable, and no purchase prompt
    /// appears.
    /// </summary>
    public bool locking;
    GameObject lock2;
    GameObject lock3;
    GameObject lock4;
    GameObject lock5;

    GameObject proLock1;

    GameObject lockScore2;
    GameObject lockScore3;
    GameObject lockScore4;
    GameObject lockScore5;

    GameObject proLockScore1;

    GameObject highScore1;
    GameObject highScore2;
    GameObject highScore3;
    GameObject highScore4;
    GameObject highScore5;

    GameObject proHighScore1;

    GameObject unlockLevel5NowLabel;

    GameObject unlockProLevel1NowLabel;

    SlideLevelSelect level5SlideLevelSelect;

    SlideLevelSelect proLevel1SlideLevelSelect;

    string level5Name = "level5";
    string proLevel1Name = "proLevel1";

    void Start()
    {
        if (!PlayerPrefs.HasKey("credit"))
        {
            credit = 0;
            PlayerPrefs.SetInt("credit", credit);
        }
        else
        {
            credit = PlayerPrefs.GetInt("credit");
        }

        button2 = GameObject.Find("Level 2");
        button3 = GameObject.Find("Level 3");
        button4 = GameObject.Find("Level 4");
        button5 = GameObject.Find("Level 5");

        proButton1 = GameObject.Find("Pro Level 1");

        lock2 = GameObject.Find("Lock2");
        lock3 = GameObject.Find("Lock3");
        lock4 = GameObject.Find("Lock4");
        lock5 = GameObject.Find("Lock5");

        proLock1 = GameObject.Find("ProLock1");

        lockScore2 = GameObject.Find("LockScore2");
        lockScore3 = GameObject.Find("LockScore3");
        lockScore4 = GameObject.Find("LockScore4");
        lockScore5 = GameObject.Find("LockScore5");

        proLockScore1 = GameObject.Find("ProLockScore1");

        unlockLevel5NowLabel = GameObject.Find("Level5UnlockNowLabel");
        unlockProLevel1NowLabel = GameObject.Find("ProLevel1UnlockNowLabel");
        // Both slide selectors get their level names here, the same names passed to
        // StoreManager.isLevelPurchased.
        level5SlideLevelSelect = button5.GetComponent<SlideLevelSelect>();
        proLevel1SlideLevelSelect = proButton1.GetComponent<SlideLevelSelect>();

        level5SlideLevelSelect.levelName = level5Name;
        proLevel1SlideLevelSelect.levelName = proLevel1Name;

        highScore1 = GameObject.Find("Highscore1");
        highScore2 = GameObject.Find("Highscore2");
        highScore3 = GameObject.Find("Highscore3");
        highScore4 = GameObject.Find("Highscore4");
        highScore5 = GameObject.Find("Highscore5");

        proHighScore1 = GameObject.Find("ProHighscore1");

        // A missing key reads as 0, so an unplayed level shows 0.
        highScore1.GetComponent<UILabel>().text = PlayerPrefs.GetInt("HighscoreLevel1").ToString();
        highScore2.GetComponent<UILabel>().text = PlayerPrefs.GetInt("HighscoreLevel2").ToString();
        highScore3.GetComponent<UILabel>().text = PlayerPrefs.GetInt("HighscoreLevel3").ToString();
        highScore4.GetComponent<UILabel>().text = PlayerPrefs.GetInt("HighscoreLevel4").ToString();
        highScore5.GetComponent<UILabel>().text = PlayerPrefs.GetInt("HighscoreLevel5").ToString();

        proHighScore1.GetComponent<UILabel>().text = PlayerPrefs.GetInt("HighscoreProLevel1").ToString();

        // Outside practice mode the header switches to the challenge art; in practice mode the pro
        // level button is hidden instead.
        if (!Constants.isPracticeMode)
        {
            GameObject.Find("Header").GetComponent<UISprite>().spriteName = "Level_Select_challenge_header";
        }
        else
        {
            NGUITools.SetActive(proButton1, false);
        }

        LockUnlockLevels();

        // LockUnlockLevels runs again after the first frame; its branches only hide objects, set
        // flags or remove colliders, so a second pass gives the same state and the collider null
        // check skips one already removed.
        StartCoroutine(DelayedLockUnlockLevels());
    }

    /// <summary>
    /// Waits until the current frame has finished rendering, then reapplies the lock state.
    /// </summary>
    IEnumerator DelayedLockUnlockLevels()
    {
        yield return new WaitForEndOfFrame();
        LockUnlockLevels();

    }

    public void LockUnlockLevels()
    {
        // Each level needs the previous level's best score: 2000, 4000, 5000, 7000 and 10000 on
        // levels 1 to 5. A level 1 best of 1999 keeps level 2 locked, and with locking set its
        // BoxCollider is destroyed so the button ignores clicks.
        if (PlayerPrefs.GetInt("HighscoreLevel1") >= 2000 || GlobalDebug.UNLOCK_ALL_LEVELS)
        {
            NGUITools.SetActive(lock2, false);
            NGUITools.SetActive(lockScore2, false);
        }
        else if (locking)
        {
            BoxCollider buttonCollider = button2.GetComponent<BoxCollider>();
            if (buttonCollider != null)
            {
                Destroy(buttonCollider);
            }
        }

        if (PlayerPrefs.GetInt("HighscoreLevel2") >= 4000 || GlobalDebug.UNLOCK_ALL_LEVELS)
        {
            NGUITools.SetActive(lock3, false);
            NGUITools.SetActive(lockScore3, false);
        }
        else if (locking)
        {
            BoxCollider buttonCollider = button3.GetComponent<BoxCollider>();
            if (buttonCollider != null)
            {
                Destroy(buttonCollider);
            }
        }

        if (PlayerPrefs.GetInt("HighscoreLevel3") >= 5000 || GlobalDebug.UNLOCK_ALL_LEVELS)
        {
            NGUITools.SetActive(lock4, false);
            NGUITools.SetActive(lockScore4, false);
        }
        else if (locking)
        {
            BoxCollider buttonCollider = button4.GetComponent<BoxCollider>();
            if (buttonCollider != null)
            {
                Destroy(buttonCollider);
            }
        }

        // While still locked, level 5 hides its high score, shows the unlock-now label and tells
        // its selector to offer the purchase; once unlocked, that flag is cleared.
        if (PlayerPrefs.GetInt("HighscoreLevel4") >= 7000 || GlobalDebug.UNLOCK_ALL_LEVELS || StoreManager.isLevelPurchased(level5Name))
        {
            NGUITools.SetActive(lock5, false);
            NGUITools.SetActive(lockScore5, false);
            NGUITools.SetActive(unlockLevel5NowLabel, false);
            level5SlideLevelSelect.unlockableWithPurchase = false;
        }
        else if (locking)
        {
            NGUITools.SetActive(highScore5, false);
            NGUITools.SetActive(unlockLevel5NowLabel, true);
            level5SlideLevelSelect.unlockableWithPurchase = true;
        }

        // check proButton1 highscore/unlock status
        if (PlayerPrefs.GetInt("HighscoreLevel5") >= 10000 || GlobalDebug.UNLOCK_ALL_LEVELS || StoreManager.isLevelPurchased(proLevel1Name))
        {
            NGUITools.SetActive(proLock1, false);
            NGUITools.SetActive(proLockScore1, false);
            NGUITools.SetActive(unlockProLevel1NowLabel, false);
            proLevel1SlideLevelSelect.unlockableWithPurchase = false;
        }
        else if (locking)
        {
            NGUITools.SetActive(proHighScore1, false);
            NGUITools.SetActive(unlockProLevel1NowLabel, true);
            proLevel1SlideLevelSelect.unlockableWithPurchase = true;
        }
    }
}
