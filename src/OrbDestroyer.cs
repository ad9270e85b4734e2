/*
 * While the parent puck's vision flag is set, trigger contact with an Obstacle-rooted object
 * spawns a timed Explosion there and hides that obstacle.
 */
using UnityEngine;

public class OrbDestroyer : MonoBehaviour {
	private PuckControl puckControl;
	
	void Start() {
		puckControl = transform.parent.gameObject.GetComponent<PuckControl>();
	}
	
	void OnTriggerEnter (Collider collider) {
		if (collider.transform.root.gameObject.CompareTag("Obstacle") && puckControl.gongerVisionActive) { 
			GameObject ring = (GameObject)Instantiate(Resources.Load("Explosion"), collider.transform.position, collider.transform.rotation);
			Destroy(ring, ring.GetComponent<ParticleSystem>().duration);
			ObstacleControl.Hide(collider.transform.root.gameObject);
        } 
	}
}
