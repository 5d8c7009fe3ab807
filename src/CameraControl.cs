/*
 * Drives the tk2d camera for a race. At start it picks a resolution scale from the screen height,
 * places the camera relative to the last spawn point and runs timed zoom ticks that step from a
 * wide scale back to the default. Once a target is set through the PlayerSpawnComplete message or
 * SetTargetAndFollow, Update eases this transform toward the follow transform, except while the
 * opening zoom-out is still running. StopCamera and EnableCamera toggle the component, and the
 * same AudioSource plays sound effects and background music, which can be faded out.
 */
using UnityEngine;

public class CameraControl : MonoBehaviour 
{

    public Transform m_Target;
    public Transform m_FollowTransform;
    public Transform m_ThisTransform;
    private Vector2 velocity;
    public float m_SmoothTime = 0.3f;
    private Vector3 m_Pos;
    /// <summary>
    /// Assigned in Awake, so it refers to the most recently awoken controller.
    /// </summary>
    public static CameraControl instance;
    private Vector3 m_CurrentPostion;
    private Vector3 m_PreviousPosition;
    public float m_CameraMoveThreshold;

    private bool m_bPlayerSpawned = false;
    private bool m_Update = false;
    public float m_fCameraVelocity;
    public float m_ScaleOfWorld;
    public Transform m_Plane;
    public GameObject m_LastSpawnPoint;
    private AudioSource _AudioSourceComponent;
	//---------------------------------------------------------------------------------------------
    private float _CurrentZoomScale = 1f;
	private float _DefaultZoomScale = 1f;
	private float _MinZoomScale = 2f;
	private enum _ZoomType { None = 0, ZoomIn = 1, ZoomOut = 2 };
	private _ZoomType _ZoomStatus;
	#region Background Music
	/// <summary>
	/// Advanced before each load in StartBgMusic, so the first track played is index 1, and the
	/// index then wraps to 0.
	/// </summary>
	private static int _TRACK_INDEX = 0;
	private static string[] _TRACKS = {"Funk Hustle by Lee Marlow","Hey by Lee Marlow"};
	private static string _RESOURCE_FOLDER = "RaceMusic";
	private static string _TRACK_RESOURCE_PATH { 
		get {
			// Builds "folder/name" with no file extension, the form Resources.Load takes.
			return string.Format("{0}/{1}", _RESOURCE_FOLDER, _TRACKS[_TRACK_INDEX] );
		}
	}
	#endregion
	//---------------------------------------------------------------------------------------------
	private float _ZoomXFactor;
	//---------------------------------------------------------------------------------------------
    void Awake()
    {
        // Listeners are registered in Awake so they are in place before any Start runs.
        instance = this;
        Messenger.AddListener<GameObject>("StopCamera", StopCamera);
        Messenger.AddListener<GameObject>("PlayerSpawnComplete", PlayerSpawnComplete);
        Messenger.AddListener<GameObject>("EnableCamera", EnableCamera);

       
    }

	#region Start
		void Start () 
		{
			m_ThisTransform = transform;
			
			/*
	         * 320x480
	         * 720x1280
	         * 768x1024
	         */
			tk2dCamera.Instance.resolutionOverride = new tk2dCameraResolutionOverride[1];
			tk2dCamera.Instance.resolutionOverride[0] = new tk2dCameraResolutionOverride();
			tk2dCamera.Instance.resolutionOverride[0].width = Screen.width;
			tk2dCamera.Instance.resolutionOverride[0].height = Screen.height;
			
			// For example, a 720-pixel-high screen falls in the 600 to 1199 band and gets scale
			// 0.5. Heights below 320 leave the scale as constructed.
			if( Screen.height >= 320 && Screen.height < 480 )
			{
				tk2dCamera.Instance.resolutionOverride[0].scale = 0.3f;
			}
			else if( Screen.height >= 480 && Screen.height < 600 )
			{
				tk2dCamera.Instance.resolutionOverride[0].scale = 0.4f;
			}
			else if( Screen.height >= 600 && Screen.height < 1200 )
			{
				tk2dCamera.Instance.resolutionOverride[0].scale = 0.5f;
			}
			else if( Screen.height >= 1200 )
			{
				tk2dCamera.Instance.resolutionOverride[0].scale = 1f;
			}
			
			
			// Tall, dense screens start wider and settle at a larger default: 3 and 1.5 instead of
			// 2 and 1.
			if( Screen.height > 768 && Screen.dpi > 440f )
			{
				_MinZoomScale = 3f;
				_DefaultZoomScale = 1.5f;
				_CurrentZoomScale = 1.5f;
			}
			
			// Default cam location
			tk2dCamera.Instance.transform.position = new Vector3( 
				m_LastSpawnPoint.transform.position.x - 225f, 
				m_LastSpawnPoint.transform.position.y - 177f, 
				tk2dCamera.Instance.transform.position.z );
			
			// The camera starts at _MinZoomScale with status ZoomOut, so the Zoom ticks scheduled
			// below walk the scale down to the default.
			tk2dCamera.Instance.ZoomFactor = _MinZoomScale;
			_CurrentZoomScale = _MinZoomScale;
			_ZoomStatus = _ZoomType.ZoomOut;
			
			tk2dCamera.Instance.transform.position = new Vector3( 
				tk2dCamera.Instance.transform.position.x, 
				tk2dCamera.Instance.transform.position.y - 10f, 
				tk2dCamera.Instance.transform.position.z );
			// Recomputes the matrix so the new position and zoom take effect before the first
			// tick.
			tk2dCamera.Instance.UpdateCameraMatrix();
			
			
			// BACKGROUND MUSIC
			_AudioSourceComponent = GetComponent<AudioSource>();
			
			if( GameManager.Instance.m_bMusicOn )
			{
				_AudioSourceComponent.Stop();
			}
			
			// Runs every 0.02 s after a 1 s delay. For example, going from 2 to 1 in 0.01 steps
			// takes about 100 ticks, roughly 2 s, and lowers the camera 4 units per tick.
			InvokeRepeating( "Zoom", 1f, 0.02f );
		
		}

		void Zoom()
		{
			// A spawn position outside 0 to 3 keeps the previous _ZoomXFactor, which starts at 0.
			switch(AIManager.instance.m_iPlayerSpawnPosition)
			{
			case 0: _ZoomXFactor = -3.5f;
				break;
			case 1: _ZoomXFactor = -1.8f;
				break;
			case 2: _ZoomXFactor = 0.0f;
				break;
			case 3: _ZoomXFactor = 1.8f;
				break;
			}
			if( _ZoomStatus == _ZoomType.ZoomOut )
			{
				if( _CurrentZoomScale > _DefaultZoomScale )
				{
					_CurrentZoomScale -= 0.01f;
					tk2dCamera.Instance.ZoomFactor = _CurrentZoomScale;
					Vector3 p = tk2dCamera.Instance.transform.position;

					p.x += _ZoomXFactor;
					p.y -= 4f;
					tk2dCamera.Instance.transform.position = p;
				}
				else
				{
					// Zoom keeps being invoked after this, but with status None each call only
					// refreshes _ZoomXFactor.
					_ZoomStatus = _ZoomType.None;
				}
			}
			else if( _ZoomStatus == _ZoomType.ZoomIn )
			{
				// For example, with a default of 1 and a minimum of 2, the scale climbs from 1 to
				// 1.4 in about 40 ticks.
				if( _CurrentZoomScale < _MinZoomScale - 0.6f )
				{
					_CurrentZoomScale += 0.01f;
					tk2dCamera.Instance.ZoomFactor = _CurrentZoomScale;
					tk2dCamera.Instance.enabled = true;
					
					tk2dCamera.Instance.camera.enabled = true;
					Vector3 p = tk2dCamera.Instance.transform.position;
					// Each tick moves the camera by (10, 5) in two half steps, refreshing the
					// matrix after each step.
					tk2dCamera.Instance.transform.position = 
						new Vector3( p.x + 5.0f, p.y + 2.5f, p.z );
					tk2dCamera.Instance.UpdateCameraMatrix();
					p = tk2dCamera.Instance.transform.position;
					tk2dCamera.Instance.transform.position = 
						new Vector3( p.x + 5.0f, p.y + 2.5f, p.z );
					tk2dCamera.Instance.UpdateCameraMatrix();
				}
				else
				{
					_ZoomStatus = _ZoomType.None;
					// Ends the repeating calls and disables the tk2dCamera component once the
					// zoom-in target is reached.
					CancelInvoke( "Zoom" );
					tk2dCamera.Instance.enabled = false;
				}
			}
		}

		/// <summary>
		/// Resets the scale to the default and starts zoom-in ticks every 0.03 s after a 1 s delay.
		/// </summary>
		public void ZoomIn()
		{
			_CurrentZoomScale = _DefaultZoomScale;
			_ZoomStatus = _ZoomType.ZoomIn;
			InvokeRepeating( "Zoom", 1f, 0.03f );
		}
	#endregion

    // Update is called once per frame
    void Update() 
    {
        if (m_Target != null)
        {
            // Viewport coordinates run from 0 to 1 across the main camera's view.
            Vector3 t = Camera.mainCamera.WorldToViewportPoint(m_Target.position);
            if (t.y > 0.3f || t.y < 0.4f || t.x > 0.4f || t.x < 0.5f)
            {
                m_Update = true;
            }
            else
            {
                m_Update = false;
            }
            m_CurrentPostion = m_Target.position;

            // Following is held off during the opening zoom-out, so the zoom and the follow do not
            // both move the camera at once.
            if (m_Update && _ZoomStatus != _ZoomType.ZoomOut) 
            {
				#region Camera Motion
					Vector3 targetPosition = m_FollowTransform.position;
					Vector3 smoothPos = new Vector3( targetPosition.x, targetPosition.y, m_ThisTransform.position.z );
					// Records the remaining gap before this step, not a true speed.
					m_fCameraVelocity = Vector3.Distance( smoothPos, m_ThisTransform.position );
					// Each frame covers deltaTime times 5 of the remaining gap. At 60 fps that is
					// about 8 percent, so the camera slows as it nears the follow point.
					m_ThisTransform.position = Vector3.Lerp( 
						m_ThisTransform.position, 
						smoothPos, 
						Time.deltaTime * 5f );
				#endregion
            }
		    m_PreviousPosition = m_CurrentPostion;
        }
    }
    void StopCamera(GameObject go)
    {
        if (this != null)
        {
            // Unity's null comparison is false once this component is destroyed, so a late message
            // does nothing. The GameObject argument is not used.
            GetComponent<CameraControl>().enabled = false;
        }
    }
    void EnableCamera(GameObject go)
    {
        if (this != null)
        {
            GetComponent<CameraControl>().enabled = true;
        }
    }
    public void PlayerSpawnComplete(GameObject player)
    {
    
        {
            m_bPlayerSpawned = true;
            m_Target = player.transform;
            // The spawned player must have a child named FollowTransform. If it does not, Find
            // returns null and reading its transform throws.
            m_FollowTransform = m_Target.Find("FollowTransform").transform;
        }
    }

    /// <summary>
    /// Sets both transforms directly, bypassing the FollowTransform child lookup.
    /// </summary>
    public void SetTargetAndFollow(Transform target,Transform follow)
    {
        m_Target = target;
        m_FollowTransform = follow;

    }

    public void PlaySoundEffect(AudioClip clip)
    {
        if (GameManager.Instance.m_bSoundFXOn)
        {
            // PlayOneShot lets effect clips overlap with the music playing on the same
            // AudioSource.
            GetComponent<AudioSource>().PlayOneShot(clip);
        }
    }
	//---------------------------------------------------------------------------------------------
	/// <summary>
	/// Starts the background music.
	/// </summary>
	public void StartBgMusic()
	{
		// Does nothing when music is off. Otherwise it advances the track index, loads the clip
		// and sends the track name to UpdateConsoleWindow.
		if( GameManager.Instance.m_bMusicOn )
		{
			_TRACK_INDEX = ( _TRACK_INDEX + 1 ) % _TRACKS.Length;
			_AudioSourceComponent.clip = Resources.Load( _TRACK_RESOURCE_PATH, typeof( AudioClip ) ) as AudioClip;
			// Uses the same 0.2 ceiling that FadeIn climbs to.
			_AudioSourceComponent.volume = 0.2f;
			_AudioSourceComponent.Play();
			Messenger.Broadcast<string>( "UpdateConsoleWindow", _TRACKS[_TRACK_INDEX] );
		}
	}
	//---------------------------------------------------------------------------------------------
	private void FadeIn( float deltaTime )
	{
		// Adds 0.1 per second of deltaTime, so a fade from 0 to 0.2 takes about 2 s.
		if( _AudioSourceComponent.volume < 0.2f )
		{
			_AudioSourceComponent.volume += 0.1f * deltaTime;
		}
	}
	//---------------------------------------------------------------------------------------------
	public void FadeOutMusic()
	{
		// Takes 0.04 off each second. Starting from 0.2, with the first call immediate, the volume
		// reaches zero in about 4 s.
		InvokeRepeating( "FadeOut", 0f, 1f );
	}
	//---------------------------------------------------------------------------------------------
	/// <summary>
	/// Fades out the music. Start after given seconds.
	/// </summary>
	/// <param name="startInSeconds">Start in seconds.</param>
	public void FadeOutMusic( float startInSeconds )
	{
		// With a 0.1 s period, a volume of 0.2 reaches zero about 0.4 s after the delay.
		InvokeRepeating( "FadeOut", startInSeconds , 0.1f );
	}
	//---------------------------------------------------------------------------------------------
	private void FadeOut()
	{
		// The repeating calls are cancelled on the first tick that finds the volume no longer
		// above zero.
		if( _AudioSourceComponent.volume > 0f )
		{
			_AudioSourceComponent.volume -= 0.04f;
		}
		else
		{
			CancelInvoke("FadeOut");
		}
	}
}
