/*
 * Stops the child model's animation at start, then plays the "rocking" clip if rocking is set.
 */
using UnityEngine;

public class BoatControl : MonoBehaviour {
	
	public bool rocking;
	Animation modelAnimation;
	
	void Start () {
		
		modelAnimation = GetComponentInChildren<Animation>();
		modelAnimation.Stop();
		
		if(rocking){
			modelAnimation.Play("rocking");
		}
	}
}
