// Stand-in for the Unity engine: Transform (hierarchy, local/world position, rotation, scale, Find, matrices).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Keeps a parent/child tree of transforms, each with a local position, rotation and scale, and
	/// works out world values by walking up the parents. TransformPoint applies scale, then
	/// rotation, then position at each level on the way to the root, and InverseTransformPoint
	/// undoes these steps from the root down. SetParent reads the world pose before the move and,
	/// when asked to keep it, writes it back afterwards. If the move changes whether the object is
	/// active in the hierarchy, SetParent then refreshes the hierarchy. Any division by a zero
	/// scale gives 0 rather than infinity.
	/// </summary>
	public enum Space
	{
		World = 0,
		Self = 1
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();
		Vector3 m_LocalPosition = new Vector3(0f, 0f, 0f);
		Quaternion m_LocalRotation = new Quaternion(0f, 0f, 0f, 1f);
		Vector3 m_LocalScale = new Vector3(1f, 1f, 1f);

		// ---- Hierarchy ----

		public Transform parent
		{
			get { return m_Parent; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			if (ReferenceEquals(newParent, m_Parent))
			{
				return;
			}
			for (Transform t = newParent; !ReferenceEquals(t, null); t = t.m_Parent)
			{
				if (ReferenceEquals(t, this))
				{
					return;
				}
			}
			Vector3 worldPos = position;
			Quaternion worldRot = rotation;
			Vector3 worldScale = lossyScale;
			bool wasActive = m_GameObject.activeInHierarchy;
			if (!ReferenceEquals(m_Parent, null))
			{
				m_Parent.m_Children.Remove(this);
			}
			m_Parent = newParent;
			if (!ReferenceEquals(newParent, null))
			{
				newParent.m_Children.Add(this);
				if (newParent.m_GameObject.m_IsAsset)
				{
					Engine.MarkAsset(m_GameObject);
				}
			}
			if (worldPositionStays)
			{
				position = worldPos;
				rotation = worldRot;
				Vector3 ps = ReferenceEquals(m_Parent, null) ? new Vector3(1f, 1f, 1f) : m_Parent.lossyScale;
				m_LocalScale = new Vector3(Div(worldScale.x, ps.x), Div(worldScale.y, ps.y), Div(worldScale.z, ps.z));
			}
			if (wasActive != m_GameObject.activeInHierarchy)
			{
				Engine.RefreshHierarchy(m_GameObject);
			}
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (!ReferenceEquals(t.m_Parent, null))
				{
					t = t.m_Parent;
				}
				return t;
			}
		}

		public int GetChildCount() { return m_Children.Count; }

		/// <summary>A child by name; a name with '/' is a path through the children.</summary>
		public Transform Find(string name)
		{
			if (name == null)
			{
				return null;
			}
			Transform current = this;
			foreach (string part in name.Split('/'))
			{
				if (part.Length == 0)
				{
					continue;
				}
				Transform next = null;
				foreach (Transform child in current.m_Children)
				{
					if (!child.m_Destroyed && child.m_GameObject.name == part)
					{
						next = child;
						break;
					}
				}
				if (ReferenceEquals(next, null))
				{
					return null;
				}
				current = next;
			}
			return current;
		}

		public Transform FindChild(string name) { return Find(name); }

		public IEnumerator GetEnumerator()
		{
			return new List<Transform>(m_Children).GetEnumerator();
		}

		// ---- Local values ----

		public Vector3 localPosition
		{
			get { return m_LocalPosition; }
			set { m_LocalPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return m_LocalRotation; }
			set { m_LocalRotation = Quaternion.Normalize(value); }
		}

		public Vector3 localScale
		{
			get { return m_LocalScale; }
			set { m_LocalScale = value; }
		}

		public Vector3 localEulerAngles
		{
			get { return m_LocalRotation.eulerAngles; }
			set { m_LocalRotation = Quaternion.Euler(value); }
		}

		// ---- World values ----

		public Vector3 position
		{
			get { return ReferenceEquals(m_Parent, null) ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = ReferenceEquals(m_Parent, null) ? value : m_Parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return ReferenceEquals(m_Parent, null) ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { m_LocalRotation = Quaternion.Normalize(ReferenceEquals(m_Parent, null) ? value : Inverse(m_Parent.rotation) * value); }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		/// <summary>
		/// This is internal in the stub, while Unity exposes lossyScale publicly. Here it is simply
		/// the component-wise product of the local scales up through the parents.
		/// </summary>
		internal Vector3 lossyScale
		{
			get
			{
				if (ReferenceEquals(m_Parent, null))
				{
					return m_LocalScale;
				}
				Vector3 p = m_Parent.lossyScale;
				return new Vector3(p.x * m_LocalScale.x, p.y * m_LocalScale.y, p.z * m_LocalScale.z);
			}
		}

		public Vector3 right { get { return rotation * new Vector3(1f, 0f, 0f); } }
		public Vector3 up { get { return rotation * new Vector3(0f, 1f, 0f); } }

		// ---- Conversions ----

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 scaled = new Vector3(p.x * m_LocalScale.x, p.y * m_LocalScale.y, p.z * m_LocalScale.z);
			Vector3 r = m_LocalRotation * scaled;
			Vector3 local = new Vector3(r.x + m_LocalPosition.x, r.y + m_LocalPosition.y, r.z + m_LocalPosition.z);
			return ReferenceEquals(m_Parent, null) ? local : m_Parent.TransformPoint(local);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 local = ReferenceEquals(m_Parent, null) ? p : m_Parent.InverseTransformPoint(p);
			Vector3 d = new Vector3(local.x - m_LocalPosition.x, local.y - m_LocalPosition.y, local.z - m_LocalPosition.z);
			Vector3 r = Inverse(m_LocalRotation) * d;
			return new Vector3(Div(r.x, m_LocalScale.x), Div(r.y, m_LocalScale.y), Div(r.z, m_LocalScale.z));
		}

		/// <summary>
		/// This is internal here, whereas TransformDirection is public in Unity.
		/// </summary>
		internal Vector3 TransformDirection(Vector3 direction)
		{
			return rotation * direction;
		}

		public Matrix4x4 worldToLocalMatrix
		{
			get { return ToMatrix(WorldToLocal()); }
		}

		// ---- Movement ----

		public void Translate(Vector3 translation)
		{
			Translate(translation, Space.Self);
		}

		public void Translate(Vector3 translation, Space relativeTo)
		{
			Vector3 d = relativeTo == Space.World ? translation : TransformDirection(translation);
			Vector3 p = position;
			position = new Vector3(p.x + d.x, p.y + d.y, p.z + d.z);
		}

		/// <summary>Old member: turns about a local axis by an angle in radians.</summary>
		public void RotateAroundLocal(Vector3 axis, float angle)
		{
			m_LocalRotation = Quaternion.Normalize(m_LocalRotation * Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis));
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			Vector3 p = position;
			Vector3 d = q * new Vector3(p.x - point.x, p.y - point.y, p.z - point.z);
			position = new Vector3(point.x + d.x, point.y + d.y, point.z + d.z);
			rotation = q * rotation;
		}

		// ---- Rotation and matrix maths ----

		static float Div(float a, float b)
		{
			return b == 0f ? 0f : a / b;
		}

		static Quaternion Inverse(Quaternion q)
		{
			float n = Quaternion.Dot(q, q);
			if (n == 0f)
			{
				return Quaternion.identity;
			}
			return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
		}

		static float[] RotationMatrix(Quaternion q)
		{
			Vector3 c0 = q * new Vector3(1f, 0f, 0f);
			Vector3 c1 = q * new Vector3(0f, 1f, 0f);
			Vector3 c2 = q * new Vector3(0f, 0f, 1f);
			return new float[] { c0.x, c1.x, c2.x, c0.y, c1.y, c2.y, c0.z, c1.z, c2.z };
		}

		// 4x4 matrices as row-major float[16]
		static float[] InverseTrs(Vector3 t, Quaternion q, Vector3 s)
		{
			float[] r = RotationMatrix(q);
			float ix = Div(1f, s.x), iy = Div(1f, s.y), iz = Div(1f, s.z);
			// (T R S)^-1 = S^-1 R^T T^-1
			float[] m = new float[]
			{
				r[0] * ix, r[3] * ix, r[6] * ix, 0f,
				r[1] * iy, r[4] * iy, r[7] * iy, 0f,
				r[2] * iz, r[5] * iz, r[8] * iz, 0f,
				0f, 0f, 0f, 1f
			};
			for (int row = 0; row < 3; row++)
			{
				m[row * 4 + 3] = -(m[row * 4] * t.x + m[row * 4 + 1] * t.y + m[row * 4 + 2] * t.z);
			}
			return m;
		}

		static float[] Mul(float[] a, float[] b)
		{
			float[] m = new float[16];
			for (int r = 0; r < 4; r++)
			{
				for (int c = 0; c < 4; c++)
				{
					float sum = 0f;
					for (int k = 0; k < 4; k++)
					{
						sum += a[r * 4 + k] * b[k * 4 + c];
					}
					m[r * 4 + c] = sum;
				}
			}
			return m;
		}

		float[] WorldToLocal()
		{
			float[] inv = InverseTrs(m_LocalPosition, m_LocalRotation, m_LocalScale);
			return ReferenceEquals(m_Parent, null) ? inv : Mul(inv, m_Parent.WorldToLocal());
		}

		static Matrix4x4 ToMatrix(float[] m)
		{
			Matrix4x4 result = Matrix4x4.identity;
			for (int r = 0; r < 4; r++)
			{
				for (int c = 0; c < 4; c++)
				{
					result[r, c] = m[r * 4 + c];
				}
			}
			return result;
		}
	}
}
