/*
 * Reads game settings: practice mode is the saved NoTime flag, and only while no multiplayer match
 * is running.
 */
using UnityEngine;

public class Constants {
	public static readonly bool googleNotAmazon = true;

	public static bool isPracticeMode {
		get { return PlayerPrefs.GetInt("NoTime") == 1 && !(MultiplayerMGR.instance != null && MultiplayerMGR.instance.inGame); }
	}

	public static int ScreenWidth {
		get { return Screen.width; }
	}
}
