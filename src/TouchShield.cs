/*
 * Adds a 2000×2000 box collider centred on the object at start, so touch raycasts hit it across a
 * wide area.
 */
using UnityEngine;
public class TouchShield : MonoBehaviour {
	// Use this for initialization
	void Start () {
		BoxCollider collider = gameObject.AddComponent<BoxCollider>();
		collider.size = new Vector3(2000,2000,1);
		collider.center = new Vector3(0,0,0);
	}
}
