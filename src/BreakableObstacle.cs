/*
 * Obstacle that breaks when the player touches it: the trigger calls FeedBack, which broadcasts a
 * speed reduction, sends the player PlayerInvisible and then destroys the obstacle.
 */
using UnityEngine;

public class BreakableObstacle : Obstacle
{
	
	protected override void OnTriggerEnter (Collider incoming)
	{
		if(incoming.tag == "Player")
		{
			FeedBack(incoming.gameObject);
		}
	}
	
	protected override void DestroyObstacle ()
	{
		if(m_Explosion != null)
		{
			GameObject go = Instantiate(m_Explosion,transform.position,transform.rotation) as GameObject;
			// The explosion becomes a sibling rather than a child, so destroying the obstacle on
			// the next line does not remove it.
			go.transform.parent = transform.parent;
			Destroy(gameObject);
		}
		else
		{
			Destroy(gameObject);
		}
	}
	
	
	protected override void FeedBack(GameObject collidedObject)
	{
		Messenger.Broadcast("ReducePlayerSpeed",m_fSpeedImpactFactor);
		if(collidedObject.tag == "Player")
		{
			collidedObject.SendMessage("PlayerInvisible");
		}
		DestroyObstacle();
	}
}
