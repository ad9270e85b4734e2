/*
 * Pressing the pause button sets the shared paused flag, stops game time and shows the pause menu;
 * Start clears the flag and hides the menu.
 */
using UnityEngine;

public class Pause : MonoBehaviour {
	public static bool paused = false;
	public GameObject pauseMenu;

	void Start () {
		paused = false;
		if (pauseMenu != null) {
			NGUITools.SetActive(pauseMenu, false);
		}
	}

	void OnClick () {
		PausePressed();
	}

	public void PausePressed () {
		paused = true;
		Time.timeScale = 0;
		if (pauseMenu != null) {
			NGUITools.SetActive(pauseMenu, true);
		}
	}
}
