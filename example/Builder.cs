// The host's scene builder: scenes, prefabs and blank art are data (Scenes/*.txt), read here into objects.
//
// A file holds sections. "scene NAME..." and "prefab PATH" start one (sections of one name, in several files, join;
// "scene A B" adds the lines to both scenes); "art sound|texture PATH..." registers blank art.
// Inside a section, an unindented line makes an object: PATH [#tag] [layer=N] [off] [pos=x,y,z] [rot=x,y,z] [scale=x,y,z];
// an indented line adds a component to it: Type [member=value ...]. Values: numbers, true/false, enum names,
// x,y,z vectors, r,g,b[,a] colours, a material by its name, "quoted text", @path (an object of this section, or of the scene by name),
// $path (a registered resource), a|b|c arrays. Animation takes states=name:length[:Loop]|..., a collider bounds=cx,cy,cz,sx,sy,sz.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

public static class Builder
{
	static readonly Dictionary<string, List<string>> sections = new Dictionary<string, List<string>>();
	static readonly Assembly[] assemblies = { typeof(ScoreManager).Assembly, typeof(UILabel).Assembly, typeof(GameObject).Assembly };
	static readonly CultureInfo inv = CultureInfo.InvariantCulture;
	/// <summary>Objects the data gave a collider: NGUI clicks them only while it is there and enabled.</summary>
	public static readonly HashSet<GameObject> WithCollider = new HashSet<GameObject>();

	public static IEnumerable<string> Scenes { get { return sections.Keys.Where(k => k.StartsWith("scene ")).Select(k => k.Substring(6)); } }

	/// <summary>Reads the data files and registers the blank art and prefabs as resources.</summary>
	public static void Load(string dir)
	{
		sections.Clear();
		List<List<string>> current = null;
		foreach (string file in Directory.GetFiles(dir, "*.txt").OrderBy(f => f, StringComparer.Ordinal))
			foreach (string raw in File.ReadAllLines(file))
			{
				string line = raw.TrimEnd();
				if (line.Trim().Length == 0 || line.TrimStart().StartsWith("//")) continue;
				if (line.StartsWith("scene ") || line.StartsWith("prefab "))
					current = (line.StartsWith("scene ") ? line.Substring(6).Split(' ').Select(n => "scene " + n) : new[] { line })
						.Select(k => sections.TryGetValue(k, out List<string> l) ? l : sections[k] = new List<string>()).ToList();
				else if (line.StartsWith("art ")) Art(Tokens(line));
				else current.ForEach(l => l.Add(line));
			}
		// Prefabs that name other prefabs ($path) are built after the rest, whatever file joined them first.
		foreach (string key in sections.Keys.Where(k => k.StartsWith("prefab ")).OrderBy(k => sections[k].Any(l => l.Contains("=$"))).ToArray())
		{
			GameObject root = Build(sections[key], true).First();
			EngineHost.RegisterResource(key.Substring(7), root);
		}
	}

	static void Art(List<string> t)
	{
		foreach (string path in t.Skip(2))
		{
			UnityEngine.Object asset = t[1] == "sound" ? new AudioClip() : (UnityEngine.Object)new Texture2D(512, 512);
			asset.name = path;
			EngineHost.RegisterResource(path, asset);
		}
	}

	/// <summary>The scene builder the engine calls on a level load.</summary>
	public static void BuildScene(string name)
	{
		List<string> lines;
		if (sections.TryGetValue("scene " + name, out lines)) Build(lines, false);
		else Debug.LogError("No scene " + name);
	}

	static List<GameObject> Build(List<string> lines, bool asset)
	{
		var objects = new Dictionary<string, GameObject>();
		var roots = new List<GameObject>();
		var inactive = new HashSet<GameObject>();
		var pending = new List<Action>();
		GameObject go = null;
		foreach (string line in lines)
		{
			List<string> t = Tokens(line);
			if (!char.IsWhiteSpace(line[0]))
			{
				go = Make(t[0], objects, roots);
				foreach (string opt in t.Skip(1))
				{
					if (opt == "off") inactive.Add(go);
					else if (opt[0] == '#') go.tag = opt.Substring(1);
					else
					{
						string[] kv = opt.Split(new[] { '=' }, 2);
						if (kv[0] == "layer") go.layer = int.Parse(kv[1]);
						else if (kv[0] == "pos") go.transform.localPosition = (Vector3)Convert(kv[1], typeof(Vector3), null);
						else if (kv[0] == "rot") go.transform.localRotation = Quaternion.Euler((Vector3)Convert(kv[1], typeof(Vector3), null));
						else if (kv[0] == "scale") go.transform.localScale = (Vector3)Convert(kv[1], typeof(Vector3), null);
					}
				}
				continue;
			}
			Type type = assemblies.Select(a => a.GetType(t[0]) ?? a.GetType("UnityEngine." + t[0])).FirstOrDefault(x => x != null);
			if (type == null) throw new Exception("No component type " + t[0]);
			Component c = go.GetComponent(type);
			if (c == null || c.GetType() != type) c = go.AddComponent(type);
			if (c is Collider) WithCollider.Add(go);
			foreach (string assignment in t.Skip(1))
			{
				string[] kv = assignment.Split(new[] { '=' }, 2);
				Component target = c;
				pending.Add(() => Assign(target, kv[0], kv[1], objects));
			}
		}
		foreach (Action a in pending) a();
		foreach (GameObject root in roots)
		{
			if (asset) EngineHost.MakeAsset(root);
			foreach (GameObject o in objects.Values) if (o.transform.root == root.transform && o != root) o.SetActive(!inactive.Contains(o));
			root.SetActive(!inactive.Contains(root));
		}
		return roots;
	}

	static GameObject Make(string path, Dictionary<string, GameObject> objects, List<GameObject> roots)
	{
		GameObject go;
		if (objects.TryGetValue(path, out go)) return go;
		int slash = path.LastIndexOf('/');
		go = new GameObject(path.Substring(slash + 1));
		go.SetActive(false);
		if (slash < 0) roots.Add(go);
		else
		{
			go.transform.parent = Make(path.Substring(0, slash), objects, roots).transform;
			go.transform.localPosition = Vector3.zero; // a child's pose is local to its parent, as in a saved scene
			go.transform.localRotation = Quaternion.identity;
			go.transform.localScale = Vector3.one;
		}
		return objects[path] = go;
	}

	static void Assign(Component c, string member, string value, Dictionary<string, GameObject> objects)
	{
		if (member == "states")
		{
			foreach (string s in value.Split('|'))
			{
				string[] p = s.Split(':');
				((Animation)c).AddState(p[0], float.Parse(p[1], inv), p.Length > 2 ? (WrapMode)Enum.Parse(typeof(WrapMode), p[2]) : WrapMode.Once);
			}
			return;
		}
		if (member == "bounds")
		{
			float[] f = value.Split(',').Select(x => float.Parse(x, inv)).ToArray();
			EngineHost.SetBounds((Collider)c, new Vector3(f[0], f[1], f[2]), new Vector3(f[3], f[4], f[5]));
			return;
		}
		for (Type t = c.GetType(); t != null; t = t.BaseType)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			FieldInfo f = t.GetField(member, flags);
			if (f != null) { f.SetValue(c, Convert(value, f.FieldType, objects)); return; }
			PropertyInfo p = t.GetProperty(member, flags);
			if (p != null && p.CanWrite) { p.SetValue(c, Convert(value, p.PropertyType, objects)); return; }
		}
		throw new Exception("No member " + member + " on " + c.GetType().Name);
	}

	static object Convert(string v, Type type, Dictionary<string, GameObject> objects)
	{
		if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
		{
			Type e = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
			object[] items = v.Length == 0 ? new object[0] : v.Split('|').Select(x => Convert(x, e, objects)).ToArray();
			IList list = type.IsArray ? Array.CreateInstance(e, items.Length) : (IList)Activator.CreateInstance(type);
			for (int i = 0; i < items.Length; i++) if (type.IsArray) list[i] = items[i]; else list.Add(items[i]);
			return list;
		}
		if (type == typeof(string)) return v.Replace("\\n", "\n");
		if (type == typeof(int)) return int.Parse(v, inv);
		if (type == typeof(float)) return float.Parse(v, inv);
		if (type == typeof(bool)) return bool.Parse(v);
		if (type.IsEnum) return Enum.Parse(type, v);
		float[] n = type.IsValueType ? v.Split(',').Select(x => float.Parse(x, inv)).ToArray() : null;
		if (type == typeof(Vector3)) return new Vector3(n[0], n[1], n[2]);
		if (type == typeof(Vector2)) return new Vector2(n[0], n[1]);
		if (type == typeof(Quaternion)) return Quaternion.Euler(n[0], n[1], n[2]);
		if (type == typeof(Color)) return new Color(n[0], n[1], n[2], n.Length > 3 ? n[3] : 1f);
		if (v == "null") return null;
		if (type == typeof(Material)) return new Material((Shader)null) { name = v };
		UnityEngine.Object o;
		if (v[0] == '$') o = Resources.Load(v.Substring(1));
		else
		{
			GameObject go;
			string path = v.Substring(1);
			if (!objects.TryGetValue(path, out go)) go = EngineHost.Objects.FirstOrDefault(x => x.name == path);
			o = go == null || type == typeof(GameObject) || type == typeof(UnityEngine.Object) ? go : (UnityEngine.Object)go.GetComponent(type);
		}
		if (o == null) throw new Exception("No object " + v + " for " + type.Name);
		return o;
	}

	static List<string> Tokens(string line)
	{
		var tokens = new List<string>();
		var sb = new StringBuilder();
		bool quoted = false;
		foreach (char ch in line.Trim())
		{
			if (ch == '"') quoted = !quoted;
			else if (ch == ' ' && !quoted) { if (sb.Length > 0) tokens.Add(sb.ToString()); sb.Clear(); }
			else sb.Append(ch);
		}
		if (sb.Length > 0) tokens.Add(sb.ToString());
		return tokens;
	}
}
