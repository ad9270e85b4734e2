/*
 * Drives the multiplayer lobby screen through handlers named after Photon callbacks and through
 * MultiplayerMGR. Start hides the game slots and config menu, then resumes a room already joined
 * or connects and enters the lobby. Each handler switches between the lobby, friends and config
 * panels, and activePanel tracks which one is showing. Invites come in through the static invites
 * list, and the GameListUpdated event fills up to three game slots from it. Web posts to scripts
 * under LoginManager.baseURL record recent opponents, blank the user's room record and fetch the
 * friend list, while a shared spinner shows pending work.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class MultiplayerMenu : Photon.MonoBehaviour {
	
	private UILabel statusLabel;
	public GameObject lobbyMenu;
	public GameObject friendsMenu;
	public GameObject playButton;
	public UILabel waitingLabel;
	public GameObject configMenu;
	private Vector3 configMenuInitPosn;
	private Vector3 lobbyMenuInitPosn;
	private string prevStatus;
	/// <summary>
	/// While true, Update decides every frame whether the play button or the waiting label shows.
	/// While false, the config controls stay disabled.
	/// </summary>
	private bool showPlayButton = false;
	/// <summary>
	/// Gathered from the config menu in Start while it is briefly active, because
	/// GetComponentsInChildren skips inactive objects by default.
	/// </summary>
	private BoxCollider[] colliders;
	private UISprite[] sprites;
	private GameObject mainPanel;
	public GameObject gameA;
	public GameObject gameB;
	public GameObject gameC;
	public GameObject noGamesPanel;
	public GameObject spinner;
	private UILabel playerCountLabel;
	/// <summary>
	/// gameA's scale at Start is kept here and later restores all three slots after Start shrinks
	/// them to zero.
	/// </summary>
	private Vector3 savedGameAScale;
	
	public enum Panels { None, Lobby, Friends, Config };
	public Panels activePanel = Panels.None;
	
	/// <summary>
	/// OnJoinedLobby runs many times, so this flag keeps UpdateRoomList from being subscribed more
	/// than once.
	/// </summary>
	private bool registerdDelegate = false;

	int version = 11;

	/// <summary>
	/// Entries are cast to Player, and indexes 0 to 2 feed gameA, gameB and gameC.
	/// </summary>
	public static ArrayList invites;
	/// <summary>
	/// StartCoroutine with a method name takes a single argument, so the url and form travel
	/// together in this object.
	/// </summary>
	public class WebRequestObject {
		public string url;
		public WWWForm form;
	}

	// Use this for initialization
	void Start () {
		// The spinner is looked up in the scene here, which replaces any value assigned in the
		// inspector.
		spinner = GameObject.Find("Spinner");

		playerCountLabel = GameObject.Find("PlayerCountLabel").GetComponent<UILabel>();
			
		statusLabel = GameObject.Find("StatusLabel").GetComponent<UILabel>();
		NGUITools.SetActive(noGamesPanel, false);
		NGUITools.SetActive(gameA, false);
		NGUITools.SetActive(gameB, false);
		NGUITools.SetActive(gameC, false);
		// The scale is saved before it is zeroed, so the slots stay invisible until a fill
		// restores it.
		savedGameAScale = gameA.transform.localScale;
		gameA.transform.localScale = Vector3.zero;
		gameB.transform.localScale = Vector3.zero;
		gameC.transform.localScale = Vector3.zero;
		// The menu is turned on only so the collider and sprite lookups below can find its
		// children, then turned off again.
		NGUITools.SetActive(configMenu, true);
		
		colliders = configMenu.GetComponentsInChildren<BoxCollider>();
		sprites = configMenu.GetComponentsInChildren<UISprite>();
		
		showPlayButton = false;
		
		NGUITools.SetActive(configMenu, false);
		NGUITools.SetActive(lobbyMenu, false);
		NGUITools.SetActive(friendsMenu, false);
		
		
		activePanel = Panels.None;
		statusLabel.text = "Connecting....";
		
		mainPanel = GameObject.Find("MainPanel");
		
		StopSpinner();
		
		
		// Already being in a room, for example on returning from a match scene, goes straight to
		// the config view instead of the lobby.
		if (PhotonNetwork.room != null) {
			
			// We rejoined a previous game	
			NGUITools.SetActive(lobbyMenu, false);
			OnJoinedRoom();
		} else {
			loadLobby();
		}
		
		WinLossManager.instance.CheckSavedSync();
	}
	
	// Update is called once per frame
	void Update () {
		
		// The label is blank while disconnected.
		playerCountLabel.text = PhotonNetwork.connected ? PhotonNetwork.countOfPlayers + " players online" : "";
		
		// A user_id of -1 hides the lobby and main panel every frame. Any other id brings the main
		// panel back.
		if(PlayerPrefs.GetInt("user_id") == -1) {
			NGUITools.SetActive(lobbyMenu, false);
			NGUITools.SetActive(mainPanel, false);
		}
		else {
			if(!mainPanel.active) {
				NGUITools.SetActive(mainPanel, true);
			}
		}
		if(showPlayButton) {


			// Only the host sees the play button, and only once the opponent has agreed to play
			// again and the room holds two players. Everyone else sees the waiting label with the
			// controls disabled.
			if(MultiplayerMGR.instance.opponentPlayAgain && MultiplayerMGR.instance.host && PhotonNetwork.room.playerCount == 2) {
				NGUITools.SetActive(playButton, true);
				NGUITools.SetActive(waitingLabel.gameObject, false);
				setColliders(true);
				StopSpinner();
			}
			else {
				NGUITools.SetActive(playButton, false);
				NGUITools.SetActive(waitingLabel.gameObject, true);
				setColliders(false);
			}
			
		}
		else
			setColliders(false);
		
	}
	
	/// <summary>
	/// Without a connection this only starts connecting, and OnConnectedToPhoton calls back here
	/// once connected. With a connection it enters the lobby view at once.
	/// </summary>
	public void loadLobby() {
		
		MultiplayerMGR.instance.resetConfig();
		
		if(!PhotonNetwork.connected) {
			MultiplayerMGR.instance.connect();
		}
		else {
			OnJoinedLobby();
		}

		MultiplayerMGR.instance.opponentPlayAgain = true;
	}
	
	public void showFriendsMenu() {
		activePanel = Panels.Friends;
		NGUITools.SetActive(configMenu, false);
		NGUITools.SetActive(lobbyMenu, false);
		NGUITools.SetActive(friendsMenu, true);
	}
	
	public void showLobby() {
		UnityEngine.Debug.Log("ShowLobby");
		StopSpinner();
		stopLoadingFriends();
		NGUITools.SetActive(configMenu, false);
		NGUITools.SetActive(friendsMenu, false);
		OnJoinedLobby();
	}
	
	/// <summary>
	/// Every config collider is switched except one on the play button object itself. Disabling
	/// also fades every config sprite to half alpha.
	/// </summary>
	void setColliders(bool state) {
		foreach(BoxCollider b in colliders){
			if(b.gameObject != playButton) 
				b.enabled = state;
		}

		foreach(UISprite s in sprites){
				s.alpha = state ? 1f : 0.5f;
		}
	}
	
	public void leaveRoom() {
		
		showLobby();
		
	}
	
	/// <summary>
	/// A lobby join from the network does not pull the user off an open friends panel.
	/// </summary>
	public void OnJoinedLobbyFromNetwork() {
		if(activePanel != Panels.Friends) {
			OnJoinedLobby();
		}
	}
	
	public void OnJoinedLobby() {
		
		// Blanks this user's room record on the server before the lobby view is shown.
		clearGame();
		

		UnityEngine.Debug.Log("On Joined Lobby");

		NGUITools.SetActive(lobbyMenu, true);
		activePanel = Panels.Lobby;
		// The slots stay hidden until CheckGames leads to a GameListUpdated event and
		// UpdateRoomList fills them.
		NGUITools.SetActive(gameA, false);
		NGUITools.SetActive(gameB, false);
		NGUITools.SetActive(gameC, false);
		NGUITools.SetActive(noGamesPanel, false);
		
		statusLabel.text = "PLAYER LOBBY";
		
		MultiplayerMGR.instance.CheckGames();
		
		if(!registerdDelegate) {
			registerdDelegate = true;
			MultiplayerMGR.instance.GameListUpdated += UpdateRoomList;
		}

	}
	
	public void OnDestroy() {
		MultiplayerMGR.instance.GameListUpdated -= UpdateRoomList;
	}
	
	/// <summary>
	/// Runs only while the lobby panel is showing. Slots are filled from last to first. With two
	/// invites, gameC is hidden, gameB and gameA are filled and noGamesPanel is hidden. With none,
	/// all slots hide and noGamesPanel shows.
	/// </summary>
	public void UpdateRoomList() {
		if(activePanel == Panels.Lobby && invites != null && gameA != null) {
			StopSpinner();
			if(invites.Count >= 3){
				SetGamePanelActive(gameC, (Player)invites[2]);
				gameC.transform.localScale = savedGameAScale;
			}
			
			else NGUITools.SetActive(gameC, false);
			
			if(invites.Count >= 2){
				SetGamePanelActive(gameB, (Player)invites[1]);
				gameB.transform.localScale = savedGameAScale;
			}
			else
				NGUITools.SetActive(gameB, false);
				
			if(invites.Count >= 1){
				SetGamePanelActive(gameA, (Player)invites[0]);
			}
			else {
				gameA.transform.localScale = savedGameAScale;
				NGUITools.SetActive(gameA, false);
			}
				
			if(invites.Count == 0) {
				NGUITools.SetActive(noGamesPanel, true);
			}
			else {
				NGUITools.SetActive(noGamesPanel, false);
			}
		}
	}
	
	/// <summary>
	/// The room name is copied into the slot's PlayerButton, and its Join uses that name.
	/// </summary>
	public void SetGamePanelActive(GameObject game, Player player) {
		game.transform.localScale = savedGameAScale;
		NGUITools.SetActive(game, true);
		PlayerButton button = game.GetComponentInChildren<PlayerButton>();
		button.playerLabel.text = player.DisplayName;
		button.roomname = player.roomname;
	}
	
	public void OnJoinedRoom(){
		stopLoadingFriends();
		StopSpinner();
		MultiplayerMGR.instance.sendCode();
		
		// Reset Vals
		activePanel = Panels.Config;
		MultiplayerMGR.instance.resetConfig();
		
		NGUITools.SetActive(configMenu, true);
		NGUITools.SetActive(lobbyMenu, false);
		NGUITools.SetActive(friendsMenu, false);
		
		showPlayButton = false;
		
		// With an opponent present, their name is shown and recorded as recent. A name with
		// exactly one space is cut to its first word, so "Ann Lee" sends "Ann", while "Ann B Lee"
		// is sent whole.
		if(PhotonNetwork.room.playerCount > 1) {
			statusLabel.text = PhotonNetwork.otherPlayers[0].name;

			if(PhotonNetwork.otherPlayers[0].name.Split(new char[] { ' ' }).Length == 2) {
				updateRecent(PhotonNetwork.otherPlayers[0].name.Split(new char[] { ' ' })[0]);
			} else {
				updateRecent(PhotonNetwork.otherPlayers[0].name);
			}
		}
		else {
			// Visible rooms come from matchmaking. PlayerButton.makeGame creates invite rooms
			// hidden, so those wait for a specific player.
			if(PhotonNetwork.room.visible) {
				statusLabel.text = "Searching for a player...";
			}
			else {
				statusLabel.text = "Waiting for player...";
			}
			StartSpinner();
		}
		StartSpinner();
		
		showPlayButton = true;
		
		NGUITools.SetActive(playButton, false);
		// The text depends on whether this client is the host.
		waitingLabel.text = MultiplayerMGR.instance.host ? "Waiting for player..." : "Host is configuring game...";
		NGUITools.SetActive(waitingLabel.gameObject, true);

	}

	/// <summary>
	/// Posts the user and opponent names to set-recent.php. The coroutine ignores the response.
	/// </summary>
	private void updateRecent(string playerName) {
		UnityEngine.Debug.Log("Accept "+playerName);
		
		string url = LoginManager.baseURL + "set-recent.php";
		WWWForm form = new WWWForm();
		form.AddField("username", PlayerPrefs.GetString("username"));
		form.AddField("friendname", playerName);

		StartCoroutine(sendRecent(url, form));
	}
	
	IEnumerator sendRecent(string url, WWWForm form) {		
		WWW w = new WWW(url, form);
		yield return w;
	}

	/// <summary>
	/// Runs when the opponent arrives: it blanks the room record, sends the code, turns on the play
	/// logic, stops the spinner and records the opponent as recent.
	/// </summary>
	public void OnPhotonPlayerConnected() {
		clearGame();
		
		MultiplayerMGR.instance.sendCode();
		showPlayButton = true;
		statusLabel.text = PhotonNetwork.otherPlayers[0].name;
		NGUITools.SetActive(configMenu, true);
		StopSpinner();
		
		if(PhotonNetwork.otherPlayers[0].name.Split(new char[] { ' ' }).Length == 2) {
			updateRecent(PhotonNetwork.otherPlayers[0].name.Split(new char[] { ' ' })[0]);
		} else {
			updateRecent(PhotonNetwork.otherPlayers[0].name);
		}
	}
	
	public void OnCreatedRoom() {
		stopLoadingFriends();
		MultiplayerMGR.instance.host = true;
		// The creator becomes host, and the room is capped at two players.
		PhotonNetwork.room.maxPlayers = 2;
	}
	
	public void OnPhotonRandomJoinFailed() {
		PhotonNetwork.CreateRoom(PlayerPrefs.GetInt("user_id")+"");
	}
	
	public void OnPhotonPlayerDisconnected() {
		
		// Marks the drop as expected, so OnDisconnectedFromPhoton skips its notification.
		MultiplayerMGR.instance.initiatedDisconnect = true;
	}
	
	public void OnConnectedToPhoton() {
		Debug.Log ("Connected "+ PhotonNetwork.connected);
		MultiplayerMGR.instance.poppedUp = false;
		loadLobby();
	}

	
	public void OnDisconnectedFromPhoton() {
		clearGame();
		
		// Only an unexpected drop, not yet announced and not during the Facebook list, notifies
		// the user, tears down the session and returns to MainMenu. poppedUp blocks repeats until
		// OnConnectedToPhoton clears it.
		if(!MultiplayerMGR.instance.initiatedDisconnect && !MultiplayerMGR.instance.poppedUp && ShowFriendList.showing!= ShowFriendList.FriendList.Facebook){
			MultiplayerMGR.instance.poppedUp = true;
			MultiplayerMGR.instance.initiatedDisconnect = false;
			
			UnityEngine.Debug.Log("Multiplayer: OnDisconnectedFromPhoton");
			
			MasterNotificationSystem.RequestToShowNotification("Multiplayer",
				"Network connection dropped.","Okay");
			
			UnPause.unpause();
			MultiplayerMGR.instance.resetConfig();
			MultiplayerMGR.instance.leaveRoom();
			MultiplayerMGR.instance.disconnect();
		
			Application.LoadLevel("MainMenu");
		}
 	}
	
	/// <summary>
	/// Moves to the next queued room. Once the queue is used up, it creates a room instead. For
	/// ranked play with user_id 42, 12 wins and 5 losses, rank is 7 and the room is "42~7".
	/// Otherwise the room is just "42".
	/// </summary>
	public void OnPhotonJoinRoomFailed() {
		MultiplayerMGR.instance.queueIndex++;
		// Still have players in queue
		if(MultiplayerMGR.instance.roomQueue.Count > MultiplayerMGR.instance.queueIndex) {
			PhotonNetwork.JoinRoom(((RoomInfo) MultiplayerMGR.instance.roomQueue[MultiplayerMGR.instance.queueIndex]).name);
		}
		// Create ranked game
		else if(PlayerPrefs.GetInt("Ranked") == 1){
			int rank = PlayerPrefs.GetInt("ranked_wins")-PlayerPrefs.GetInt("ranked_losses");
			PhotonNetwork.CreateRoom(PlayerPrefs.GetInt("user_id")+"~"+ rank);
		}
		// Create Friend-game
		else {
			PhotonNetwork.CreateRoom(PlayerPrefs.GetInt("user_id")+"");
		}
	}
	
	public void OnLeftRoom() {
		clearGame();
	}
	
	public void stopLoadingFriends() {
		StopSpinner();
		ShouldShowFriendsMenu = false;
		// StopCoroutine with a name only stops coroutines started by name, which is why
		// RefreshFriends uses the string form.
		this.StopCoroutine("getFriends");
	}
	public void loadFriends(){
		bool reachable = MultiplayerMGR.HasInternet ();
		// With no network, an alert shows and the scene changes to MainMenu.
		if (!reachable) { 
			Prime31.EtceteraAndroid.showAlert("Connection Required", "Connect to network to view friends.", "Okay");
			UnityEngine.Debug.Log("Connection Required Connect to network to view friends");
			Application.LoadLevel("MainMenu");
		}
		else {
				StartSpinner();
				ShouldShowFriendsMenu = true;
				RefreshFriends();
		}
	}
	/// <summary>
	/// Only loadFriends sets this. A refresh started any other way updates the data without
	/// switching panels.
	/// </summary>
	private bool ShouldShowFriendsMenu = false;
	
	public void RefreshFriends() {
		// Stops any fetch still running, so only the latest response is applied.
		StopCoroutine("getFriends");
		
		string url = LoginManager.baseURL + "get-friends.php";
		WWWForm form = new WWWForm();
		form.AddField("username", PlayerPrefs.GetString("username"));
		MultiplayerMenu.WebRequestObject WRO = new MultiplayerMenu.WebRequestObject();
		WRO.url = url;
		WRO.form = form;
		StartCoroutine("getFriends", WRO);
	}

	/// <summary>
	/// On success the raw JSON goes to ShowFriendsMenu.friendJSON and ShowFriendList.refresh is
	/// raised. The friends panel opens only if requested. The spinner stops whether or not the
	/// fetch succeeds.
	/// </summary>
	IEnumerator getFriends(MultiplayerMenu.WebRequestObject WRO) {
			
		WWW w = new WWW(WRO.url, WRO.form);
			yield return w;
		if(w != null && w.error == null) {
			ShowFriendsMenu.friendJSON = w.text;
			ShowFriendList.refresh = true;
			if(activePanel != Panels.Friends && ShouldShowFriendsMenu) {
				showFriendsMenu();
			}
			ShouldShowFriendsMenu = false;
		} else {
			Debug.Log ("Failed To Load Friends");
		}
		StopSpinner();
	}
	
	/// <summary>
	/// Sends blank friend and room names to create-room.php, the same script makeGame uses to
	/// record an invite.
	/// </summary>
	public void clearGame() {
		string url = LoginManager.baseURL + "create-room.php";
		WWWForm form = new WWWForm();
		form.AddField("username", PlayerPrefs.GetString("username"));
		form.AddField("friendname", "");
		form.AddField("roomname", "");
		StartCoroutine(clearData(url, form));
	}
	
	IEnumerator clearData(string url, WWWForm form) {
		WWW w = new WWW(url, form);
				yield return w;
	}
	
	public void StartSpinner() {
		spinner.SetActiveRecursively(true);

	}
	
	public void StopSpinner() {
		spinner.SetActiveRecursively(false);
	}
	
	/// <summary>
	/// Both join buttons cancel friend loading before asking MultiplayerMGR to find a game.
	/// </summary>
	public void JoinRandomPressed() {
		stopLoadingFriends();
		statusLabel.text = "Finding game...";
		MultiplayerMGR.instance.joinRandom();
	}
	
	public void JoinRankedPressed() {
		stopLoadingFriends();
		statusLabel.text = "Finding game...";
		MultiplayerMGR.instance.joinRanked();
	}
}
