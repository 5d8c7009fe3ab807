// Stand-in for the Unity engine: Physics, a plain 2D box physics in x/y (z ignored).
// Colliders are axis-aligned boxes. Step() runs once per frame (called by the Engine): it moves
// non-kinematic rigidbodies, then finds trigger overlaps and solid contacts and sends
// OnTriggerEnter/Stay/Exit and OnCollisionEnter/Exit by name to both objects.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

		// Gap below which two boxes count as touching rather than apart or overlapping (world units
		// here are large, so this is far below anything visible).
		private const float Skin = 0.01f;
		// Overlap a mover may already have with a box that still holds it (rounding at large coordinates).
		private const float Deep = 2f * Skin;

		private static Vector3 s_Gravity = new Vector3(0f, -9.81f, 0f);
		private static readonly bool[,] s_IgnoredLayers = new bool[32, 32];
		private static readonly HashSet<Pair> s_IgnoredPairs = new HashSet<Pair>();
		private static HashSet<Pair> s_TriggerPairs = new HashSet<Pair>();
		private static HashSet<Pair> s_ContactPairs = new HashSet<Pair>();
		// Boxes swept by movers since the last Step, so fast movers still meet thin triggers.
		private static readonly List<Sweep> s_Sweeps = new List<Sweep>();

		static Physics()
		{
			Engine.ResetHooks += Reset;
		}

		public static Vector3 gravity { get { return s_Gravity; } set { s_Gravity = value; } }

		// Forgets every runtime setting and every tracked overlap (the engine's reset).
		internal static void Reset()
		{
			s_Gravity = new Vector3(0f, -9.81f, 0f);
			Array.Clear(s_IgnoredLayers, 0, s_IgnoredLayers.Length);
			s_IgnoredPairs.Clear();
			s_TriggerPairs.Clear();
			s_ContactPairs.Clear();
			s_Sweeps.Clear();
		}

		#region Ignoring

		public static void IgnoreCollision(Collider collider1, Collider collider2)
		{
			IgnoreCollision(collider1, collider2, true);
		}

		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore)
		{
			if (collider1 == null || collider2 == null)
			{
				return;
			}
			Pair pair = new Pair(collider1, collider2);
			if (ignore)
			{
				s_IgnoredPairs.Add(pair);
			}
			else
			{
				s_IgnoredPairs.Remove(pair);
			}
		}

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
		{
			if (layer1 < 0 || layer1 > 31 || layer2 < 0 || layer2 > 31)
			{
				throw new ArgumentException("layer numbers must be between 0 and 31");
			}
			s_IgnoredLayers[layer1, layer2] = ignore;
			s_IgnoredLayers[layer2, layer1] = ignore;
		}

		#endregion
		#region Raycast

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, DefaultRaycastLayers);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			return Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers);
		}

		// The nearest collider (triggers included) the ray enters within maxDistance on the masked
		// layers. A collider holding the origin is not hit, as in the engine.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (Collider c in LiveColliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0)
				{
					continue;
				}
				RaycastHit hit;
				if (RaycastCollider(c, ray, maxDistance, out hit) && (!found || hit.distance < hitInfo.distance))
				{
					hitInfo = hit;
					found = true;
				}
			}
			return found;
		}

		internal static bool RaycastCollider(Collider c, Ray ray, float maxDistance, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			if (!IsLive(c))
			{
				return false;
			}
			Vector3 center, half;
			c.GetWorldBox(out center, out half);
			Vector3 o = ray.origin;
			Vector3 d = ray.direction;
			float tNear = float.NegativeInfinity;
			float tFar = float.PositiveInfinity;
			for (int axis = 0; axis < 2; axis++)
			{
				float lo = center[axis] - half[axis];
				float hi = center[axis] + half[axis];
				if (Math.Abs(d[axis]) < 1E-09f)
				{
					if (o[axis] < lo || o[axis] > hi)
					{
						return false;
					}
					continue;
				}
				float t1 = (lo - o[axis]) / d[axis];
				float t2 = (hi - o[axis]) / d[axis];
				if (t1 > t2)
				{
					float t = t1; t1 = t2; t2 = t;
				}
				if (t1 > tNear)
				{
					tNear = t1;
				}
				if (t2 < tFar)
				{
					tFar = t2;
				}
			}
			if (tNear > tFar || tNear < 0f || tNear > maxDistance)
			{
				return false;
			}
			hitInfo = new RaycastHit(c, tNear);
			return true;
		}

		#endregion

		#region Moving boxes

		// Slides a collider's box by motion, x first and then y, stopping at solid colliders.
		internal static Vector3 MoveBox(Collider mover, Vector3 motion, out CollisionFlags flags)
		{
			Vector3 center, half;
			mover.GetWorldBox(out center, out half);
			List<Collider> own = new List<Collider>();
			own.Add(mover);
			return MoveBox(mover.transform, mover.gameObject.layer, own, center, half, motion, out flags);
		}

		// Moves a rigidbody's own solid colliders together; a body without one moves freely.
		internal static Vector3 MoveBody(Rigidbody body, Vector3 motion, out CollisionFlags flags)
		{
			flags = CollisionFlags.None;
			List<Collider> own = BodyColliders(body);
			if (own.Count == 0)
			{
				return motion;
			}
			Vector3 lo = Vector3.zero, hi = Vector3.zero;
			for (int i = 0; i < own.Count; i++)
			{
				Vector3 c, h;
				own[i].GetWorldBox(out c, out h);
				if (i == 0)
				{
					lo = c - h;
					hi = c + h;
				}
				else
				{
					lo = Vector3.Min(lo, c - h);
					hi = Vector3.Max(hi, c + h);
				}
			}
			return MoveBox(body.transform, body.gameObject.layer, own, (lo + hi) * 0.5f, (hi - lo) * 0.5f, motion, out flags);
		}

		private static Vector3 MoveBox(Transform moverTransform, int layer, List<Collider> own, Vector3 center, Vector3 half, Vector3 motion, out CollisionFlags flags)
		{
			flags = CollisionFlags.None;
			List<Box> solids = new List<Box>();
			foreach (Collider c in LiveColliders())
			{
				if (c.isTrigger || own.Contains(c) || Related(moverTransform, c.transform) || IgnoredWithAny(own, layer, c))
				{
					continue;
				}
				solids.Add(BoxOf(c));
			}

			// A mover that starts inside a box is first pushed out along the shallower axis.
			Vector3 push = Vector3.zero;
			foreach (Box b in solids)
			{
				float penX = half.x + b.Half.x - Math.Abs(center.x + push.x - b.Center.x);
				float penY = half.y + b.Half.y - Math.Abs(center.y + push.y - b.Center.y);
				if (penX <= Deep || penY <= Deep)
				{
					continue;
				}
				if (penY <= penX)
				{
					push.y += center.y + push.y >= b.Center.y ? penY : -penY;
				}
				else
				{
					push.x += center.x + push.x >= b.Center.x ? penX : -penX;
				}
			}
			if (push.x != 0f)
			{
				flags |= CollisionFlags.Sides;
			}
			if (push.y > 0f)
			{
				flags |= CollisionFlags.Below;
			}
			else if (push.y < 0f)
			{
				flags |= CollisionFlags.Above;
			}
			center += push;

			List<Box> blockers = new List<Box>();
			foreach (Box b in solids)
			{
				// A box still overlapping the mover does not hold it, so nothing gets stuck inside.
				if (!(OverlapAxis(center.x, half.x, b.Center.x, b.Half.x, Deep) && OverlapAxis(center.y, half.y, b.Center.y, b.Half.y, Deep)))
				{
					blockers.Add(b);
				}
			}

			float dx = SlideAxis(0, center, half, motion.x, blockers);
			if (dx != motion.x || (motion.x != 0f && Blocked(0, center, half, motion.x, blockers)))
			{
				flags |= CollisionFlags.Sides;
			}
			center.x += dx;
			float dy = SlideAxis(1, center, half, motion.y, blockers);
			if (dy != motion.y || (motion.y != 0f && Blocked(1, center, half, motion.y, blockers)))
			{
				flags |= motion.y < 0f ? CollisionFlags.Below : CollisionFlags.Above;
			}
			return new Vector3(push.x + dx, push.y + dy, motion.z);
		}

		// How far the box may go along the axis (0 = x, 1 = y) before meeting a blocker.
		private static float SlideAxis(int axis, Vector3 center, Vector3 half, float delta, List<Box> blockers)
		{
			if (delta == 0f)
			{
				return 0f;
			}
			int other = 1 - axis;
			float allowed = delta;
			foreach (Box b in blockers)
			{
				if (!OverlapAxis(center[other], half[other], b.Center[other], b.Half[other], Skin))
				{
					continue;
				}
				if (delta > 0f)
				{
					float gap = (b.Center[axis] - b.Half[axis]) - (center[axis] + half[axis]);
					if (gap >= -Deep && gap < allowed)
					{
						allowed = Math.Max(0f, gap);
					}
				}
				else
				{
					float gap = (b.Center[axis] + b.Half[axis]) - (center[axis] - half[axis]);
					if (gap <= Deep && gap > allowed)
					{
						allowed = Math.Min(0f, gap);
					}
				}
			}
			return allowed;
		}

		// True when a blocker stands exactly where the full move ends (touching counts as a hit).
		private static bool Blocked(int axis, Vector3 center, Vector3 half, float delta, List<Box> blockers)
		{
			int other = 1 - axis;
			foreach (Box b in blockers)
			{
				if (!OverlapAxis(center[other], half[other], b.Center[other], b.Half[other], Skin))
				{
					continue;
				}
				float gap = delta > 0f
					? (b.Center[axis] - b.Half[axis]) - (center[axis] + half[axis])
					: (center[axis] - half[axis]) - (b.Center[axis] + b.Half[axis]);
				if (gap >= -Deep && Math.Abs(gap - Math.Abs(delta)) <= Skin)
				{
					return true;
				}
			}
			return false;
		}

		// Records the L-shaped path (x leg, then y leg) a mover's box took to where it is now, for
		// trigger detection.
		internal static void NoteSweep(Collider mover, Vector3 done)
		{
			if (done.x == 0f && done.y == 0f)
			{
				return;
			}
			Vector3 center, half;
			mover.GetWorldBox(out center, out half);
			// The box now sits at its end position; rebuild its start from the displacement.
			Vector3 start = center - done;
			Vector3 corner = new Vector3(center.x, start.y, center.z);
			s_Sweeps.Add(new Sweep(mover, Union(start, corner, half)));
			s_Sweeps.Add(new Sweep(mover, Union(corner, center, half)));
		}

		private static Box Union(Vector3 a, Vector3 b, Vector3 half)
		{
			Vector3 lo = Vector3.Min(a, b) - half;
			Vector3 hi = Vector3.Max(a, b) + half;
			return new Box((lo + hi) * 0.5f, (hi - lo) * 0.5f);
		}

		#endregion

		#region Step

		// One physics frame: bodies move, then trigger and collision messages go out.
		internal static void Step(float dt)
		{
			PurgeIgnoredPairs();

			if (dt > 0f)
			{
				foreach (Rigidbody body in LiveBodies())
				{
					if (!body.isKinematic)
					{
						body.Integrate(dt);
					}
				}
			}

			List<Collider> all = LiveColliders();
			Dictionary<Collider, Box> boxes = new Dictionary<Collider, Box>();
			foreach (Collider c in all)
			{
				boxes[c] = BoxOf(c);
			}

			HashSet<Pair> triggers = new HashSet<Pair>();
			HashSet<Pair> contacts = new HashSet<Pair>();
			foreach (Collider a in all)
			{
				bool aBody = HasBody(a);
				bool aMover = IsMover(a);
				if (!aBody && !aMover)
				{
					continue;
				}
				foreach (Collider b in all)
				{
					if (a == b || Related(a.transform, b.transform) || Ignored(a, b))
					{
						continue;
					}
					if (a.isTrigger || b.isTrigger)
					{
						if (aBody && (Overlap(boxes[a], boxes[b], -Skin) || Swept(a, boxes[b]) || Swept(b, boxes[a])))
						{
							triggers.Add(new Pair(a, b));
						}
					}
					else if (aMover && Overlap(boxes[a], boxes[b], Skin))
					{
						contacts.Add(new Pair(a, b));
					}
				}
			}
			s_Sweeps.Clear();

			HashSet<Pair> oldTriggers = s_TriggerPairs;
			HashSet<Pair> oldContacts = s_ContactPairs;
			s_TriggerPairs = triggers;
			s_ContactPairs = contacts;

			foreach (Pair p in triggers)
			{
				string message = oldTriggers.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter";
				Send(p.A, message, p.B);
				Send(p.B, message, p.A);
			}
			foreach (Pair p in oldTriggers)
			{
				if (!triggers.Contains(p) && IsLive(p.A) && IsLive(p.B))
				{
					Send(p.A, "OnTriggerExit", p.B);
					Send(p.B, "OnTriggerExit", p.A);
				}
			}
			foreach (Pair p in contacts)
			{
				if (!oldContacts.Contains(p))
				{
					Send(p.A, "OnCollisionEnter", new Collision(p.B));
					Send(p.B, "OnCollisionEnter", new Collision(p.A));
				}
			}
			foreach (Pair p in oldContacts)
			{
				if (!contacts.Contains(p) && IsLive(p.A) && IsLive(p.B))
				{
					Send(p.A, "OnCollisionExit", new Collision(p.B));
					Send(p.B, "OnCollisionExit", new Collision(p.A));
				}
			}
		}

		// Sends a physics message to the collider's object and to its rigidbody's object if that differs.
		private static void Send(Collider target, string message, object argument)
		{
			if (target == null || target.gameObject == null)
			{
				return;
			}
			GameObject go = target.gameObject;
			go.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
			Rigidbody body = target.attachedRigidbody;
			if (body != null && body.gameObject != go)
			{
				body.gameObject.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
			}
		}

		#endregion

		#region Helpers

		internal static bool IsLive(Collider c)
		{
			return c != null && c.enabled && c.gameObject != null && c.gameObject.activeInHierarchy;
		}

		private static List<Collider> LiveColliders()
		{
			List<Collider> list = new List<Collider>();
			Object[] found = Object.FindObjectsOfType(typeof(Collider));
			if (found == null)
			{
				return list;
			}
			foreach (Object o in found)
			{
				Collider c = o as Collider;
				if (IsLive(c))
				{
					list.Add(c);
				}
			}
			return list;
		}

		private static List<Rigidbody> LiveBodies()
		{
			List<Rigidbody> list = new List<Rigidbody>();
			Object[] found = Object.FindObjectsOfType(typeof(Rigidbody));
			if (found == null)
			{
				return list;
			}
			foreach (Object o in found)
			{
				Rigidbody b = o as Rigidbody;
				if (b != null && b.gameObject != null && b.gameObject.activeInHierarchy)
				{
					list.Add(b);
				}
			}
			return list;
		}

		private static List<Collider> BodyColliders(Rigidbody body)
		{
			List<Collider> own = new List<Collider>();
			foreach (Collider c in body.GetComponentsInChildren<Collider>())
			{
				if (IsLive(c) && !c.isTrigger && c.attachedRigidbody == body)
				{
					own.Add(c);
				}
			}
			return own;
		}

		// A side that makes trigger events possible: a Rigidbody or a CharacterController on it or above it.
		private static bool HasBody(Collider c)
		{
			if (c is CharacterController || c.attachedRigidbody != null)
			{
				return true;
			}
			for (Transform t = c.transform; t != null; t = t.parent)
			{
				if (t.gameObject.GetComponent<CharacterController>() != null)
				{
					return true;
				}
			}
			return false;
		}

		// A solid collider whose contacts raise collision events: a controller or a dynamic body's collider.
		private static bool IsMover(Collider c)
		{
			if (c.isTrigger)
			{
				return false;
			}
			if (c is CharacterController)
			{
				return true;
			}
			Rigidbody body = c.attachedRigidbody;
			return body != null && !body.isKinematic;
		}

		// One transform is the other or lies under it: parts of one object never collide.
		private static bool Related(Transform a, Transform b)
		{
			for (Transform t = a; t != null; t = t.parent)
			{
				if (t == b) return true;
			}
			for (Transform t = b; t != null; t = t.parent)
			{
				if (t == a) return true;
			}
			return false;
		}

		private static bool Ignored(Collider a, Collider b)
		{
			if (s_IgnoredLayers[a.gameObject.layer & 31, b.gameObject.layer & 31])
			{
				return true;
			}
			return s_IgnoredPairs.Count > 0 && s_IgnoredPairs.Contains(new Pair(a, b));
		}

		private static bool IgnoredWithAny(List<Collider> own, int layer, Collider other)
		{
			if (s_IgnoredLayers[layer & 31, other.gameObject.layer & 31])
			{
				return true;
			}
			foreach (Collider c in own)
			{
				if (Ignored(c, other)) return true;
			}
			return false;
		}

		private static void PurgeIgnoredPairs()
		{
			if (s_IgnoredPairs.Count > 0)
			{
				s_IgnoredPairs.RemoveWhere(p => p.A == null || p.B == null);
			}
		}

		private static bool Swept(Collider mover, Box other)
		{
			foreach (Sweep s in s_Sweeps)
			{
				if (s.Mover == mover && Overlap(s.Box, other, -Skin))
				{
					return true;
				}
			}
			return false;
		}

		private static Box BoxOf(Collider c)
		{
			Vector3 center, half;
			c.GetWorldBox(out center, out half);
			return new Box(center, half);
		}

		// Overlap in x and y; a positive margin also counts boxes that only touch.
		private static bool Overlap(Box a, Box b, float margin)
		{
			return OverlapAxis(a.Center.x, a.Half.x, b.Center.x, b.Half.x, -margin)
				&& OverlapAxis(a.Center.y, a.Half.y, b.Center.y, b.Half.y, -margin);
		}

		// True when the two intervals overlap by more than depth.
		private static bool OverlapAxis(float c1, float h1, float c2, float h2, float depth)
		{
			return Math.Abs(c1 - c2) < h1 + h2 - depth;
		}

		private struct Box
		{
			public Vector3 Center;
			public Vector3 Half;

			public Box(Vector3 center, Vector3 half)
			{
				Center = center;
				Half = half;
			}
		}

		private struct Sweep
		{
			public Collider Mover;
			public Box Box;

			public Sweep(Collider mover, Box box)
			{
				Mover = mover;
				Box = box;
			}
		}

		// An unordered pair of colliders, compared by identity.
		private sealed class Pair : IEquatable<Pair>
		{
			public readonly Collider A;
			public readonly Collider B;

			public Pair(Collider a, Collider b)
			{
				A = a;
				B = b;
			}

			public bool Equals(Pair other)
			{
				if ((object)other == null) return false;
				return (ReferenceEquals(A, other.A) && ReferenceEquals(B, other.B))
					|| (ReferenceEquals(A, other.B) && ReferenceEquals(B, other.A));
			}

			public override bool Equals(object obj)
			{
				return Equals(obj as Pair);
			}

			public override int GetHashCode()
			{
				return RuntimeHelpers.GetHashCode(A) ^ RuntimeHelpers.GetHashCode(B);
			}
		}

		#endregion
	}
}
