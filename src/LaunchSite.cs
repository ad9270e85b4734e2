/*
 * A click opens the url field in an Android web view.
 */
using UnityEngine;

public class LaunchSite : MonoBehaviour {

    public string url;

	void Start () {}

    void OnClick () {
        Prime31.EtceteraAndroid.showWebView(url);
    }
}
