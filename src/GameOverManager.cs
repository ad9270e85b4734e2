/*
 * Singleton game-over screen for single-player rounds. Init looks up the scene's panel, labels and
 * animated objects by name, records their resting transforms and hides the panel; it runs from
 * Start and after each level load, but only when a "GameOver" object exists. ShowGameOver fills
 * the labels from ScoreManager, picks the unlocked or time's-up header and sounds, and starts
 * PlayShowAnimation, which moves the pieces from offset positions back to the recorded ones. Other
 * code reads isDisplayed to tell whether the panel is up.
 */
using UnityEngine;
using System.Collections;

public class GameOverManager : Singleton<GameOverManager>
{
    /// <summary>
    /// Set by ShowGameOver and cleared by HideGameOver; other code checks it to block input while
    /// the panel is up.
    /// </summary>
    public bool isDisplayed;

    GameObject panel;
    GameObject gameOverAnimationHolder;
    GameObject title;
    GameObject blackBackground;
    UILabel headerLabel;
    UILabel endScoreLabel;
    UILabel shotsLabel;
    UILabel coinsLabel;
    GameObject nextLevel;
    GameObject nextArrow;
    /// <summary>
    /// Per-Init guards: calling ShowGameOver again does not replay the sounds or rewrite the coins
    /// message until Init runs again.
    /// </summary>
    bool played;
    bool buzzed;
    bool credited;

    /// <summary>
    /// Resting transforms captured in Init; PlayShowAnimation offsets the objects from these values
    /// and then tweens them back.
    /// </summary>
    Vector3 gameOverAnimationHolderPosition;
    Vector3 titlePosition;
    Vector3 titleScale;
    Vector3 blackBackgroundScale;

    // Use this for initialization
    void Start()
    {
        // Scenes without the game-over UI skip Init, so the fields stay null and HideGameOver's
        // null check keeps it a no-op.
        if (GameObject.Find("GameOver") != null)
        {
            Init();
        }
    }

    /// <summary>
    /// Because the singleton can outlive a scene, references are looked up again after each load so
    /// they don't point at objects from the previous scene.
    /// </summary>
    void OnLevelWasLoaded(int level)
    {
        if (GameObject.Find("GameOver") != null)
        {
            Init();
        }
    }

    void Init()
    {
        panel = GameObject.Find("GameOver");
        gameOverAnimationHolder = GameObject.Find("GameOverAnimationHolder");
        title = GameObject.Find("GameOverTitle");
        blackBackground = GameObject.Find("GameOverBlackBackground");
        headerLabel = GameObject.Find("Header").GetComponent<UILabel>();
        endScoreLabel = GameObject.Find("EndScore").GetComponent<UILabel>();
        shotsLabel = GameObject.Find("Shots").GetComponent<UILabel>();
        coinsLabel = GameObject.Find("GongCoins").GetComponent<UILabel>();
        nextLevel = GameObject.Find("NextLevel");
        nextArrow = GameObject.Find("NextArrow");
        played = false;
        buzzed = false;
        credited = false;

        // These must be read before the panel is hidden and before any animation has moved the
        // objects, or the offsets would become the new resting values.
        gameOverAnimationHolderPosition = gameOverAnimationHolder.transform.localPosition;
        titlePosition = title.transform.localPosition;
        titleScale = title.transform.localScale;
        blackBackgroundScale = blackBackground.transform.localScale;

        // Init ends with the panel hidden, so it only appears once ShowGameOver is called.
        NGUITools.SetActive(panel, false);
    }

    public void ShowGameOver()
    {
        isDisplayed = true;
        NGUITools.SetActive(panel, true);

        // The coins text depends only on the level name; a lastLevel not listed leaves the label
        // unchanged.
        if (ScoreManager.Unlock() && !credited)
        {
            credited = true;
            switch(ScoreManager.lastLevel)
            {
                case "Level1":
                    coinsLabel.text = "You've earned 5 Coins!";
                break;
                case "Level2":
                    coinsLabel.text = "You've earned 15 Coins!";
                break;
                case "Level3":
                    coinsLabel.text = "You've earned 25 Coins!";
                break;
                case "Level4":
                    coinsLabel.text = "You've earned 35 Coins!";
                break;
                case "Level5":
                    coinsLabel.text = "You've earned 50 Coins!";
                break;
                case "ProLevel1":
                    coinsLabel.text = "You've earned 80 Coins!";
                break;
            }
        }

        endScoreLabel.text = ScoreManager.score.ToString();
        shotsLabel.text = ScoreManager.shotsMade.ToString() + "/" + ScoreManager.shots;
        // ProLevel1 never shows "Next level unlocked!", even when Unlock() is true, so it takes
        // the time's-up branch.
        if (ScoreManager.Unlock() && ScoreManager.lastLevel != "ProLevel1")
        {
            headerLabel.text = "Next level unlocked!";
            headerLabel.transform.localScale = new Vector3(70, 70, 1);
            // Both branches share the buzzed flag, so the buzzer plays at most once per Init
            // whichever header is shown.
            if (!played)
            {
                SoundManager.instance.Play("yay");
                played = true;
            }

            if (!buzzed)
            {
                SoundManager.instance.Play("buzz");
                buzzed = true;
            }
            NGUITools.SetActive(nextLevel, true);
            NGUITools.SetActive(nextArrow, true);
        }
        else
        {
            headerLabel.text = "Time's up, duster!";
            headerLabel.transform.localScale = new Vector3(87, 87, 1);

            if (!buzzed)
            {
                SoundManager.instance.Play("buzz");
                buzzed = true;
            }
            NGUITools.SetActive(nextLevel, false);
            NGUITools.SetActive(nextArrow, false);
        }
        // The animation starts after the labels are filled, so the text is already final while the
        // panel slides in.
        StartCoroutine(PlayShowAnimation());
    }

    /// <summary>
    /// Runs for about 1.5 s: background 0.25 s (overlapping), title slide 0.5 s, pop out 0.2 s and
    /// back 0.2 s, then the content holder rises for 0.5 s.
    /// </summary>
    IEnumerator PlayShowAnimation()
    {
        blackBackground.transform.localScale = Vector3.one;
        // The title starts 400 units above and 400 units in front of its resting spot; the holder
        // starts 800 units below, out of view.
        title.transform.localPosition = new Vector3(titlePosition.x, titlePosition.y + 400, titlePosition.z - 400);
        gameOverAnimationHolder.transform.localPosition = new Vector3(gameOverAnimationHolderPosition.x,
                                                                      gameOverAnimationHolderPosition.y - 800, 
                                                                      gameOverAnimationHolderPosition.z);
        
        // The background snaps to scale one and then grows back to its recorded scale over a
        // quarter second.
        TweenScale.Begin(blackBackground, 0.25f, blackBackgroundScale);
        yield return new WaitForSeconds(0.1f);
        TweenPosition.Begin(title, 0.5f, titlePosition);
        yield return new WaitForSeconds(0.5f);
        // The title grows by 50 units on x and y and then returns to its recorded scale, giving a
        // short pop.
        TweenScale.Begin(title, 0.2f, new Vector3(titleScale.x + 50, titleScale.y + 50, titleScale.z));
        yield return new WaitForSeconds(0.2f);
        TweenScale.Begin(title, 0.2f, titleScale);
        yield return new WaitForSeconds(0.2f);
        TweenPosition.Begin(gameOverAnimationHolder, 0.5f, gameOverAnimationHolderPosition);
        yield return new WaitForSeconds(0.5f);
    }

    public void HideGameOver()
    {
        // The null check covers scenes where Init never ran, so calling this there does nothing.
        if (panel != null)
        {
            isDisplayed = false;
            NGUITools.SetActive(panel, false);
        }
    }
}
