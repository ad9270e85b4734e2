/*
 * Shows MultiplayerMGR.NumFriendRequests on the label, blank when zero. The text is refreshed on
 * every GameListUpdated event between Start and OnDestroy.
 */
using UnityEngine;

public class NumInvitesLabel : MonoBehaviour {
    private UILabel numRequestsLabel;

    void Start () {
        numRequestsLabel = GetComponent<UILabel>();
        MultiplayerMGR.instance.GameListUpdated += ListUpdated;
        // Sets the text right away instead of waiting for the first event.
        ListUpdated();
    }

    void ListUpdated () {
        if (numRequestsLabel != null) {
            if (MultiplayerMGR.NumFriendRequests > 0) {
                numRequestsLabel.text = MultiplayerMGR.NumFriendRequests.ToString();
            }
            else {
                numRequestsLabel.text = string.Empty;
            }
        }
    }

    void OnDestroy () {
        MultiplayerMGR.instance.GameListUpdated -= ListUpdated;
    }
}
