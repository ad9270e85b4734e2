// Stand-in for Unity's assets and renderers: Animation with named states, audio that prints, textures with pixels,
// materials, shaders, cameras, particles and trails that hold their values; Gizmos and GUI draw nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public class AnimationClip : Object { public float length = 1f; }

	public class AnimationState
	{
		public string name;
		public float speed = 1f, time, length = 1f, weight = 1f;
		public WrapMode wrapMode = WrapMode.Once;
		public bool enabled;
		/// <summary>
		/// Does nothing in this stub; in Unity it limits the state to that transform and its
		/// children when blending.
		/// </summary>
		public void AddMixingTransform(Transform mix) { }
	}

	public class Animation : Behaviour
	{
		[SerializeField] private List<AnimationState> states = new List<AnimationState>();
		public AnimationClip clip;
		public WrapMode wrapMode;

		/// <summary>Adds a named state (the host's prefab builder does this for each animation a model has).</summary>
		public AnimationState AddState(string name, float length, WrapMode mode)
		{
			var s = new AnimationState { name = name, length = length, wrapMode = mode };
			states.Add(s);
			if (clip == null) clip = new AnimationClip { name = name, length = length };
			return s;
		}
		public AnimationState this[string name] { get { return states.FirstOrDefault(s => s.name == name); } }
		public bool isPlaying { get { return states.Any(s => s.enabled); } }
		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }
		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(string name)
		{
			AnimationState s = this[name];
			if (s == null) return false;
			foreach (AnimationState o in states) if (o != s) o.enabled = false;
			if (!s.enabled) s.time = 0f;
			s.enabled = true;
			return true;
		}
		/// <summary>
		/// Both CrossFade overloads switch at once here, and the fade length is ignored; Unity
		/// blends from the playing states to the named one over the fade time.
		/// </summary>
		public void CrossFade(string name) { Play(name); }
		public void CrossFade(string name, float fadeLength) { Play(name); }
		public void Stop() { foreach (AnimationState s in states) { s.enabled = false; s.time = 0f; } }
		public void Stop(string name) { AnimationState s = this[name]; if (s != null) { s.enabled = false; s.time = 0f; } }
		public void Rewind() { foreach (AnimationState s in states) s.time = 0f; }

		internal static void Tick(float dt)
		{
			foreach (Animation a in Object.FindObjectsOfType(typeof(Animation)).Cast<Animation>())
				if (a.enabled)
					foreach (AnimationState s in a.states.Where(s => s.enabled))
					{
						s.time += dt * s.speed;
						WrapMode mode = s.wrapMode == WrapMode.Default ? a.wrapMode : s.wrapMode;
						if (s.time < s.length || mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever) continue;
						s.time = 0f;
						s.enabled = false;
					}
		}
	}

	public class AudioClip : Object { public float length; }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool mute, loop, playOnAwake = true;
		public float volume = 1f, pitch = 1f;
		public bool isPlaying { get; private set; }
		public void Play()
		{
			// Here isPlaying stays true until Stop, even for a clip that does not loop; in Unity
			// it turns false once playback ends.
			isPlaying = true;
			if (!mute) EngineHost.Print("[sound] " + (clip ? clip.name : "(none)"));
		}
		public void Stop() { isPlaying = false; }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { PlayClipAtPoint(clip, position, 1f); }
		/// <summary>
		/// Only prints the clip name in this stub, ignoring position and volume; Unity plays the
		/// clip from a temporary object placed at that point.
		/// </summary>
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { EngineHost.Print("[sound] " + (clip ? clip.name : "(none)")); }
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		Color32[] pixels;
		public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color32[width * height]; }
		public Color32[] GetPixels32() { return (Color32[])pixels.Clone(); }
		public void SetPixels32(Color32[] colors) { pixels = (Color32[])colors.Clone(); }
		public void Apply() { }
		/// <summary>Decodes PNG or JPEG bytes (StbImageSharp), rows bottom-up as Unity keeps them.</summary>
		public bool LoadImage(byte[] data)
		{
			StbImageSharp.ImageResult img;
			try { img = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
			catch (Exception) { return false; }
			width = img.Width;
			height = img.Height;
			pixels = new Color32[width * height];
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
				{
					int i = ((height - 1 - y) * width + x) * 4;
					pixels[y * width + x] = new Color32(img.Data[i], img.Data[i + 1], img.Data[i + 2], img.Data[i + 3]);
				}
			return true;
		}
	}

	public class Shader : Object
	{
		/// <summary>
		/// Always gives a new shader of that name here; Unity's Find returns null for a shader it
		/// cannot find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		public Shader shader;
		public Texture mainTexture;
		public Color color = Color.white;
		public Vector2 mainTextureOffset, mainTextureScale = Vector2.one;
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { shader = source.shader; mainTexture = source.mainTexture; color = source.color; name = source.name; mainTextureOffset = source.mainTextureOffset; mainTextureScale = source.mainTextureScale; }
	}

	public class Renderer : Component
	{
		[SerializeField] private bool enabledFlag = true;
		[SerializeField] private Material[] mats = { new Material((Shader)null) };
		[NonSerialized] private bool instanced;
		public bool enabled { get { return enabledFlag; } set { enabledFlag = value; } }
		// As in Unity, material and materials give this renderer its own copies the first time; sharedMaterial doesn't.
		public Material material { get { return materials[0]; } set { mats[0] = value; } }
		public Material[] materials
		{
			get { if (!instanced) { mats = mats.Select(m => new Material(m)).ToArray(); instanced = true; } return mats; }
			set { mats = value; }
		}
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }
	public class TrailRenderer : Renderer { public float startWidth, endWidth, time; }

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f;
		public static Camera main
		{
			get { GameObject go = GameObject.FindGameObjectWithTag("MainCamera"); return go ? go.GetComponent<Camera>() : null; }
		}
	}

	public class ParticleSystem : Component
	{
		public float duration = 1f, startSpeed = 5f, startLifetime = 5f, emissionRate = 10f, startSize = 1f;
		public bool loop = true, enableEmission = true;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Clear() { }
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}

	public static class GUIUtility
	{
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint) { }
	}

	public static class GUI
	{
		public static int depth { get; set; }
		public static void DrawTexture(Rect position, Texture image) { }
	}
}
