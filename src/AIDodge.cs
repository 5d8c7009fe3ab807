using System;
using System.Collections.Generic;
using UnityEngine;

public class AIDodge : MonoBehaviour
{
	public TinyAI m_ParentAi;
	private Transform m_ThisPlayerTransform;
	private Transform m_PowerTransform;
	private bool m_bPowerDetected;
	private Decision m_Decision;
	private	float m_fTargetDistance;
	private List<MinMax> m_DodgeMinMaxList;
	private int random;
	
	// Use this for initialization
	void Start ()
	{
		// Expects to sit on a child of the TinyAI object; Start fails if the parent lacks one.
		m_ParentAi = transform.parent.GetComponent<TinyAI>();
		m_DodgeMinMaxList = GenericAiInterface.ProbabilityFunction(m_ParentAi.aiVariables.m_DodgeDecisionList);
		m_ThisPlayerTransform = m_ParentAi.transform;
		Vector3 boxSize = GetComponent<BoxCollider>().size;
		// Stretches the trigger to the controller height so powers at any height on the runner are
		// caught.
		GetComponent<BoxCollider>().size = new Vector3(boxSize.x,m_ParentAi.controller.height,boxSize.z);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (m_bPowerDetected && m_PowerTransform != null)
		{
			// Only x is compared; the sign tells whether the power is still ahead.
			float differenceInPosition = m_ThisPlayerTransform.position.x - m_PowerTransform.position.x;
			float dir = Mathf.Sign(differenceInPosition);

			// Check x axis only, because objects lie next to each other and are not on top.
			if (differenceInPosition < m_fTargetDistance && dir == 1f)
			{
				m_ParentAi.Dodge();
				m_bPowerDetected = false;
			}
	
			// Once the power has passed, detection stops without a dodge.
			if (dir == -1f)
			{
				m_bPowerDetected = false;
			}
		}
	}

	/// <summary>
	/// Raises the trigger enter event.
	/// </summary>
	/// <param name="collider">Collider.</param>
	void OnTriggerEnter (Collider collider)
	{
		if (collider.tag == "Power")
		{
			// Random.Range with ints excludes its upper bound, so 1 is added to draw the last
			// slot's max too. Throws on an empty list.
			random = UnityEngine.Random.Range(1,m_DodgeMinMaxList[m_DodgeMinMaxList.Count-1].max + 1);

			for (int i = 0 ; i < m_DodgeMinMaxList.Count; i++)
			{
				float min = m_DodgeMinMaxList[i].min;
				float max = m_DodgeMinMaxList[i].max;
					
				// Bands are half-open (min, max]; zero-width bands from a 0 weight are skipped.
				if (random > min && random <= max && min != max)
				{
					m_fTargetDistance = m_DodgeMinMaxList[i].distance;
					break;
				}
			}
			// A new power overwrites any one still being tracked.
			m_PowerTransform = collider.transform;
			m_bPowerDetected = true;
		}
	}
}
