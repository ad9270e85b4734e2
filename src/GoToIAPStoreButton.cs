/*
 * On click, adds the IAPStore prefab as a child of the nearest ancestor named Camera, which Start
 * finds by walking up the parent chain.
 */
using UnityEngine;

public class GoToIAPStoreButton : MonoBehaviour {
    
    private GameObject cameraParent;
    private GameObject iapStore;
    
    // Use this for initialization
    void Start () {
        Transform parent = transform.parent;
        int count = 0;
        // An ancestor with that name is required; reaching the root without one leaves parent
        // null.
        while (parent.name != "Camera") {
            parent = parent.parent;
            if (count > 30) {
                Debug.LogError("BuyPowerupButton couldn't find its camera parent");
                break;
            }
        }
        cameraParent = parent.gameObject;
	}
    void OnClick() {
        iapStore = NGUITools.AddChild(cameraParent, Resources.Load("Menus/IAPStore") as GameObject);
    }
}
