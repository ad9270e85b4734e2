/*
 * Downloads a reminder message from the server until one download succeeds in this run, saves it,
 * and schedules an Android notification with it 86400 seconds (one day) later.
 */
using UnityEngine;
using System.Collections;

public class PushNotificationManager : MonoBehaviour 
{
	public static bool textLoaded = false;
	
	// Use this for initialization
	private void Start()
	{
		LoadRealString();
	}
	
	public void LoadRealString()
	{
		if(!textLoaded)
			StartCoroutine(LoadIt());
	}
	
	public IEnumerator LoadIt()
	{
		WWW download = new WWW(URLManager.baseURL + "local_push_message.txt");
		
		yield return download;
		
		if(download.error == null)
		{
			textLoaded = true;
			
			if(download.text != null)
			{
				string loadedMessage = download.text;
				
				if(loadedMessage.Length > 0)
				{
					PlayerPrefs.SetString("local_push_message", loadedMessage);
					PlayerPrefs.Save();
					
					ScheduleNotification();
				}
			}
		}
	}
	
	public static void ScheduleNotification()
	{
		string message = PlayerPrefs.GetString("local_push_message");
		// Reads the last saved message, so it works without a fresh download.
		Prime31.EtceteraAndroid.scheduleNotification(86400, "Come back and play!", message, message, "");
	}
}
