// Stand-in for the Unity engine: Input (keys, mouse, touches, axes), fed by Engine.PressKey/SetMouse/Touch.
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
		Began = 0	}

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
		internal static readonly List<Touch> s_PendingTouches = new List<Touch>();
		internal static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();

		static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_Up = new HashSet<KeyCode>();
		static Touch[] s_Touches = new Touch[0];
		internal static Vector3 s_MousePosition;

		public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
		public static bool GetKey(KeyCode key) { return s_Held.Contains(key); }

		/// <summary>"Jump" is the Space key.</summary>
		public static bool GetButton(string buttonName)
		{
			return buttonName == "Jump" && s_Held.Contains(KeyCode.Space);
		}

		public static float GetAxis(string axisName)
		{
			float v;
			return s_Axes.TryGetValue(axisName, out v) ? v : 0f;
		}

		public static Vector3 mousePosition { get { return s_MousePosition; } }

		public static int touchCount { get { return s_Touches.Length; } }

		public static Touch GetTouch(int index) { return s_Touches[index]; }

		public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }

		/// <summary>Start of a frame: pressed keys are down and held for this frame, last frame's are up.</summary>
		internal static void BeginFrame()
		{
			s_Up.Clear();
			foreach (KeyCode k in s_Held)
			{
				if (!s_PendingKeys.Contains(k))
				{
					s_Up.Add(k);
				}
			}
			s_Down.Clear();
			s_Down.UnionWith(s_PendingKeys);
			s_Held.Clear();
			s_Held.UnionWith(s_PendingKeys);
			s_PendingKeys.Clear();
			s_Touches = s_PendingTouches.ToArray();
			s_PendingTouches.Clear();
		}

		internal static void Reset()
		{
			s_PendingKeys.Clear();
			s_PendingTouches.Clear();
			s_Axes.Clear();
			s_Down.Clear();
			s_Held.Clear();
			s_Up.Clear();
			s_Touches = new Touch[0];
			s_MousePosition = new Vector3(0f, 0f, 0f);
		}
	}
}
