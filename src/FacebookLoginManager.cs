/*
 * Wraps the Facebook SDK for login and for posting a score as a liked Open Graph object. Init must
 * run first, because its InitComplete callback sets isFBInit and LogIn does nothing until then. A
 * successful login fetches /me, passes the email, id and name to the scene's LoginManager, then
 * fires the stored onLoginFinished callback. Liking a score chains three steps: a Graph call
 * creates a score object, a second call likes it by its returned id, and an Android alert reports
 * the outcome.
 */
using UnityEngine;
using System.Collections.Generic;

public class FacebookLoginManager : Singleton<FacebookLoginManager>
{
    /// <summary>
    /// App id sent as fb:app_id in every score object this class posts.
    /// </summary>
    private static string appId = "YOUR_FACEBOOK_APP_ID";
    private bool isFBInit = false;
    /// <summary>
    /// Score kept so the parameterless LikeGameScore can repeat the post after a login that
    /// LikeGameScore(int) had to start.
    /// </summary>
    private int scoreForFacebookLike;

    public delegate void OnLoginFinished();
    /// <summary>
    /// Invoked only after /me succeeds, so a failed or cancelled login, or a LogIn call made before
    /// init, never reaches it.
    /// </summary>
    OnLoginFinished onLoginFinished;
    
    public void Start()
    {
    }

    public void Init()
    { FB.Init(InitComplete, OnHideUnity, null); }

    public void LogIn(OnLoginFinished onLoginFinished)
    {
        this.onLoginFinished = onLoginFinished;
        if (!isFBInit)
        {
            Debug.Log("FB not initialized");
            return;
        }
        FB.Login("email,publish_actions", HandleFacebookLogin);
    }

    public void Logout()
    {
        if (FB.IsLoggedIn)
        {
            FB.Logout();
        }
    }

    void InitComplete()
    {
        Debug.Log("FB InitComplete");
        isFBInit = true;
        FB.ActivateApp();
    }

    void OnHideUnity(bool isGameShown)
    {
        Debug.Log("Is game showing? " + isGameShown);
    }

    void HandleFacebookLogin(FBResult result)
    {
        // Three cases are checked in order: an error, no error but no session (logged as a
        // cancel), or success; only success goes on to fetch the profile.
        if (result.Error != null)
        {
            Debug.Log("Error logging into FB: " + result.Error);
        }
        else if (!FB.IsLoggedIn)
        {
            Debug.Log("Login cancelled by Player");
        }
        else
        {
            UpdateFBUser();
        }
    }

    void UpdateFBUser()
    {
        FB.API("/me", Facebook.HttpMethod.GET, FacebookInfoCallback);
    }

    void FacebookInfoCallback(FBResult response)
    {
        string email = string.Empty;
        string facebookId = string.Empty;
        string username = string.Empty;
        string fname = string.Empty;
        string lname = string.Empty;

        if (response.Error == null && response.Text != null)
        {
            Debug.Log("Facebook Call\n" + response.Text);
            // Email is looked up with ContainsKey and falls back to empty, but id, name,
            // first_name and last_name are indexed directly and must be present in the response.
            Dictionary<string, object> fb = (Dictionary<string, object>)Prime31.Json.decode(response.Text);

            email = fb.ContainsKey("email") ? fb["email"].ToString() : string.Empty;
            facebookId = fb["id"].ToString();
            username = fb["name"].ToString();
            fname = fb["first_name"].ToString();
            lname = fb["last_name"].ToString();

            email = email.Replace("@", "@");

            Debug.Log("Facebook info received. You are " + username + " with email " + email);
            Debug.Log("Sending login request to server");

            // Depends on a scene object named LoginManager that carries a LoginManager component.
            GameObject.Find("LoginManager").GetComponent<LoginManager>().sendFacebookLogin(email, facebookId, username);

            if (onLoginFinished != null)
            {
                onLoginFinished();
            }
        }

        // Runs even when the request failed, and then every field logs as an empty string.
        Debug.Log("Register Facebook User\nFb User   : " + username + "\nFirst Name: " + fname + "\nLast Name : " + lname + "\nEmail     : " + email + "\nFb Id     : " + facebookId);
    }

    public void LikeGameScore()
    {
        LikeGameScore(scoreForFacebookLike);
    }

    public void LikeGameScore(int score)
    {
        Debug.Log("LikeGameScore called");
        // Saved before the login check because LogIn(LikeGameScore) binds the parameterless
        // overload, which rereads this field once login finishes; a score of 1500 is then posted
        // as points "1500".
        scoreForFacebookLike = score;
        if (!FB.IsLoggedIn)
        {
            LogIn(LikeGameScore);
            return;
        }
        Dictionary<string, string> properties = new Dictionary<string, string>();
        properties.Add("og:title", "Saucer King Score");
        properties.Add("og:type", "saucerking:score");
        properties.Add("fb:app_id", FacebookLoginManager.appId);
        properties.Add("saucerking:points", score + string.Empty);

        Dictionary<string, string> dict = new Dictionary<string, string>();
        // The whole set of Open Graph properties goes to the Graph call as one JSON string under
        // the object key.
        dict.Add("object", properties.toJson().ToString());
        Debug.Log("Object is: " + dict.toJson().ToString());

        FB.API("/me/objects/saucerking:score", Facebook.HttpMethod.POST, FacebookObjectCallback, dict);
    }

    void FacebookObjectCallback(FBResult result)
    {

        if (result != null)
        {
            if (result.Error != null)
            {
                Debug.Log("Facebook error: " + result.Error);
                return;
            }
            Debug.Log("Got result: " + result + " and the text is " + result.Text);


            // The id of the newly created score object addresses the like request that follows.
            Dictionary<string, object> dict = (Dictionary<string, object>)Prime31.Json.jsonDecode(result.Text);
            string scoreId = (string)dict["id"];

            Dictionary<string, string> likeDict = new Dictionary<string, string>();
            likeDict.Add("url", "http://www.google.com");
            FB.API("/" + scoreId + "/likes", Facebook.HttpMethod.POST, FacebookLikeCallback, likeDict);
        }
        else
        {
            Debug.Log("FB Like Error: no result");
        }
    }

    void FacebookLikeCallback(FBResult result)
    {
        if (result != null && result.Error == null)
        {
            Debug.Log("Result for liking: " + result.Text);
            Prime31.EtceteraAndroid.showAlert("Success", "You liked your score on Facebook.", "Okay");
        }
        else
        {
            Debug.Log("FB Like Error: no result");
            Prime31.EtceteraAndroid.showAlert("Error", "There was an error liking your score on Facebook.", "Okay");
        }
    }

}
