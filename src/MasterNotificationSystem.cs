/*
 * Rate-limits the Android alerts shared by the whole game. A request shows only if more than ten
 * seconds of Time.time have passed since the last alert that was shown.
 */
using UnityEngine;
using Prime31;
public class MasterNotificationSystem : MonoBehaviour
{
    static float timeOfLastPopup = 0;

    public static void RequestToShowNotification(string title,string message,string button)
    {
        float t = Time.time;
        float diff = t - timeOfLastPopup;
        // Because the timer starts at zero, requests in the first ten seconds are dropped. For
        // example, one at t=12 shows, t=20 is dropped and t=23 shows.
        if(diff > 10f)
        {
            timeOfLastPopup = t;
            EtceteraAndroid.showAlert(title, message, button);
            Debug.Log("Showing Message: " + message);
        }
        else
        {
            Debug.Log("Not Showing Message: " + message);
        }
       
    }

}
