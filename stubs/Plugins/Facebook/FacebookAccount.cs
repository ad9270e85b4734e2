// Stand-in for Facebook's sign-in and Graph API, shared by the Facebook SDK stand-in (FB) and Prime31's Facebook
// calls: logging in signs in the user described by a settings file; the graph answers from that file and
// keeps what is posted (each posted object gets a new id).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Prime31;

namespace Facebook
{
	public enum HttpMethod { GET, POST }

	/// <summary>Host hook: the signed-in user's file (JSON: id, name, email, first_name, last_name and friends,
	/// each with id, name and installed). Read at each login.</summary>
	public static class FacebookSettings
	{
		public static string UserFile = Path.Combine(AppContext.BaseDirectory, "facebook_user.json");
	}

	internal static class FacebookAccount
	{
		static Dictionary<string, object> user;
		static readonly Dictionary<string, Dictionary<string, object>> objects = new Dictionary<string, Dictionary<string, object>>();
		static readonly Dictionary<string, List<object>> edges = new Dictionary<string, List<object>>();
		static long lastId = 900000000000000;

		internal static bool LoggedIn { get { return user != null; } }
		internal static string UserId { get { return (string)user["id"]; } }

		internal static void LogIn()
		{
			user = (Dictionary<string, object>)JsonText.Parse(File.ReadAllText(FacebookSettings.UserFile), false);
			EngineHost.Print("[facebook] logged in as " + user["name"]);
			FacebookManager.RaiseSessionOpened();
		}

		internal static void LogOut()
		{
			user = null;
			EngineHost.Print("[facebook] logged out");
		}

		/// <summary>Answers a graph request ("me", "me/friends", "me/&lt;edge&gt;", "&lt;id&gt;", "?fields=a,b") as JSON text.</summary>
		internal static string Graph(string query, HttpMethod method, IDictionary form, out string error)
		{
			error = null;
			string[] parts = query.TrimStart('/').Split('?');
			string path = parts[0];
			if (user != null && (path == UserId || path.StartsWith(UserId + "/"))) path = "me" + path.Substring(UserId.Length);
			string[] fields = parts.Length < 2 ? null : parts[1].Split('&').Where(p => p.StartsWith("fields=")).Select(p => p.Substring(7).Split(',')).FirstOrDefault();
			object answer = null;
			if (user == null) error = "An active access token must be used to query information about the current user.";
			else if (method == HttpMethod.POST)
			{
				Dictionary<string, object> obj = new Dictionary<string, object> { { "id", (++lastId).ToString() } };
				if (form != null) foreach (DictionaryEntry e in form) obj[e.Key.ToString()] = e.Value;
				objects[(string)obj["id"]] = obj;
				if (!edges.ContainsKey(path)) edges[path] = new List<object>();
				edges[path].Add(obj);
				answer = new Dictionary<string, object> { { "id", obj["id"] } };
			}
			else if (path == "me") answer = Pick(user.Where(e => e.Key != "friends"), fields);
			else if (path == "me/friends")
				answer = Data(((List<object>)user["friends"]).Cast<Dictionary<string, object>>()
					.Select(f => Pick(f.Where(e => e.Key != "installed" || true.Equals(e.Value)), fields)));
			else if (objects.ContainsKey(path)) answer = Pick(objects[path], fields);
			else if (edges.ContainsKey(path) || path.StartsWith("me/")) answer = Data(edges.ContainsKey(path) ? edges[path] : new List<object>());
			else error = "Unsupported get request: " + path;
			EngineHost.Print("[facebook] " + method + " /" + parts[0] + (error != null ? " -> error" : method == HttpMethod.POST ? " -> id " + lastId : ""));
			return answer == null ? null : JsonText.Write(answer);
		}

		/// <summary>The id and the asked fields (all when none are asked).</summary>
		static Dictionary<string, object> Pick(IEnumerable<KeyValuePair<string, object>> src, string[] fields)
		{
			return src.Where(e => fields == null || e.Key == "id" || fields.Contains(e.Key)).ToDictionary(e => e.Key, e => e.Value);
		}

		static Dictionary<string, object> Data(IEnumerable<object> items) { return new Dictionary<string, object> { { "data", items.ToList() } }; }
	}
}
