/*
 * Blocks the player. On entry it stops game speed and places the player flush against the
 * obstacle's left side. On exit it sets speed to 200 and asks for that speed to be reached over 1.
 */
using UnityEngine;

public class UnbreakableObstacle : Obstacle
{
    private bool m_bBump;
    private GameObject m_CollidedObject;

    protected override void OnTriggerEnter(Collider incoming)
    {
        if (incoming.tag == "Player")
        {
            FeedBack(incoming.gameObject);
            Messenger.Broadcast<float>("AssignGameSpeed", 0);
        }
    }

    void OnTriggerExit(Collider incoming)
    {
        if (incoming.tag == "Player")
        {
            Messenger.Broadcast<float>("AssignGameSpeed", 200);
            Messenger.Broadcast<float>("GetToGivenSpeed", 1f);
        }
    }


    protected override void FeedBack(GameObject collidedObject)
    {
        // Example: a box half-width of 2 and a capsule radius of 1.5 place the player 2 + 0.5 =
        // 2.5 left of the obstacle's center.
        collidedObject.transform.position = this.transform.position - new Vector3(this.GetComponent<BoxCollider>().extents.x + (collidedObject.GetComponent<CapsuleCollider>().radius - 1), 0, 0);
    }

    void OnFixedUpdate()
    {
        if (m_bBump)
        {
            m_CollidedObject.rigidbody.AddForce((new Vector3(-1, 1, 0)) * this.m_fForceFeedback, ForceMode.Impulse);
        }
    }
}
