/*
 * Drives one friend-list action button. The label text read at start picks what a click does, and
 * the sibling PlayerButton under the same parent supplies the other player's username, id and room
 * name. Request and Remove only open a confirmation popup that has this object as its target;
 * ButtonLeft then posts the status change. Accept posts at once. Every post goes through sendData,
 * which reloads the friend list afterwards.
 */
using UnityEngine;
using System.Collections;

public class FriendMGMT : MonoBehaviour {

	string action;
	string playerName;
	string fbID;
	Player activePlayer;

	// Use this for initialization
	void Start () {
		// The label is read only once, so after sendData relabels a request "Sent", action still
		// holds "+Friend".
		action = gameObject.GetComponentInChildren<UILabel>().text;
		fbID = transform.parent.GetComponentInChildren<PlayerButton>().fbID;
		
	}

	void GetPlayerName()
	{
		PlayerButton b = transform.parent.GetComponentInChildren<PlayerButton>();
		// playerName is filled only here, so ButtonLeft relies on Request or Remove having run
		// first on this component.
		playerName = b.activePlayer.username;
	}
	
	void OnClick()
	{
		// Label text that matches none of these cases makes the click do nothing.
		switch(action)
		{
			case "+Friend":
				Request();
				break;
			case "Remove":
				Remove();
				break;
			case "Accept":
				Accept();
				break;
			case "Join":
				Join();
				break;
			case "Invite":
				Invite();
				break;

		}
	}

	void Join()
	{
		PhotonNetwork.JoinRoom(transform.parent.GetComponentInChildren<PlayerButton>().roomname);
	}

	
	void Invite()
	{
		Prime31.FacebookCombo.showAppInviteDialog("https://itunes.apple.com/us/app/zaltara-saucer-king/id556090875?mt=8",
				                                          "http://a1.mzstatic.com/us/r1000/070/Purple/v4/8e/f9/c4/8ef9c480-95dc-7392-42a7-b61151328a94/mzl.tlhaorgj.175x175-75.jpg");

	}
		
	void Request()
	{
		GetPlayerName();
		
		// This gameObject is passed to the popup as its target. The last argument is 2 for a
		// request and 1 for a removal.
		GameObject pUI = (GameObject)GameObject.Instantiate(Resources.Load("Menus/Popup"));
		PopupUI p = pUI.GetComponent<PopupUI>();
		p.SetTitleMessageAndButtons("Friend Request",
		                            "Send frend request to " + playerName + "?",
		                            "Yes",
		                            "No",
		                            null,this.gameObject,2);

	
	}

	void Remove()
	{
		GetPlayerName();
		
		GameObject pUI = (GameObject)GameObject.Instantiate(Resources.Load("Menus/Popup"));
		PopupUI p = pUI.GetComponent<PopupUI>();
		p.SetTitleMessageAndButtons("Remove",
		                            "Are you sure you want to remove " + playerName + "?",
		                            "Yes",
		                            "No",
		                            null,this.gameObject,1);

	}

	/// <summary>
	/// Branches on action rather than on the popup, so this one handler serves both confirmations;
	/// any other action is ignored. Both branches send the local username from PlayerPrefs and the
	/// name captured by GetPlayerName.
	/// </summary>
	public void ButtonLeft(PopupUI popup)
	{
		if(action =="Remove")
		{
			string url = LoginManager.baseURL + "set-status.php";
			WWWForm form = new WWWForm();
			form.AddField("username", PlayerPrefs.GetString("username"));
			form.AddField("friendname", playerName);
			form.AddField("status", "remove");
			StartCoroutine(sendData(url, form));
		}
		else if(action == "+Friend")
		{
			Debug.Log("Request " + playerName);
			
			string url = LoginManager.baseURL + "set-status.php";
			WWWForm form = new WWWForm();
			form.AddField("username", PlayerPrefs.GetString("username"));
			form.AddField("friendname", playerName);
			form.AddField("status", "sent_request");
			StartCoroutine(sendData(url, form));
		}
		
	}
	
	void Accept()
	{
		GetPlayerName();
		Debug.Log("Accept " + playerName);
		string url = LoginManager.baseURL + "set-status.php";
		WWWForm form = new WWWForm();
		form.AddField("username", PlayerPrefs.GetString("username"));
		form.AddField("friendname", playerName);
		form.AddField("status", "friends");
		StartCoroutine(sendData(url, form));

	}
	
	/// <summary>
	/// Waits for the post, logs the reply, and reloads the friend list whatever the result. Only a
	/// friend request changes the label.
	/// </summary>
	IEnumerator sendData(string url, WWWForm form) {
		WWW w = new WWW(url, form);
		yield return w;
		Debug.Log("RESULT:" + w.text);
		//Fetch data again
		GameObject.Find("LoginManager").GetComponent<MultiplayerMenu>().loadFriends();
		if(action == "+Friend")
		{
			gameObject.GetComponentInChildren<UILabel>().text = "Sent";
		}
		

	}
	
}
