// Stand-in for the Unity engine's runtime: activation, messages by reflection, coroutines, the frame loop,
// destroys, level loads and Instantiate's deep copy. EngineHost is the one public class a host drives it through.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		/// <summary>Builds the named scene into the (emptied) world; set by the host.</summary>
		public static Action<string> SceneBuilder;
		/// <summary>Scene names in build order, for Application.loadedLevel and OnLevelWasLoaded.</summary>
		public static List<string> Scenes = new List<string>();
		/// <summary>Where Debug and the devices print.</summary>
		public static TextWriter Out = Console.Out;
		/// <summary>Runs once a frame before Update (plug-ins dispatch their incoming messages here).</summary>
		public static event Action FrameStarted;
		public static int ScreenWidth = 960, ScreenHeight = 640;
		public static NetworkReachability Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static string PrefsFile { get { return PlayerPrefs.file; } set { PlayerPrefs.file = value; PlayerPrefs.Load(); } }

		internal static void RaiseFrameStarted() { if (FrameStarted != null) FrameStarted(); }
		public static void Print(string line) { lock (Out) Out.WriteLine(line); }
		public static void Step() { Engine.Frame(); }
		public static void Run(float seconds) { for (int i = (int)Math.Round(seconds * 30f); i > 0; i--) Engine.Frame(); }
		public static void RegisterResource(string path, Object asset) { Resources.assets[path] = asset; }
		/// <summary>Takes a built object tree out of the scene and keeps it as a prefab (an asset).</summary>
		public static GameObject MakeAsset(GameObject go) { Engine.MakeAsset(go); return go; }
		public static void SetTouches(params Touch[] touches) { Input.touchList = touches; }
		public static void SetMouse(Vector3 position, bool held) { Input.SetMouse(position, held); }
		public static void SetKey(KeyCode key, bool held) { Input.SetKey(key, held); }
		/// <summary>Sets a collider's box (a mesh collider is its mesh's bounding box here).</summary>
		public static void SetBounds(Collider c, Vector3 center, Vector3 size) { c.boxCenter = center; c.boxSize = size; }
		/// <summary>Every object in the scene, active or not (the host's look-ups).</summary>
		public static GameObject[] Objects { get { return Engine.objects.ToArray(); } }
		public static bool LevelLoadPending { get { return Engine.pendingLevel != null; } }
		/// <summary>Empties the world, resources and time (tests start from here).</summary>
		public static void Reset()
		{
			Engine.DestroyRoots(true); // OnDestroy lets go of static events
			foreach (GameObject go in Engine.objects.ToArray()) { go.destroyed = true; foreach (Component c in go.comps) c.destroyed = true; }
			Engine.objects.Clear();
			Engine.destroys.Clear();
			Engine.pendingLevel = null;
			Resources.assets.Clear();
			Time.Reset();
			Input.touchList = new Touch[0];
			Application.loadedLevelName = "";
			FrameStarted = null;
		}
	}

	internal static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		internal static string pendingLevel;
		internal static bool pendingAdditive;
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		internal static Type FindType(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(name) ?? a.GetType("UnityEngine." + name);
				if (t != null) return t;
			}
			return null;
		}

		/// <summary>The most-derived method of that name, any access level; with a value, one taking a parameter first.</summary>
		internal static MethodInfo FindMethod(Type type, string name, bool withValue = false)
		{
			string key = type.FullName + ":" + name + withValue;
			MethodInfo m;
			if (methods.TryGetValue(key, out m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && x.GetParameters().Length <= 1)
					.OrderBy(x => x.GetParameters().Length == (withValue ? 1 : 0) ? 0 : 1).FirstOrDefault();
			methods[key] = m;
			return m;
		}

		/// <summary>Sends a message to one component; a coroutine method is started. Exceptions are logged, as Unity does.</summary>
		internal static bool Send(Component c, string name, object value, bool hasValue)
		{
			MethodInfo m = FindMethod(c.GetType(), name, hasValue);
			if (m == null) return false;
			ParameterInfo[] ps = m.GetParameters();
			if (ps.Length == 1 && hasValue && value == null && ps[0].ParameterType.IsValueType) value = Activator.CreateInstance(ps[0].ParameterType);
			object[] args = ps.Length == 0 ? null : new[] { value };
			try
			{
				object r = m.Invoke(m.IsStatic ? null : c, args);
				if (r is IEnumerator && c is MonoBehaviour) StartCoroutine((MonoBehaviour)c, (IEnumerator)r, name);
			}
			catch (TargetInvocationException e) { LogException(e.InnerException); }
			return true;
		}

		internal static void LogException(Exception e)
		{
			string where = e.StackTrace == null ? "" : e.StackTrace.Split('\n')[0].Trim();
			Debug.LogError(e.GetType().Name + ": " + e.Message + " " + where);
		}

		internal static void Activate(Component c)
		{
			if (!c.awoken)
			{
				c.awoken = true;
				Send(c, "Awake", null, false);
			}
			if (c.destroyed || !c.go.activeInHierarchy) return;
			Behaviour b = c as Behaviour;
			if (b != null && b.enabled) Send(c, "OnEnable", null, false);
		}

		/// <summary>Sends Awake/OnEnable or OnDisable where an object's active state in the scene changed.</summary>
		internal static void RefreshActive(GameObject go)
		{
			if (go.destroyed) return;
			bool now = go.activeInHierarchy;
			if (now != go.wasActive)
			{
				go.wasActive = now;
				foreach (Component c in go.comps.ToArray())
				{
					if (now) Activate(c);
					else
					{
						MonoBehaviour mb = c as MonoBehaviour;
						if (mb != null) mb.StopAllCoroutines();
						if (c.awoken && (c as Behaviour)?.enabled == true) Send(c, "OnDisable", null, false);
					}
				}
			}
			foreach (Transform t in go.transform.children.ToArray()) RefreshActive(t.gameObject);
		}

		internal static void MakeAsset(GameObject go)
		{
			go.inScene = false;
			go.wasActive = false;
			objects.Remove(go);
			foreach (Transform t in go.transform.children) MakeAsset(t.gameObject);
		}

		internal static void EnterScene(GameObject go)
		{
			go.inScene = true;
			objects.Add(go);
			foreach (Transform t in go.transform.children) EnterScene(t.gameObject);
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			var co = new Coroutine { routine = routine, owner = owner, methodName = name };
			if (routine == null) { co.done = true; return co; }
			owner.coroutines.Add(co);
			Advance(co);
			return co;
		}

		static void Advance(Coroutine co)
		{
			if (co.done) return;
			bool more;
			try { more = co.routine.MoveNext(); }
			catch (Exception e) { LogException(e); more = false; }
			if (!more || co.done) { co.done = true; co.owner.coroutines.Remove(co); return; }
			co.waitFor = co.routine.Current;
			WaitForSeconds w = co.waitFor as WaitForSeconds;
			if (w != null) co.resumeAt = Time.time + w.seconds;
		}

		static void RunCoroutines(Func<object, bool> kind)
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.comps.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null || mb.destroyed) continue;
					foreach (Coroutine co in mb.coroutines.ToArray())
						if (!co.done && kind(co.waitFor) && Ready(co)) Advance(co);
				}
			}
		}

		static bool Ready(Coroutine co)
		{
			object w = co.waitFor;
			if (w is WaitForSeconds) return Time.time >= co.resumeAt - 1e-5f;
			if (w is Coroutine) return ((Coroutine)w).done;
			if (w is WWW) return ((WWW)w).isDone;
			return true;
		}

		internal static IEnumerator Invoker(MonoBehaviour mb, string name, float delay)
		{
			yield return new WaitForSeconds(delay);
			Send(mb, name, null, false);
		}

		// ---- the frame ----
		static List<MonoBehaviour> Behaviours()
		{
			var list = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToArray())
				if (go.activeInHierarchy)
					foreach (Component c in go.comps)
					{
						MonoBehaviour mb = c as MonoBehaviour;
						if (mb != null && mb.enabled && !mb.destroyed) list.Add(mb);
					}
			return list;
		}

		static void Each(List<MonoBehaviour> list, string message)
		{
			foreach (MonoBehaviour mb in list)
				if (!mb.destroyed && mb.enabled && mb.go.activeInHierarchy) Send(mb, message, null, false);
		}

		static void RunStarts()
		{
			foreach (MonoBehaviour mb in Behaviours())
				if (!mb.started && mb.go.activeInHierarchy && mb.enabled && !mb.destroyed)
				{
					mb.started = true;
					Send(mb, "Start", null, false);
				}
		}

		internal static void Frame()
		{
			RunStarts();
			// Every frame advances time by a fixed 1/30 second here, whatever the wall clock does;
			// Unity measures deltaTime from the real length of each frame.
			Time.frameStart(1f / 30f);
			while (Time.fixedTimeValue + Time.fixedDeltaTime <= Time.time + 1e-6f)
			{
				Time.fixedTimeValue += Time.fixedDeltaTime;
				Time.inFixed = true;
				Each(Behaviours(), "FixedUpdate");
				Physics.Simulate(Time.fixedDeltaTime);
				Time.inFixed = false;
				RunCoroutines(w => w is WaitForFixedUpdate);
			}
			EngineHost.RaiseFrameStarted();
			RunStarts();
			Each(Behaviours(), "Update");
			Animation.Tick(Time.deltaTime);
			RunCoroutines(w => !(w is WaitForFixedUpdate) && !(w is WaitForEndOfFrame));
			Each(Behaviours(), "LateUpdate");
			Each(Behaviours(), "OnGUI");
			RunCoroutines(w => w is WaitForEndOfFrame);
			foreach (var d in destroys.Where(d => d.Value <= Time.time + 1e-5f).ToArray())
			{
				destroys.Remove(d);
				DestroyNow(d.Key);
			}
			if (pendingLevel != null) LoadLevelNow();
			Input.EndFrame();
		}

		internal static void ScheduleDestroy(Object obj, float at) { destroys.Add(new KeyValuePair<Object, float>(obj, at)); }

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			GameObject go = obj as GameObject;
			if (go == null)
			{
				Component c = (Component)obj;
				if (c.awoken && c.go.activeInHierarchy && (c as Behaviour)?.enabled != false) Send(c, "OnDisable", null, false);
				if (c.awoken) Send(c, "OnDestroy", null, false);
				c.destroyed = true;
				c.go.comps.Remove(c);
				return;
			}
			if (go.wasActive)
				foreach (Component c in go.comps.ToArray())
					if (c.awoken && (c as Behaviour)?.enabled == true) Send(c, "OnDisable", null, false);
			foreach (Component c in go.comps.ToArray())
				if (c.awoken) Send(c, "OnDestroy", null, false);
			foreach (Transform t in go.transform.children.ToArray()) DestroyNow(t.gameObject);
			go.destroyed = true;
			foreach (Component c in go.comps) c.destroyed = true;
			Transform p = go.transform.parentT;
			if ((object)p != null) p.children.Remove(go.transform);
			objects.Remove(go);
		}

		/// <summary>Destroys every root object (and so its tree), or only those not kept across loads.</summary>
		internal static void DestroyRoots(bool kept)
		{
			foreach (GameObject go in objects.ToArray())
				if ((object)go.transform.parentT == null && (kept || !go.keep)) DestroyNow(go);
		}

		internal static void LoadLevelNow()
		{
			string level = pendingLevel;
			pendingLevel = null;
			if (!pendingAdditive) DestroyRoots(false);
			destroys.RemoveAll(d => d.Key.destroyed);
			// The snapshot is taken before the scene builder runs, so only objects already present
			// (those kept across the load, or all of them on an additive load) get
			// OnLevelWasLoaded here; in Unity the objects of the newly loaded scene receive it
			// too.
			var kept = objects.ToArray();
			Application.loadedLevelName = level;
			if (!pendingAdditive) Time.levelLoadTime = Time.time;
			if (EngineHost.SceneBuilder != null) EngineHost.SceneBuilder(level);
			int index = EngineHost.Scenes.IndexOf(level);
			foreach (GameObject go in kept)
				if (!go.destroyed && go.activeInHierarchy)
					foreach (Component c in go.comps.ToArray())
						if (c is MonoBehaviour && (c as Behaviour).enabled) Send(c, "OnLevelWasLoaded", index, true);
		}
	}

	/// <summary>Instantiate: copies a GameObject tree, with references inside the tree pointing at the copies.</summary>
	internal static class Cloner
	{
		internal static Object Clone(Object original, Vector3? pos, Quaternion? rot)
		{
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CopyTree(src, null, map);
			foreach (var pair in map.ToArray())
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
			copy.transform.localPosition = pos ?? src.transform.position;
			copy.transform.localRotation = rot ?? src.transform.rotation;
			copy.transform.localScale = src.transform.lossyScale;
			copy.name = src.name + "(Clone)";
			Engine.EnterScene(copy);
			Engine.RefreshActive(copy);
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			var go = new GameObject(src.name, false) { tag = src.tag, layer = src.layer, activeSelfFlag = src.activeSelfFlag };
			map[src] = go;
			map[src.transform] = go.transform;
			Transform t = go.transform;
			t.localPosition = src.transform.localPosition;
			t.localRotation = src.transform.localRotation;
			t.localScale = src.transform.localScale;
			if (parent != null) { t.parentT = parent; parent.children.Add(t); }
			foreach (Component c in src.comps)
			{
				if (c is Transform) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.gameObject = go;
				go.comps.Add(n);
				map[c] = n;
			}
			foreach (Transform child in src.transform.children) CopyTree(child.gameObject, t, map);
			return go;
		}

		static IEnumerable<FieldInfo> Fields(Type type)
		{
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsNotSerialized && !f.IsInitOnly) yield return f;
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in Fields(src.GetType())) f.SetValue(dst, Remap(f.GetValue(src), map));
		}

		static object Remap(object v, Dictionary<object, object> map)
		{
			if (v == null) return null;
			object m;
			if (v is Object) return map.TryGetValue(v, out m) ? m : v;
			Array a = v as Array;
			if (a != null)
			{
				var n = (Array)a.Clone();
				for (int i = 0; i < n.Length; i++) n.SetValue(Remap(n.GetValue(i), map), i);
				return n;
			}
			Type t = v.GetType();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var n = (IList)Activator.CreateInstance(t);
				foreach (object o in (IList)v) n.Add(Remap(o, map));
				return n;
			}
			// Any other reference value, such as an instance of a [Serializable] class, ends up
			// shared by the original and the copy here; Unity's Instantiate gives the copy its own
			// instance of such a class.
			return v;
		}
	}
}
