/*
 * Clears the paused flag, restores game time and hides the menu that the PauseButton object's
 * Pause component points to.
 */
using UnityEngine;

public class UnPause : MonoBehaviour {

	void OnClick () {
		unpause();
	}

	public static void unpause () {
		Pause.paused = false;
		Time.timeScale = 1;
		GameObject pauseButton = GameObject.Find("PauseButton");
		if (pauseButton != null && pauseButton.GetComponent<Pause>().pauseMenu != null) {
			NGUITools.SetActive(pauseButton.GetComponent<Pause>().pauseMenu, false);
		}
	}
}
