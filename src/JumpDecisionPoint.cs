/*
 * Registers a jump point with the AI manager, placed m_fDecisionMakingDistance to the left of this
 * object. The point is computed in Awake so that Start can add it.
 */
using UnityEngine;

public class JumpDecisionPoint : MonoBehaviour {
	
	Vector3 m_vDecisionPoint;
	public float m_fDecisionMakingDistance;
	
	
	
	void Awake()
	{
		Messenger.AddListener<GameObject>("ManagerInitiated",ManagerInitialized);
		m_vDecisionPoint = transform.position + Vector3.left * m_fDecisionMakingDistance;
	}
	// Use this for initialization
	void Start () {
		AIManager.instance.m_ListofDecisionMakingPoints.Add(new DecisionMakingPoint(m_vDecisionPoint,transform,ObjectType.JumpPoint));
	}
	
	void ManagerInitialized(GameObject arg1)
	{
	}
}
