// Stand-in for Unity's physics, done plainly: rigidbodies with gravity and drag, axis-aligned box colliders,
// triggers (OnTriggerEnter once per entry), solid boxes that stop a body on the face it hit (with the default
// material's friction), and raycasts.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public float mass = 1f, drag, angularDrag = 0.05f;
		public bool isKinematic, useGravity = true, freezeRotation;
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(Vector3 force, ForceMode mode)
		{
			// Velocity changes at once here, and kinematic bodies are changed too; Unity queues
			// the force for the next physics step and ignores it on a kinematic body.
			if (mode == ForceMode.Impulse) velocity += force / mass;
			else if (mode == ForceMode.VelocityChange) velocity += force;
			else if (mode == ForceMode.Acceleration) velocity += force * Time.fixedDeltaTime;
			else velocity += force / mass * Time.fixedDeltaTime;
		}
	}

	public class Collider : Component
	{
		[SerializeField] private bool enabledFlag = true;
		[SerializeField] internal Vector3 boxCenter, boxSize = Vector3.one;
		public bool isTrigger;
		public bool enabled { get { return enabledFlag; } set { enabledFlag = value; } }
		public Rigidbody attachedRigidbody
		{
			get { for (Transform t = transform; (object)t != null; t = t.parentT) { Rigidbody r = t.gameObject.GetComponent<Rigidbody>(); if (r) return r; } return null; }
		}
		internal virtual Vector3 Extents() { return Vector3.Scale(boxSize, transform.lossyScale) * 0.5f; }
		internal Vector3 Min() { return transform.TransformPoint(boxCenter) - Abs(Extents()); }
		internal Vector3 Max() { return transform.TransformPoint(boxCenter) + Abs(Extents()); }
		static Vector3 Abs(Vector3 v) { return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z)); }
		internal bool Live { get { return enabled && !destroyed && go.activeInHierarchy; } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get { return boxCenter; } set { boxCenter = value; } }
		public Vector3 size { get { return boxSize; } set { boxSize = value; } }
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		public Vector3 center { get { return boxCenter; } set { boxCenter = value; } }
		/// <summary>
		/// The sphere is tested as a cube whose half side is the radius times the largest scale, so
		/// corners overlap where Unity, which tests a true sphere, finds no contact.
		/// </summary>
		internal override Vector3 Extents()
		{
			Vector3 s = transform.lossyScale;
			return Vector3.one * radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
		}
	}

	/// <summary>A mesh collider is its mesh's bounding box here (the host sets it with EngineHost.SetBounds).</summary>
	public class MeshCollider : Collider { }

	/// <summary>
	/// This stub carries only the other collider; Unity's Collision also gives contact points and
	/// relative velocity.
	/// </summary>
	public class Collision
	{
		public Collider collider { get; internal set; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
		public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider.transform; } }
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		static Collider[] Colliders() { return Object.FindObjectsOfType(typeof(Collider)).Cast<Collider>().Where(c => c.enabled).ToArray(); }

		static bool Overlap(Collider a, Collider b)
		{
			Vector3 amin = a.Min(), amax = a.Max(), bmin = b.Min(), bmax = b.Max();
			return amin.x <= bmax.x && amax.x >= bmin.x && amin.y <= bmax.y && amax.y >= bmin.y && amin.z <= bmax.z && amax.z >= bmin.z;
		}

		internal static void Simulate(float dt)
		{
			Collider[] all = Colliders();
			foreach (Rigidbody rb in Object.FindObjectsOfType(typeof(Rigidbody)).Cast<Rigidbody>().ToArray())
			{
				// Kinematic bodies are skipped here, so their triggers never fire; in Unity
				// kinematic bodies still get OnTriggerEnter.
				if (rb.destroyed || rb.isKinematic) continue;
				if (rb.useGravity) rb.velocity += gravity * dt;
				rb.velocity *= Mathf.Clamp01(1f - rb.drag * dt);
				rb.angularVelocity *= Mathf.Clamp01(1f - rb.angularDrag * dt);
				Vector3 before = rb.transform.position;
				rb.transform.position = before + rb.velocity * dt;
				if (!rb.freezeRotation && rb.angularVelocity != Vector3.zero)
					rb.transform.rotation = Quaternion.AngleAxis(rb.angularVelocity.magnitude * dt * Mathf.Rad2Deg, rb.angularVelocity) * rb.transform.rotation;
				Collide(rb, before, all);
			}
			// Pairs are only forgotten here, with no message; Unity also sends OnTriggerStay,
			// OnTriggerExit, OnCollisionStay and OnCollisionExit.
			touching.RemoveWhere(p => !p.Item1.Live || !p.Item2.Live || !Overlap(p.Item1, p.Item2));
		}

		static void Collide(Rigidbody rb, Vector3 before, Collider[] all)
		{
			Collider[] own = all.Where(c => c.attachedRigidbody == rb).ToArray();
			foreach (Collider a in own)
				foreach (Collider b in all)
				{
					if (rb.destroyed || !a.Live || !b.Live || b.attachedRigidbody == rb || !Overlap(a, b)) continue;
					var key = a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);
					bool entered = touching.Add(key);
					if (a.isTrigger || b.isTrigger)
					{
						if (!entered) continue;
						a.gameObject.SendMessage("OnTriggerEnter", b, SendMessageOptions.DontRequireReceiver);
						if (b.Live && a.Live) b.gameObject.SendMessage("OnTriggerEnter", a, SendMessageOptions.DontRequireReceiver);
						continue;
					}
					StopOnFace(rb, a, b, before);
					if (entered)
					{
						a.gameObject.SendMessage("OnCollisionEnter", new Collision { collider = b }, SendMessageOptions.DontRequireReceiver);
						if (b.Live && a.Live) b.gameObject.SendMessage("OnCollisionEnter", new Collision { collider = a }, SendMessageOptions.DontRequireReceiver);
					}
				}
		}

		// The face hit is the axis on which the body's box was still clear of the other box before this step.
		static void StopOnFace(Rigidbody rb, Collider a, Collider b, Vector3 before)
		{
			Vector3 move = rb.transform.position - before;
			Vector3 amin = a.Min() - move, amax = a.Max() - move, bmin = b.Min(), bmax = b.Max();
			int axis = -1;
			float best = float.MaxValue;
			for (int i = 0; i < 3; i++)
			{
				float gap = Mathf.Max(bmin[i] - amax[i], amin[i] - bmax[i]);
				if (gap >= -1e-4f && Mathf.Abs(move[i]) > 1e-7f && (axis < 0 || gap < best)) { axis = i; best = gap; }
			}
			if (axis < 0)
			{
				Vector3 nmin = a.Min(), nmax = a.Max();
				for (int i = 0; i < 3; i++)
				{
					float depth = Mathf.Min(nmax[i] - bmin[i], bmax[i] - nmin[i]);
					if (depth < best) { best = depth; axis = i; }
				}
			}
			Vector3 p = rb.transform.position, v = rb.velocity;
			Vector3 min = a.Min(), max = a.Max();
			bool fromBelow = (min[axis] + max[axis]) < (bmin[axis] + bmax[axis]);
			p[axis] += fromBelow ? bmin[axis] - max[axis] : bmax[axis] - min[axis];
			float stopped = Mathf.Abs(v[axis]);
			v[axis] = 0f;
			// Friction of Unity's default material (0.6): the speed along the face drops by 0.6 times the speed stopped.
			float slide = v.magnitude;
			if (slide > 0f) v *= Mathf.Max(0f, slide - 0.6f * stopped) / slide;
			rb.transform.position = p;
			rb.velocity = v;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction) { RaycastHit hit; return Raycast(origin, direction, out hit, Mathf.Infinity); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit) { return Raycast(origin, direction, out hit, Mathf.Infinity); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance)
		{
			hit = new RaycastHit { distance = float.MaxValue };
			Vector3 d = direction.normalized;
			foreach (Collider c in Colliders())
			{
				// Triggers are always skipped here; by default Unity's raycasts hit triggers too
				// (Physics.queriesHitTriggers).
				if (c.isTrigger || !c.Live) continue;
				Vector3 min = c.Min(), max = c.Max();
				if (origin.x >= min.x && origin.x <= max.x && origin.y >= min.y && origin.y <= max.y && origin.z >= min.z && origin.z <= max.z) continue;
				float tmin = 0f, tmax = distance;
				bool miss = false;
				for (int i = 0; i < 3 && !miss; i++)
				{
					if (Mathf.Abs(d[i]) < 1e-8f) { miss = origin[i] < min[i] || origin[i] > max[i]; continue; }
					float t1 = (min[i] - origin[i]) / d[i], t2 = (max[i] - origin[i]) / d[i];
					tmin = Mathf.Max(tmin, Mathf.Min(t1, t2));
					tmax = Mathf.Min(tmax, Mathf.Max(t1, t2));
					miss = tmin > tmax;
				}
				if (!miss && tmin < hit.distance) hit = new RaycastHit { distance = tmin, point = origin + d * tmin, collider = c };
			}
			return hit.collider != null;
		}
	}
}
