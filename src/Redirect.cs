using UnityEngine;

public class Redirect : MonoBehaviour {
	public static string level;
    private bool shift; // quick way to redirect to desired level once

    void Start () {
        Resources.UnloadUnusedAssets();
    }

	void Update () {
        if (!shift) {
            shift = true;
            Application.LoadLevelAdditive(level);
        }
	}
}
