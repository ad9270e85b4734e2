/*
 * Initializes Facebook on wake if needed and reports app activation each time the app resumes.
 */
using UnityEngine;

public class FacebookPPIAdManager : MonoBehaviour 
{
	private void Awake()
	{
		//Init the facebook stuff
		if(!FB.IsInitialized)
			Singleton<FacebookLoginManager>.Instance.Init();
	}
	
	private void OnApplicationPause(bool pauseStatus)
	{
		if (!pauseStatus) {
			if (FB.IsInitialized) {
				FB.ActivateApp();
			}
		}
	}
}
