// Stand-in for the Unity engine: Collider and its box-like kinds (BoxCollider, CapsuleCollider). The
// physics is 2D in x/y: every collider is an axis-aligned box built from its centre, size and the
// transform's scale; z is ignored.
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		private bool m_Enabled = true;
		private bool m_IsTrigger;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }

		// The Rigidbody on this object or the nearest parent holding one.
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody body = t.gameObject.GetComponent<Rigidbody>();
					if (body != null) return body;
				}
				return null;
			}
		}

		public Bounds bounds
		{
			get
			{
				Vector3 center, half;
				GetWorldBox(out center, out half);
				return new Bounds(center, half * 2f);
			}
		}

		// Local box of the collider: centre and full size before the transform is applied.
		internal virtual void GetLocalBox(out Vector3 center, out Vector3 size)
		{
			center = Vector3.zero;
			size = Vector3.one;
		}

		// World axis-aligned box (centre and half extents).
		internal void GetWorldBox(out Vector3 center, out Vector3 half)
		{
			Vector3 localCenter, localSize;
			GetLocalBox(out localCenter, out localSize);
			Vector3 scale = LossyScale(transform);
			Quaternion rot = transform.rotation;
			center = transform.position + rot * Vector3.Scale(localCenter, scale);
			Vector3 h = Vector3.Scale(localSize, scale) * 0.5f;
			Vector3 ax = rot * new Vector3(h.x, 0f, 0f);
			Vector3 ay = rot * new Vector3(0f, h.y, 0f);
			Vector3 az = rot * new Vector3(0f, 0f, h.z);
			half = new Vector3(
				Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
				Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
				Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
		}

		internal static Vector3 LossyScale(Transform t)
		{
			Vector3 s = Vector3.one;
			for (; t != null; t = t.parent)
			{
				s = Vector3.Scale(s, t.localScale);
			}
			return s;
		}
	}

	public class BoxCollider : Collider
	{
		private Vector3 m_Center = Vector3.zero;
		private Vector3 m_Size = Vector3.one;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public Vector3 size { get { return m_Size; } set { m_Size = value; } }
		// Old name: half the size.
		public Vector3 extents { get { return m_Size * 0.5f; } set { m_Size = value * 2f; } }

		internal override void GetLocalBox(out Vector3 center, out Vector3 size)
		{
			center = m_Center;
			size = new Vector3(Math.Abs(m_Size.x), Math.Abs(m_Size.y), Math.Abs(m_Size.z));
		}
	}

	// A capsule 2 units tall along y about the object's origin, 2 x radius wide.
	public class CapsuleCollider : Collider
	{
		private const float Height = 2f;
		private float m_Radius = 0.5f;

		public float radius { get { return m_Radius; } set { m_Radius = value; } }

		internal override void GetLocalBox(out Vector3 center, out Vector3 size)
		{
			center = Vector3.zero;
			float d = Math.Abs(m_Radius) * 2f;
			size = new Vector3(d, Math.Max(Height, d), d);
		}
	}
}
