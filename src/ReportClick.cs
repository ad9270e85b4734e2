/*
 * A click logs a "clicked_" event with eventName to Flurry.
 */
using UnityEngine;

public class ReportClick : MonoBehaviour {

    public string eventName;

    void OnClick () {
        Prime31.FlurryAnalytics.logEvent("clicked_" + eventName, false);
    }
}
