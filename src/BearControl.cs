/*
 * Keeps the bear's animation stopped until ProLevel reports stage 5 at pro level index 1, then
 * plays it.
 */
using UnityEngine;

public class BearControl : MonoBehaviour {
	void Start () {
		this.GetComponent<Animation>().Stop();
		if (ProLevel.instance) {
			ProLevel.instance.StageIncreased += OnStageIncrease;
		}
	}
	
	public void OnStageIncrease(int proLevel, int stage) {
		switch(proLevel) {
		case 1: //PRO 2
			if (stage == 5) {
				this.GetComponent<Animation>().Play();
			}
			break;
		}
	}
}
