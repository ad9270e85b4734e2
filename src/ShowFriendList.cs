/*
 * Drives one tab of the friends screen, and every tab instance shares static state: loaded data,
 * which list is showing, a refresh flag and Facebook friends. Update asks the server for friends
 * every 5 seconds while its tab is showing and rebuilds it when the refresh flag is set; the
 * Recent tab does the first build once friend JSON arrives. Refresh turns the chosen list into
 * player buttons under ButtonHolder. The Facebook tab instead fetches the user's id and friends
 * through graph requests, reports them to the server and lists friends without the game installed
 * as invites.
 */
using UnityEngine;
using System.Collections;

using Prime31;

public class ShowFriendList : MonoBehaviour {

	
	public enum FriendList{Friends,Requests,Recent,Facebook,SentRequests,None}
	public FriendList selectedList;

	public GameObject playerButton;
	public GameObject buttonHolder;
	
	GameObject dragPanel;
	/// <summary>
	/// Static, so every tab instance sees the same values; each instance's Start resets them.
	/// </summary>
	public static bool loaded;
	public static Hashtable dataTable;
	public static FriendList showing;
	public static bool refresh;
	UISprite sprite;

	MultiplayerMenu multiplayerMenu;

	void Start () {
		multiplayerMenu = GameObject.FindWithTag("LoginManager").GetComponent<MultiplayerMenu>();

		sprite = GetComponentInChildren<UISprite>();
		loaded = false;
		refresh = false;
		showing = FriendList.None;
		buttonHolder = GameObject.Find("ButtonHolder");
		dragPanel = GameObject.Find("DragPanel");
		dragPanel.GetComponentInChildren<UIDraggablePanel>().ResetPosition();

		// Subscribed here and removed in OnDestroy, so a destroyed tab gets no session events.
		FacebookManager.sessionOpenedEvent += facebookSessionOpened;
	}

	void OnDestroy(){
		FacebookManager.sessionOpenedEvent -= facebookSessionOpened;
	}

	/// <summary>
	/// Seconds between "RefreshFriends" requests while this tab is showing; the counter restarts at
	/// full whenever the tab is not showing.
	/// </summary>
	float refreshCounterValue = 5f;
	float refreshCounter = 5f;
	void UpdateRefreshCounter(){
		refreshCounter -= Time.deltaTime;
		if(refreshCounter < 0){
			GameObject.FindGameObjectWithTag("LoginManager").SendMessage("RefreshFriends");
			refreshCounter = refreshCounterValue;
		}
	}

	void Update(){
		if(showing == selectedList){
			UpdateRefreshCounter();
			sprite.spriteName = "button_blank";
		}else{
			refreshCounter = refreshCounterValue;
			sprite.spriteName = "button_deactivated_blank";
		}

		// Clearing showing before Refresh makes it treat the list as changed, so the drag panel
		// scroll position resets too.
		if(refresh && showing == selectedList){
			showing = FriendList.None;
			refresh = false;
			dataTable = ShowFriendsMenu.friendJSON.hashtableFromJson();
			UpdateBadges();
			Refresh();
		}

		//Update friends tab the first time its clicked
		if(!string.IsNullOrEmpty(ShowFriendsMenu.friendJSON) && !loaded && selectedList == FriendList.Recent){
			// loaded is static, so this runs only once across all tabs; the Refresh call also
			// makes Recent the showing list.
			loaded = true;
			dataTable = ShowFriendsMenu.friendJSON.hashtableFromJson();
			UpdateBadges();
			Refresh();
		}
	}

	void UpdateBadges(){
		GameObject badgeLabel = GameObject.FindGameObjectWithTag("RequestButtonLabel");
		if((dataTable != null) && (badgeLabel != null)){
			// e.g. 2 requests read "Requests (2)" and enable the flashing tween; at 0 the tween is
			// stopped and the button's colour is set back immediately.
			int requestCount = (dataTable["requests"] as ArrayList).Count;
			UILabel label = badgeLabel.GetComponent<UILabel>();
			label.text = "Requests (" + requestCount + ")";

			TweenColor flashingTween = badgeLabel.transform.parent.GetComponent<TweenColor>();
			if(requestCount > 0){
				flashingTween.enabled = true;
			}else{
				flashingTween.enabled = false;
				UIButton bttn = flashingTween.gameObject.GetComponent<UIButton>();
				bttn.UpdateColor(true,true);
			}
		}
	}
	
	void facebookSessionOpened(){
		// Only the Facebook tab reacts, and only before Facebook friends have been fetched.
		if(selectedList == FriendList.Facebook){
			Debug.Log("****************************SESSION OPENED**************************");
			if(fbFriends == null){
				Prime31.Facebook.instance.graphRequest("me?fields=id", gotMe);
			}
		}
	}

	void gotMe(string error, object result){
		Debug.Log("Got Me");
		if(error != null){
			Debug.LogError(error);
		}else{
			Debug.Log("Got Me No Error");
			Debug.Log(Extensions.ToStringFull(result as Hashtable));
			Hashtable resultTable = result as Hashtable;
			// Sends the user's Facebook id to the server, then asks for friends with the installed
			// field.
			string myFB = (string)resultTable["id"];

			string url = LoginManager.baseURL + "set-my-fb.php";
			WWWForm theForm = new WWWForm();
			theForm.AddField("username",PlayerPrefs.GetString("username"));
			theForm.AddField("myID",myFB);
			StartCoroutine(sendMeFB(url, theForm));

			Prime31.Facebook.instance.graphRequest("me/friends?fields=installed,name", gotFriends);
		}
	}

	void gotFriends(string error, object result){
		multiplayerMenu.StopSpinner();
		if(error != null){
			Debug.LogError(error);
		}else{
			Hashtable resultTable = result as Hashtable;
			ArrayList friends = resultTable["data"] as ArrayList;

			fbFriends = new ArrayList();
			ArrayList installed = new ArrayList();

			// Friends with an installed field go to installed as ids for the server; the rest
			// become fbFriends, shown with an Invite button.
			for(int i = 0; i < friends.Count; i++){//Find Installed Friends
				Hashtable friend = friends[i] as Hashtable;
				if(friend["installed"] != null){ //Installed but not listed friends
					installed.Add((string)friend["id"]); //Get IDs For Adding
				}else{ //Facebookers that aren't saucer kingers
					fbFriends.Add(friend);
				}
			}

			// The installed-friend ids are sent only until one upload succeeds, which sets
			// HasSyncedWithFacebook.
			if(PlayerPrefs.GetInt("HasSyncedWithFacebook",0) == 0){
				addFBFriends(installed);
			}

			showFBFriends();
		}
	}
	
	void addFBFriends(ArrayList installed){
		string url = LoginManager.baseURL + "add-fb.php";
		WWWForm theForm = new WWWForm();
		theForm.AddField("username",PlayerPrefs.GetString("username"));

		// Ids are joined with a trailing comma, e.g. ids 11 and 12 give "11,12,".
		string list = string.Empty;
		foreach(string id in installed){
			list += id;
			list += ",";
		}

		theForm.AddField("list",list);
		StartCoroutine(sendFriendsFB(url, theForm));
	}

	IEnumerator sendMeFB(string url, WWWForm form){	
		WWW w = new WWW(url, form);
		yield return w;
		
		Debug.Log("Send Me sendMeFB");
		if(w != null && w.text != null){
			Debug.Log(w.text);
		}
	}

	IEnumerator sendFriendsFB(string url, WWWForm form){	
		WWW w = new WWW(url, form);
		yield return w;
		
		if(w != null && w.error == null){
			if(w.text != null){
				Debug.Log(w.text);
			}
			Debug.Log("sendFriendsFB HERE");
			PlayerPrefs.SetInt("HasSyncedWithFacebook", 1);
			PlayerPrefs.Save();
			// Reloads friends after a successful sync.
			multiplayerMenu.loadFriends();
		}
	}

	/// <summary>
	/// Facebook friends without the game installed; null until gotFriends runs, and Refresh shows a
	/// spinner while it is null.
	/// </summary>
	public static ArrayList fbFriends;

	void showFBFriends(){

		//Destroy Button Children
		foreach(Transform child in buttonHolder.GetComponentsInChildren<Transform>()){
			if(child.gameObject.name != "ButtonHolder"){
				Destroy(child.gameObject);
			}
		}

		Debug.Log("FRIEND COUNT:" + fbFriends.Count);

		GameObject.Find("SearchButton").GetComponent<SearchFriends>().list = "facebook";

		for(int i = 0; i < fbFriends.Count; i++){ //Count
			Hashtable friend = fbFriends[i] as Hashtable;
			
			//Create Button
			GameObject newB = NGUITools.AddChild(buttonHolder, playerButton);
			PlayerButton pB = newB.GetComponentInChildren<PlayerButton>();
			
			Player newPlayer = new Player();
			pB.transform.localScale = new Vector3(0.01f,0.01f,0.01f);
			newPlayer.FacebookSetup(friend);
			
			pB.activePlayer = newPlayer;
			pB.playerLabel.text = newPlayer.DisplayName;
			pB.fbID = newPlayer.fbID;
			pB.buttonLabel.text = "Invite";

			//Positioning yo
			newB.transform.localScale = new Vector3(1.8f,1.8f,1.8f);
			// Rows are 60 units apart from y 175: the third friend (i 2) sits at 55.
			newB.transform.localPosition = new Vector3(-75f,175f - (i*60),1);
		}

		dragPanel.GetComponentInChildren<UIDraggablePanel>().enabled = true;
	}

	void OnClick(){
		// Leaving search mode lets Refresh rebuild this tab's list.
		SearchFriends.isSearching = false;
		Refresh();
	}

	bool listChanged = false;
	string lastList = string.Empty;
	/// <summary>
	/// Does nothing before data loads, then marks this tab as showing and notes whether that
	/// changed; while searching it stops there, so no buttons are rebuilt.
	/// </summary>
	void Refresh(){
		if(!loaded)
			return;

		listChanged = false;
		if(showing != selectedList){
			showing = selectedList;
			listChanged = true;
		}

		if(SearchFriends.isSearching)
			return;

		// The Facebook list is rebuilt only on a tab switch; before friends arrive a spinner runs,
		// which gotFriends stops.
		if(selectedList == FriendList.Facebook){//Facebook
			if(fbFriends != null){
				if(listChanged){
					showFBFriends();
				}
			}else{
				multiplayerMenu.StartSpinner();
				return;
			}
		}else{
		
			ArrayList friends = dataTable["friends"] as ArrayList;
			ArrayList requests = dataTable["requests"] as ArrayList;
			ArrayList sentRequests = dataTable["sent_requests"] as ArrayList;
			ArrayList recentOpponents = dataTable["recent"] as ArrayList;
			
			//Destroy Button Children
			foreach(Transform child in buttonHolder.GetComponentsInChildren<Transform>()){
				if(child.gameObject.name != "ButtonHolder"){
					Destroy(child.gameObject);
				}
			}
			
			//Decide Which List To Show
			ArrayList listToShow = null;
			string buttonLabel = string.Empty;
			string searchList = string.Empty;
			switch(selectedList){
				case FriendList.Friends:
					listToShow = friends;
					buttonLabel = "Remove";
					searchList = "friends";
					break;
				case FriendList.Requests:
					listToShow = requests;
					buttonLabel = "Accept";
					searchList = "requests";
					break;
				case FriendList.Recent:
					listToShow = recentOpponents;
					buttonLabel = "+Friend";
					searchList = "recent";
					break;
				case FriendList.SentRequests:
					listToShow = sentRequests;
					buttonLabel = "Remove";
					searchList = "sent_requests";
					break;
			}
			
			//Update Search List
			GameObject.Find("SearchButton").GetComponent<SearchFriends>().list = searchList;

			//Get Our Name So We Don't Show Ourselves
			string myName = PhotonNetwork.player.name;

			//Loop Through List
			int row = 0;
			// row counts buttons actually made, so a skipped own entry leaves no gap: y is 190
			// minus 60 per row, e.g. the second button at 130.
			for(int i = 0; i < listToShow.Count; i++){

				Player player = new Player();
				player.LoadData(listToShow[Mathf.Min(i,listToShow.Count-1)] as Hashtable);

				if(player.username == myName) //Dont Show Self
					continue;

				//Create Button
				GameObject newB = NGUITools.AddChild(buttonHolder, playerButton);
				PlayerButton pB = newB.GetComponentInChildren<PlayerButton>();

				pB.activePlayer = player;
				if(selectedList == FriendList.Requests){
					pB.playerLabel.text = player.DisplayName;
				}else{
					pB.playerLabel.text = player.DisplayName;
				}

				//Set Text or Remove Button
				if(selectedList == FriendList.Recent){
					// On Recent, a player already sent a request shows "Sent", an existing friend
					// gets the button shrunk to 0.01 scale, and others keep the prefab's label.
					if(playerExistsInList(player,sentRequests)){
						pB.buttonLabel.text = "Sent";
					}else if(playerExistsInList(player,friends)){
						pB.buttonLabel.transform.parent.localScale = new Vector3(0.01f,0.01f,0.01f);
					}
				}else{
					pB.buttonLabel.text = buttonLabel;
				}

				//Positioning yo
				newB.transform.localScale = new Vector3(1.8f,1.8f,1.8f);
				newB.transform.localPosition = new Vector3(-75f,190f - (row++*60),1);
			}

			// The scroll position resets only on a tab switch, so the 5-second refresh keeps it.
			if(listChanged){
				dragPanel.GetComponentInChildren<UIDraggablePanel>().ResetPosition();
			}
		}
	}
	
	bool playerExistsInList(Player player, ArrayList theList){
		foreach(Hashtable hash in theList){
			// Usernames match case-insensitively.
			if(hash["username"].ToString().ToLower() == player.username.ToLower())
				return true;
		}
		return false;
	}
}
