// Stand-in for the Facebook SDK for Unity (FB, FBResult and its delegates): initialising is immediate, logging in
// signs in the user of the settings file (see FacebookAccount), API calls answer from the shared graph.
using System.Collections.Generic;
using Facebook;

public delegate void InitDelegate();
public delegate void HideUnityDelegate(bool isUnityShown);
public delegate void FacebookDelegate(FBResult result);

public class FBResult
{
	public FBResult(string text, string error) { Text = text; Error = error; }
	public string Text { get; private set; }
	public string Error { get; private set; }
	public override string ToString() { return Error ?? Text; }
}

public static class FB
{
	public static bool IsInitialized { get; private set; }
	public static bool IsLoggedIn { get { return FacebookAccount.LoggedIn; } }

	public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity, string authResponse)
	{
		IsInitialized = true;
		if (onInitComplete != null) onInitComplete();
	}

	public static void Login(string scope, FacebookDelegate callback)
	{
		FacebookAccount.LogIn();
		if (callback != null) callback(new FBResult("{\"is_logged_in\":true,\"user_id\":\"" + FacebookAccount.UserId + "\"}", null));
	}

	public static void Logout() { FacebookAccount.LogOut(); }

	public static void ActivateApp() { }

	public static void API(string query, HttpMethod method, FacebookDelegate callback, Dictionary<string, string> formData)
	{
		string error;
		string text = FacebookAccount.Graph(query, method, formData, out error);
		if (callback != null) callback(new FBResult(text, error));
	}

	public static void API(string query, HttpMethod method, FacebookDelegate callback) { API(query, method, callback, null); }
}
