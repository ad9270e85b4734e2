/*
 * Keeps one Photon session manager alive across scene loads and exposes it through the static
 * instance. For matchmaking it lists Photon rooms: names that split on '~' into exactly two parts
 * carry a skill rating and are ranked, and all others are casual. It joins the nearest match or
 * creates a room. Each frame it watches for the room filling, the opponent leaving, or no opponent
 * arriving in time. Outside a room it polls the web server for invites and friend-request counts
 * and raises GameListUpdated. The paired send/get RPC methods exchange mode, level, character
 * codes, scores and game-over or replay flags.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
public class MultiplayerMGR : Photon.MonoBehaviour
{
	/// <summary>
	/// In this mode only the host starts with the turn, and the opponent's celebration flag is
	/// applied in getShotOver.
	/// </summary>
	public const int NETWORK = 1;

	public bool initiatedDisconnect = false;
	
	public int mode = 0;
	public string level;
	public bool inGame = false;
	public bool host = false;
	
	public bool opponentGameOver = false;
	public int opponentScore = 0;
	public bool opponentPlayAgain = false;
	
	public string oppCode;
	
	public bool gotShot = false;
	
	public bool poppedUp = false;
	public bool myTurn;
	
	public ArrayList roomQueue;
	
	public int queueIndex = 0;
	
	/// <summary>
	/// Seconds spent alone in a visible room. The joins reset it, and past timeoutTime (30) the
	/// no-opponent popup opens.
	/// </summary>
	private float timeoutTimer;
	private float timeoutTime = 30;
	
	public static int NumFriendRequests=0;
	public static int NumGameInvites=0;
	
	/// <summary>
	/// Counts down between invite polls and is reset to 5 seconds each time it drops below zero.
	/// </summary>
	private float roomListRefresherCounter=5f;
	private float roomListRefersherCounterValue=5f;
	
	
	public static MultiplayerMGR instance = null;
	
	
	
	public delegate void MultiplayerNotification();
	public event MultiplayerNotification  GameListUpdated;
	
	
	void Awake()
	{
		Debug.Log("Multiplayer MGR Awake");
		// A second manager arriving with a reloaded scene destroys its own GameObject, so the
		// first instance, kept alive by DontDestroyOnLoad, stays the only one.
		if(instance != null)
		{
			DestroyImmediate(gameObject);
			return;
		}
		
		DontDestroyOnLoad(this);
		instance = this;
	}
	
	
	void Start()
	{
		
		resetConfig();
		PhotonNetwork.player.name = PlayerPrefs.GetString("username");
		host = false;
		
		initiatedDisconnect=false;
		
		poppedUp = false;
		myTurn = true;
		
		
		CheckGames();
		
	}
	
	void Update()
	{
		// inGame is set once the room holds two players and is cleared only by leaveRoom or
		// disconnect. That lets a later drop below two be read as the opponent leaving.
		if(PhotonNetwork.room != null && PhotonNetwork.room.playerCount==2)
		{
			inGame=true;
		}

		// poppedUp stops this notice from firing every frame until the room has been left.
		if(PhotonNetwork.room != null && inGame && PhotonNetwork.room.playerCount < 2 && !poppedUp)
		{
			poppedUp = true;

			MasterNotificationSystem.RequestToShowNotification("Multiplayer","Opponent has left the game.","Okay");
			UnPause.unpause();
			LeaveGameToLobby();
		}
		else if(PhotonNetwork.room != null && !inGame && PhotonNetwork.room.playerCount==1)
		{
			// For example, with timeoutTime 30 the popup shows on the first frame after 30 seconds
			// alone, and the timer restarts from zero.
			if(PhotonNetwork.room.visible)
			{
				timeoutTimer+= Time.deltaTime;
				if(timeoutTimer > timeoutTime)
				{
					ShowNoOpFoundPopup();
					
					timeoutTimer = 0;
				}
			}
		}
		else if(PhotonNetwork.room == null)
		{
			// Invites are polled only while outside any room.
			UpdateRoomListRefresher();
		}
	}
	
	public void ShowNoOpFoundPopup()
	{
		GameObject pUI = (GameObject)GameObject.Instantiate(Resources.Load("Menus/Popup"));
		PopupUI p = pUI.GetComponent<PopupUI>();
		p.SetTitleMessageAndButtons("Sorry!",
		                            "We could not find a player at this time....",
		                            null,
		                            null,
		                            "Ok",null,0);

		// The room is left right after the popup is created, so the popup appears over the lobby.
		LeaveGameToLobby();





	}
	
	public void LeaveGameToLobby()
	{
		// resetConfig runs here even when there is no room, because leaveRoom resets only when a
		// room exists.
		resetConfig();
		leaveRoom();


		GameObject multiMenu = GameObject.Find("LoginManager");
		if(multiMenu != null)
		{
			MultiplayerMenu m = multiMenu.GetComponent<MultiplayerMenu>();
			m.showLobby();
			
		}
		else
		{
			// Outside the multiplayer menu scene, that scene is loaded after a two second wait.
			StartCoroutine(LoadMultiplayerMenu());
		}
	}
	
	IEnumerator LoadMultiplayerMenu()
	{
		Debug.Log("LOADING MULTIPLAYER MENU");
		yield return new WaitForSeconds(2f);
		Application.LoadLevel("Multiplayer");
	}
	
	public void UpdateRoomListRefresher()
	{
		roomListRefresherCounter-= Time.deltaTime;
		if(roomListRefresherCounter < 0)
		{
			roomListRefresherCounter = roomListRefersherCounterValue;
			CheckGames();
		}
		
	}
	
	public void CheckGames()
	{
		// With no network or no saved username, both counts are zeroed and no request is sent.
		if(!HasInternet())
		{
			NumGameInvites=0;
			NumFriendRequests=0;
			return;
		}
		string uid = PlayerPrefs.GetString("username",string.Empty);
		if(uid != string.Empty)
		{
			string url = LoginManager.baseURL + "get-rooms.php";
			WWWForm form = new WWWForm();
			form.AddField("username",uid);
			MultiplayerMenu.WebRequestObject WRO = new MultiplayerMenu.WebRequestObject();
			WRO.url = url;
			WRO.form = form;
			// StopCoroutine with a name only stops coroutines started by name, so both calls use
			// the string form; this keeps a single GetRooms poll running.
			StopCoroutine("GetRooms");
			StartCoroutine("GetRooms", WRO);
		}
		else
		{
			NumGameInvites=0;
			NumFriendRequests=0;
		}
		
	}
	
	IEnumerator GetRooms(MultiplayerMenu.WebRequestObject WRO) {
		WWW w = new WWW(WRO.url, WRO.form);
		yield return w;
		if (w != null) {
			if (w.error != null) {
				Debug.Log("Error Getting Room Data:" + w.error);
			}
			else {
				
				// Expects JSON whose friendRequests field is a numeric string and whose roomData
				// is an array of objects, each loaded into a Player. Counts and subscribers are
				// updated only when the request succeeds.
				Hashtable roomData = MiniJsonExtensions.hashtableFromJson( w.text );
				NumFriendRequests = int.Parse((string)roomData["friendRequests"]);
				ArrayList dataList = (ArrayList)roomData["roomData"];
				ArrayList Roomlist = new ArrayList();
				foreach(Hashtable data in dataList)
				{
					Player p = new Player();
					p.LoadData(data);
					Roomlist.Add(p);
				}

				MultiplayerMenu.invites = Roomlist;
				NumGameInvites = MultiplayerMenu.invites.Count;
				if(GameListUpdated != null) GameListUpdated();
			}
		}
		
		
	}

	/// <summary>
	/// Restores match defaults: mode 0, Level1, my turn and no opponent data. host and inGame are
	/// cleared separately by leaveRoom and disconnect.
	/// </summary>
	public void resetConfig()
	{
		initiatedDisconnect=false;
		
		mode = 0;
		level = "Level1";
		opponentGameOver = false;
		opponentScore = 0;
		myTurn = true;
		gotShot = false;
		oppCode = "";
		gotShot = false;
		poppedUp = false;
		myTurn = true;
		queueIndex = 0;
	}
	
	public void connect()
	{
		PlayerPrefs.SetInt("Ranked",0);
		PhotonNetwork.player.name = PlayerPrefs.GetString("username");
		if(!PhotonNetwork.connected)
		{
			// The version string given here is the game version Photon uses to group players.
			PhotonNetwork.ConnectUsingSettings("1.0");
		}
		
		
	}
	
	public void disconnect()
	{
		inGame = false;
		host = false;
		PhotonNetwork.Disconnect();
	}
	
	/// <summary>
	/// Casual matchmaking. Every listed room that is not ranked is queued and the first one is
	/// joined. With none queued, a two-player room named after user_id is created.
	/// </summary>
	public void joinRandom()
	{
		Debug.Log("joinRandom");
		StartSpinner();
		timeoutTimer = 0;
		PlayerPrefs.SetInt("Ranked",0);
		PhotonNetwork.player.name = PlayerPrefs.GetString("username");
		RoomInfo[] rooms = PhotonNetwork.GetRoomList();
		Debug.Log("Found rooms: " + rooms.Length);
		roomQueue = new ArrayList();
		foreach(RoomInfo i in rooms)
		{
			Debug.Log("Room: " + i.name);
			if(i.name.Split('~').Length != 2)
			{
				roomQueue.Add(i);
			}
		}
		
		if(roomQueue.Count>0)
		{
			queueIndex = 0;
			PhotonNetwork.JoinRoom(((RoomInfo)roomQueue[queueIndex]).name);
		}
		else
		{
			Debug.Log("Creating room " + PlayerPrefs.GetInt("user_id"));
			RoomOptions roomOptions = new RoomOptions() { isOpen = true, maxPlayers = 2 };
            PhotonNetwork.CreateRoom(PlayerPrefs.GetInt("user_id").ToString(),roomOptions,null);
		}
	}
	
	public void StartSpinner()
	{
		GameObject login = GameObject.FindGameObjectWithTag("LoginManager");
		if(login)
		{
			MultiplayerMenu l = login.GetComponent<MultiplayerMenu>();
			l.StartSpinner();
		}
	}
	
	public void joinRanked()
	{
		Debug.Log("joinRanked");
		StartSpinner();
		timeoutTimer = 0;
		PlayerPrefs.SetInt("Ranked",1);
		// The rating is wins minus losses, so 7 wins and 3 losses gives 4. It is shown in the
		// player name and put in a created room's name as id~rating.
		int skillRating = PlayerPrefs.GetInt("ranked_wins") - PlayerPrefs.GetInt("ranked_losses");
		PhotonNetwork.player.name = PlayerPrefs.GetString("username") + " (" + skillRating + ")";
		
		RoomInfo[] rooms = PhotonNetwork.GetRoomList();
		Debug.Log("ALL LENGTH: " + rooms.Length);
		roomQueue = new ArrayList();
		foreach(RoomInfo i in rooms)
		{
			Debug.Log("ROOM:" + i.name);
			if(i.name.Split('~').Length == 2)
			{
				roomQueue.Add(i);
			}
		}
		
		// Nearest rating comes first. With rating 4, rooms rated 10, 2 and 7 sort to 2, 7, 10
		// (distances 2, 3, 6).
		roomQueue.Sort(new RoomCompare(skillRating));

		Debug.Log("RANKED LENGTH: " + roomQueue.Count);
		if(roomQueue.Count>0)
		{
			Debug.Log("JOINING " + ((RoomInfo)roomQueue[0]).name);
			queueIndex=0;
			PhotonNetwork.JoinRoom(((RoomInfo)roomQueue[queueIndex]).name);
		}
		else
		{
			Debug.Log("CREATING" + PlayerPrefs.GetInt("user_id"));
			PhotonNetwork.CreateRoom(PlayerPrefs.GetInt("user_id") + "~" + skillRating);
		}
	}
	
	public bool checkRoom()
	{
		if(PhotonNetwork.room != null) return true;
		return false;
	}
	
	public void leaveRoom()
	{
		if(checkRoom())
		{
			
			
			// The reset and flag clearing happen before the Photon leave, so Update sees no game
			// in progress afterwards.
			resetConfig();
			host = false;
			inGame = false;
			PhotonNetwork.LeaveRoom();
		}
	}
	
	public void OnApplicationQuit()
	{
		if(inGame)
		{
			leaveRoom();
		}
	}
	
	/// <summary>
	/// If the app pauses mid-game, a notice is shown unless one already was. The player then leaves
	/// the room, disconnects, and is returned to the multiplayer menu.
	/// </summary>
	public void OnApplicationPause()
	{
		if(inGame)
		{
			if(!poppedUp)
			{
				Debug.Log("Multiplayer :You Have Left The Game");
				
				MasterNotificationSystem.RequestToShowNotification("Multiplayer","You have left the game.","Okay");
			}
			poppedUp = true;
			UnPause.unpause();
			
			resetConfig();
			leaveRoom();
			disconnect();
			StartCoroutine(LoadMultiplayerMenu());
		}
	}
	
	//------------RPCS BELOW ---------------------
	public void sendModeAndLevel()
	{
		Debug.Log("sendModeAndLevel");
		// PhotonTargets.All includes the sender, so both clients run getModeAndLevel and end up
		// with the same mode and level.
		PhotonView myPhotonView= PhotonView.Get(this);
		myPhotonView.RPC("getModeAndLevel", PhotonTargets.All, mode, level);
	}
	
	[PunRPC]
	public void getModeAndLevel(int netMode, string netLevel, PhotonMessageInfo info)
	{
		Debug.Log("getModeAndLevel");
		mode = netMode;
		level = netLevel;
		
		// Each client that receives the settings sends its character code to the other, so both
		// learn oppCode.
		sendCode();
		
	}
	
	public void sendLoadLevel()
	{
		Debug.Log("sendLoadLevel");
		PhotonView myPhotonView= PhotonView.Get(this);
		// Every receiver gets this data, but only non-hosts apply it; the host keeps the settings
		// it loaded here.
		LevelSettings.load();
		string levelData = LevelSettings.getDataString();
		
		myPhotonView.RPC("getLoadLevel", PhotonTargets.All, levelData);
	}
	
	[PunRPC]
	public void getLoadLevel(string levelData, PhotonMessageInfo info)
	{
		Debug.Log("getLoadLevel");
		
		opponentPlayAgain = false;
		// The host always starts. Outside NETWORK mode every client starts. For example, host
		// false with mode 1 gives false, and host false with mode 0 gives true.
		myTurn = host || instance.mode != NETWORK;
		Debug.Log("Host is " + host + ". Mode is " + (instance.mode != NETWORK) + ". Setting turn to " + myTurn);
		if(!host)
		{
			LevelSettings.loadFromString(levelData);
		}
		UnPause.unpause();
		// Both clients record the agreed level before loading the Redirect scene.
		Redirect.level = level;
		ScoreManager.lastLevel = level;
		Application.LoadLevel("Redirect");
	}
	
	public void sendCode()
	{
		Debug.Log("sendCode");
		photonView.RPC("getCode", PhotonTargets.Others, NewPlayerControl.CharacterCode());
	}
	
	[PunRPC]
	public void getCode(string characterCode, PhotonMessageInfo info)
	{
		Debug.Log("getCode");
		oppCode = characterCode;
		Debug.Log(oppCode);
	}
	
	public void sendGameOver()
	{
		Debug.Log("sendGameOver");
		PhotonView myPhotonView= PhotonView.Get(this);
		myPhotonView.RPC("getGameOver", PhotonTargets.Others);
	}
	
	[PunRPC]
	public void getGameOver(PhotonMessageInfo info)
	{
		Debug.Log("getGameOver");
		opponentGameOver = true;
	}
	
	public void sendPlayAgain()
	{
		Debug.Log("sendPlayAgain");
		PhotonView myPhotonView = PhotonView.Get(this);
		myPhotonView.RPC("getPlayAgain", PhotonTargets.Others);
	}
	
	[PunRPC]
	public void getPlayAgain(PhotonMessageInfo info)
	{
		Debug.Log("getPlayAgain");
		opponentPlayAgain = true;
	}
	
	public void sendShotOver()
	{
		PhotonView myPhotonView = PhotonView.Get(this);
		myPhotonView.RPC("getShotOver", PhotonTargets.Others, ScoreManager.score, ScoreManager.showCelly);
	}
	
	[PunRPC]
	public void getShotOver(int score, bool celly, PhotonMessageInfo info)
	{
		opponentScore = score;
		// celly is adopted only in NETWORK mode. gotShot marks that the opponent's shot result has
		// arrived.
		if(instance.mode == NETWORK) ScoreManager.showCelly = celly;
		gotShot = true;
	}
	
	public void sendChat(string message)
	{
		photonView.RPC("getChat", PhotonTargets.Others, message);
	}
	
	[PunRPC]
	public void getChat(string message, PhotonMessageInfo info)
	{
		// Needs an object named Chat with a ChatMGR. The sender's Photon name prefixes the line,
		// and in ranked play that name includes the rating.
		GameObject.Find("Chat").GetComponent<ChatMGR>().getChat(info.sender.name + ": " + message);
	}
	
	public static bool HasInternet()
	{
		// Any state other than these two reachable ones, such as NotReachable, returns false.
		return (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork || Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork);
	}
	
	/// <summary>
	/// Orders ranked rooms by how far their rating is from rank. Names must be id~number for
	/// int.Parse to succeed.
	/// </summary>
	private class RoomCompare : IComparer
	{
		
		private int rank;
		
		public RoomCompare(int myRank)
		{
			rank = myRank;
		}
		
		public int Compare(object x, object y)
		{
			int xSR = int.Parse(((RoomInfo)x).name.Split('~')[1]);
			int ySR = int.Parse(((RoomInfo)y).name.Split('~')[1]);
			if(Mathf.Abs(xSR - rank) > Mathf.Abs(ySR - rank))
			{
				return 1;
			}
			else if(Mathf.Abs(xSR - rank) < Mathf.Abs(ySR - rank))
			{
				return -1;
			}
			return 0;
		}
		
	}
}
