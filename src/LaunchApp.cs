/*
 * On click, logs a url_ event with androidURL, then opens that URL.
 */
using UnityEngine;

public class LaunchApp : MonoBehaviour {

    public string iphoneURL;
    public string androidURL;

	void OnClick () {  
        Prime31.FlurryAnalytics.logEvent("url_" + androidURL, false);
        Application.OpenURL(androidURL);
    }
}
