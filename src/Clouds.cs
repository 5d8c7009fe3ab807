/*
 * Scrolls the object right in world space at 500 units per second times m_fSpeedFactor, and
 * listens for PlayerSpawnComplete to cache the spawned player's controller.
 */
using UnityEngine;

public class Clouds : MonoBehaviour {
	
	public float m_fSpeedFactor;
	PlayerController m_PlayerController;
	
	public float m_fCachedGameSpeed;
	// Use this for initialization
	void Start () {
	
		Messenger.AddListener<GameObject>("PlayerSpawnComplete",PlayerSpawnComplete);
		
	}
	
	// Update is called once per frame
	void Update () {
		transform.Translate(Vector3.right * 500 * m_fSpeedFactor * Time.deltaTime, Space.World);
	}
	
	void PlayerSpawnComplete(GameObject go)
	{
		m_PlayerController = go.GetComponent<PlayerController>();
	}
}
