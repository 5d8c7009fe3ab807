// Stand-in for the NGUI plug-in: NGUITools, helper functions for building and finding interface objects.
using UnityEngine;

public static class NGUITools
{
	static int sFrame = -1;
	static float sLastRealTime = 0f;
	static float sRealDelta = 0f;

	/// <summary>Unscaled seconds per frame (real time, unaffected by Time.timeScale), measured once a frame.</summary>
	internal static float realDeltaTime
	{
		get
		{
			int frame = Time.frameCount;
			float now = Time.realtimeSinceStartup;
			if (sFrame < 0 || frame < sFrame || now < sLastRealTime)
			{
				// First use, or the engine was reset.
				sFrame = frame;
				sLastRealTime = now;
				sRealDelta = Time.deltaTime;
			}
			else if (frame != sFrame)
			{
				// Averaged over the frames since the last measure.
				sRealDelta = (now - sLastRealTime) / (frame - sFrame);
				sFrame = frame;
				sLastRealTime = now;
			}
			return sRealDelta;
		}
	}

	/// <summary>Instantiates the prefab under the parent with a reset local transform and the parent's layer.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab) as GameObject;
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	/// <summary>The first camera whose culling mask sees the layer; null when none does.</summary>
	public static Camera FindCameraForLayer(int layer)
	{
		if (layer < 0 || layer > 31) return null;
		int layerMask = 1 << layer;
		Camera[] cameras = (Camera[])Object.FindObjectsOfType(typeof(Camera));
		foreach (Camera cam in cameras)
		{
			if (cam != null && (cam.cullingMask & layerMask) != 0) return cam;
		}
		return null;
	}

	/// <summary>The component of type T on the object or its nearest ancestor.</summary>
	internal static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		Transform t = go.transform;
		while (t != null)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
			t = t.parent;
		}
		return null;
	}
}
