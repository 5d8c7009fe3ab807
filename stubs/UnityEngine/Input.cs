// Stand-in for the Unity engine: Input. Keys are fed by Engine.PressKey; the desktop player has no touch
// screen, and no mouse or axis input is fed (mouse at the origin, axes at rest).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27,
		Space = 32,
		D = 100,
		RightShift = 303,
		LeftShift = 304,
		LeftControl = 306,
		LeftApple = 310
	}

	public enum TouchPhase
	{
		Began = 0
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		// Pending input is applied when the next frame starts.
		internal static readonly HashSet<KeyCode> s_PendingKeys = new HashSet<KeyCode>();

		static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
		static readonly Touch[] s_Touches = new Touch[0];

		public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
		public static bool GetKey(KeyCode key) { return s_Held.Contains(key); }

		/// <summary>"Jump" is the Space key.</summary>
		public static bool GetButton(string buttonName)
		{
			return buttonName == "Jump" && s_Held.Contains(KeyCode.Space);
		}

		public static float GetAxis(string axisName)
		{
			return 0f;
		}

		public static Vector3 mousePosition { get { return Vector3.zero; } }

		public static bool GetMouseButtonDown(int button) { return false; }

		public static int touchCount { get { return s_Touches.Length; } }

		public static Touch GetTouch(int index) { return s_Touches[index]; }

		public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }

		/// <summary>Start of a frame: pressed keys are down and held for this frame.</summary>
		internal static void BeginFrame()
		{
			s_Down.Clear();
			s_Down.UnionWith(s_PendingKeys);
			s_Held.Clear();
			s_Held.UnionWith(s_PendingKeys);
			s_PendingKeys.Clear();
		}

		internal static void Reset()
		{
			s_PendingKeys.Clear();
			s_Down.Clear();
			s_Held.Clear();
		}
	}
}
