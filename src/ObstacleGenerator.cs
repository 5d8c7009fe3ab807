/*
 * Spawns a random obstacle prefab at this object's position on a timer, then picks a new random
 * wait for the next one.
 */
using UnityEngine;
using System.Collections.Generic;
public class ObstacleGenerator : MonoBehaviour
{

    public List<GameObject> m_ObstacleList;
    public float m_fMainTimeInterval;
    public float m_fIntervalRangeMin;
    public float m_fIntevalRangeMax;
    float m_fSavedTime;
    int m_ObstacleCounter = 0;

    void Update()
    {
        // The timer restarts even when spawning is held back by the ground tile counter, so a
        // held-back cycle keeps the old interval.
        if (Time.time - m_fSavedTime > m_fMainTimeInterval)
        {
            if (GroundtileGenerator.m_iCounter <= 0)
            {
                RandomObstacle();
                RandomInterval();
            }
            m_fSavedTime = Time.time;
        }
    }

    void RandomInterval()
    {
        m_fMainTimeInterval = Random.Range(m_fIntervalRangeMin, m_fIntevalRangeMax);
    }

    void RandomObstacle()
    {
        int randomVal = Random.Range(0, m_ObstacleList.Count);
        GameObject go = m_ObstacleList[randomVal];
        Instantiate(go, transform.position, go.transform.rotation);
        m_ObstacleCounter++;
        m_ObstacleCounter = 0;

    }
}
