// Stand-in for Unity's physics (plain). 3D: Rigidbody integrates velocity, gravity and AddForce in
// the fixed step; box and sphere colliders have world bounds (axis-aligned boxes); Physics.Raycast and
// Collider.Raycast test those bounds; overlapping colliders get OnCollisionEnter/Stay/Exit or
// OnTriggerEnter/Stay/Exit on both sides, with the other object and a contact normal. No bounce, no
// friction, no other response.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Physics
	{
		public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
		static HashSet<(int, int)> ignored = new HashSet<(int, int)>();
		/// <summary>The pairs touching after the last step, by instance ids: the two colliders and whether it is a trigger contact.</summary>
		static Dictionary<(int, int), (Collider a, Collider b, bool trigger)> touching = new Dictionary<(int, int), (Collider, Collider, bool)>();

		static Physics() { Engine.fixedSteps.Add(Step); }

		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
		{
			if (ignore) ignored.Add(Key(collider1, collider2)); else ignored.Remove(Key(collider1, collider2));
		}

		/// <summary>The nearest collider whose bounds the ray enters within maxDistance (a ray starting inside one misses it, as in Unity).</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default;
			bool found = false;
			foreach (Collider c in Active<Collider>().Where(c => c.enabled))
			{
				RaycastHit h = default;
				if (Hit(c, ray, maxDistance, ref h) && (!found || h.distance < hitInfo.distance)) { hitInfo = h; found = true; }
			}
			return found;
		}

		internal static bool Hit(Collider c, Ray ray, float maxDistance, ref RaycastHit hit)
		{
			Bounds b = c.bounds;
			if (b.Contains(ray.origin) || !b.IntersectRay(ray, out float distance) || distance > maxDistance) return false;
			// The face entered is on the axis whose slab the ray enters last.
			int axis = 0;
			float enter = float.MinValue;
			for (int i = 0; i < 3; i++)
			{
				float d = ray.direction[i];
				if (Math.Abs(d) < 1e-8f) continue;
				float t = ((d > 0 ? b.min[i] : b.max[i]) - ray.origin[i]) / d;
				if (t > enter) { enter = t; axis = i; }
			}
			Vector3 normal = Vector3.zero;
			normal[axis] = ray.direction[axis] > 0 ? -1 : 1;
			hit = new RaycastHit { point = ray.GetPoint(distance), normal = normal, distance = distance, collider = c };
			return true;
		}

		static (int, int) Key(Collider a, Collider b) { return a.id < b.id ? (a.id, b.id) : (b.id, a.id); }

		static List<T> Active<T>() where T : Component
		{
			List<T> found = new List<T>();
			foreach (GameObject go in Engine.gameObjects.ToList())
				if (!go.destroyed && go.activeInHierarchy)
					foreach (Component c in go.components) if (c is T t && !c.destroyed) found.Add(t);
			return found;
		}

		/// <summary>The fixed step: bodies move, then contacts are found and their messages sent.</summary>
		static void Step(float dt)
		{
			foreach (Rigidbody body in Active<Rigidbody>()) body.Step(dt);
			var colliders = Active<Collider>().Where(c => c.enabled).Select(c => (collider: c, body: c.attachedRigidbody, bounds: c.bounds)).ToList();
			boundsAtStep = colliders.ToDictionary(c => c.collider, c => c.bounds);
			// Broad phase: only the pairs whose boxes overlap along x are tested, in the order of the full pair loop.
			int[] byX = Enumerable.Range(0, colliders.Count).OrderBy(i => colliders[i].bounds.min.x).ToArray();
			var candidates = new List<(int i, int j)>();
			for (int p = 0; p < byX.Length; p++)
				for (int q = p + 1; q < byX.Length && colliders[byX[q]].bounds.min.x <= colliders[byX[p]].bounds.max.x; q++)
					candidates.Add((Math.Min(byX[p], byX[q]), Math.Max(byX[p], byX[q])));
			candidates.Sort();
			var now = new Dictionary<(int, int), (Collider a, Collider b, bool trigger)>();
			foreach ((int i, int j) in candidates)
				{
					Collider a = colliders[i].collider, b = colliders[j].collider;
					Rigidbody ra = colliders[i].body, rb = colliders[j].body;
					// Unity reports a pair only when a body takes part, never two colliders of one body;
					// collisions need a body that is not kinematic, triggers any body.
					if ((ra == null && rb == null) || ra == rb) continue;
					bool trigger = a.isTrigger || b.isTrigger;
					if (!trigger && (ra == null || ra.isKinematic) && (rb == null || rb.isKinematic)) continue;
					if (!colliders[i].bounds.Intersects(colliders[j].bounds) || ignored.Contains(Key(a, b))) continue;
					now[Key(a, b)] = (a, b, trigger);
				}
			var before = touching;
			touching = now;
			foreach (var pair in now)
				Send(pair.Value.a, pair.Value.b, pair.Value.trigger, before.TryGetValue(pair.Key, out var old) && old.trigger == pair.Value.trigger ? "Stay" : "Enter");
			// A pair that ends because a collider is gone, disabled or inactive gets no Exit.
			foreach (var pair in before)
				if (!now.ContainsKey(pair.Key) && Live(pair.Value.a) && Live(pair.Value.b)) Send(pair.Value.a, pair.Value.b, pair.Value.trigger, "Exit");
		}

		/// <summary>The colliders' boxes at this step's contact search (contacts describe the step, as in Unity).</summary>
		static Dictionary<Collider, Bounds> boundsAtStep = new Dictionary<Collider, Bounds>();
		static Bounds StepBounds(Collider c) { return boundsAtStep.TryGetValue(c, out Bounds b) ? b : c.bounds; }

		static bool Live(Collider c) { return c != null && c.enabled && c.gameObject.activeInHierarchy; }

		/// <summary>OnCollision/OnTrigger + phase to each side's scripts (the collider's object and its body's), each about the other.</summary>
		static void Send(Collider a, Collider b, bool trigger, string phase)
		{
			foreach ((Collider self, Collider other) in new[] { (a, b), (b, a) })
			{
				if (self == null) continue;
				object arg = trigger ? (object)other : new Collision(self, other, StepBounds(self), StepBounds(other));
				string message = (trigger ? "OnTrigger" : "OnCollision") + phase;
				Engine.SendMessageToObject(self.gameObject, message, arg);
				Rigidbody body = self.attachedRigidbody;
				if (body != null && body.gameObject != self.gameObject) Engine.SendMessageToObject(body.gameObject, message, arg);
			}
		}

		internal static void Reset() { gravity = new Vector3(0, -9.81f, 0); ignored.Clear(); touching.Clear(); boundsAtStep.Clear(); }
	}
}

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2 }
	public enum CollisionDetectionMode { Discrete = 0, ContinuousSpeculative = 3 }

	/// <summary>A body: forces and velocity changes added between steps are applied at the next fixed step, as in Unity.</summary>
	public sealed class Rigidbody : Component
	{
		public float mass = 1f;
		public bool useGravity = true;
		public bool isKinematic;
		public CollisionDetectionMode collisionDetectionMode;
		[field: NonSerialized] public Vector3 velocity { get; set; }
		/// <summary>Radians per second about its axis.</summary>
		[field: NonSerialized] public Vector3 angularVelocity { get; set; }
		[NonSerialized] Vector3 addedVelocity, addedAcceleration;
		[NonSerialized] Vector3? moveTo;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public void MovePosition(Vector3 position) { moveTo = position; }
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (mode == ForceMode.Force) addedAcceleration += force / mass;
			else addedVelocity += mode == ForceMode.Impulse ? force / mass : force;
		}
		/// <summary>Nothing to reset: the stand-in has no rotational dynamics beyond angularVelocity.</summary>
		public void ResetInertiaTensor() { }

		internal void Step(float dt)
		{
			if (moveTo.HasValue) { transform.position = moveTo.Value; moveTo = null; }
			Vector3 added = addedVelocity, acceleration = addedAcceleration;
			addedVelocity = addedAcceleration = Vector3.zero;
			if (isKinematic) return;
			velocity += added + (acceleration + (useGravity ? Physics.gravity : Vector3.zero)) * dt;
			transform.position += velocity * dt;
			if (angularVelocity != Vector3.zero) transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger;
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
		/// <summary>The world-space box the collider fills.</summary>
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default;
			return enabled && gameObject.activeInHierarchy && Physics.Hit(this, ray, maxDistance, ref hitInfo);
		}
	}

	public sealed class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;
		public override Bounds bounds
		{
			get
			{
				Bounds b = new Bounds(transform.TransformPoint(center), Vector3.zero);
				for (int i = 0; i < 8; i++)
					b.Encapsulate(transform.TransformPoint(center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
				return b;
			}
		}
	}

	public sealed class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
				return new Bounds(transform.TransformPoint(center), Vector3.one * 2f * r);
			}
		}
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider { get; internal set; }
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
		/// <summary>As in Unity: the body's transform when the collider has one, else the collider's.</summary>
		public Transform transform { get { Rigidbody r = rigidbody; return r != null ? r.transform : collider != null ? collider.transform : null; } }
	}

	public struct ContactPoint
	{
		public Vector3 point { get; internal set; }
		/// <summary>Points from the other collider toward this one.</summary>
		public Vector3 normal { get; internal set; }
	}

	/// <summary>What one side of a contact is told about the other: one contact at the middle of the overlap, its normal on the axis of least overlap.</summary>
	public class Collision
	{
		internal Collision(Collider self, Collider other, Bounds a, Bounds b)
		{
			collider = other;
			Vector3 min = Vector3.Max(a.min, b.min), max = Vector3.Min(a.max, b.max), overlap = max - min;
			int axis = overlap.x <= overlap.y && overlap.x <= overlap.z ? 0 : overlap.y <= overlap.z ? 1 : 2;
			Vector3 normal = Vector3.zero;
			normal[axis] = a.center[axis] >= b.center[axis] ? 1 : -1;
			contacts = new[] { new ContactPoint { point = (min + max) * 0.5f, normal = normal } };
			Rigidbody mine = self.attachedRigidbody;
			relativeVelocity = (rigidbody != null ? rigidbody.velocity : Vector3.zero) - (mine != null ? mine.velocity : Vector3.zero);
		}
		public Collider collider { get; }
		public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
		public GameObject gameObject { get { Rigidbody r = rigidbody; return r != null ? r.gameObject : collider.gameObject; } }
		public Transform transform { get { Rigidbody r = rigidbody; return r != null ? r.transform : collider.transform; } }
		/// <summary>The other's velocity less this one's.</summary>
		public Vector3 relativeVelocity { get; }
		public ContactPoint[] contacts { get; }
	}
}
