/*
 * Carries a public url string; its OnClick handler has an empty body.
 */
using UnityEngine;

public class LaunchSiteIOSOnly : MonoBehaviour {

	public string url;

    void OnClick () {}
}
