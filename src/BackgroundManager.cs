/*
 * Keeps the parallax background tiles of each depth level laid end to end and recycles them as a
 * queue. Each BgStruct in m_BgLevelsList holds one level's tiles in chain order. FillGap and
 * ReArrengeBgs walk each list and pass every tile's end marker to the next tile through
 * GotTheEndPoint, so neighbouring tiles join. UpdateQueue moves the front tile of the matching
 * level to the end of the last tile and rotates it to the back of its list. In edit mode, ticking
 * m_ArrangeBgs makes Update run FillGap once and then clear the flag.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class BackgroundManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the instance that awoke last is the one returned.
    /// </summary>
    private static BackgroundManager _Instance;

    /// <summary>
    /// True only while UpdateQueue is running.
    /// </summary>
    public bool m_bUdatingTheQueue;
    public List<BgStruct> m_BgLevelsList=new List<BgStruct>();
    public float m_fSavedTime;
    public float m_UpdateTime;
    public bool m_ArrangeBgs;

    public bool m_bWoodland, m_bPolaris, m_bDowntown;

    /// <summary>
    /// Holds a reference to a BgStruct's own list, not a copy, so the removals and adds in
    /// UpdateQueue change that level's list in m_BgLevelsList directly.
    /// </summary>
    private List<Transform> list = new List<Transform>();

    public static BackgroundManager instance
    {
        get
        {
            return _Instance;
        }
    }

    void Awake()
    {
        _Instance = this;
        m_fSavedTime = Time.time;
        FillGap();
    }

    void Start()
    {
        FillGap();
    }

    public void UpdateQueue(Transform bg)
    {
        m_bUdatingTheQueue = true;
        // The tile's int level is compared with each float m_Level; if several levels match the
        // last one wins, and if none match, list keeps whatever it held from the previous call.
        int bgtype = bg.GetComponent<MovingBackground>().m_iParallaXLevel;
        for (int i = 0; i < m_BgLevelsList.Count; i++)
        {
            if (bgtype == m_BgLevelsList[i].m_Level)
            {
                list = m_BgLevelsList[i].m_BgTransformList;
            }
        }
        Vector3 finalpos;

        // The recycled tile goes to the end marker of the current last tile.
        finalpos = list[list.Count - 1].GetComponent<MovingBackground>().m_EndOfBG.transform.position;



        // Example: with tiles A, B, C, tile A moves to C's end point and the list becomes B, C, A.
        list[0].position = finalpos;
        Transform temp = list[0];
        list.RemoveAt(0);
        // Drops destroyed tiles; the index steps back after each removal so a null right behind
        // another is checked too.
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] == null)
            {
                list.RemoveAt(i);
                i--;
            }
        }

        list.Add(temp);
        m_bUdatingTheQueue = false;
    }

    void Update()
    {
        if (Application.isPlaying)
        {
            if (Time.time - m_fSavedTime > m_UpdateTime)
            {
                m_fSavedTime = Time.time;
            }
        }
        else
        {
            if (m_ArrangeBgs)
            {
                FillGap();
                m_ArrangeBgs = false;
            }
        }

    }

    public void ReArrengeBgs(Vector3 playerPosition)
    {
        for (int j = 0; j < m_BgLevelsList.Count; j++)
        {
            List<Transform> list = m_BgLevelsList[j].m_BgTransformList;
            for (int i = 0; i < list.Count; i++)
            {
                // Stops at the last tile, because each step writes its end point into the
                // following tile.
                if (i + 1 == list.Count) break;
                Transform bg1 = list[i];
                MovingBackground movingBackground = bg1.GetComponent<MovingBackground>();
                Vector3 finalpos1 = list[i].position;

                if (i == 0)
                {
                    // Only the first tile is placed directly, 1024 units left of the player on x,
                    // keeping its own y and z; every later tile is chained from it.
                    bg1.position = new Vector3(playerPosition.x - 1024, finalpos1.y, finalpos1.z);
                    movingBackground.Rearrenge();
                }
                finalpos1 = movingBackground.m_EndOfBG.position;

                (list[i + 1]).GetComponent<MovingBackground>().GotTheEndPoint(finalpos1);
            }
        }
    }

    public void FillGap()
    {
        for (int j = 0; j < m_BgLevelsList.Count; j++)
        {
            List<Transform> list = m_BgLevelsList[j].m_BgTransformList;
            for (int i = 0; i < list.Count; i++)
            {
                // Same chaining as ReArrengeBgs, but the first tile stays where it is.
                if (i + 1 >= list.Count) break;
                Transform bg1 = list[i];
                MovingBackground movingBackground = bg1.GetComponent<MovingBackground>();
                Vector3 finalpos1 = list[i].position;

                finalpos1 = movingBackground.m_EndOfBG.position;

                (list[i + 1]).GetComponent<MovingBackground>().GotTheEndPoint(finalpos1);
            }
        }
    }

    public void DisableForeground()
    {
        // The last entry of m_BgLevelsList is taken as the foreground, and each of its tiles is
        // deactivated.
        int index = m_BgLevelsList.Count - 1;
        for (int i = 0, j = m_BgLevelsList[m_BgLevelsList.Count - 1].m_BgTransformList.Count; i < j;i++)
        {
            m_BgLevelsList[index].m_BgTransformList[i].gameObject.SetActive(false);
        }
    }

    public void StopScrolling()
    {
        for(int i=0;i<m_BgLevelsList.Count;i++)
        {
            List<Transform> list = m_BgLevelsList[i].m_BgTransformList;
            for(int j=0;j<list.Count;j++)
            {
                // DontRequireReceiver lets tiles with no StopScrolling method be skipped without
                // an error.
                list[j].SendMessage("StopScrolling", SendMessageOptions.DontRequireReceiver);
            }
        }
    }

}
