/*
 * Makes the multiplayer button pulse while game invites are pending. It listens to
 * MultiplayerMGR's GameListUpdated event from Start until OnDestroy and updates the tween on each
 * event.
 */
using UnityEngine;

public class MultiplayerNotificationButton : MonoBehaviour {
    
    private TweenColor tc;
    private UISlicedSprite image;
    private UIButton bttn;

    void Start () {
        bttn = GetComponent<UIButton>();
        tc = GetComponent<TweenColor>();
        image = GetComponentInChildren<UISlicedSprite>();
        MultiplayerMGR.instance.GameListUpdated += ListUpdated;
        // Called once directly so the button is right before the first event arrives.
        ListUpdated();
    }

    void ListUpdated(){
        if (tc != null) {
            if (MultiplayerMGR.NumGameInvites > 0) {
                tc.enabled = true;
            }
            else {
                // Stopping the tween leaves the sprite at whatever colour it had reached, so the
                // colour is reset to white and the button restores its own colour.
                tc.enabled = false;
                image.color = Color.white;
                bttn.UpdateColor(true, true);
            }
        }
        else {
            // When the tween component was missing, it is looked up again so a later event can use
            // it.
            tc = GetComponent<TweenColor>();
        }
    }

    void OnDestroy () {
        MultiplayerMGR.instance.GameListUpdated -= ListUpdated;
    }
}
