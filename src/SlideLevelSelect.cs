/*
 * A level-select button. Depending on its flags, a click warns that a connection is needed, buys
 * and unlocks the level for 2500 credits or opens the IAP store, or slides all Button-tagged
 * objects out to the right and loads nextLevel through the Redirect scene, which adds that level
 * with LoadLevelAdditive.
 */
using UnityEngine;
using System.Collections;
using System;

public class SlideLevelSelect : MonoBehaviour {

    public string nextLevel;
    public bool checkConnection;
    public bool unlockableWithPurchase;
    public string levelName;

    GameObject[] buttons;

    void Start () {
        buttons = GameObject.FindGameObjectsWithTag("Button");
        // Sorts Button-tagged objects by descending y so the slide-out runs from top to bottom.
        Array.Sort(buttons, (a, b) => {
            return (int)(b.transform.localPosition.y - a.transform.localPosition.y);
        });
    }

    void OnClick () {
        // The connection warning applies only when checkConnection is set; otherwise an offline
        // click goes on to the other branches.
        if (Application.internetReachability != NetworkReachability.ReachableViaLocalAreaNetwork &&
        Application.internetReachability != NetworkReachability.ReachableViaCarrierDataNetwork &&
        checkConnection) {
            Prime31.EtceteraAndroid.showAlert("Connection Required", "Connect to network to use this feature.", "Okay");
        }
        else if (unlockableWithPurchase) {
            int unlockPrice = 2500;
            // Exactly 2500 credits is enough. After the unlock, LevelSelectManager refreshes the
            // lock state of the level buttons.
            if (StoreManager.credit >= unlockPrice) {
                Debug.Log("Purchasing level");
                StoreManager.unlockLevel(levelName,unlockPrice);
                GameObject.Find("LevelSelectManager").GetComponent<LevelSelectManager>().LockUnlockLevels();
            } else {
                Debug.Log("Not enough coins, opening IAP Store");
                GoToIAPStore();
            }
        }
        else {
            StartCoroutine(slideAndLoad());
        }
    }

    /// <summary>
    /// Colliders are switched off and not turned back on here, because the scene is replaced after
    /// the 1 s wait.
    /// </summary>
    IEnumerator slideAndLoad () {
        foreach (GameObject button in buttons) {
            BoxCollider bc = button.GetComponent<BoxCollider>();
            if (bc) {
                bc.enabled = false;
            }
            
            Vector3 posn = button.transform.localPosition;
            
            TweenPosition.Begin(button, .5f, new Vector3(posn.x+1000, posn.y, posn.z));
            yield return new WaitForSeconds(0.05f);
        }

        yield return new WaitForSeconds(1.0f);

        // Redirect reads this static level in its first Update, and ScoreManager.lastLevel gets
        // the same name.
        Redirect.level = nextLevel;
        ScoreManager.lastLevel = nextLevel;

        Application.LoadLevel("Redirect");
    }
    
    
    /// <summary>
    /// Walks up the parents to the object named Camera, giving up after 31 steps and using whatever
    /// transform it reached. The IAPStore prefab from Resources is then added under it at y -50 on
    /// layer 0.
    /// </summary>
    void GoToIAPStore () {
        Transform cameraTransform = transform.parent;

        int i = 0;
        while (cameraTransform.name != "Camera") {
            cameraTransform = cameraTransform.parent;
            i++;

            if (i > 30) {
                Debug.LogError("BuyPowerupButton couldn't find its camera parent");
                break;
            }
        }
        
        GameObject cameraGo = cameraTransform.gameObject;
        
        GameObject iapGo = NGUITools.AddChild(cameraGo, (GameObject) Resources.Load("Menus/IAPStore"));
        iapGo.transform.localPosition = new Vector3(iapGo.transform.localPosition.x, -50.0f, iapGo.transform.localPosition.z);
        NGUITools.SetLayer(iapGo, 0);

        return;
    }
}
