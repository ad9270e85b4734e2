using UnityEngine;

public class NetworkTimer {
	// The running match's clock: the level clock when the match is timed; an untimed match never runs out.
	public static int timeRemaining {
		get {
			GameObject go = GameObject.Find("TimeManager");
			TimeManager timeManager = go == null ? null : go.GetComponent<TimeManager>();
			if (timeManager == null || timeManager.noTime) {
				return int.MaxValue;
			}
			return timeManager.timeRemaining;
		}
	}
}
