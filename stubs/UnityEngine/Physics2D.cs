// Plain stand-in of the Unity engine, written from the calls of the game's scripts: plain 2D physics.
// Bodies move by their forces, springs pull them, circles touch, and the scripts hear of contacts;
// the point queries find colliders. It is not the engine's physics.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Physics2D.Step is the one entry point. Each call it reads every Rigidbody2D, SpringJoint2D
	/// and enabled collider afresh. Between calls it keeps only the last step's touching pairs,
	/// which tells an enter message from a stay message. Clear empties those pairs and both ignore
	/// lists.
	/// </summary>
	public enum RigidbodyConstraints2D { FreezePosition = 3, FreezeAll = 7 }

	public class PhysicsMaterial2D : Object
	{
		public float bounciness;
	}

	public class Rigidbody2D : Component
	{
		/// <summary>
		/// gravityScale is never read here, so no gravity acts on any body, while Unity pulls each
		/// body by the global gravity times gravityScale.
		/// </summary>
		public float mass = 1, drag, angularVelocity, gravityScale = 1;
		public bool isKinematic, freezeRotation;
		public Vector2 velocity, centerOfMass;
		public RigidbodyConstraints2D constraints;
		internal Vector2 force;
		internal float torque;
		internal float? turnTo;

		// A body frozen in place stands as still as a kinematic one.
		internal bool Fixed { get { return isKinematic || (constraints & RigidbodyConstraints2D.FreezePosition) == RigidbodyConstraints2D.FreezePosition; } }

		public Vector2 position { get { return transform.position; } }
		public void AddForce(Vector2 f) { force += f; }
		/// <summary>
		/// At the step, torque turns the body by torque divided by mass, in degrees, where Unity
		/// divides by the body's inertia.
		/// </summary>
		public void AddTorque(float t) { torque += t; }
		public void MoveRotation(float angle) { turnTo = angle; }
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public PhysicsMaterial2D sharedMaterial;

		internal virtual bool Holds(Vector2 point) { return false; }

		internal Rigidbody2D Body()
		{
			for (Transform t = transform; t != null; t = t.parent)
				if (t.GetComponent<Rigidbody2D>() != null) return t.GetComponent<Rigidbody2D>();
			return null;
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
		internal float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * System.Math.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)); } }
		internal override bool Holds(Vector2 point) { return Vector2.Distance(point, transform.position) <= WorldRadius; }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
		public Vector2 offset;
		internal override bool Holds(Vector2 point)
		{
			Nearest(point, out bool inside);
			return inside;
		}

		/// <summary>The point of the box nearest a point outside it, or of its nearest side from inside.</summary>
		internal Vector2 Nearest(Vector2 point, out bool inside)
		{
			Vector2 p = (Vector2)transform.InverseTransformPoint(point) - offset, half = size / 2;
			Vector2 q = new Vector2(Mathf.Clamp(p.x, -half.x, half.x), Mathf.Clamp(p.y, -half.y, half.y));
			inside = q.x == p.x && q.y == p.y;
			if (inside && half.x - Mathf.Abs(p.x) < half.y - Mathf.Abs(p.y)) q.x = half.x * Mathf.Sign(p.x);
			else if (inside) q.y = half.y * Mathf.Sign(p.y);
			return transform.TransformPoint(q + offset);
		}
	}

	public class PolygonCollider2D : Collider2D
	{
		public Vector2[] points;
		internal override bool Holds(Vector2 point)
		{
			Vector2 p = transform.InverseTransformPoint(point);
			bool inside = false;
			for (int i = 0, j = points.Length - 1; i < points.Length; j = i++)
				if ((points[i].y > p.y) != (points[j].y > p.y) && p.x < (points[j].x - points[i].x) * (p.y - points[i].y) / (points[j].y - points[i].y) + points[i].x)
					inside = !inside;
			return inside;
		}
	}

	public class Joint2D : Behaviour
	{
		public Rigidbody2D connectedBody;
		public bool enableCollision;
		internal Vector2 anchorPoint;
		// With no connected body, the joint holds to the world point where its body stood when added.
		internal void Anchor() { anchorPoint = transform.position; }
	}

	public class SpringJoint2D : Joint2D
	{
		public float distance = 1, frequency = 1, dampingRatio;
		/// <summary>
		/// autoConfigureDistance is never read, so the spring keeps distance as set (default 1),
		/// where Unity, with it true, takes the distance from the bodies' separation.
		/// </summary>
		public bool autoConfigureDistance = true;
	}

	/// <summary>
	/// No step solves slider joints, so they hold nothing, unlike Unity, which keeps the body on a
	/// line.
	/// </summary>
	public class SliderJoint2D : Joint2D
	{
		public bool autoConfigureAngle = true;
		public float angle;
		public Vector2 connectedAnchor;
	}

	public struct ContactPoint2D
	{
		public Vector2 point;
	}

	/// <summary>A touch as one of its two objects sees it: the other's parts.</summary>
	public class Collision2D
	{
		public Vector2 relativeVelocity;
		public Rigidbody2D rigidbody;
		internal Collider2D collider;
		public ContactPoint2D[] contacts;
		public Transform transform { get { return collider.transform; } }
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
	}

	public static class Physics2D
	{
		static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();
		static readonly HashSet<(Collider2D, Collider2D)> ignoredPairs = new HashSet<(Collider2D, Collider2D)>();

		public static void IgnoreLayerCollision(int layer1, int layer2)
		{
			ignoredLayers.Add((layer1, layer2));
			ignoredLayers.Add((layer2, layer1));
		}
		public static void IgnoreCollision(Collider2D collider1, Collider2D collider2)
		{
			ignoredPairs.Add((collider1, collider2));
			ignoredPairs.Add((collider2, collider1));
		}

		/// <summary>An enabled collider on one of the mask's layers that holds the point.</summary>
		public static Collider2D OverlapPoint(Vector2 point, int layerMask)
		{
			return Colliders().FirstOrDefault(c => (layerMask & 1 << c.gameObject.layer) != 0 && c.Holds(point));
		}
		/// <summary>Only the zero-length cast is called: it hits an enabled collider that holds the point.</summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
		{
			return new RaycastHit2D { collider = Colliders().FirstOrDefault(c => c.Holds(origin)) };
		}

		static IEnumerable<Collider2D> Colliders() { return Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled); }

		internal static void Clear()
		{
			ignoredLayers.Clear();
			ignoredPairs.Clear();
			touching.Clear();
		}

		class Contact
		{
			public Collider2D a, b;
			public Rigidbody2D bodyA, bodyB;
			public Vector2 normal, point, closing;
			public float depth, target, push;
		}

		class Spring
		{
			public Rigidbody2D a, b;
			public Vector2 axis;
			public float bias, gamma, mass, push;
		}

		static Dictionary<(Collider2D, Collider2D), Contact> touching = new Dictionary<(Collider2D, Collider2D), Contact>();

		static float Inverse(Rigidbody2D body) { return body == null || body.Fixed ? 0 : 1 / body.mass; }
		static Vector2 Velocity(Rigidbody2D body) { return body == null ? Vector2.zero : body.velocity; }

		/// <summary>
		/// One step: forces and drag change the velocities, springs and contacts are solved on them as
		/// soft and hard constraints, the bodies move, then the scripts hear of their contacts.
		/// </summary>
		internal static void Step(float h)
		{
			List<Rigidbody2D> bodies = Object.FindObjectsOfType<Rigidbody2D>().ToList();
			foreach (Rigidbody2D b in bodies.Where(b => !b.Fixed))
			{
				b.velocity = (b.velocity + b.force * (h / b.mass)) / (1 + h * b.drag);
				b.angularVelocity = b.freezeRotation ? 0 : (b.angularVelocity + b.torque * h / b.mass * Mathf.Rad2Deg) / (1 + h * b.drag);
			}
			foreach (Rigidbody2D b in bodies)
			{
				b.force = Vector2.zero;
				b.torque = 0;
			}

			List<Spring> springs = new List<Spring>();
			HashSet<(Rigidbody2D, Rigidbody2D)> joined = new HashSet<(Rigidbody2D, Rigidbody2D)>();
			foreach (SpringJoint2D j in Object.FindObjectsOfType<SpringJoint2D>().Where(j => j.enabled))
			{
				Rigidbody2D a = j.GetComponent<Rigidbody2D>(), b = j.connectedBody;
				if (!j.enableCollision && b != null)
				{
					joined.Add((a, b));
					joined.Add((b, a));
				}
				float inverse = Inverse(a) + Inverse(b);
				if (inverse == 0 || j.frequency <= 0) continue;
				Vector2 d = (b == null ? j.anchorPoint : (Vector2)b.transform.position) - (Vector2)a.transform.position;
				float mass = 1 / inverse, omega = 2 * Mathf.PI * j.frequency, k = mass * omega * omega;
				float gamma = 1 / (h * (2 * mass * j.dampingRatio * omega + h * k));
				springs.Add(new Spring { a = a, b = b, axis = d.normalized, gamma = gamma, bias = (d.magnitude - j.distance) * h * k * gamma, mass = 1 / (inverse + gamma) });
			}

			Dictionary<(Collider2D, Collider2D), Contact> now = new Dictionary<(Collider2D, Collider2D), Contact>();
			List<Shape> colliders = Colliders().Select(c => new Shape(c)).ToList();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Contact c = Touch(colliders[i], colliders[j], joined);
					if (c != null) now[(c.a, c.b)] = c;
				}
			List<Contact> solid = now.Values.Where(c => !c.a.isTrigger && !c.b.isTrigger).ToList();
			foreach (Contact c in solid)
			{
				float bounce = System.Math.Max(c.a.sharedMaterial == null ? 0 : c.a.sharedMaterial.bounciness, c.b.sharedMaterial == null ? 0 : c.b.sharedMaterial.bounciness);
				float closing = Vector2.Dot(c.closing, c.normal);
				c.target = System.Math.Max(closing < -1 ? -bounce * closing : 0, 0.2f / h * System.Math.Max(c.depth - 0.01f, 0));
			}

			for (int pass = 0; pass < 10; pass++)
			{
				foreach (Spring s in springs)
				{
					float impulse = -s.mass * (Vector2.Dot(Velocity(s.b) - Velocity(s.a), s.axis) + s.bias + s.gamma * s.push);
					s.push += impulse;
					Apply(s.a, s.b, s.axis * impulse);
				}
				foreach (Contact c in solid)
				{
					float inverse = Inverse(c.bodyA) + Inverse(c.bodyB);
					float push = System.Math.Max(c.push + (c.target - Vector2.Dot(Velocity(c.bodyB) - Velocity(c.bodyA), c.normal)) / inverse, 0);
					Apply(c.bodyA, c.bodyB, c.normal * (push - c.push));
					c.push = push;
				}
			}

			// A body keeps its own place when its parent body moves: parents are set first.
			var places = bodies.Select(b => (b, p: b.transform.position, angle: b.turnTo ?? b.transform.rotation.angle + (b.Fixed ? 0 : b.angularVelocity * h))).ToList();
			foreach (var (b, p, angle) in places.OrderBy(x => Depth(x.b.transform)))
			{
				b.transform.position = b.Fixed ? p : new Vector3(p.x + b.velocity.x * h, p.y + b.velocity.y * h, p.z);
				b.transform.rotation = new Quaternion(angle);
				b.turnTo = null;
			}

			Dictionary<(Collider2D, Collider2D), Contact> before = touching;
			touching = now;
			foreach (KeyValuePair<(Collider2D, Collider2D), Contact> pair in now)
			{
				Contact c = pair.Value;
				if (c.a.isTrigger || c.b.isTrigger)
				{
					if (!before.ContainsKey(pair.Key)) Tell(c.a, c.b, "OnTriggerEnter2D", c.b, c.a);
					Tell(c.a, c.b, "OnTriggerStay2D", c.b, c.a);
				}
				else
				{
					string message = before.ContainsKey(pair.Key) ? "OnCollisionStay2D" : "OnCollisionEnter2D";
					ContactPoint2D[] points = { new ContactPoint2D { point = c.point } };
					Tell(c.a, c.b, message, new Collision2D { relativeVelocity = c.closing, rigidbody = c.bodyB, collider = c.b, contacts = points }, new Collision2D { relativeVelocity = -c.closing, rigidbody = c.bodyA, collider = c.a, contacts = points });
				}
			}
			// Only trigger pairs get an exit message; Unity also sends OnCollisionExit2D when a
			// solid touch ends.
			foreach (KeyValuePair<(Collider2D, Collider2D), Contact> pair in before)
				if (!now.ContainsKey(pair.Key) && (pair.Value.a.isTrigger || pair.Value.b.isTrigger)) Tell(pair.Value.a, pair.Value.b, "OnTriggerExit2D", pair.Value.b, pair.Value.a);
		}

		static void Apply(Rigidbody2D a, Rigidbody2D b, Vector2 impulse)
		{
			if (Inverse(a) > 0) a.velocity -= impulse * Inverse(a);
			if (Inverse(b) > 0) b.velocity += impulse * Inverse(b);
		}

		static int Depth(Transform t) { return t.parent == null ? 0 : 1 + Depth(t.parent); }

		// Each side hears of the other, if both still stand.
		static void Tell(Collider2D a, Collider2D b, string message, object toA, object toB)
		{
			if (a == null || b == null) return;
			foreach (MonoBehaviour m in a.gameObject.GetComponents<MonoBehaviour>()) Engine.Send(m, message, toA);
			foreach (MonoBehaviour m in b.gameObject.GetComponents<MonoBehaviour>()) Engine.Send(m, message, toB);
		}

		/// <summary>A collider as a step sees it: its body, and a circle that holds it.</summary>
		class Shape
		{
			public Collider2D collider;
			public Rigidbody2D body;
			public Vector2 centre;
			public float radius;

			public Shape(Collider2D c)
			{
				collider = c;
				body = c.Body();
				BoxCollider2D box = c as BoxCollider2D;
				centre = box == null ? c.transform.position : c.transform.TransformPoint(box.offset);
				radius = c is CircleCollider2D circle ? circle.WorldRadius : box == null ? 0 : Vector3.Scale(c.transform.lossyScale, box.size / 2).magnitude;
			}
		}

		/// <summary>The touch of two colliders, with its normal from a to b, or null.</summary>
		static Contact Touch(Shape first, Shape second, HashSet<(Rigidbody2D, Rigidbody2D)> joined)
		{
			Collider2D a = first.collider, b = second.collider;
			Rigidbody2D bodyA = first.body, bodyB = second.body;
			if ((object)bodyA == bodyB || Vector2.Distance(first.centre, second.centre) >= first.radius + second.radius) return null;
			if (ignoredLayers.Contains((a.gameObject.layer, b.gameObject.layer)) || ignoredPairs.Contains((a, b)) || joined.Contains((bodyA, bodyB))) return null;
			if (!a.isTrigger && !b.isTrigger && Inverse(bodyA) + Inverse(bodyB) == 0) return null;
			if (b is CircleCollider2D && !(a is CircleCollider2D)) return Touch(second, first, joined);
			// Only circle-circle and circle-box pairs can touch. Two boxes, or any pair with a
			// polygon, never collide here, unlike Unity.
			if (!(a is CircleCollider2D)) return null;
			Vector2 centre = first.centre, nearest, normal;
			float depth;
			if (b is CircleCollider2D)
			{
				nearest = second.centre;
				normal = (nearest - centre).normalized;
				depth = first.radius + second.radius - Vector2.Distance(centre, nearest);
			}
			else if (b is BoxCollider2D box)
			{
				nearest = box.Nearest(centre, out bool inside);
				normal = (inside ? centre - nearest : nearest - centre).normalized;
				depth = first.radius + (inside ? 1 : -1) * Vector2.Distance(centre, nearest);
			}
			else return null;
			if (depth <= 0) return null;
			return new Contact { a = a, b = b, bodyA = bodyA, bodyB = bodyB, normal = normal, depth = depth, point = centre + normal * first.radius, closing = Velocity(bodyB) - Velocity(bodyA) };
		}
	}
}
