/*
 * Replays a recorded run as a see-through ghost. OnEnable takes the feed list from
 * GhostingInterface.instance and notes the start time and frame. It makes the body kinematic
 * without gravity, tags it Ghost, turns off its collider and sets sprite alpha to 0.5. Each
 * FixedUpdate applies at most one feed entry, once the elapsed time or the frame count passes that
 * entry's mark. It snaps the position and copies the state into the static m_PlayerState, which
 * all instances share.
 */
using UnityEngine;
using System.Collections.Generic;

public class GhostAi : MonoBehaviour 
{
    private float m_StartTime;
    private float m_StartFrameCount;
    public List<DataFeed> m_FeedList = new List<DataFeed>();
    private int m_iCount;
    public static PlayerStates m_PlayerState;
    public bool m_SuperRunStarted;
    bool m_Switch;

    void OnEnable()
    {
        m_FeedList= GhostingInterface.instance.m_DataFeedList;
        m_iCount = 0;
        m_StartTime = Time.time;
        m_StartFrameCount = Time.frameCount;

        rigidbody.useGravity = false;
        rigidbody.isKinematic = true;
        gameObject.tag = "Ghost";
        collider.enabled = false;
        Color color = GetComponent<tk2dSpriteAnimator>().Sprite.color;
        GetComponent<tk2dSpriteAnimator>().Sprite.color = new Color(color.r, color.g, color.b, 0.5f);
    }

    void Update()
    {
    }
    public void FixedUpdate()
    {
        if(m_FeedList.Count > 0 && m_iCount < m_FeedList.Count && m_FeedList[m_iCount] != null)
        {
        //If the instance has passed a point defined in the feeds
            if(Time.time - m_StartTime > m_FeedList[m_iCount].m_TimeElapsedAfterSpawn || Time.frameCount - m_StartFrameCount>m_FeedList[m_iCount].m_FrameCount)
            {
                Position positiontemp = m_FeedList[m_iCount].m_PlayerPosition;
                Vector3 vec = new Vector3(positiontemp.x, positiontemp.y, positiontemp.z);
                float distance = Vector3.Distance(transform.position, vec);
                transform.position = vec;

                m_PlayerState = m_FeedList[m_iCount].m_PlayerState;
                
                  m_iCount++;
            }
        }
    }
}
