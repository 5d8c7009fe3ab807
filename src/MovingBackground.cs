/*
 * Parallax background tile that moves with the player during play. Its movement follows the
 * player's velocity direction, scaled by per-axis factors and by the player's speed. It starts
 * moving once the PlayerSpawnComplete message supplies the player. At each check interval it tests
 * whether its end marker has left the screen on the left and, if so, passes itself to
 * BackgroundManager.UpdateQueue. GotTheEndPoint then places the tile and starts a rearrange pause,
 * during which checks are skipped. In edit mode it sizes the tile from the texture dimensions and
 * puts the end marker near the right edge of its bounds.
 */
using UnityEngine;
[ExecuteInEditMode]
public class MovingBackground : MonoBehaviour
{
	#region public variables
	public float m_fHorizontalSpeedFactor;
	public float m_fVerticalSpeedFactor;
	public Transform m_EndOfBG;
	
	// this how offen do we want to do rearrengement
	public float m_fCheckInterval;
	#endregion
	
	#region private variables
	private GameObject m_NextBackgroundGameObject;
	private bool m_bIsPrefab;
	private bool m_bGetFromPool;
	private bool m_bSpawnNextBackground;
	
	private float m_fSavedCheckTime;
	public int m_iParallaXLevel;
	
	private float m_fCachedGameSpeed;
	
    private bool m_bInitialsed = false;

    private bool m_Done = false;

	private GameObject m_Player;
	PlatformControllerBase m_PlayerController;
	
	public bool m_bReAarrengeComplete;
	public float m_fReArrengeTime;
	
	float m_fHalfOfScreen;
	
	private bool m_StopScrolling=false;
	
	public float m_fTextureWidth;
	public float m_fTextureHeight;
	#endregion
	
	
	void Awake()
	{
		// Subscribed once per instance in Awake rather than on each enable.
		Messenger.AddListener<GameObject>("PlayerSpawnComplete", PlayerSpawnComplete);
	}
	
    void OnEnable()
    {
        // when we are spawning a tile from the pool, we start our timer, this is the time we tell the next object
        // to spawn
        m_fSavedCheckTime = Time.time;
        m_bInitialsed = true;
        m_bReAarrengeComplete = true;
        // we get the half of the screen, so we can use it when we calculating the spawn position
        m_fHalfOfScreen = Screen.width * 0.5f;
    }
	// Update is called once per frame
	void Update()
	{
	    if(Application.isPlaying)
	    {
            if (m_StopScrolling)
            {
                return;
            }

            if (!m_bInitialsed)
            {
                OnEnable();
                m_bInitialsed = true;
            }

            if (m_PlayerController != null)
            {
                // Below a velocity magnitude of 1 the cached speed is zero, so the tile stops
                // while the player is nearly still.
                if (m_PlayerController.GetVelocity().magnitude > 1.0f)
                {
                    m_fCachedGameSpeed = m_PlayerController.GetSpeed();
                }
                else
                {
                    m_fCachedGameSpeed = 0.0f;
                }

                Vector3 tiledAreaDirection = m_PlayerController.movement.velocity.normalized;
                // For example, direction (1,0), horizontal factor 0.5 and speed 10 move the tile 5
                // units per second along x.
                Vector3 directionAndSpeed = new Vector3(tiledAreaDirection.x * m_fHorizontalSpeedFactor,
                    tiledAreaDirection.y * m_fVerticalSpeedFactor, 0.0f);

                directionAndSpeed *= m_fCachedGameSpeed;
                transform.Translate(directionAndSpeed * Time.deltaTime, Space.World);
            }

            if (!m_bReAarrengeComplete)
            {
                // Until m_fReArrengeTime has passed after a rearrange, the off-screen check below
                // is suppressed.
                if (Time.time - m_fSavedCheckTime > m_fReArrengeTime)
                {
                    m_bReAarrengeComplete = true;
                }
            }

            if ((Time.time - m_fSavedCheckTime > m_fCheckInterval) && m_bReAarrengeComplete)
            {
                ScreenPointCheck();
            }
        }
        else if(renderer != null)
        {
            Texture mainTexture = renderer.sharedMaterial.mainTexture;
            transform.localScale = new Vector3(m_fTextureWidth, m_fTextureHeight, 0.0f);
            Vector3 thisPos = transform.position;
            m_EndOfBG.position = new Vector3(renderer.bounds.max.x - 20, thisPos.y, thisPos.z);
        }   
	}
	void ScreenPointCheck()
	{
		// A viewport x below -0.2 means the end marker is a fifth of a screen width past the left
		// edge.
		if(Camera.mainCamera.WorldToViewportPoint(m_EndOfBG.transform.position).x < -0.2f)
		{
			BackgroundManager.instance.UpdateQueue(transform);
		}
		
		// The timer restarts after every check, whether or not the tile was requeued.
		m_fSavedCheckTime = Time.time;
	}

    public void GotTheEndPoint(Vector3 theEnd)
    {
        transform.position = theEnd;
        Rearrenge();
    }

    public void Rearrenge()
    {
        m_bReAarrengeComplete = false;
        m_fSavedCheckTime = Time.time;
    }
    
    void PlayerSpawnComplete(GameObject go)
    {
	    m_Player = go;
        m_PlayerController = go.GetComponent<PlatformControllerBase>();
        m_fCachedGameSpeed = m_PlayerController.GetSpeed();
    }

    void StopScrolling()
    {
        m_StopScrolling = true;
    }
}
