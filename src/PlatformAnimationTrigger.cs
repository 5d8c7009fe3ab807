/*
 * Trigger volume that sends StartPosition and StartRotation to each listed platform when an object
 * tagged Player or Ghost enters. In edit mode it adds a large trigger BoxCollider and a kinematic,
 * gravity-free Rigidbody if they are missing, and a checkbox empties the list.
 */
using UnityEngine;
using System.Collections.Generic;
[ExecuteInEditMode]
public class PlatformAnimationTrigger : MonoBehaviour
{
	public List<GameObject> m_ListOfPlatform = new List<GameObject>();
	public bool m_bClearList;
	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
		if (!Application.isPlaying)
		{
			if (GetComponent<BoxCollider>() == null)
			{
				gameObject.AddComponent<BoxCollider>().size = new Vector3(200, 1000, 1000);
				GetComponent<BoxCollider>().isTrigger = true;
			}
			
			if (GetComponent<Rigidbody>() == null)
			{
				gameObject.AddComponent<Rigidbody>();
				rigidbody.isKinematic = true;
				rigidbody.useGravity = false;
			}
			
			if (m_bClearList)
			{
				m_ListOfPlatform.Clear();
				m_bClearList = false;
			}
		}
	}
	
	void OnTriggerEnter(Collider collider)
	{
		if (collider.tag == "Player" || collider.tag == "Ghost")
		{
			if (m_ListOfPlatform.Count > 0)
			{
				for (int i = 0; i < m_ListOfPlatform.Count; i++)
				{
					// Destroyed or empty entries are skipped rather than stopping the loop.
					if (m_ListOfPlatform[i] != null)
					{
						m_ListOfPlatform[i].SendMessage("StartPosition");
						m_ListOfPlatform[i].SendMessage("StartRotation");
					}
				}
			}
		}
	}
}
