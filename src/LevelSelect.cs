/*
 * On click, stores levelName for Redirect and ScoreManager, then loads the Redirect scene.
 */
using UnityEngine;

public class LevelSelect : MonoBehaviour {

    public string levelName;

	void Start () {}

	void Update () {}

	void OnClick () {
		Redirect.level = levelName;
		ScoreManager.lastLevel = levelName;
		Application.LoadLevel("Redirect");
	}
}
