// Stand-in for the Unity engine: CharacterController and CollisionFlags. The controller is a box
// (2 x radius wide, height tall) that Move() slides along x, then y, stopping at solid colliders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Flags]
	public enum CollisionFlags
	{
		None = 0,
		Sides = 1,
		Above = 2,
		Below = 4	}

	public class CharacterController : Collider
	{
		private Vector3 m_Center = Vector3.zero;
		private float m_Radius = 0.5f;
		private float m_Height = 2f;
		private CollisionFlags m_CollisionFlags = CollisionFlags.None;
		private Vector3 m_Velocity = Vector3.zero;
		private float m_SimpleMoveFallSpeed;
		public float radius { get { return m_Radius; } set { m_Radius = value; } }
		public float height { get { return m_Height; } set { m_Height = value; } }

		public CollisionFlags collisionFlags { get { return m_CollisionFlags; } }
		public bool isGrounded { get { return (m_CollisionFlags & CollisionFlags.Below) != 0; } }
		// The displacement of the last Move divided by the frame time.
		public Vector3 velocity { get { return m_Velocity; } }

		internal override void GetLocalBox(out Vector3 center, out Vector3 size)
		{
			center = m_Center;
			float d = Math.Abs(m_Radius) * 2f;
			size = new Vector3(d, Math.Max(Math.Abs(m_Height), d), d);
		}

		public CollisionFlags Move(Vector3 motion)
		{
			if (!enabled || !gameObject.activeInHierarchy)
			{
				return CollisionFlags.None;
			}
			Vector3 before = transform.position;
			Vector3 done = Physics.MoveBox(this, motion, out m_CollisionFlags);
			transform.position = before + done;
			float dt = Time.deltaTime;
			m_Velocity = dt > 0f ? done / dt : Vector3.zero;
			Physics.NoteSweep(this, done);
			return m_CollisionFlags;
		}

		// Moves at speed (per second) along the ground with the engine's gravity; y of speed is ignored.
		public bool SimpleMove(Vector3 speed)
		{
			float dt = Time.deltaTime;
			if (isGrounded)
			{
				m_SimpleMoveFallSpeed = 0f;
			}
			m_SimpleMoveFallSpeed += Physics.gravity.y * dt;
			Move(new Vector3(speed.x, m_SimpleMoveFallSpeed, speed.z) * dt);
			return isGrounded;
		}
	}
}
