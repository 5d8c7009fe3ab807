/*
 * Enemy that slows players and ghosts on contact. A collision sends AssignGameSpeed with 50, and
 * leaving the collision sends GetToGivenSpeed with 1.0 and destroys the plant three seconds later.
 * Start also registers an obstacle decision point with the AI manager.
 */
using UnityEngine;

public class NormalPlant : Enemy {
	
	float m_fPreviousSpeed;
	
	public GameObject m_Ground;
	
	void Awake()
	{
		Messenger.AddListener<GameObject>("ManagerInitiated",ManagerInitiated);
	}
	
	// Use this for initialization
	void Start () {
	    base.Start();
		AIManager.instance.m_ListofDecisionMakingPoints.Add(new DecisionMakingPoint(m_vDecisionPoint,transform,ObjectType.Obstacle));
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	void OnDestroy()
	{
	}
	
	void OnCollisionEnter(Collision incoming)
	{
		if(incoming.collider.tag == "Player" || incoming.collider.tag == "Ghost")
		{
		    incoming.collider.SendMessage("AssignGameSpeed",50f);
			
			Debug.Log("OnCollisionExit Called : ");
		}
	}
	
	void OnCollisionExit(Collision incoming)
	{
		if(incoming.collider.tag == "Player" || incoming.collider.tag == "Ghost")
		{
		    incoming.collider.SendMessage("GetToGivenSpeed",1.0f);
			
			Debug.Log("OnCollisionExit Called : ");
			// Destruction only follows an exit, so a plant that nobody touches and leaves stays in
			// the level.
			Destroy(gameObject,3);
		}
	}
	
	void ManagerInitiated(GameObject go)
	{
	}
}
