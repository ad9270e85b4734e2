/*
 * A row button in player lists whose click depends on its label. "Join" joins the room in
 * roomname. "Invite" does nothing. Any other label, such as the "+Friend" set by search, runs
 * makeGame. makeGame records the invite with create-room.php and then creates a hidden two-player
 * Photon room named after the user's id.
 */
using UnityEngine;
using System.Collections;

public class PlayerButton : MonoBehaviour {
	
	public int playerID;
	public UILabel playerLabel;
	public UILabel buttonLabel;
	public string fbID;
	public string roomname;
	public Player activePlayer;

	private void OnClick() {
		if(buttonLabel.text == "Join") {
			Join ();
			return;
		}
		// Labels that reach this check are never "Join", so in practice only "Invite" is filtered
		// out.
		if(buttonLabel.text != "Invite" && buttonLabel.text != "Join") {
			
			UnityEngine.Debug.Log("Inviting "+activePlayer.username);
			makeGame();
		}
		
	}


	void Join() {
        StartSpinner();
		PhotonNetwork.JoinRoom (roomname);
	}

    void StartSpinner()
    {
        MultiplayerMGR.instance.StartSpinner();   
    }
	
	
	public void makeGame() {
		StartSpinner();
		// Counts only carrier data or local network as reachable. Without either, an alert shows
		// and the scene changes to MainMenu.
		bool reachable = Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork
							 || Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork;
		if(!reachable) { 
			Prime31.EtceteraAndroid.showAlert("Connection Required", "Connect to network to make game.", "Okay");
			Application.LoadLevel("MainMenu");
		}
		else {
			string url = LoginManager.baseURL + "create-room.php";
			WWWForm form = new WWWForm();
			form.AddField("username", PlayerPrefs.GetString("username"));
			form.AddField("friendname", activePlayer.username);
			// The posted room name is the user id, which matches the name of the room sendData
			// creates.
			form.AddField("roomname", PlayerPrefs.GetInt("user_id"));
			StartCoroutine(sendData(url, form));
		}
	}

	/// <summary>
	/// On an HTTP error the spinner is stopped through MultiplayerMenu and an alert shows.
	/// Otherwise the room is created hidden but open, with room for two players.
	/// </summary>
	IEnumerator sendData(string url, WWWForm form) {		
		WWW w = new WWW(url, form);
		yield return w;
		
		Debug.Log("RESULT:"+w.text);
		if (w.error != null) {
			GameObject.FindWithTag("LoginManager").GetComponent<MultiplayerMenu>().StopSpinner();
			Prime31.EtceteraAndroid.showAlert("Error", "Could not invite " + activePlayer.username + ".", "Okay");
			yield break;
		}
		
		RoomOptions RO = new RoomOptions();
		RO.isVisible = false;
		RO.isOpen = true;
		RO.maxPlayers = 2;
		PhotonNetwork.CreateRoom(PlayerPrefs.GetInt("user_id").ToString(), RO, null);
		
	}
}
