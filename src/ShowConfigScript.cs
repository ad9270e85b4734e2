/*
 * Hides the level config menu at start, then shows it and pauses play when this button is clicked.
 */
using UnityEngine;

public class ShowConfigScript : MonoBehaviour
{

    GameObject menu;

    // Use this for initialization
    void Start()
    {
        // Looked up before it is hidden, since GameObject.Find skips inactive objects.
        menu = GameObject.Find("LevelConfig");
        NGUITools.SetActive(menu, false);

        if (PlayerPrefs.GetInt("NoTime") == 0 || MultiplayerMGR.instance.inGame)
        {
            NGUITools.SetActive(this.gameObject, false);
        }
    }

    void OnClick()
    {
        Pause.paused = true;
        NGUITools.SetActive(menu, true);

    }
}
