// Stand-in for Prime31's Facebook plug-in (Facebook.instance.graphRequest, FacebookManager.sessionOpenedEvent,
// FacebookCombo.showAppInviteDialog), sharing the sign-in and graph of the Facebook SDK stand-in.
using System;
using UnityEngine;
using FacebookAccount = global::Facebook.FacebookAccount;
using HttpMethod = global::Facebook.HttpMethod;

namespace Prime31
{
	public class Facebook
	{
		public static readonly Facebook instance = new Facebook();

		/// <summary>GET of a graph path; the handler gets (error, null) or (null, the answer as Hashtable/ArrayList).</summary>
		public void graphRequest(string graphPath, Action<string, object> completionHandler)
		{
			string error;
			string text = FacebookAccount.Graph(graphPath, HttpMethod.GET, null, out error);
			completionHandler(error, error == null ? JsonText.Parse(text, true) : null);
		}
	}

	public static class FacebookManager
	{
		static Action opened;

		/// <summary>Raised when the session opens; a handler added while it is open is called at once.</summary>
		public static event Action sessionOpenedEvent
		{
			add { opened += value; if (FacebookAccount.LoggedIn) value(); }
			remove { opened -= value; }
		}

		internal static void RaiseSessionOpened() { if (opened != null) opened(); }
	}

	public static class FacebookCombo
	{
		public static void showAppInviteDialog(string appLinkUrl, string previewImageUrl) { EngineHost.Print("[facebook] app invite: " + appLinkUrl); }
	}
}
