/*
 * A click loads friends through MultiplayerMenu; friendJSON is the static JSON that ShowFriendList
 * reads.
 */
using UnityEngine;

public class ShowFriendsMenu : MonoBehaviour {

	public static string friendJSON;

	void OnClick(){
		GameObject.Find("LoginManager").GetComponent<MultiplayerMenu>().loadFriends();
	}
}
