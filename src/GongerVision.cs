/*
 * Sets the parent puck's vision flag while this object lives; on destroy clears it and re-enables
 * obstacle colliders.
 */
using UnityEngine;

public class GongerVision : MonoBehaviour {
	PuckControl puck;
	
	void Start() {
		puck = transform.parent.gameObject.GetComponent<PuckControl>();
		
		// activates vision boosters
		puck.gongerVisionActive = true;
	}
	
	void OnDestroy() {
		puck.gongerVisionActive = false;
		puck.ToggleObstacleColliders(true); 
	}
}
