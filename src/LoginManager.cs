/*
 * Handles account panels and login state. On the first Update it picks a panel from the user_id
 * stored in PlayerPrefs, where -1 means logged out. The register, login and Facebook flows post
 * forms to server endpoints, and coroutines turn each reply into a user id. On success the id and
 * name are saved to PlayerPrefs, the main panel is shown, and saved results are synced, scores
 * uploaded and push notifications registered. logout reverses this. submittedUsername carries the
 * typed name from the send methods to the coroutine that handles the reply.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class LoginManager : MonoBehaviour {

	/// <summary>
	/// Scene objects that each flow switches on and off, so that normally only one of the login,
	/// register and main panels is visible.
	/// </summary>
	public GameObject loginPanel;
	public GameObject registerPanel;
	public GameObject mainPanel;	
	public GameObject logoutButton;
    /// <summary>
    /// Username captured when a request is sent. getUserID reads it back on success because those
    /// endpoints reply with only an id.
    /// </summary>
    private string submittedUsername;
    /// <summary>
    /// False until the first Update has laid out the panels; it keeps that setup from running
    /// again.
    /// </summary>
    private bool initialized;

	/// <summary>
	/// Forwards to URLManager.baseURL, so every endpoint below resolves against one shared server
	/// root.
	/// </summary>
	public static string baseURL { 
        get {
            return URLManager.baseURL;
        }
	}

	void Start () {
        initialized = false;
        // Initialises the Facebook login singleton that loginViaFacebook and logout use.
        Singleton<FacebookLoginManager>.Instance.Init();
	}

    void Update () {
        if (!initialized) {
            initialized = true;
            NGUITools.SetActive(loginPanel, false);
            NGUITools.SetActive(registerPanel, false);
            NGUITools.SetActive(mainPanel, false);
            NGUITools.SetActive(logoutButton, false);

            // A user_id of -1 marks a logged-out player, and logout writes that value. A missing
            // key reads as 0, not -1, so it takes the logged-in branch.
            if (PlayerPrefs.GetInt("user_id") == -1) {
                NGUITools.SetActive(loginPanel, true);
            }
            else {
                // During a multiplayer game the main panel stays hidden, and only the logout
                // button is restored.
                if (MultiplayerMGR.instance.inGame) {
                    NGUITools.SetActive(mainPanel, false);
                }
                else {
                    NGUITools.SetActive(mainPanel, true);
                    // GameObject.Find returns only active objects, so the Lobby must still be
                    // active at this point to be hidden.
                    if (Redirect.level == "Multiplayer") {
                        NGUITools.SetActive(GameObject.Find("Lobby"), false);
                    }
                }

                NGUITools.SetActive(logoutButton, true);
                // A stored login uploads the local scores each time this first-frame setup runs.
                sendScores();
            }
        }
    }

    public void switchToRegister() {
		NGUITools.SetActive(loginPanel, false);
		NGUITools.SetActive(registerPanel, true);
		NGUITools.SetActive(mainPanel, false);
	}

    /// <summary>
    /// The pattern allows letters, digits, whitespace and commas, and the * lets an empty string
    /// match. Example: "bob smith" passes and "bob_1" fails on the underscore; an empty name passes
    /// here and is caught by the empty-field check.
    /// </summary>
    public static bool isAlphaNumeric(string strToCheck) {
        Regex rg = new Regex(@"^[a-zA-Z0-9\s,]*$");
        return rg.IsMatch(strToCheck);
    }

	public void sendRegister () {
        Debug.Log("Send Register called");

        // Only LAN or carrier-data reachability counts as online. Otherwise an alert is shown and
        // the MainMenu scene is loaded, which leaves this screen.
        if (Application.internetReachability != NetworkReachability.ReachableViaLocalAreaNetwork &&
        	Application.internetReachability != NetworkReachability.ReachableViaCarrierDataNetwork) {
        	
            Prime31.EtceteraAndroid.showAlert("Connection Required", "Connect to network to use the leaderboards.", "Okay");
        	Application.LoadLevel("MainMenu");
        }
        else {
            UILabel [] registerLabels = registerPanel.GetComponentsInChildren<UILabel>();
            UILabel username = null;
            UILabel email = null;
            UILabel password = null;
            UILabel confirmPassword = null;

            // Inputs are matched by the name of their parent object, so the panel's field objects
            // must be named Username, Email, Password and ConfirmPassword. A later label under the
            // same parent name replaces an earlier one.
            foreach (UILabel label in registerLabels) {
                if (label.gameObject.transform.parent.name == "Username") {
                    username = label;
                }
                else if (label.gameObject.transform.parent.name == "Email") {
                    email = label;
                }
                else if (label.gameObject.transform.parent.name == "Password") {
                    password = label;
                }
                else if (label.gameObject.transform.parent.name == "ConfirmPassword") {
                    confirmPassword = label;
                }
            }

            // Checks run in this order and only the first failure is reported: allowed characters,
            // empty fields, password mismatch, then length under 6. Example: an empty username
            // with mismatched passwords reports only the empty-field error.
            if (!isAlphaNumeric(username.text)) {
                Debug.Log("Username can only be letters and numbers.");
                Prime31.EtceteraAndroid.showAlert("Error", "Username can only be letters and numbers.", "Okay");
            }
            else if (username.text.Length == 0 ||
                email.text.Length == 0 ||
                password.text.Length == 0 ||
                confirmPassword.text.Length == 0) {
                
                Debug.Log("Please complete all fields");
                Prime31.EtceteraAndroid.showAlert("Error", "Please complete all fields.", "Okay");
            }
            else if (password.text != confirmPassword.text) {
                Debug.Log("Passwords do not match");
                Prime31.EtceteraAndroid.showAlert("Error", "Passwords do not match", "Okay");
            }
            else if (password.text.Length < 6) {
                Debug.Log("Passwords must be at least 6 characters long.");
                Prime31.EtceteraAndroid.showAlert("Error", "Password must be at least 6 characters long.", "Okay");
            }
            else {
                Debug.Log("Calling create user on server");

                string getIDURL = baseURL + "create-user.php";
                WWWForm form = new WWWForm();
                form.AddField("username", username.text);
                // The password is sent under the key "message", the same key login.php receives it
                // under.
                form.AddField("message", password.text);
                form.AddField("email", email.text);

                submittedUsername = username.text;
                // getUserID handles the reply asynchronously and decodes its numeric result code.
                StartCoroutine(getUserID(getIDURL, form));
            }
            
        }
    }

    public void loginViaFacebook () {
        // Passes null to LogIn. sendFacebookLogin is the public method that posts a Facebook
        // email, id and username to the server.
        Singleton<FacebookLoginManager>.Instance.LogIn(null);
    }

    public void sendFacebookLogin (string email, string facebookId, string username) {
        // Same connectivity gate as sendRegister.
        if (Application.internetReachability != NetworkReachability.ReachableViaLocalAreaNetwork &&
        	Application.internetReachability != NetworkReachability.ReachableViaCarrierDataNetwork) {
        	
            Prime31.EtceteraAndroid.showAlert("Connection Required", "Connect to network to use the leaderboards.", "Okay");
        	Application.LoadLevel("MainMenu");
        }
        else {
            string getIDURL = baseURL + "facebook-login.php";
            WWWForm form = new WWWForm();
            form.AddField("email", email);
            form.AddField("fb_id", facebookId);
            form.AddField("username", username);

            submittedUsername = username;
            // This endpoint replies with JSON rather than a bare integer, so the reply goes
            // through its own coroutine.
            StartCoroutine(getUserIDFromFacebook(getIDURL, form));
        }
    }

	public void sendLogin () {
		// Same connectivity gate as sendRegister.
		if (Application.internetReachability != NetworkReachability.ReachableViaLocalAreaNetwork &&
			Application.internetReachability != NetworkReachability.ReachableViaCarrierDataNetwork) {
			
			Prime31.EtceteraAndroid.showAlert("Connection Required", "Connect to network to use the leaderboards.", "Okay");
			Application.LoadLevel("MainMenu");
		}
		else {
	        // Same parent-name lookup as sendRegister, but only Username and Password are needed.
	        UILabel [] loginLabels = loginPanel.GetComponentsInChildren<UILabel>();
	        UILabel username = null;
	        UILabel password = null;

	        foreach (UILabel label in loginLabels) {
	            if (label.gameObject.transform.parent.name == "Username") {
	                username = label;
	            }
	            else if (label.gameObject.transform.parent.name == "Password") {
	                password = label;
	            }
	        }

	        if (username.text.Length == 0 || 
	            password.text.Length == 0) {
	            
	            Debug.Log("Please complete all fields");
	            Prime31.EtceteraAndroid.showAlert("Error", "Please complete all fields.", "Okay");
	        }
	        else {
	            string getIDURL = baseURL + "login.php";
	            WWWForm form = new WWWForm();
	            form.AddField("username", username.text);
	            form.AddField("message", password.text);

	            submittedUsername = username.text;
	            StartCoroutine(getUserID(getIDURL, form));
	        }
		}
	}

    /// <summary>
    /// Posts the Facebook form and decodes a JSON object whose user_id is a string holding an
    /// integer. A network error or empty body leaves uid at 0, which counts as a failure just like
    /// -1. On success it stores the username returned by the server rather than submittedUsername.
    /// </summary>
    IEnumerator getUserIDFromFacebook (string url, WWWForm form) {

        WWW download = new WWW(url, form);

        yield return download;

        Debug.Log("RESPONSE:" + download.text);

        string response = download.text;
        int uid = 0;
        string username = string.Empty;

        if (download.error == null && !string.IsNullOrEmpty(response)) {
            var data = Prime31.Json.decode(response);
            var userInfo = (Dictionary<string, object>)data;

            uid = int.Parse((string)userInfo["user_id"]);
            username = (string)userInfo["username"];
        }

        // Could not create user
        if (uid == 0 || uid == -1) {
            Debug.Log("Error Creating User");
            
            Prime31.EtceteraAndroid.showAlert("Error", "Error Creating User.", "Okay");

            NGUITools.SetActive(loginPanel, true);
            NGUITools.SetActive(registerPanel, false);
            NGUITools.SetActive(mainPanel, false);
        }
        // Could create user
        else {
            NGUITools.SetActive(loginPanel, false);
            NGUITools.SetActive(registerPanel, false);
            NGUITools.SetActive(mainPanel, true);

            if (Redirect.level == "Multiplayer") {
                // In the Multiplayer scene the three game objects are hidden after login;
                // GameObject.Find only returns active objects.
                NGUITools.SetActive(GameObject.Find("GameA"), false);
                NGUITools.SetActive(GameObject.Find("GameB"), false);
                NGUITools.SetActive(GameObject.Find("GameC"), false);
            }

            PlayerPrefs.SetString("username", username);
            // Writing user_id marks the player as logged in for the check in Update on later
            // loads.
            PlayerPrefs.SetInt("user_id", uid);

            NGUITools.SetActive(logoutButton, true);

            // sendScores reads user_id from PlayerPrefs, so it has to run after the SetInt above.
            WinLossManager.instance.CheckSavedSync();
            sendScores();

            ECPNManager.RegisterForPushNotificaions();
        }
    }

	/// <summary>
	/// login.php and create-user.php reply with a bare integer: -1 means a wrong password, -2 a
	/// taken username, -3 an email in use and -4 an invalid email. Any other integer is stored as
	/// the user id. Error codes reopen the panel the user came from: login for -1, register for -2
	/// to -4.
	/// </summary>
	IEnumerator getUserID(string url, WWWForm form) {
        WWW download = new WWW(url, form);

        yield return download;

		int uid;
		
		// Any body that is not a plain integer, including an empty one after a network error,
		// lands here and leaves the panels as they were.
		if (!int.TryParse(download.text, out uid)) { // No answer from the server
			Debug.Log("Could not reach the server.");
            
            Prime31.EtceteraAndroid.showAlert("Error", "Could not reach the server.", "Okay");
		}
		else if (uid == -1) { // Bad Password
			Debug.Log("Username or password is incorrect.");
            
            Prime31.EtceteraAndroid.showAlert("Error", "Username or password is incorrect.", "Okay");

			NGUITools.SetActive(loginPanel, true);
			NGUITools.SetActive(registerPanel, false);
			NGUITools.SetActive(mainPanel, false);
		}
		else if (uid == -2) { // Username is not available
			Debug.Log("Username is taken.");
            
            Prime31.EtceteraAndroid.showAlert("Error", "Username is taken.", "Okay");

			NGUITools.SetActive(loginPanel, false);
			NGUITools.SetActive(registerPanel, true);
			NGUITools.SetActive(mainPanel, false);
		}
		else if (uid == -3) { // Email is taken
			Debug.Log("Email is in use. Please use reset password.");
            
            Prime31.EtceteraAndroid.showAlert("Email in Use", "Email is in use. Please use reset password.", "Okay");

			NGUITools.SetActive(loginPanel, false);
			NGUITools.SetActive(registerPanel, true);
			NGUITools.SetActive(mainPanel, false);
		}
		else if (uid == -4) { // Email is invalid
			Debug.Log("Email is invalid.");
            
            Prime31.EtceteraAndroid.showAlert("Email Invalid", "Email is Invalid.", "Okay");

			NGUITools.SetActive(loginPanel, false);
			NGUITools.SetActive(registerPanel, true);
			NGUITools.SetActive(mainPanel, false);
		}
		else { 
			NGUITools.SetActive(loginPanel, false);
			NGUITools.SetActive(registerPanel, false);
			NGUITools.SetActive(mainPanel, true);
		
            if (Redirect.level == "Multiplayer") {
                NGUITools.SetActive(GameObject.Find("GameA"), false);
                NGUITools.SetActive(GameObject.Find("GameB"), false);
                NGUITools.SetActive(GameObject.Find("GameC"), false);
            }
            
			// The reply carries no name, so the name captured when the request was sent is stored.
			PlayerPrefs.SetString("username", submittedUsername);
			PlayerPrefs.SetInt("user_id", uid);

			NGUITools.SetActive(logoutButton, true);

			// sendScores reads the user_id written just above, so this order has to be kept.
			WinLossManager.instance.CheckSavedSync();
            sendScores();

            ECPNManager.RegisterForPushNotificaions();
		}
	}

	/// <summary>
	/// Undoes a login: clears the Facebook sync flag, writes -1 so the next setup in Update shows
	/// the login panel, and blanks the name. Save then writes the prefs to disk at once.
	/// </summary>
	public void logout () {
		NGUITools.SetActive(logoutButton, false);
        Singleton<FacebookLoginManager>.Instance.Logout();

        PlayerPrefs.SetInt("HasSyncedWithFacebook", 0);
		PlayerPrefs.SetInt("user_id", -1);
		PlayerPrefs.SetString("username", string.Empty);
        PlayerPrefs.Save();
		NGUITools.SetActive(loginPanel, true);
		NGUITools.SetActive(registerPanel, false);
		NGUITools.SetActive(mainPanel, false);
	}

    /// <summary>
    /// Uploads every stored high score in one form. Level high scores 1 to 5 map to the named
    /// fields, and the two multiplayer fields hold wins minus losses (12 wins and 5 losses send 7,
    /// and the value can be negative). Missing prefs read as 0.
    /// </summary>
    void sendScores () { 
        
        // Get is already filled leaderboard for specific user and updates those points
        string url = baseURL + "post-score.php";
        WWWForm form = new WWWForm();

        int mpRainbowScore = PlayerPrefs.GetInt("multi_tc_wins") - PlayerPrefs.GetInt("multi_tc_losses");
        int mpClassicScore = PlayerPrefs.GetInt("multi_classic_wins") - PlayerPrefs.GetInt("multi_classic_losses");

        form.AddField("user_id", PlayerPrefs.GetInt("user_id"));
        form.AddField("callup", PlayerPrefs.GetInt("HighscoreLevel1"));
        form.AddField("grinder", PlayerPrefs.GetInt("HighscoreLevel2"));
        form.AddField("dangler", PlayerPrefs.GetInt("HighscoreLevel3"));
        form.AddField("beauty", PlayerPrefs.GetInt("HighscoreLevel4"));
        form.AddField("allstar", PlayerPrefs.GetInt("HighscoreLevel5"));
        form.AddField("mptime", mpRainbowScore);
        form.AddField("mpclassic", mpClassicScore);
        form.AddField("proLevel1", PlayerPrefs.GetInt("HighscoreProLevel1"));
		
		StartCoroutine(updateServer(url, form));
    }

    /// <summary>
    /// The server reply is not inspected. Once the request finishes, the leaderboard refreshes if a
    /// LeaderboardManager exists, and in the Multiplayer scene the lobby loads through the
    /// MultiplayerMenu on the LoginManager object.
    /// </summary>
    IEnumerator updateServer(string url, WWWForm form) {
        WWW download = new WWW(url, form);

        yield return download;

        GameObject go = GameObject.Find("LeaderboardManager");

        if (go != null) {
            go.GetComponent<LeaderboardManager>().getScores();
        }

        if (Application.loadedLevelName == "Multiplayer") {
            GameObject.Find("LoginManager").GetComponent<MultiplayerMenu>().loadLobby();
        }
    }

    /// <summary>
    /// Asks the server to send a reset email for the name in the login panel's Username field; no
    /// other field is read.
    /// </summary>
    public void resetPass () {
        if (Application.internetReachability != NetworkReachability.ReachableViaLocalAreaNetwork &&
            Application.internetReachability != NetworkReachability.ReachableViaCarrierDataNetwork) {
            
            Prime31.EtceteraAndroid.showAlert("Connection Required", "Connect to network to use the leaderboards.", "Okay");
            Application.LoadLevel("MainMenu");
        }
        else {
            UILabel [] loginLabels = loginPanel.GetComponentsInChildren<UILabel>();
            UILabel username = null;

            foreach (UILabel label in loginLabels) {
                if (label.gameObject.transform.parent.name == "Username") {
                    username = label;
                }
            }

            if (username.text.Length == 0) {  
                Debug.Log("Please complete all fields");
                Prime31.EtceteraAndroid.showAlert("Error", "Please enter a username.", "Okay");
            }
            else {
                string getIDURL = baseURL + "forgotPassword.php";
                WWWForm form = new WWWForm();
                // This endpoint takes the key "UserName" with a capital N, unlike the other forms.
                form.AddField("UserName", username.text);
                submittedUsername = username.text;
                StartCoroutine(getMessage(getIDURL, form));
            }
        }
    }

    /// <summary>
    /// Maps the reply text to an alert: "0" means the email was sent, "-1" an unknown user and "-2"
    /// a mail failure. Any other body, including the result of a network error, shows nothing.
    /// </summary>
    IEnumerator getMessage(string url, WWWForm form) {

        WWW download = new WWW(url, form);

        yield return download;

        if (download.text == "0") {
            Debug.Log("Please check your email to reset your password.");
            Prime31.EtceteraAndroid.showAlert("Email Sent", "Please check your email to reset your password.", "Okay");
        }
        else if (download.text == "-1") {
            Debug.Log("No user exists with that username.");
            Prime31.EtceteraAndroid.showAlert("Error", "No user exists with that username.", "Okay");
        }
        else if (download.text == "-2") {
            Debug.Log("Email failed to send.");
            Prime31.EtceteraAndroid.showAlert("Error", "Email failed to send.", "Okay");
        }
    }
}
