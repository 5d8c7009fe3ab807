/*
 * Chains level sections end to end. Outside play mode, each Update moves the linked next section
 * onto this section's end marker. At runtime, SpawnNextPrefab fills that link from the object
 * pool, either by this object's name or as a random section, or reuses it by reactivating or
 * re-fetching the linked object. ScreenPointCheck removes the whole section once its end marker
 * has left the main camera's view on the left. The section also listens for game speed changes
 * through the Messenger.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
[ExecuteInEditMode]
public class LevelSection : MonoBehaviour {

    public GameObject m_EndOfSection;
    public GameObject m_CheckPoint;
    public bool m_bGetFromPool;
    public bool m_bIsPrefab;
    public GameObject m_NextSectionGameObject;
    public float m_fCheckInterval=1;
    public SortedList<float,GameObject> m_PlatformList=new SortedList<float,GameObject>();

    float m_fMoveSpeed;
    float m_fSavedCheckTime;
    bool m_bSpawnNextPrefab;
    float m_fDelayOffset;
    
    
    
    // Use this for initialization
	void Start()
	{
	    Messenger.AddListener<float>("GameSpeedChanged",new Callback<float>(GameSpeedChanged));
        Messenger.MarkAsPermanent("GameSpeedChanged");
	}

    void OnEnable()
    {
        m_fSavedCheckTime = Time.time;
    }

	void Update()
	{
        if (!Application.isPlaying)
        {
            if (m_NextSectionGameObject != null)
            {
                m_NextSectionGameObject.transform.position = m_EndOfSection.transform.position;
            }
        }
        else
        {
        }
	}

    void ScreenPointCheck()
    {
        // A viewport x below 0 means the end marker is left of the screen, so the section has
        // scrolled past.
        if (Camera.mainCamera.WorldToViewportPoint(m_EndOfSection.transform.position).x < 0)
        {
            Destroy(this.gameObject);
        }
        m_fSavedCheckTime = Time.time;
    }

    void GameSpeedChanged(float speedChange)
    {
    }
    void SpawnNextPrefab()
    {
        if (m_NextSectionGameObject == null)
        {
             if (m_bGetFromPool)
             {
                m_NextSectionGameObject = ObjectPoolExtended.Instance.GetObjectForType(this.gameObject.name,false);

                m_NextSectionGameObject.transform.position = m_EndOfSection.transform.position;
                // Calling Update through SendMessage runs the new section's positioning code at
                // once; that code acts only outside play mode.
                m_NextSectionGameObject.SendMessage("Update");

            }
            else if (FindObjectOfType(typeof(ObjectPoolExtended)))
            {
                m_NextSectionGameObject = ObjectPoolExtended.Instance.GetRandomLevelSection(0);

                m_NextSectionGameObject.transform.position = m_EndOfSection.transform.position;
                m_NextSectionGameObject.SendMessage("Update");
            }

        }
        else
        {
            // A directly linked scene object is reused by reactivating it, while a prefab link
            // only supplies the name of a pooled copy to fetch.
            if (!m_bIsPrefab)
            {
                 m_NextSectionGameObject.SetActive(true);
            }
            else
            {
                m_NextSectionGameObject = ObjectPoolExtended.Instance.GetObjectForType(m_NextSectionGameObject.name, false);
               
            }
            m_NextSectionGameObject.transform.position = m_EndOfSection.transform.position;
            m_NextSectionGameObject.SendMessage("Update");
           
        }
    }

}
