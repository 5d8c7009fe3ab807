/*
 * Marks itself passed, once, when the spawned player's x moves beyond its own. The player
 * transform arrives through the PlayerSpawnComplete message, and no check runs before then.
 */
using UnityEngine;

public class LvSectionCheckpoint : MonoBehaviour {

    public bool m_bSpawnDone;
    public Transform m_Player;
    public bool m_PlayerSpawned;

	// Use this for initialization
	void Awake () {
        Messenger.AddListener<GameObject>("PlayerSpawnComplete", new Callback<GameObject>(PlayerSpawnComplete));
	}
    void Update()
    {
        if (m_PlayerSpawned && !m_bSpawnDone)
        {
            if (transform.position.x < m_Player.position.x)
            {
                
                m_bSpawnDone = true;
            }
        }
    }

    void PlayerSpawnComplete(GameObject player)
    {
        m_PlayerSpawned = true;
        m_Player = player.transform;
    }
}
