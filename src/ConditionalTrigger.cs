/*
 * Keeps a box collider's center at half its height while the scene is edited, so the box rises
 * from the object's origin. Example: size.y 4 gives center (0, 2, 0), and the x and z centers are
 * reset to zero.
 */
using UnityEngine;
[ExecuteInEditMode]
public class ConditionalTrigger : MonoBehaviour {


    public ConditionalTriggerType m_TriggerType;
    public float m_ForceFeedback;
    public bool m_bDone;

    void Start()
    {
    }

    void Update(){

        if (Application.isPlaying)
            return;

        if (GetComponent<BoxCollider>() != null)
        {
            GetComponent<BoxCollider>().center = new Vector3(0, GetComponent<BoxCollider>().size.y*0.5f, 0);
        }
    }
    

    void OnTriggerEnter(Collider collider)
    {
        if (collider.tag == "Player")
        {
        }

    }

    void OnTriggerStay(Collider collider)
    {
        if (collider.tag == "Player")
        {
        }
    }

}
