/*
 * A click asks MultiplayerMGR to send the level load that starts the match.
 */
using UnityEngine;

public class PlayButton : MonoBehaviour {

	private void OnClick() {
		MultiplayerMGR.instance.sendLoadLevel();
	}
}
