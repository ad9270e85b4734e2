/*
 * A click stores 1 or 0 in the NoTime pref to match the noTime flag.
 */
using UnityEngine;

public class SetNoTime : MonoBehaviour {

    public bool noTime;

    void OnClick () {
        if (noTime) {
            PlayerPrefs.SetInt("NoTime", 1);
        }
        else {
            PlayerPrefs.SetInt("NoTime", 0);
        }
    }
}
