/*
 * Spawns the sound manager prefab at start unless an object tagged SoundMGR already exists, so
 * only one copy is created.
 */
using UnityEngine;

public class CreateSoundMGR : MonoBehaviour {
	public GameObject soundMGR;
	
	// Use this for initialization
	void Start () {
		
		if(GameObject.FindGameObjectsWithTag("SoundMGR").Length == 0) {
			Instantiate(soundMGR);
		} 
	}
	

}
