/*
 * Closes the powerup store on click and, when other code has set spawnTimeResetPopup, opens a
 * Yes/No popup whose answers are sent to the object tagged TimeManager.
 */
using UnityEngine;

public class ClosePowerupStoreButton : MonoBehaviour {
    private GameObject timeManager;
    [HideInInspector]
    public bool spawnTimeResetPopup = false;
    
    // Use this for initialization
    void Start () {
        timeManager = GameObject.FindGameObjectWithTag("TimeManager");
	}
    void OnClick () {
        Destroy(GameObject.FindGameObjectWithTag("PowerupStore"));

        if (spawnTimeResetPopup) {
            GameObject popupReference = Instantiate (Resources.Load ("Menus/Popup")) as GameObject;
            PopupUI popup = popupReference.GetComponent<PopupUI>();
            // Tag 2 lets the time manager tell this popup apart from others, and the left button
            // carries the Yes answer.
            popup.SetTitleMessageAndButtons("Time Reset", "A time reset can extend this round! Would you like to use one?", "Yes", "No", null, timeManager, 2);
        }
    }
}
