// The host: plays the engine's part for the game's scripts. It builds the scenes, feeds touches, clicks and keys,
// runs frames and answers device alerts; Execute runs one typed command and returns what it shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public class Host
{
	/// <summary>Frames of 1/30 s run by wait; the program paces them in real time, tests run them at once.</summary>
	public Action<int> RunFrames = n => { for (int i = 0; i < n; i++) EngineHost.Step(); };
	/// <summary>
	/// The real-time loop divides each frame's 1/30 s by this, so 2 runs frames twice as fast;
	/// frame counts per command stay the same.
	/// </summary>
	public float Speed = 1f;

	/// <summary>
	/// The prefs file, scene builder and scene list are set before the first level load; one frame
	/// then runs.
	/// </summary>
	public Host(string prefsFile)
	{
		EngineHost.Reset();
		EngineHost.PrefsFile = prefsFile;
		EngineHost.SceneBuilder = Builder.BuildScene;
		// Loading registers prefabs and blank art as resources, so it comes before any scene that
		// names them by $path is built.
		Builder.Load(Path.Combine(AppContext.BaseDirectory, "Scenes"));
		EngineHost.Scenes = Builder.Scenes.ToList();
		Application.LoadLevel("MainMenu");
		EngineHost.Step();
	}

	/// <summary>
	/// Invariant culture, so "0.5" parses the same whatever the machine's locale.
	/// </summary>
	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	/// <summary>An object by path ("a/b") or name, active ones first.</summary>
	public static GameObject Find(string nameOrPath)
	{
		GameObject[] all = EngineHost.Objects;
		string name = nameOrPath.Substring(nameOrPath.LastIndexOf('/') + 1);
		// Filters on the last path segment, then accepts an exact name, the full path or a suffix
		// at a slash: "Menu/Play" matches "UI/Menu/Play" but not "UI/MyMenu/Play". Active objects
		// sort first; OrderBy is stable, so ties keep engine order.
		return all.Where(go => go.name == name && (go.name == nameOrPath || PathOf(go).EndsWith("/" + nameOrPath) || PathOf(go) == nameOrPath))
			.OrderBy(go => go.activeInHierarchy ? 0 : 1).FirstOrDefault();
	}

	static string PathOf(GameObject go)
	{
		// A root is its own name; a child is its parent's path, a slash, and its name.
		return go.transform.parent == null ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name;
	}

	public string Execute(string line)
	{
		// The first word picks the command; arg keeps the rest whole, and a splits it on spaces.
		// An empty line returns "".
		string[] t = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		if (t.Length == 0) return "";
		string arg = t.Length > 1 ? t[1] : "";
		string[] a = arg.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		GameObject go;
		switch (t[0])
		{
			case "load":
				Application.LoadLevel(arg);
				RunFrames(2);
				return "loaded " + Application.loadedLevelName;
			case "click":
				go = Find(arg);
				if (go == null || !go.activeInHierarchy) return "no active " + arg;
				Collider collider = go.GetComponent<Collider>();
				// With a collider, the click needs it enabled; an object the data gave a collider
				// that is now gone counts as disabled, and one never given a collider is
				// clickable.
				if (collider != null ? !collider.enabled : Builder.WithCollider.Contains(go)) return arg + " is disabled";
				Action click = null;
				// The handler removes itself before sending, so OnClick fires once, at the next
				// frame start; click is declared first so the lambda can name itself.
				click = () => { EngineHost.FrameStarted -= click; go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver); };
				EngineHost.FrameStarted += click; // a touch reaches NGUI within a frame, after new objects' Start
				RunFrames(2);
				return "clicked " + arg;
			case "type":
				int space = arg.IndexOf(' ');
				// The field is the first word; with no text after it, the label is cleared.
				go = Find(space < 0 ? arg : arg.Substring(0, space));
				UILabel label = go == null ? null : go.GetComponentInChildren<UILabel>();
				if (label == null) return "no field " + arg;
				label.text = space < 0 ? "" : arg.Substring(space + 1);
				return "typed into " + go.name;
			case "swipe":
				// swipe x0 y0 x1 y1 [seconds], 0.2 s by default.
				Swipe(new Vector2(F(a[0]), F(a[1])), new Vector2(F(a[2]), F(a[3])), a.Length > 4 ? F(a[4]) : 0.2f);
				return "swiped";
			case "key":
				var key = (KeyCode)Enum.Parse(typeof(KeyCode), a[0], true);
				EngineHost.SetKey(key, true);
				// Holds the key for the given seconds (0.1 by default) at 30 frames a second, at
				// least one frame: 0.5 s holds 15 frames. Then one frame runs with it released.
				RunFrames(Math.Max(1, (int)Math.Round((a.Length > 1 ? F(a[1]) : 0.1f) * 30f)));
				EngineHost.SetKey(key, false);
				RunFrames(1);
				return "key " + key;
			case "wait":
				// Math.Round rounds halves to even: 1.25 s gives 37.5, so 38 frames; 0.01 s runs
				// none.
				RunFrames((int)Math.Round(F(arg) * 30f));
				return "waited " + arg + " s";
			case "alert":
				bool answered = Prime31.EtceteraAndroid.answerAlert(arg);
				RunFrames(2);
				return answered ? "answered " + arg : "no open alert with " + arg;
			case "show":
				go = Find(arg);
				return go == null ? "no " + arg : Show(go);
			case "seed":
				UnityEngine.Random.seed = int.Parse(arg);
				return "seed " + arg;
			case "speed":
				Speed = F(arg);
				return "speed " + arg;
			case "prefs":
				return string.Join("\n", PlayerPrefs.Lines());
			default:
				return "commands: load click type swipe key wait alert show seed speed prefs quit";
		}
	}

	void Swipe(Vector2 from, Vector2 to, float seconds)
	{
		// At least two frames, so each swipe has a Began, a Moved and an Ended: 0.2 s gives 6
		// frames, sampled at 0, 1/6 up to 1.
		int frames = Math.Max(2, (int)Math.Round(seconds * 30f));
		Vector2 last = from;
		for (int i = 0; i <= frames; i++)
		{
			Vector2 p = Vector2.Lerp(from, to, i / (float)frames);
			TouchPhase phase = i == 0 ? TouchPhase.Began : i == frames ? TouchPhase.Ended : TouchPhase.Moved;
			EngineHost.SetTouches(new Touch { position = p, deltaPosition = p - last, phase = phase, deltaTime = 1f / 30f, tapCount = 1 });
			// The mouse stays down for every sample but the last, matching the touch's Ended.
			EngineHost.SetMouse(p, i < frames);
			last = p;
			RunFrames(1);
		}
		// Clears the touches and runs one frame with none.
		EngineHost.SetTouches();
		RunFrames(1);
	}

	static string Show(GameObject go)
	{
		var parts = new List<string> { go.name, go.activeInHierarchy ? "active" : "inactive" };
		UILabel label = go.GetComponent<UILabel>() ?? go.GetComponentInChildren<UILabel>();
		// Newlines are escaped so the answer stays on one line.
		if (label != null) parts.Add("text=\"" + label.text.Replace("\n", "\\n") + "\"");
		UISprite sprite = go.GetComponent<UISprite>() ?? go.GetComponentInChildren<UISprite>();
		if (sprite != null) parts.Add("sprite=" + sprite.spriteName);
		parts.Add("pos=" + go.transform.position);
		parts.Add("rot=" + go.transform.eulerAngles);
		return string.Join(" ", parts);
	}
}
