/*
 * Makes the friends button pulse while friend requests are pending. ListUpdated runs once at start
 * and again on each GameListUpdated event.
 */
using UnityEngine;

public class MultiplayerFriendsNotificationUpdater : MonoBehaviour {
	TweenColor tc;
	UISlicedSprite image;
	UILabel label;
	UIButton bttn;
	// Use this for initialization
	void Start () {
		bttn = GetComponent<UIButton>();
		tc = GetComponent<TweenColor>();
		label = GetComponentInChildren<UILabel>();
		image  = GetComponentInChildren<UISlicedSprite>();
		MultiplayerMGR.instance.GameListUpdated += ListUpdated;
		ListUpdated();
	}

	void ListUpdated()
	{
		if(tc != null)
		{
			if(MultiplayerMGR.NumFriendRequests >0)
			{
				tc.enabled=true;
			}
			else
			{
				// Turning the tween off leaves the colour wherever it stopped, so the sprite and
				// button colours are reset here.
				tc.enabled=false;
				image.color = Color.white;
				bttn.UpdateColor(true,true);

			}
		}
		else
		{
			// If no tween was found at start, the lookup is retried and nothing else changes until
			// the next update.
			tc = GetComponent<TweenColor>();
		}

	}

	void OnDestroy()
	{
		// The manager outlives scenes, so the handler must be removed here or the event would keep
		// calling it after this button is destroyed.
		MultiplayerMGR.instance.GameListUpdated -= ListUpdated;
	}
}
