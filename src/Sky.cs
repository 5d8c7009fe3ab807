/*
 * Moves the object upward in world space at m_SkyMoveSpeed units per second. PlayerSpawnComplete,
 * if received, stores the player and its speed, which Update does not use.
 */
using UnityEngine;

public class Sky : MonoBehaviour
{
	public float m_SkyMoveSpeed;

	private GameObject m_Player;
	PlatformControllerBase m_PlayerController;
	public float m_fCachedGameSpeed;
	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
		transform.Translate(Vector3.up * m_SkyMoveSpeed * Time.deltaTime, Space.World);
	}
	
	void PlayerSpawnComplete(GameObject go)
	{
		m_Player = go;
		m_PlayerController = go.GetComponent<PlatformControllerBase>();
		m_fCachedGameSpeed = m_PlayerController.GetSpeed();
	}
}
