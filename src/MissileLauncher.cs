/*
 * Fires missiles once a raycast along its right axis hits the player. After m_fInitialDelay
 * seconds it launches every m_FireInterval seconds. Each launch also sends Launch to
 * m_NextTriggeringObjects, so launchers set to trigger one after another are fired by their
 * predecessor instead of by their own raycast.
 */
using UnityEngine;

public class MissileLauncher : MonoBehaviour {
	
	public GameObject m_Missile;
	public float m_FireInterval = 4;
	public float m_fInitialDelay = 2;
	
	private Ray m_Ray;
	private RaycastHit m_HitInfo;
	
	private bool m_bSpawnDone;
	
	public bool m_bTriggeroneAfterOther;
	public GameObject m_NextTriggeringObjects;
	
	// Use this for initialization
	
	void Start () {
		
	}
	void OnDestroy()
	{
		CancelInvoke("Launch");
	}
	
	// Update is called once per frame
	void Update () {
		
		m_Ray = new Ray(this.transform.position , transform.right);
		Physics.Raycast(m_Ray,out m_HitInfo);
		if(m_HitInfo.collider != null && m_HitInfo.collider.tag == "Player" && !m_bSpawnDone && !m_bTriggeroneAfterOther)
		{
			
			InvokeRepeating("Launch",m_fInitialDelay,m_FireInterval);
		    m_bSpawnDone = true;
		}
	}
	
	
	
	public void Launch()
	{
		GameObject go = Instantiate(m_Missile,transform.position, transform.rotation) as GameObject;
		
		if(m_NextTriggeringObjects != null)
		{
			m_NextTriggeringObjects.SendMessage("Launch");
		}
	}
		
}
