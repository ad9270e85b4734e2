/*
 * On click, opens the powerup store prefab under the nearest ancestor named Camera. During a
 * multiplayer game the button deactivates itself in Start instead.
 */
using UnityEngine;

public class GoToPowerupStoreButton : MonoBehaviour {

    private GameObject cameraParent;
    private GameObject powerupStore;

    // Use this for initialization
    void Start () {
        if (MultiplayerMGR.instance.inGame) {
            // cameraParent is never set on this path, so the button has to stay hidden while
            // inGame is true.
            NGUITools.SetActive(gameObject, false);
        }
        else {
            Transform parent = transform.parent;
            int count = 0;
            while (parent.name != "Camera") {
                parent = parent.parent;
                if (count > 30) {
                    Debug.LogError("BuyPowerupButton couldn't find its camera parent");
                    break;
                }
            }
            cameraParent = parent.gameObject;
        }
	}
	void OnClick() {
		powerupStore = NGUITools.AddChild(cameraParent, Resources.Load("Menus/PowerupStore") as GameObject);
	}
}
