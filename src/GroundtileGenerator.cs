/*
 * Spawns a randomly chosen tile prefab at each crossed checkpoint. Awake resets the shared counter
 * and timestamps and subscribes to the "CheckpointCrossed" message. Each message places one prefab
 * from m_GameObjectList at the sender's position, using the prefab's own rotation.
 */
using UnityEngine;
using System.Collections.Generic;

public class GroundtileGenerator : MonoBehaviour {
	
	public List < GameObject > m_GameObjectList;
	public float m_fMainTimeInterval;		// gap between tiles
	public float m_GapGenerationIntervalMin;
	public float m_GapGenerationIntervalMax;
	public float m_GapInterval;
	public int m_iMinBlockGap;
	public int m_iMaxBlockGap;
	public float m_fGapRepeatRate;			// multiples of block generation interval to repeat a gap
	
	////Private member
	private float m_fSavedTime;
	private float m_fSavedTimeForGap;
	public static int m_iCounter = 0;
	
	void Awake()
	{
		m_iCounter = 0;
		m_fSavedTime = Time.time;
		m_fSavedTimeForGap = Time.time;
        Messenger.AddListener<GameObject>("CheckpointCrossed", RandomTileGenerator);
	}

	void RandomTileGenerator(GameObject go)
	{
        // The integer overload of Random.Range excludes its maximum, so the index falls in 0 to
        // Count-1.
        int randomNumber = Mathf.RoundToInt(Random.Range(0, m_GameObjectList.Count));
	    var tilePrefab = m_GameObjectList[randomNumber];
        Instantiate(tilePrefab, go.transform.position, tilePrefab.transform.rotation);
	}
}
