/*
 * Moves this object each frame by m_fSpeed per second along its local x or y axis and destroys it
 * 3 seconds after start. When it is destroyed, it broadcasts PlayerIsDead with itself as the
 * argument.
 */
using UnityEngine;



public class TinyAngel : MonoBehaviour 
{

    public float m_fSpeed;
    public bool m_Horizontal;
    public float m_fMaxDistance;
    private Vector3 m_vInitialPosition;
    public float m_fRepeatTime;
	void Start() 
    {
        // Because the broadcast is in OnDestroy, it fires however the object is removed, not only
        // when this timer expires.
        Destroy(gameObject, 3f);
        m_vInitialPosition = transform.position;
	}

    void OnDestroy()
    {
        Messenger.Broadcast<GameObject>("PlayerIsDead", gameObject);
    }

	void Update () 
    {
        if (m_Horizontal)
        {
            transform.Translate(new Vector3(Time.deltaTime * m_fSpeed, 0, 0));
        }
        else
        {
            transform.Translate(new Vector3(0, Time.deltaTime * m_fSpeed, 0));
        }
	}
    void SpawnWindMesh()
    {
        // Snaps to the parent's position, and stays in place when there is no parent.
        if(transform.parent != null)
            transform.position = transform.parent.position;
    }
}
