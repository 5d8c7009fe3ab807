using UnityEngine;

public class QuickSand : MonoBehaviour {


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Stops the human player dead and raises drag to 10 so the player stays slowed while inside.
	/// </summary>
	void OnTriggerEnter(Collider incoming)
	{

        if (incoming.collider.tag == "Player")
        {
            Messenger.Broadcast<float>("AssignGameSpeed", 0);
            incoming.rigidbody.drag = 10;
        }
    }
}
