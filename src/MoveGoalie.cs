/*
 * Sways the object sideways with TweenPosition. Setting start begins a 2.5 s tween one unit over;
 * each exact arrival then tweens 5 s back, so it swings between two points.
 */
using UnityEngine;

public class MoveGoalie : MonoBehaviour {
	
	public bool start = false;
	private Vector3 goalPosn;
	private bool left = false;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if(start) {
			start = false;
			goalPosn = transform.position + new Vector3((left ? -1 : 1), 0, 0);
			left = !left;
			TweenPosition.Begin(gameObject, 2.5f, goalPosn);
		}
		else if(transform.position == goalPosn) {
			goalPosn.x += (left ? -1 : 1);
			left = !left;
			TweenPosition.Begin(gameObject, 5f, goalPosn);
		}
	}
}
