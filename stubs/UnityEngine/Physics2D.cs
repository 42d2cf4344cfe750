// Stand-in for Unity's 2D physics (plain): Rigidbody2D integrates gravity, drag and velocity in the
// fixed step; box and circle colliders have bounds; overlapping colliders (at least one with a body)
// get OnTriggerEnter2D/Stay2D/Exit2D or OnCollisionEnter2D/Stay2D/Exit2D with a contact point and
// normal; Collider2D.Distance measures the gap between two shapes; a WheelJoint2D's motor turns its wheel.
// No other response: no bounce, no friction, nothing is pushed apart.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Physics2D
	{
		public static Vector2 gravity { get; set; } = new Vector2(0, -9.81f);
		static HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();
		/// <summary>The pairs touching after the last step, by instance ids (lower first), and whether each is a trigger pair.</summary>
		static Dictionary<(int, int), (Collider2D a, Collider2D b, bool trigger)> touching = new Dictionary<(int, int), (Collider2D, Collider2D, bool)>();

		static Physics2D() { Engine.fixedSteps.Add(Step); }
		internal static void Reset() { gravity = new Vector2(0, -9.81f); ignoredLayers.Clear(); touching.Clear(); }

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
		{
			(int, int) key = (Mathf.Min(layer1, layer2), Mathf.Max(layer1, layer2));
			if (ignore) ignoredLayers.Add(key); else ignoredLayers.Remove(key);
		}

		/// <summary>One fixed step: bodies move, then touching pairs get Enter/Stay, pairs that came apart (or lost a collider) get Exit.</summary>
		static void Step(float dt)
		{
			foreach (WheelJoint2D joint in Engine.FindObjects(typeof(WheelJoint2D), false).Cast<WheelJoint2D>().ToList()) joint.Drive();
			foreach (Rigidbody2D body in Engine.FindObjects(typeof(Rigidbody2D), false).Cast<Rigidbody2D>().ToList()) body.Integrate(dt);
			List<Collider2D> colliders = Engine.FindObjects(typeof(Collider2D), false).Cast<Collider2D>().Where(c => c.enabled).OrderBy(c => c.GetInstanceID()).ToList();
			Dictionary<Collider2D, Rigidbody2D> bodies = colliders.ToDictionary(c => c, c => c.attachedRigidbody);
			Dictionary<Collider2D, Bounds> boxes = colliders.ToDictionary(c => c, c => c.bounds);
			Dictionary<(int, int), (Collider2D a, Collider2D b, bool trigger)> now = new Dictionary<(int, int), (Collider2D, Collider2D, bool)>();
			List<(Collider2D a, Collider2D b, string phase, bool trigger, Vector2 point, Vector2 normal)> messages = new List<(Collider2D, Collider2D, string, bool, Vector2, Vector2)>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider2D a = colliders[i], b = colliders[j];
					Rigidbody2D ra = bodies[a], rb = bodies[b];
					if ((ra == null && rb == null) || ra == rb) continue;
					if (ignoredLayers.Contains((Mathf.Min(a.gameObject.layer, b.gameObject.layer), Mathf.Max(a.gameObject.layer, b.gameObject.layer)))) continue;
					if (!Intersect(boxes[a], boxes[b]) || !Overlap(a, b, out Vector2 point, out Vector2 normal)) continue;
					bool trigger = a.isTrigger || b.isTrigger;
					(int, int) key = (a.GetInstanceID(), b.GetInstanceID());
					now[key] = (a, b, trigger);
					messages.Add((a, b, touching.ContainsKey(key) ? "Stay" : "Enter", trigger, point, normal));
				}
			foreach (var old in touching)
				if (!now.ContainsKey(old.Key)) messages.Add((old.Value.a, old.Value.b, "Exit", old.Value.trigger, Vector2.zero, Vector2.zero));
			touching = now;
			foreach (var m in messages)
			{
				Send(m.a, m.b, m.phase, m.trigger, m.point, m.normal);
				Send(m.b, m.a, m.phase, m.trigger, m.point, -m.normal);
			}
		}

		/// <summary>The message to the collider's object and to its body's object; a collision's normal points from the other collider to this one.</summary>
		static void Send(Collider2D self, Collider2D other, string phase, bool trigger, Vector2 point, Vector2 normal)
		{
			object arg = trigger ? (object)other : new Collision2D
			{
				collider = other,
				rigidbody = other.attachedRigidbody,
				contacts = phase == "Exit" ? new ContactPoint2D[0] : new[] { new ContactPoint2D { point = point, normal = normal } },
			};
			string name = (trigger ? "OnTrigger" : "OnCollision") + phase + "2D";
			List<GameObject> receivers = new List<GameObject> { self.gameObject };
			Rigidbody2D body = self.attachedRigidbody;
			if (body != null && body.gameObject != self.gameObject) receivers.Add(body.gameObject);
			foreach (GameObject go in receivers)
				if (go != null && go.activeInHierarchy) Engine.SendMessageToObject(go, name, arg);
		}

		/// <summary>Whether two boxes meet in x and y (a shape lies inside its bounds, so shapes whose bounds do not meet cannot overlap).</summary>
		static bool Intersect(Bounds a, Bounds b) { return a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y; }

		/// <summary>Circles by distance, boxes by their bounds; normal points from b to a, point is on or inside both.</summary>
		static bool Overlap(Collider2D a, Collider2D b, out Vector2 point, out Vector2 normal)
		{
			if (a is CircleCollider2D ca && b is CircleCollider2D cb)
			{
				Vector2 d = ca.center - cb.center;
				normal = d.sqrMagnitude > 0 ? d.normalized : Vector2.up;
				point = cb.center + normal * cb.worldRadius;
				return d.magnitude < ca.worldRadius + cb.worldRadius;
			}
			if (b is CircleCollider2D && !(a is CircleCollider2D))
			{
				bool hit = Overlap(b, a, out point, out normal);
				normal = -normal;
				return hit;
			}
			Bounds ba = a.bounds, bb = b.bounds;
			if (a is CircleCollider2D circle)
			{
				Vector2 c = circle.center;
				Vector2 p = new Vector2(Mathf.Clamp(c.x, bb.min.x, bb.max.x), Mathf.Clamp(c.y, bb.min.y, bb.max.y));
				if (p != c)
				{
					point = p;
					normal = (c - p).normalized;
					return (c - p).magnitude < circle.worldRadius;
				}
			}
			float ox = Mathf.Min(ba.max.x, bb.max.x) - Mathf.Max(ba.min.x, bb.min.x);
			float oy = Mathf.Min(ba.max.y, bb.max.y) - Mathf.Max(ba.min.y, bb.min.y);
			point = new Vector2((Mathf.Min(ba.max.x, bb.max.x) + Mathf.Max(ba.min.x, bb.min.x)) * 0.5f, (Mathf.Min(ba.max.y, bb.max.y) + Mathf.Max(ba.min.y, bb.min.y)) * 0.5f);
			normal = ox < oy ? new Vector2(ba.center.x >= bb.center.x ? 1 : -1, 0) : new Vector2(0, ba.center.y >= bb.center.y ? 1 : -1);
			return ox > 0 && oy > 0;
		}
	}

	/// <summary>A dynamic body: each fixed step adds gravity × gravityScale, applies drag, and moves and turns the transform.</summary>
	public sealed class Rigidbody2D : Component
	{
		public Vector2 velocity { get; set; }
		/// <summary>Degrees per second about z.</summary>
		public float angularVelocity { get; set; }
		public float gravityScale { get; set; } = 1f;
		public float drag { get; set; }
		public float angularDrag { get; set; } = 0.05f;

		internal void Integrate(float dt)
		{
			velocity = (velocity + Physics2D.gravity * gravityScale * dt) * (1f / (1f + dt * drag));
			angularVelocity *= 1f / (1f + dt * angularDrag);
			transform.position += (Vector3)(velocity * dt);
			if (angularVelocity != 0) transform.rotation = Quaternion.Euler(0, 0, angularVelocity * dt) * transform.rotation;
		}
	}

	/// <summary>A 2D collider: its shape is placed by the transform (z is ignored); a collider with no body of its own or above is static.</summary>
	public abstract class Collider2D : Behaviour
	{
		public bool isTrigger { get; set; }
		public Vector2 offset { get; set; }
		internal Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }
		internal Vector2 center { get { return transform.TransformPoint(offset); } }
		public abstract Bounds bounds { get; }

		/// <summary>The gap between the two shapes (negative when they overlap): circles by their centres and radii, boxes by their bounds. Invalid when either collider is off.</summary>
		public ColliderDistance2D Distance(Collider2D collider)
		{
			ColliderDistance2D result = new ColliderDistance2D { isValid = collider != null && isActiveAndEnabled && collider.isActiveAndEnabled };
			if (!result.isValid) return result;
			if (this is CircleCollider2D a && collider is CircleCollider2D b) { result.distance = (a.center - b.center).magnitude - a.worldRadius - b.worldRadius; return result; }
			CircleCollider2D circle = this as CircleCollider2D ?? collider as CircleCollider2D;
			Bounds box = (circle == this ? collider : this).bounds;
			if (circle != null)
			{
				Vector2 c = circle.center;
				Vector2 p = new Vector2(Mathf.Clamp(c.x, box.min.x, box.max.x), Mathf.Clamp(c.y, box.min.y, box.max.y));
				float inside = Mathf.Min(Mathf.Min(c.x - box.min.x, box.max.x - c.x), Mathf.Min(c.y - box.min.y, box.max.y - c.y));
				result.distance = (p != c ? (c - p).magnitude : -inside) - circle.worldRadius;
				return result;
			}
			Bounds other = collider.bounds;
			float dx = Mathf.Max(other.min.x - box.max.x, box.min.x - other.max.x), dy = Mathf.Max(other.min.y - box.max.y, box.min.y - other.max.y);
			result.distance = dx > 0 && dy > 0 ? Mathf.Sqrt(dx * dx + dy * dy) : Mathf.Max(dx, dy);
			return result;
		}
	}

	/// <summary>What Collider2D.Distance answers.</summary>
	public struct ColliderDistance2D
	{
		public float distance { get; set; }
		public bool isValid { get; set; }
	}

	/// <summary>A wheel on its body: while useMotor is on, each fixed step turns the connected body (the wheel) at motor.motorSpeed degrees per second relative to this body.</summary>
	public sealed class WheelJoint2D : Behaviour
	{
		public Rigidbody2D connectedBody { get; set; }
		public bool useMotor { get; set; }
		public JointMotor2D motor { get; set; }

		internal void Drive()
		{
			if (!useMotor || connectedBody == null || !isActiveAndEnabled) return;
			Rigidbody2D body = GetComponentInParent<Rigidbody2D>();
			connectedBody.angularVelocity = (body != null ? body.angularVelocity : 0f) + motor.motorSpeed;
		}
	}

	public struct JointMotor2D
	{
		public float motorSpeed { get; set; }
	}

	public sealed class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;
		/// <summary>The box's four corners, scaled, turned and placed by the transform.</summary>
		public override Bounds bounds
		{
			get
			{
				Bounds b = new Bounds(transform.TransformPoint(offset), Vector3.zero);
				foreach (Vector2 corner in new[] { new Vector2(-1, -1), new Vector2(-1, 1), new Vector2(1, -1), new Vector2(1, 1) })
					b.Encapsulate(transform.TransformPoint(offset + Vector2.Scale(corner, size) * 0.5f));
				return new Bounds(new Vector3(b.center.x, b.center.y, transform.position.z), new Vector3(b.size.x, b.size.y, 0));
			}
		}
	}

	public sealed class CircleCollider2D : Collider2D
	{
		public float radius { get; set; } = 0.5f;
		internal float worldRadius { get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)); } }
		public override Bounds bounds { get { Vector2 c = center; return new Bounds(new Vector3(c.x, c.y, transform.position.z), new Vector3(worldRadius * 2, worldRadius * 2, 0)); } }
	}

	/// <summary>What OnCollision*2D receives: the other collider and its body, and the contacts (none on Exit).</summary>
	public class Collision2D
	{
		public Collider2D collider { get; internal set; }
		public Rigidbody2D rigidbody { get; internal set; }
		public GameObject gameObject { get { return rigidbody != null ? rigidbody.gameObject : collider.gameObject; } }
		public ContactPoint2D[] contacts { get; internal set; }
	}

	public struct ContactPoint2D
	{
		public Vector2 point { get; internal set; }
		public Vector2 normal { get; internal set; }
	}
}
