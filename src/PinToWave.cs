/*
 * Keeps the object riding the wave by adding the nearest WaveControl bone's frame-to-frame rise or
 * fall to its own y.
 */
using UnityEngine;

public class PinToWave : MonoBehaviour {

	public bool stationary = false;
	private WaveControl waveControl;
	private Vector3 prevPosn;
	private Transform following;
	private float followingY;
	
	// Use this for initialization
	void Start () {
		GameObject controlObj = GameObject.FindGameObjectWithTag("WaveControl");
		if (controlObj) waveControl = controlObj.GetComponent<WaveControl>();
		if (waveControl) {
			following = waveControl.GetNearestBone(transform.position);
			followingY = following.position.y;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (waveControl) {
			if(!stationary) {
				// Picks a new bone only after an x or z move. Stationary objects keep the bone
				// chosen in Start.
				if(prevPosn.x != transform.position.x || prevPosn.z != transform.position.z) {
					following = waveControl.GetNearestBone(transform.position);
					followingY = following.position.y;
				}
				prevPosn = transform.position;
			}
			// Applies the change since the last frame: a bone moving from 0.5 to 0.7 lifts the
			// object by 0.2. After a bone switch the baseline is reset, so the object does not
			// jump.
			transform.position = new Vector3(transform.position.x, transform.position.y + (following.position.y - followingY), transform.position.z);
			followingY = following.position.y;
		}
	}
}
