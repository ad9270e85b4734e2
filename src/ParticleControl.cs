/*
 * Turns this particle object about y to follow the wind's x and, for "Heavy Snow", scales the
 * start speed. It recomputes only when wind.x changes.
 */
using UnityEngine;

public class ParticleControl : MonoBehaviour {

	float windX;
	Quaternion startRot;
	float speed = 10;
	
	// Use this for initialization
	void Start () {
		startRot = transform.rotation;
	}
	
	// Update is called once per frame
	void Update () {
		if(windX != LevelSettings.instance.wind.x) {
			transform.rotation = startRot;
			// Example: wind.x = 0.14 rotates -90° from the start rotation and gives Heavy Snow a
			// speed of 10.
			transform.Rotate(new Vector3(0, (float)(90 * (-1 * LevelSettings.instance.wind.x / 0.14)), 0));
			
			if (gameObject.name == "Heavy Snow") {
				GetComponent<ParticleSystem>().startSpeed = Mathf.Abs(speed * (LevelSettings.instance.wind.x / 0.14f));
			}
		}
		
		windX = LevelSettings.instance.wind.x;
	}
}
