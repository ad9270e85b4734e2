/*
 * When a "Puck"-tagged collider enters, disables the "Ground" collider and stops the puck, then
 * pushes it slightly downward so it sinks.
 */
using UnityEngine;

public class LakeCollisionControl : MonoBehaviour {

	GameObject ice;
	// Use this for initialization
	void Start () {
		ice = GameObject.FindGameObjectWithTag("Ground");
	}
	
	void OnTriggerEnter(Collider other) {
		if (other.tag == "Puck") {
		    ice.GetComponent<Collider>().enabled = false;
		    other.GetComponent<Rigidbody>().velocity = Vector3.zero;
            other.GetComponent<Rigidbody>().AddForce(new Vector3(0, -2, 0));
		}
	}
	
    
}
