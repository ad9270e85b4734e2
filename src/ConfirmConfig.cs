using UnityEngine;

public class ConfirmConfig : MonoBehaviour {
	public bool snowhill = false;

	void OnClick () {
		LevelSettings.instance.custom = true;
		LevelSettings.instance.shouldGenerate = true;

		// A custom level shows the obstacles that stand above the ground.
		GameObject hill = GameObject.Find("SnowHill");
		if (hill != null) {
			Vector3 p = hill.transform.position;
			hill.transform.position = new Vector3(p.x, snowhill ? Mathf.Abs(p.y) : -Mathf.Abs(p.y), p.z);
		}

		NGUITools.SetActive(GameObject.Find("LevelConfig"), false);
		UnPause.unpause();
		// The menu (and this button) is off now: the level settings run the reset.
		LevelSettings.instance.StartCoroutine(LevelSettings.instance.reset());
	}
}
