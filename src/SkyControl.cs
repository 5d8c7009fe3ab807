/*
 * Keeps this object at the x offset from the player that was measured at start, following on x
 * only while y and z stay fixed.
 */
using UnityEngine;

public class SkyControl : MonoBehaviour {

	public Transform m_Player;
	private float m_fOffset;
	void Start () 
	{
		m_fOffset = transform.position.x - m_Player.transform.position.x;
	}
	
	// Update is called once per frame
	void Update () 
	{
		Vector3 v = transform.position;
		transform.position = new Vector3(m_Player.transform.position.x + m_fOffset,v.y,v.z);
	}
}
