// Plain stand-in of the Unity engine, written from the calls of the game's scripts: a place, a turn
// about z and a scale, each relative to the parent, as the scripts of this 2D game use them.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// World place, turn and size are reached by walking up the parent chain, scaling, turning
	/// about z and offsetting at each level, and the inverse undoes them in the reverse order.
	/// </summary>
	public class Transform : Component
	{
		Vector3 local;
		float localAngle;
		Vector3 scale = new Vector3(1, 1, 1);
		Transform up_;
		internal readonly List<Transform> children = new List<Transform>();

		/// <summary>Setting the parent keeps the world place, turn and size.</summary>
		public Transform parent
		{
			get { return up_; }
			set
			{
				Vector3 position = this.position, lossy = lossyScale;
				float angle = this.angle;
				if (up_ != null) up_.children.Remove(this);
				up_ = value;
				if (value != null) value.children.Add(this);
				this.position = position;
				this.angle = angle;
				Vector3 above = value == null ? new Vector3(1, 1, 1) : value.lossyScale;
				scale = new Vector3(lossy.x / above.x, lossy.y / above.y, lossy.z / above.z);
			}
		}
		public Transform root { get { return up_ == null ? this : up_.root; } }

		public Vector3 localPosition { get { return local; } set { local = value; } }
		public Vector3 position
		{
			get { return up_ == null ? local : up_.TransformPoint(local); }
			set { local = up_ == null ? value : up_.InverseTransformPoint(value); }
		}
		internal float angle
		{
			get { return (up_ == null ? 0 : up_.angle) + localAngle; }
			set { localAngle = value - (up_ == null ? 0 : up_.angle); }
		}
		public Quaternion rotation { get { return new Quaternion(angle); } set { angle = value.angle; } }
		public Vector3 localScale { get { return scale; } set { scale = value; } }
		public Vector3 lossyScale
		{
			get { return up_ == null ? scale : Vector3.Scale(up_.lossyScale, scale); }
		}
		public Vector3 up { get { return Turn(new Vector3(0, 1, 0), angle); } }
		public Vector3 right { get { return Turn(new Vector3(1, 0, 0), angle); } }

		/// <summary>
		/// Only the z part of eulers is used; Unity would also turn about x and y.
		/// </summary>
		public void Rotate(Vector3 eulers) { localAngle += eulers.z; }

		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 inParent = local + Turn(Vector3.Scale(scale, point), localAngle);
			return up_ == null ? inParent : up_.TransformPoint(inParent);
		}
		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 inParent = up_ == null ? point : up_.InverseTransformPoint(point);
			Vector3 p = Turn(inParent - local, -localAngle);
			return new Vector3(p.x / scale.x, p.y / scale.y, p.z / scale.z);
		}

		internal void CopyLocal(Transform source, Transform parent)
		{
			up_ = parent;
			if (parent != null) parent.children.Add(this);
			local = source.local;
			localAngle = source.localAngle;
			scale = source.scale;
		}

		static Vector3 Turn(Vector3 v, float degrees)
		{
			float c = Mathf.Cos(degrees * Mathf.Deg2Rad), s = Mathf.Sin(degrees * Mathf.Deg2Rad);
			return new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
		}
	}
}
