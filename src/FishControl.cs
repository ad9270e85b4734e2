/*
 * Keeps the fish's animation stopped until ProLevel reports stage 4 at pro level index 1, then
 * plays it.
 */
using UnityEngine;

public class FishControl : MonoBehaviour {
	void Start () {
		this.GetComponent<Animation>().Stop();
		if (ProLevel.instance) {
			ProLevel.instance.StageIncreased += OnStageIncrease;
		}
	}
	
	public void OnStageIncrease(int proLevel, int stage) {
		switch(proLevel) {
		case 1: //PRO 2
			if (stage == 4) {
				this.GetComponent<Animation>().Play();
			}
			break;
		}
	}
}
