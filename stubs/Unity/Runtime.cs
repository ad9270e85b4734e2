// Stand-in for Unity's runtime services: Time, Input, Screen, Application, PlayerPrefs, Resources, Debug.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		internal static float timeValue, deltaValue, fixedTimeValue, levelLoadTime;
		internal static bool inFixed;
		static float scale = 1f;
		static int frames;
		public static float timeScale { get { return scale; } set { scale = value; } }
		public static float time { get { return timeValue; } }
		public static float deltaTime { get { return inFixed ? fixedDeltaTime : deltaValue; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeSinceLevelLoad { get { return timeValue - levelLoadTime; } }
		public static int frameCount { get { return frames; } }
		internal static void frameStart(float dt)
		{
			frames++;
			deltaValue = dt * scale;
			timeValue += deltaValue;
		}
		internal static void Reset() { timeValue = deltaValue = fixedTimeValue = levelLoadTime = 0f; scale = 1f; frames = 0; }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position, deltaPosition;
		public float deltaTime;
		public int tapCount;
		public TouchPhase phase;
	}

	public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, A = 97, D = 100, Menu = 319 }

	public static class Input
	{
		internal static Touch[] touchList = new Touch[0];
		static Vector3 mouse;
		static bool mouseHeld, mouseDown, mouseUp;
		static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();

		public static Touch[] touches { get { return touchList; } }
		public static int touchCount { get { return touchList.Length; } }
		public static Vector3 mousePosition { get { return mouse; } }
		/// <summary>
		/// Only the left button (0) is tracked, so other buttons always give false here; Unity
		/// reports every mouse button.
		/// </summary>
		public static bool GetMouseButtonDown(int b) { return b == 0 && mouseDown; }
		public static bool GetMouseButtonUp(int b) { return b == 0 && mouseUp; }
		public static bool GetKeyDown(string k) { return down.Contains(k.ToLowerInvariant()); }
		public static bool GetKeyUp(string k) { return up.Contains(k.ToLowerInvariant()); }
		public static bool GetKeyDown(KeyCode k) { return GetKeyDown(k.ToString()); }
		public static bool GetKeyUp(KeyCode k) { return GetKeyUp(k.ToString()); }

		internal static void SetMouse(Vector3 p, bool isHeld)
		{
			mouse = p;
			if (isHeld && !mouseHeld) mouseDown = true;
			if (!isHeld && mouseHeld) mouseUp = true;
			mouseHeld = isHeld;
		}
		internal static void SetKey(KeyCode k, bool isHeld)
		{
			string n = k.ToString().ToLowerInvariant();
			if (isHeld && held.Add(n)) down.Add(n);
			if (!isHeld && held.Remove(n)) up.Add(n);
		}
		internal static void EndFrame() { mouseDown = mouseUp = false; down.Clear(); up.Clear(); }
	}

	public static class Screen
	{
		public static int width { get { return EngineHost.ScreenWidth; } }
		public static int height { get { return EngineHost.ScreenHeight; } }
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";
		/// <summary>
		/// Always Android here, whatever the machine; Unity reports the platform actually running.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static NetworkReachability internetReachability { get { return EngineHost.Reachability; } }
		/// <summary>
		/// Only prints the address here; Unity opens it in the browser.
		/// </summary>
		public static void OpenURL(string url) { EngineHost.Print("[url] " + url); }
		public static void LoadLevel(string name) { Engine.pendingLevel = name; Engine.pendingAdditive = false; }
		public static void LoadLevel(int index) { LoadLevel(EngineHost.Scenes[index]); }
		public static void LoadLevelAdditive(string name) { Engine.pendingLevel = name; Engine.pendingAdditive = true; }
		/// <summary>
		/// Only prints here; a Unity player closes.
		/// </summary>
		public static void Quit() { EngineHost.Print("[app] quit"); }
	}

	/// <summary>Typed preferences with defaults; Save writes them to the file the host names, loaded at start.</summary>
	public static class PlayerPrefs
	{
		internal static string file;
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { object v; return values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { object v; return values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetString(string key, string value) { values[key] = value ?? ""; }
		public static void DeleteAll() { values.Clear(); }
		/// <summary>The saved keys and values, one "key=type:value" a line (the host's prefs command shows them).</summary>
		public static IEnumerable<string> Lines()
		{
			foreach (var kv in values.OrderBy(k => k.Key, StringComparer.Ordinal))
			{
				yield return kv.Key + "=" + (kv.Value is int ? "i" : "s") + ":" + kv.Value.ToString().Replace("\\", "\\\\").Replace("\n", "\\n");
			}
		}
		public static void Save() { if (file != null) File.WriteAllLines(file, Lines()); }
		internal static void Load()
		{
			values.Clear();
			if (file == null || !File.Exists(file)) return;
			foreach (string line in File.ReadAllLines(file))
			{
				int eq = line.IndexOf('=');
				if (eq < 0 || line.Length < eq + 3) continue;
				string key = line.Substring(0, eq), text = line.Substring(eq + 3).Replace("\\n", "\n").Replace("\\\\", "\\");
				values[key] = line[eq + 1] == 'i' ? int.Parse(text) : (object)text;
			}
		}
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		public static Object Load(string path) { Object o; return assets.TryGetValue(path, out o) ? o : null; }
		public static Object Load(string path, Type type) { Object o = Load(path); return o != null && type.IsInstanceOfType(o) ? o : null; }
		public static T Load<T>(string path) where T : Object { return Load(path) as T; }
		/// <summary>
		/// Does nothing here; Unity frees assets that nothing references.
		/// </summary>
		public static void UnloadUnusedAssets() { }
	}

	public static class Debug
	{
		public static void Log(object message) { EngineHost.Print(message == null ? "Null" : message.ToString()); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogError(object message) { Log("[error] " + message); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception e) { LogError(e); }
		/// <summary>
		/// Draws nothing here; Unity draws the line in the editor's Scene view.
		/// </summary>
		public static void DrawLine(Vector3 a, Vector3 b) { }
		public static void DrawLine(Vector3 a, Vector3 b, Color c) { }
	}
}
