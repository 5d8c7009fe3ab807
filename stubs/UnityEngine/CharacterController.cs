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
		Below = 4
	}

	public class CharacterController : Collider
	{
		private float m_Radius = 0.5f;
		private float m_Height = 2f;
		private CollisionFlags m_CollisionFlags = CollisionFlags.None;
		private float m_SimpleMoveFallSpeed;

		public float radius { get { return m_Radius; } set { m_Radius = value; } }
		public float height { get { return m_Height; } set { m_Height = value; } }

		public CollisionFlags collisionFlags { get { return m_CollisionFlags; } }
		public bool isGrounded { get { return (m_CollisionFlags & CollisionFlags.Below) != 0; } }

		internal override void GetLocalBox(out Vector3 center, out Vector3 size)
		{
			center = Vector3.zero;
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
