/*
 * The "All" tab button. A click clears ShowFriendList.showing, destroys the rows under
 * ButtonHolder, resets the drag panel and points SearchButton at the "all" source. Update draws
 * the active sprite only while showing is None.
 */
using UnityEngine;

public class SetAll : MonoBehaviour {
	private UISprite sprite;
	void Start () {
		sprite = GetComponentInChildren<UISprite>();
	}
	private void OnClick() {
		ShowFriendList.showing = ShowFriendList.FriendList.None;
		foreach (Transform child in GameObject.Find("ButtonHolder").GetComponentsInChildren<Transform>()) {
			if (child.gameObject.name != "ButtonHolder")
				Destroy(child.gameObject);
		}
		UIDraggablePanel panel = GameObject.Find("DragPanel").GetComponentInChildren<UIDraggablePanel>();
		panel.ResetPosition();
		GameObject.Find ("SearchButton").GetComponent<SearchFriends>().list = "all";
	}

	void Update() {
		if (ShowFriendList.showing == ShowFriendList.FriendList.None) {
			sprite.spriteName = "button_blank";
		} else {
			sprite.spriteName = "button_deactivated_blank";
		}
	}
}
