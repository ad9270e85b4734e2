/*
 * HUD replay button that hides itself during multiplayer games; otherwise, while no game-over
 * panel is showing, it pauses play if needed and replays the last recording.
 */
using UnityEngine;

public class EveryplayHUDReplayButton : MonoBehaviour {
	void Start () {
		if(MultiplayerMGR.instance.inGame){
			NGUITools.SetActive(gameObject, false);
		}
	}
	
	void OnClick () {		
		if (!Singleton<GameOverManager>.Instance.isDisplayed && !NetworkGameOverManager.show) {
			if (!Pause.paused) {
				Pause pauseButton = transform.parent.GetComponentInChildren<Pause>();
				pauseButton.PausePressed();
			}
			Everyplay.StopRecording();
			Everyplay.PlayLastRecording();
		}
	}
}
