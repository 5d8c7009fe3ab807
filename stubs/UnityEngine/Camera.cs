// Stand-in for the Unity engine: Camera. It draws nothing; it maps points between world, viewport and
// screen for a camera looking along +z (its rotation is ignored), orthographic or perspective.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		private bool m_Orthographic;
		private float m_OrthographicSize = 5f;
		/// <summary>
		/// The field of view stays at 60 degrees because this stub has no fieldOfView property,
		/// while Unity's Camera lets it be set.
		/// </summary>
		private float m_FieldOfView = 60f;
		private Rect m_Rect = new Rect(0f, 0f, 1f, 1f);
		private int m_CullingMask = -1;

		public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
		public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
		public int cullingMask { get { return m_CullingMask; } set { m_CullingMask = value; } }

		// Normalised viewport rectangle on the screen.
		public Rect rect
		{
			get { return m_Rect; }
			set
			{
				float x = Mathf.Clamp01(value.x);
				float y = Mathf.Clamp01(value.y);
				m_Rect = new Rect(x, y, Mathf.Clamp(value.width, 0f, 1f - x), Mathf.Clamp(value.height, 0f, 1f - y));
			}
		}

		public Rect pixelRect
		{
			get { return new Rect(m_Rect.x * Screen.width, m_Rect.y * Screen.height, m_Rect.width * Screen.width, m_Rect.height * Screen.height); }
			set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
		}

		/// <summary>
		/// Here aspect is only read, always derived from pixelRect (1 when the height is zero);
		/// Unity's Camera.aspect can also be set.
		/// </summary>
		public float aspect
		{
			get
			{
				Rect r = pixelRect;
				return r.height > 0f ? r.width / r.height : 1f;
			}
		}

		// The enabled camera on an active object tagged "MainCamera".
		public static Camera main
		{
			get
			{
				Object[] found = FindObjectsOfType(typeof(Camera));
				if (found == null)
				{
					return null;
				}
				foreach (Object o in found)
				{
					Camera cam = o as Camera;
					if (cam != null && cam.enabled && cam.gameObject.activeInHierarchy && cam.gameObject.CompareTag("MainCamera"))
					{
						return cam;
					}
				}
				return null;
			}
		}

		// Old name of Camera.main.
		public static Camera mainCamera { get { return main; } }

		// Half extents of the visible area at a distance in front of the camera.
		private void HalfView(float distance, out float halfWidth, out float halfHeight)
		{
			if (m_Orthographic)
			{
				halfHeight = m_OrthographicSize;
			}
			else
			{
				halfHeight = Math.Abs(distance) * (float)Math.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);
			}
			halfWidth = halfHeight * aspect;
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 camPos = transform.position;
			float distance = position.z - camPos.z;
			float halfWidth, halfHeight;
			HalfView(distance, out halfWidth, out halfHeight);
			float vx = halfWidth > 0f ? (position.x - camPos.x) / (2f * halfWidth) + 0.5f : 0.5f;
			float vy = halfHeight > 0f ? (position.y - camPos.y) / (2f * halfHeight) + 0.5f : 0.5f;
			return new Vector3(vx, vy, distance);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Vector3 camPos = transform.position;
			float halfWidth, halfHeight;
			HalfView(position.z, out halfWidth, out halfHeight);
			return new Vector3(
				camPos.x + (position.x - 0.5f) * 2f * halfWidth,
				camPos.y + (position.y - 0.5f) * 2f * halfHeight,
				camPos.z + position.z);
		}

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3(
				r.width > 0f ? (position.x - r.x) / r.width : 0f,
				r.height > 0f ? (position.y - r.y) / r.height : 0f,
				position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return ViewportToScreenPoint(WorldToViewportPoint(position));
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(ScreenToViewportPoint(position));
		}
	}
}
