/*
 * Spawns prefabs every m_MainTimeInterval seconds, either always the first list entry at a height
 * that a repeating timer can re-roll, or a random list entry at this object's own position.
 */
using UnityEngine;
using System.Collections.Generic;

public class PrefabGenerator : MonoBehaviour {
	public List<GameObject> m_GameObjectList;
	public float m_MainTimeInterval;
	public int m_iMaxGap;
	public int m_iMinGap;
	public bool m_bNeedRandomHeight;
	public float m_fHeightRandomRange;
	public int m_iHeightChangeForNoOfFrames;
	public float m_fRandomHeightCallAfterSeconds = 1f;
	public bool m_bTakeFromList;
	public float m_fStartDelay = 3f;
	float m_fSavedTime;
	float m_fPreviousTimeInterval;
	bool  m_bHeightChanged;
	float m_fHeight;


	// Use this for initialization
	void Start () {
		m_fSavedTime = Time.time;
		m_fHeight = transform.position.y;
		if(m_bNeedRandomHeight)
		{

			// Re-rolls m_fHeight every m_fRandomHeightCallAfterSeconds once m_fStartDelay has
			// passed, and SpawnGameObject always uses the latest value.
			InvokeRepeating("RandomHeight",m_fStartDelay,m_fRandomHeightCallAfterSeconds);

		}


		
	}
	
	// Update is called once per frame
	void Update () {
		if(Time.time - m_fSavedTime > m_MainTimeInterval)
		{
			if(!m_bTakeFromList)
			{
				SpawnGameObject(m_fHeight);
			}
			else
			{
				SpawnRandomGameObject();
			}

			m_fSavedTime = Time.time;

		}
	}

	void SpawnGameObject(float height)
	{
		Vector3 pos = transform.position;
		Instantiate(m_GameObjectList[0], new Vector3(pos.x,height,pos.z), m_GameObjectList[0].transform.rotation);
	}

	void RandomHeight()
	{
		Vector3 pos = transform.position;
		// The float overload gives a height from the object's y up to y plus the range, e.g. y 2
		// and range 3 gives 2 to 5.
		m_fHeight = Random.Range(pos.y, pos.y+m_fHeightRandomRange);
		m_bHeightChanged = true;

	}

	void SpawnRandomGameObject()
	{
		int index = Mathf.RoundToInt(Random.Range(0,m_GameObjectList.Count));
		GameObject go = m_GameObjectList[index];
		Instantiate(go, transform.position, go.transform.rotation);
	}
}
