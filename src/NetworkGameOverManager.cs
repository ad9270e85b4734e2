/*
 * Multiplayer game-over panel driven by the static show flag. CheckOver, and TimeManager when time
 * runs out online, set show; Update then opens the panel, sends this player's game-over to
 * MultiplayerMGR once and keeps "Waiting..." up until the opponent's game-over arrives.
 * DisplayStats then runs once, compares this player's score with the opponent's and records the
 * result through WinLossManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NetworkGameOverManager : MonoBehaviour
{
    GameObject panel;
    UILabel headerLabel;
    UILabel endScoreLabel;
    UILabel opponentLabel;
    UILabel coinsLabel;
    /// <summary>
    /// Each flag makes its step happen once: sent for the network message, displayed for the stats
    /// and win/loss recording.
    /// </summary>
    bool displayed;
	bool sent;

    // Use this for initialization
    void Start()
    {
        panel = GameObject.Find("NetworkGameOver");
        headerLabel = GameObject.Find("netHeader").GetComponent<UILabel>();
        endScoreLabel = GameObject.Find("netEndScore").GetComponent<UILabel>();
        coinsLabel = GameObject.Find("netGongCoins").GetComponent<UILabel>();
        opponentLabel = GameObject.Find("OppScore").GetComponent<UILabel>();
        displayed = false;
        // show is static and keeps its value across scenes, so Start clears it to keep a new match
        // from opening the panel straight away.
        show = false;
        headerLabel.text = "Waiting...";
		sent = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (show)
        {
            NGUITools.SetActive(panel, true);
			if (!sent) {
				MultiplayerMGR.instance.sendGameOver();
				sent = true;
			}
            // Until opponentGameOver is true the header keeps its "Waiting..." text set in Start.
            if (MultiplayerMGR.instance.opponentGameOver && !displayed)
            {
                displayed = true;
                DisplayStats();
            }
        }
        else
        {
            NGUITools.SetActive(panel, false);
        }
    }

    void DisplayStats()
    {
        Debug.Log("Displaying");
        endScoreLabel.text = ScoreManager.score.ToString();
        opponentLabel.text = MultiplayerMGR.instance.opponentScore.ToString();
        // A win adds a ranked win and, for mode 0 or mode 1, a matching per-mode win; other mode
        // values record only the ranked result.
        if (MultiplayerMGR.instance.opponentScore < ScoreManager.score)
        {
            headerLabel.text = "You win!";
            SoundManager.instance.Play("yay");
            SoundManager.instance.Play("buzz");
            WinLossManager.instance.AddRankedWin();
            if (MultiplayerMGR.instance.mode == 0)
            {
                WinLossManager.instance.AddTCWin();
            }
            else if (MultiplayerMGR.instance.mode == 1)
            {
                WinLossManager.instance.AddWin();
            }
        }
        else if (MultiplayerMGR.instance.opponentScore > ScoreManager.score)
        {
            coinsLabel.text = string.Empty;
            headerLabel.text = "You lose!";
            SoundManager.instance.Play("boo");
            SoundManager.instance.Play("buzz");
            WinLossManager.instance.AddRankedLoss();
            if (MultiplayerMGR.instance.mode == 0)
            {
                WinLossManager.instance.AddTCLoss();
            }
            else if (MultiplayerMGR.instance.mode == 1)
            {
                WinLossManager.instance.AddLoss();
            }
        }
        else
        {
            // A tie records nothing in WinLossManager and clears the coins label.
            SoundManager.instance.Play("yay");
            SoundManager.instance.Play("buzz");
            headerLabel.text = "Tie game!";
            coinsLabel.text = string.Empty;
        }
    }

    public static bool show = false;

	/// <summary>
	/// Ends the match when one side reaches 8 while the other is below 8, or once past 8 a side
	/// leads by at least 2; e.g. 9 against 7 ends it, 9 against 8 does not.
	/// </summary>
	public static IEnumerator CheckOver() {
		Debug.Log("Checking score");
		// This compares the local shotsMade with opponentScore, while DisplayStats later compares
		// ScoreManager.score.
		if ((ScoreManager.shotsMade == 8 && MultiplayerMGR.instance.opponentScore < 8) ||
		    (ScoreManager.shotsMade > 8 && ScoreManager.shotsMade > MultiplayerMGR.instance.opponentScore + 1) ||
			(MultiplayerMGR.instance.opponentScore == 8 && ScoreManager.shotsMade < 8) ||
			(MultiplayerMGR.instance.opponentScore > 8 && ScoreManager.shotsMade + 1 < MultiplayerMGR.instance.opponentScore)) {
			show = true;
		}
		// Yields only to be usable as a coroutine; all the work happens before the first yield.
		yield return null;
	}
}
