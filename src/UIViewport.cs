using UnityEngine;

/// <summary>
/// Attaching this script to a camera will make it sync up with the specified source camera, be it orthographic or perspective.
/// </summary>

[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
[ExecuteInEditMode]
public class UIViewport : MonoBehaviour
{
	/// <summary>
	/// Camera whose view the topLeft and bottomRight markers are projected through.
	/// </summary>
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;
	
	Camera mCam;
	
	void Start () { mCam = camera; if (sourceCamera == null) sourceCamera = Camera.main; }
	
	// Update the camera's viewport rectangle every LateUpdate
	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);
			
			// Screen y grows upward, so br.y is the bottom edge. Example: tl (100,500), br
			// (300,200) on 800x600 gives rect (0.125, 0.333, 0.25, 0.5).
			Rect rect = new Rect(tl.x / Screen.width, br.y / Screen.height,
				(br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);

			// Scales with the viewport height so fullSize is the orthographic size used when the
			// viewport fills the screen.
			float size = fullSize * rect.height;

			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != size) mCam.orthographicSize = size;
		}
	}
}
