/*
 * Spaceship that descends at 150 units per second in landing mode until it touches the Ground
 * layer. On contact with the player it closes its hood, destroys the player and records the time.
 * In take-off mode it climbs at 300 units per second for m_TakeOffTime seconds after that recorded
 * time, then broadcasts LevelComplete.
 */
using UnityEngine;

public class SpaceShip : MonoBehaviour
{
	
	private tk2dSpriteAnimator m_SpaceShipSprite;
	public bool m_bLandingMode;
	private RaycastHit m_HitInfo;
	private Ray m_Ray;
	[SerializeField]
	private Transform m_SpawnPoint;
	public bool m_bTakeOffMode;
	
	private bool m_TakeoffAtBegining;
	
	public float m_TakeOffTime;
	public float m_fSavedTime;
	// Use this for initialization
	void Start()
	{
		m_SpaceShipSprite = GetComponent<tk2dSpriteAnimator>();
		if (m_bLandingMode)
		{
			m_SpaceShipSprite.Play("SpaceShipHover");
		}
	}
	
	// Update is called once per frame
	void Update()
	{
		if (m_bLandingMode)
		{
			transform.Translate(Vector3.down * 150 * Time.deltaTime);
		}
		
		if (m_bTakeOffMode)
		{
			if (Time.time - m_fSavedTime < m_TakeOffTime)
			{
				transform.Translate(Vector3.up * 300 * Time.deltaTime);
			}
			else
			{
				
				
				// Broadcast on every frame after the climb time has passed, for as long as
				// take-off mode stays on.
				Messenger.Broadcast<GameObject>("LevelComplete", gameObject);
				
			}
		}
		
		if(m_TakeoffAtBegining)
		{
			if (Time.time - m_fSavedTime < m_TakeOffTime)
			{
				transform.Translate(Vector3.up * 300 * Time.deltaTime);
			}
		}
	}
	
	void TakeOffFromPlanet()
	{
		m_SpaceShipSprite.Play("SpaceShipHoodClose");
	}
	
	void TakeOffFromPlanetAtBegining()
	{
		m_SpaceShipSprite.Play("SpaceShipHoodClose");
	}
	void SpaceShipHover()
	{
	}
	
	void LandingOnPlanet()
	{
	}

	void OpenHood()
	{
		m_SpaceShipSprite.Play("SpaceShipHoodOpen");
	}
	
	void CloseHood()
	{
		m_SpaceShipSprite.Play("SpaceShipHoodClose");
	}
	
	void OnTriggerEnter(Collider incoming)
	{
		if (incoming.tag == "Player")
		{
			m_fSavedTime = Time.time;
			TakeOffFromPlanet();
			Destroy(incoming.gameObject);
		}

        if (incoming.gameObject.layer == LayerMask.NameToLayer("Ground")  && m_bLandingMode)
        {
            // Disabling this object's collider stops further trigger contacts once it has landed.
            collider.enabled = false;
            m_bLandingMode = false;
            LandingOnPlanet();
        }
	}
}
