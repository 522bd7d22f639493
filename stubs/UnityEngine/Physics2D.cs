// Plain stand-in of the Unity engine, written from the calls of the game's scripts: 2D bodies,
// colliders and joints that keep their values, and the point queries. No physics engine runs here.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum RigidbodyConstraints2D { }

	public class PhysicsMaterial2D : Object
	{
		public float bounciness;
	}

	public class Rigidbody2D : Component
	{
		public float mass = 1, drag, angularVelocity, gravityScale = 1;
		public bool isKinematic, freezeRotation;
		public Vector2 velocity, centerOfMass;
		internal Vector2 force;
		internal float torque;
		internal float? turnTo;

		public Vector2 position { get { return transform.position; } }
		public void AddForce(Vector2 f) { force += f; }
		public void AddTorque(float t) { torque += t; }
		public void MoveRotation(float angle) { turnTo = angle; }
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public PhysicsMaterial2D sharedMaterial;

		internal virtual bool Holds(Vector2 point) { return false; }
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
			Vector2 p = (Vector2)transform.InverseTransformPoint(point) - offset;
			return Mathf.Abs(p.x) <= size.x / 2 && Mathf.Abs(p.y) <= size.y / 2;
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
		public bool autoConfigureDistance = true;
	}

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
		public Collider2D collider;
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
		}
		internal static void Step(float h) { }
	}
}
