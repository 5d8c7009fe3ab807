/*
 * At start-up, replaces the tk2d camera's resolution overrides with one entry sized to the current
 * screen. It picks that entry's scale from the screen height and then recomputes the camera
 * matrix. Other scripts reach the component through the static instance, which exists only between
 * Awake and OnDestroy, and can ask whether a world point lies inside this camera's view.
 */
using UnityEngine;

public class CameraSizeControl : MonoBehaviour
{
	enum _ZoomType
	{
		None,
		ZoomIn,
		ZoomOut,
	}
	
	/// <summary>
	/// Null until Awake runs and again after OnDestroy, so callers must check it before use.
	/// </summary>
	public static CameraSizeControl instance;
	
	public Transform m_ThisTransform;
	
	private bool m_Update;
	private Camera m_MainCamera;
	private _ZoomType _ZoomStatus;
	
	private float _CurrentZoomScale = 1.0f;
	private float _DefaultZoomScale = 1.0f;
	private float _MinZoomScale = 2.0f;
	private float m_UpdateDelta = 5f;
	
	private float _ZoomXFactor = 0.4f;
	
	void Awake()
	{
		instance = this;
	}
	
	void OnDestroy()
	{
		instance = null;
	}
	
	// Use this for initialization
	void Start()
	{
		m_ThisTransform = transform;
		m_MainCamera = GetComponent<Camera>();
		
		// Any previous override array is discarded, and the single new entry takes the exact
		// current screen size.
		tk2dCamera.Instance.resolutionOverride = new tk2dCameraResolutionOverride[1];
		tk2dCamera.Instance.resolutionOverride[0] = new tk2dCameraResolutionOverride();
		tk2dCamera.Instance.resolutionOverride[0].width = Screen.width;
		tk2dCamera.Instance.resolutionOverride[0].height = Screen.height;
		
		//Set the seperate scale for iPhone3GS,4,5,iPad2 if needed
		
		//iPhone3GS
		if(Screen.height >= 320 && Screen.height < 480)
		{
			tk2dCamera.Instance.resolutionOverride[0].scale = 0.4f;
		}
		//Iphone 4
		else if(Screen.height >= 480 && Screen.height < 600)
		{
			tk2dCamera.Instance.resolutionOverride[0].scale = 0.6f;
		}
		else if(Screen.height >= 600 && Screen.height < 650)
		{
			// Height bands are half-open: a 640-pixel-high screen fails the first two tests,
			// matches [600, 650) and gets 0.9. Below 320 no band matches, so no scale is set here.
			tk2dCamera.Instance.resolutionOverride[0].scale = 0.9f;
		}
		//Iphone5 or iphone 6
		else if(Screen.height >= 650 && Screen.height < 1000 ) 
		{
			tk2dCamera.Instance.resolutionOverride[0].scale = 1.0f;
		}
		else if(Screen.height >= 1000 && Screen.height < 1200)
		{
			tk2dCamera.Instance.resolutionOverride[0].scale = 0.8f;
		}
		//Ipad 3 or above
		else if(Screen.height >= 1200 )
		{
			tk2dCamera.Instance.resolutionOverride[0].scale = 2f;
		}
		
		//Special handling for retina ipad mini
		if(Screen.height > 768 && Screen.dpi > 440f)
		{
			// Runs after the band chain, so only the zoom fields change here and the scale chosen
			// above stays.
			_MinZoomScale = 3f;
			_DefaultZoomScale = 1.5f;
			_CurrentZoomScale = 1.5f;
		}
		
		// Recomputes the matrix after all the override edits above, so it must stay after them.
		tk2dCamera.Instance.UpdateCameraMatrix();
		
		_ZoomStatus = _ZoomType.None;
	}
	
	// Update is called once per frame
	void Update()
	{
		
	}
	
	void StopCamera(GameObject go)
	{
		if( this != null )
		{
			GetComponent<CameraSizeControl>().enabled = false;    
		}
	}
	
	void EnableCamera(GameObject go)
	{
		if( this != null)
		{
			GetComponent<CameraSizeControl>().enabled = true;    
		}
	}
	
	/// <summary>
	/// Viewport coordinates run from 0 to 1 across the visible area, edges count as inside, and
	/// depth is not checked. Returns false before Start has fetched the camera.
	/// </summary>
	public bool IsPointInViewPort( Vector3 point )
	{
		if ( m_MainCamera == null )
		{
			return false;
		}
		
		Vector3 pointWorld = m_MainCamera.WorldToViewportPoint( point );
		
		if ( pointWorld.x < 0 || pointWorld.x > 1 || pointWorld.y < 0 || pointWorld.y > 1 )
		{
			return false;
		}
		
		return true;
	}
}
