// Stand-in for the Unity engine: Rigidbody and ForceMode. Physics.Step integrates gravity, the velocity
// changes of AddForce and drag for non-kinematic bodies and moves them (x then y), stopping at solid
// colliders. A body's mass is 1.
using System;

namespace UnityEngine
{
	public enum ForceMode
	{
		Impulse = 1,
		VelocityChange = 2
	}

	public class Rigidbody : Component
	{
		private Vector3 m_Velocity = Vector3.zero;
		private bool m_UseGravity = true;
		private bool m_IsKinematic;
		private float m_Drag;

		public bool useGravity { get { return m_UseGravity; } set { m_UseGravity = value; } }
		public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }
		public float drag { get { return m_Drag; } set { m_Drag = value; } }

		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (m_IsKinematic)
			{
				return;
			}
			// With a mass of 1 an impulse and a velocity change are the same.
			m_Velocity += force;
		}

		// One physics step: integrate and move; called by Physics.Step for non-kinematic bodies.
		internal void Integrate(float dt)
		{
			if (m_UseGravity)
			{
				m_Velocity += Physics.gravity * dt;
			}
			m_Velocity *= Mathf.Clamp01(1f - m_Drag * dt);

			Vector3 motion = m_Velocity * dt;
			if (motion == Vector3.zero)
			{
				return;
			}
			Vector3 before = transform.position;
			CollisionFlags flags;
			Vector3 done = Physics.MoveBody(this, motion, out flags);
			transform.position = before + done;
			foreach (Collider c in GetComponentsInChildren<Collider>())
			{
				if (c.attachedRigidbody == this)
				{
					Physics.NoteSweep(c, done);
				}
			}
			if ((flags & CollisionFlags.Sides) != 0)
			{
				m_Velocity.x = 0f;
			}
			if ((flags & (CollisionFlags.Above | CollisionFlags.Below)) != 0)
			{
				m_Velocity.y = 0f;
			}
		}
	}
}
