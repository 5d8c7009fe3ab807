/*
 * Ensures each persistent helper object exists exactly once when a scene starts, creating it from
 * its prefab only if no object with the expected tag or name is found and the prefab is assigned.
 * The GameManager is created before the AI manager, because the AI check reads
 * GameManager.Instance and the game state it holds. Afterwards, surplus MessengerHelper components
 * are destroyed so only one remains. Start runs the same checks a second time; because every spawn
 * is guarded by a lookup, the second pass only creates what is still missing.
 */
using UnityEngine;

public class GameInitializer : MonoBehaviour {

    [SerializeField]
    GameObject m_GameManager;

    [SerializeField]
    GameObject m_ObjectPool;

	[SerializeField]
	GameObject m_FlurrySessionManager;

	[SerializeField]
	GameObject m_RateMeEventListenerPrefab;

    public GameObject m_GhostInterfacePrefab;

    [SerializeField]
    GameObject m_AiManagerPrefab;

    [SerializeField]
    GameObject m_TrinityPlatformBootStrap;
    
	void Awake()
	{
		if (GameObject.FindGameObjectWithTag ("RateMeListener") == null && m_RateMeEventListenerPrefab != null)
		{
			GameObject rateMeEventListener = Instantiate(m_RateMeEventListenerPrefab,Vector3.zero,Quaternion.identity) as GameObject;
			// Instantiate names the copy with a "(Clone)" suffix, so it is renamed to the exact
			// name the lookups here expect.
			rateMeEventListener.name = "RateMeListener";
		}

        if (GameObject.Find("GhostInterface") == null && m_GhostInterfacePrefab != null)
        {
            GameObject ghostInterface = Instantiate(m_GhostInterfacePrefab, Vector3.zero, Quaternion.identity) as GameObject;
            ghostInterface.name = "GhostInterface";
        }

        //Initialize Flurry
        if (GameObject.FindGameObjectWithTag("FlurrySessionManager") == null && m_FlurrySessionManager != null)
        {           
			// Not renamed, because this object is found by its tag rather than by its name.
			Instantiate(m_FlurrySessionManager, Vector3.zero, Quaternion.identity);
        }        
       

        if (GameObject.Find("GameManager") == null && m_GameManager != null)
        {
            GameObject gameMgr = Instantiate(m_GameManager, Vector3.zero, Quaternion.identity) as GameObject;
            gameMgr.name = "GameManager";
        }

        

        // GameManager.Instance is read here, so this step must stay after the GameManager block
        // above, which creates that manager when none exists yet.
        if (GameObject.Find("AIManager") == null && m_AiManagerPrefab != null && GameManager.Instance.m_GameState == GameState.GamePlay)
        {
            GameObject aiMgr = Instantiate(m_AiManagerPrefab, Vector3.zero, Quaternion.identity) as GameObject;
            aiMgr.name = "AIManager";
        }

        if (GameObject.Find("TrinityPlatformBootStrap") == null && m_TrinityPlatformBootStrap != null)
        {
            GameObject trinityBootstrap = Instantiate(m_TrinityPlatformBootStrap, Vector3.zero, Quaternion.identity) as GameObject;
            trinityBootstrap.name = "TrinityPlatformBootStrap";
        }

		//Destroy all the duplicate Messenger Helpers
		Object[] msgrInstances = FindObjectsOfType(typeof(MessengerHelper));
		// Every instance except the last one in the returned array is destroyed; with zero or one
		// found, nothing is removed.
		for(int i=0; i<msgrInstances.Length; i++)
		{
			if(i==(msgrInstances.Length-1))
				break;

			Destroy(msgrInstances[i]);
		} 
    }

    void Start()
    {
        Awake();
    }   

}
