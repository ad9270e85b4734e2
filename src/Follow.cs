/*
 * Each late update while the puck is airborne, keeps this object at a fixed offset from the puck
 * and facing it.
 */
using UnityEngine;

public class Follow : MonoBehaviour {
	public PuckControl puckControl;
	public Vector3 offset = new Vector3(0, 1, -3);

	void LateUpdate () {
		if (puckControl != null && puckControl.puckInAir) {
			transform.position = puckControl.transform.position + offset;
			transform.LookAt(puckControl.transform);
		}
	}
}
