/*
 * Ends any active or paused recording and then replays the last recorded clip.
 */
using UnityEngine;

public class EveryplayReplayButton : MonoBehaviour {

	// Use this for initialization
	void Start () {	
	}
	
	void OnClick () {		
		if (Everyplay.IsRecording() || Everyplay.IsPaused()) {
			Everyplay.StopRecording();
		}
		Everyplay.PlayLastRecording();
	}
}
