/*
 * A click asks MultiplayerMGR to send a play-again request.
 */
using UnityEngine;

public class SendPlayAgain : MonoBehaviour {

	private void OnClick() {
		MultiplayerMGR.instance.sendPlayAgain();
	}
}
