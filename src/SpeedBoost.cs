/*
 * Implements a trigger that calls ApplySpeedBoost on the PlayerController of any Player, Ghost or
 * AIPlayer entering it; Awake and Start are empty.
 */
using UnityEngine;

public class SpeedBoost : MonoBehaviour {

    void Awake ()
    {
      
    }
	
	void Start ()
    {
	
	}

    void OnTriggerEnter(Collider collision)
    {
        GameObject collidedObject = collision.gameObject;
        if (collision.tag == "Player" || collision.tag=="Ghost" || collision.tag=="AIPlayer")
        {
            PlayerController player = collidedObject.GetComponent<PlayerController>();
            player.ApplySpeedBoost();
        }
    }
}
