/*
 * Shows a downloaded banner ad. Start fetches launchAd.json at most once every 60 seconds. The
 * AdDownload coroutine then takes an ad from the reply, loads its image, sizes the ad to fit the
 * screen and points the child LaunchSite at the ad's link. The AdButton, AdImage and Cancel
 * children are found by name in Start, so the prefab has to keep those names. ShowAd and HideAd
 * switch the ad and its close button together, and AdContinueClick calls HideAd.
 */
using UnityEngine;
using System.Collections;
using Hashtable = System.Collections.Hashtable;
using DictionaryEntry = System.Collections.DictionaryEntry;
using ArrayList = System.Collections.ArrayList;

public class Advertisement : MonoBehaviour {
    private GameObject adButton;
    private GameObject adImage;
    private GameObject continueButton;
    private LaunchSite ls;
    private UITexture adImageUITexture;
    /// <summary>
    /// Static, so the 60-second throttle is shared by every Advertisement instance and survives
    /// scene loads. The large negative start value makes the first check pass.
    /// </summary>
    private static float timeOfLastAddShown = -10000.0f;
    private float adHeight = 512.0f;


    void Start () {
        adButton = transform.FindChild("AdButton").gameObject;
        adImage = adButton.transform.FindChild("AdImage").gameObject;
        continueButton = transform.FindChild("Cancel").gameObject;
        ls = adButton.GetComponent<LaunchSite>();
        adImageUITexture = adImage.GetComponent<UITexture>();

        // Gives the texture a material that SetTexture can assign mainTexture to when the prefab
        // has none.
        if (adImageUITexture.material == null) {
            adImageUITexture.material = new Material(Shader.Find("Unlit/Transparent Colored"));
        }

        // Example: an ad fetched at 30 s blocks another download until Time.time passes 90 s.
        if (Time.time-timeOfLastAddShown > 60.0f) {
            timeOfLastAddShown = Time.time;

            WWW www = new WWW(URLManager.baseURL + "launchAd.json");
            StartCoroutine(AdDownload(www));
        }
    }
    
    IEnumerator AdDownload(WWW download) {
        yield return download;
        
        if (download.error == null) {
            Hashtable data = MiniJsonExtensions.hashtableFromJson(download.text);
            Hashtable adList = (Hashtable)data["Ads"];
            string imgUrl = string.Empty;
            string adUrl = string.Empty;
            bool adEnabled = false;

            // Each value under Ads is a list of ad entries, and each entry overwrites the values
            // of the one before, so the last entry enumerated decides the ad. enabled is read only
            // when the key is present, so an entry without it keeps the previous flag.
            foreach (DictionaryEntry pair in adList) {
                ArrayList ad = (ArrayList)pair.Value;
                foreach (Hashtable adData in ad) {
                    imgUrl = (string)adData["ad_image"];
                    adUrl = (string)adData["ad_url"];

                    string enabledString = (string)adData["enabled"];
                    if (enabledString != null) {
                        adEnabled = int.Parse(enabledString) == 1;
                    }
                }
            }

            if( imgUrl != string.Empty && adUrl != string.Empty && adEnabled) {
                WWW imageRequest = new WWW(imgUrl);
                yield return imageRequest;
                if (imageRequest.error != null) {
                    Debug.LogError(imageRequest.error);
                    yield break;
                }

                // The image has to finish loading before the ad is sized, linked and shown; on a
                // load error the coroutine stops and the ad stays hidden.
                SetTexture(imageRequest.texture);
                ls.url = adUrl;

                ShowAd();
            } else {
                Debug.LogError("Add Disabled");
            }
        } else {
            Debug.LogError(download.error);
        }
    }
    
    void SetTexture (Texture texture) {
        adImageUITexture.material.mainTexture = texture;
        // Height starts at adHeight (512) and width follows the image's aspect ratio. Both shrink
        // by 10% per pass until the width fits 90% of the screen. Example with a 1024x512 image
        // and a screen width of 960: the limit is 864, so 1024 becomes 921.6, then 829.44 x
        // 414.72, which fits.
        float ratio = (float)texture.width / (float)texture.height;
        float newWidth = adHeight * ratio;
        float newHeight = adHeight;
        float maxWidth = Constants.ScreenWidth * 0.9f;

        while (newWidth > maxWidth) {
            newWidth *= 0.9f;
            newHeight *= 0.9f;
        }

        adButton.transform.localScale = new Vector3(newWidth, newHeight, 1);
        adImageUITexture.transform.localScale = Vector3.one;
        // The close button is placed half the ad's width and half its height from the origin, with
        // z -1 putting it in front of the ad.
        continueButton.transform.localPosition = new Vector3(newWidth/2, newHeight/2, -1);
    }

    public void ShowAd() {
       adButton.SetActiveRecursively(true);
       continueButton.SetActiveRecursively(true);
    }

    public void HideAd() {
       adButton.SetActiveRecursively(false);
       continueButton.SetActiveRecursively(false);
    }
}
