// Stand-in for the 2D Toolkit (tk2d) plug-in: the 2D camera, holding zoom and resolution overrides (draws nothing).
using UnityEngine;

public class tk2dCamera : MonoBehaviour
{
	private static tk2dCamera s_Instance;

	public tk2dCameraResolutionOverride[] resolutionOverride = new tk2dCameraResolutionOverride[0];
	public float ZoomFactor = 1.0f;

	public static tk2dCamera Instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(tk2dCamera)) as tk2dCamera;
			}
			return s_Instance;
		}
	}

	void Awake()
	{
		s_Instance = this;
	}

	/// <summary>
	/// The scale of the override matching the screen (the first one when none matches), else 1.
	/// </summary>
	private float CurrentScale
	{
		get
		{
			if (resolutionOverride == null || resolutionOverride.Length == 0)
			{
				return 1.0f;
			}
			foreach (tk2dCameraResolutionOverride o in resolutionOverride)
			{
				if (o != null && o.width == Screen.width && o.height == Screen.height && o.scale > 0.0f)
				{
					return o.scale;
				}
			}
			tk2dCameraResolutionOverride first = resolutionOverride[0];
			return (first != null && first.scale > 0.0f) ? first.scale : 1.0f;
		}
	}

	/// <summary>
	/// The visible area in world units, centred on the camera.
	/// </summary>
	public Rect ScreenExtents
	{
		get
		{
			float zoom = ZoomFactor > 0.0f ? ZoomFactor : 1.0f;
			float w = Screen.width / (CurrentScale * zoom);
			float h = Screen.height / (CurrentScale * zoom);
			Vector3 p = transform.position;
			return new Rect(p.x - w * 0.5f, p.y - h * 0.5f, w, h);
		}
	}

	/// <summary>
	/// Applies zoom and resolution scale to the engine camera beside it.
	/// </summary>
	public void UpdateCameraMatrix()
	{
		Camera cam = GetComponent<Camera>();
		if (cam != null)
		{
			cam.orthographicSize = ScreenExtents.height * 0.5f;
		}
	}
}
