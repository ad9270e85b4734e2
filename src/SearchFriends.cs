/*
 * Handles the search button. It filters a player list by the lowercased text in SearchBox and
 * rebuilds the rows under ButtonHolder. The list field picks the source: "all" queries search.php,
 * "facebook" filters ShowFriendList.fbFriends locally, and any other value is a key into
 * ShowFriendList.dataTable. SetAll and displayFB rewrite list on SearchButton, which changes the
 * source for the next search.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class SearchFriends : MonoBehaviour {

	public string list;
	private ArrayList data;
	private string query;
	public GameObject buttonHolder;
	public GameObject playerButton;
	/// <summary>
	/// Static flag, reset in Start and set once a query passes the length check.
	/// </summary>
	public static bool isSearching;
	UILabel searchLabel;
	void Start() {
		isSearching = false;
	}
	
	private void OnClick() {
		searchLabel = GameObject.Find("SearchBox").GetComponentInChildren<UILabel>();
		query = searchLabel.text.ToLower();
		// A one-letter query such as "a" clears the box and stops the search.
		if(query.Length < 2) {
			searchLabel.text = "";
			return;
		}
		isSearching = true;
		
		buttonHolder = GameObject.Find("ButtonHolder");
		
		if(list == "all") {
			UnityEngine.Debug.Log ("SEARCHING");
			loadUsers();
			// Clearing showing makes the SetAll button draw as active.
			ShowFriendList.showing = ShowFriendList.FriendList.None;
		}
		else if (list == "facebook") {
			// Before the Facebook friends have loaded, nothing happens.
			if (ShowFriendList.fbFriends != null) {
				ArrayList localArray = new ArrayList();
				for (int i = 0; i < ShowFriendList.fbFriends.Count; i++) {
					Hashtable f = (Hashtable)ShowFriendList.fbFriends[i];
					if(((string)f["name"]).ToLower().Contains(query)) {
						localArray.Add (f);
					}
				}
				data = localArray;
				displayFB ();
			}
		}
		else {
			UnityEngine.Debug.Log(list);
			// Entries from the named table are matched on username, ignoring case.
			data = (ArrayList)ShowFriendList.dataTable[list];
			ArrayList localArray = new ArrayList();
			foreach(Hashtable f in data) {
				if(f["username"].ToString().ToLower().Contains(query.ToLower())) {
					localArray.Add (f);
				}
			}
			data = localArray;
			display();
		}
	}
	
	/// <summary>
	/// The holder's own Transform appears in the results, so the name check keeps it while every
	/// row below it is destroyed. Rows are labelled "Invite", and PlayerButton ignores clicks on
	/// that label.
	/// </summary>
	private void displayFB() {
		foreach(Transform child in buttonHolder.GetComponentsInChildren<Transform>()) {
			if(child.gameObject.name != "ButtonHolder")
				Destroy(child.gameObject);
		}
		// Pins the search button to the Facebook source for later searches.
		GameObject.Find ("SearchButton").GetComponent<SearchFriends>().list = "facebook";
		for (int i = 0; i < data.Count; i++) {
			Hashtable f = (Hashtable)data[i];
			GameObject holder = NGUITools.AddChild(buttonHolder, playerButton);
			PlayerButton pb = holder.GetComponentInChildren<PlayerButton>();
			pb.transform.localScale = new Vector3(0.01f,0.01f,0.01f);
			Player player = new Player();
			player.FacebookSetup(f);
			pb.activePlayer = player;
			pb.playerLabel.text = player.DisplayName;
			pb.fbID = player.fbID;
			pb.buttonLabel.text = "Invite";
			holder.transform.localScale = new Vector3(1.8f, 1.8f, 1.8f);
			// Rows stack downward 60 units apart, so the third row (i = 2) sits at y 55.
			holder.transform.localPosition = new Vector3(-75, 175f- i*60, 1f);
		}
	}

	public void loadUsers() {
		bool reachable = Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork
							 || Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork;
		if(!reachable) { 
			Prime31.EtceteraAndroid.showAlert("Connection Required", "Connect to network to view friends.", "Okay");
			Application.LoadLevel("MainMenu");
		}
		else {
			string url = LoginManager.baseURL + "search.php";
			WWWForm form = new WWWForm();
			form.AddField("query", query);
			StartCoroutine(getUsers(url, form));
		}
	}

	/// <summary>
	/// The response body is parsed as a JSON array, and display passes each element to
	/// Player.LoadData.
	/// </summary>
	IEnumerator getUsers(string url, WWWForm form) {		
		WWW w = new WWW(url, form);
		yield return w;
		
		UnityEngine.Debug.Log("RESULT:"+w.text);
		data = MiniJsonExtensions.arrayListFromJson(w.text);
		display();
	}
	
	/// <summary>
	/// The drag panel is reset so the new list starts at the top. Rows get the "+Friend" label,
	/// which PlayerButton treats as a trigger for makeGame.
	/// </summary>
	private void display() {
		foreach(Transform child in buttonHolder.GetComponentsInChildren<Transform>()) {
			if(child.gameObject.name != "ButtonHolder")
				Destroy(child.gameObject);
		}
		
		//Reset dragpanel
		UIDraggablePanel panel = GameObject.Find("DragPanel").GetComponentInChildren<UIDraggablePanel>();
		panel.ResetPosition();
		// populate dynamically
		for(int i=0; i< data.Count; i++) {
			Player p = new Player();
			
			p.LoadData((Hashtable) data[i]);
			GameObject holder = NGUITools.AddChild(buttonHolder, playerButton);
			PlayerButton pb = holder.GetComponentInChildren<PlayerButton>();
			pb.activePlayer = p;
			pb.playerLabel.text = p.DisplayName;
			pb.buttonLabel.text = "+Friend";
			holder.transform.localScale = new Vector3(1.8f, 1.8f, 1.8f);
			holder.transform.localPosition = new Vector3(-75, 175f- i*60, 1f);
		}
	}
}
