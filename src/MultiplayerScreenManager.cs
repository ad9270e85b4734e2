/*
 * Keeps the name of the most recently activated multiplayer screen in ActiveScreen.
 */
using UnityEngine;

public class MultiplayerScreenManager : MonoBehaviour {

	public string ActiveScreen;

	public void ScreenBecameActive(string screenName)
	{
		ActiveScreen = screenName;
	}
}
