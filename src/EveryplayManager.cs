/*
 * Restarts Everyplay recording on each level load: it stops recording, waits half a second, starts
 * again and tags the recording with the loaded level's name.
 */
using UnityEngine;
using System.Collections;

public class EveryplayManager : MonoBehaviour {


	void Awake () {
	
	}

	void OnLevelWasLoaded(int level){
		Everyplay.StopRecording();
		StartCoroutine(StartAfterDelay());
	}

	IEnumerator StartAfterDelay(){
		Everyplay.StopRecording();
		yield return new WaitForSeconds(.5f);
		Everyplay.StartRecording();
		Everyplay.SetMetadata("Level", Application.loadedLevelName);
	}
}
