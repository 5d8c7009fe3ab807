/*
 * Level platform that also runs in edit mode. At play time Start registers a platform checkpoint
 * with the AI manager at the out-of-screen check object, and that same object sets the collider
 * span and the removal point off screen. Blocks gathered from child mesh renderers are the list in
 * which sprites get replaced.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


[ExecuteInEditMode()]

public class Platform : MonoBehaviour {
	
	public GameObject m_OutOfScreenCheckObject;
	private Mesh m_Mesh;
	
	public GameObject m_FallTrigger;
	
	public bool m_bArrangebyRederer;
	public bool m_bRecalculateCollider;
	private Transform m_MaxGo;
	public bool m_bPopulateChildMeshes;
	public bool m_bCalculateOutOfScreenPoint;
	public bool m_bAttachPlatformComponents;
	
	public tk2dSpriteCollection m_PlatformTileCollection;
	
	public List<GameObject> m_BlockList = new List<GameObject>();
	public SortedList<float,Transform> m_SortedBlockList = new SortedList<float,Transform>();
	private float m_fSavedCheckTime;
	public float m_fCheckInterval = 2;
	public float m_fMoveSpeed;
	
	Vector3 m_vDecisionPoint;
	public float m_fDecisionMakingDistance;
	
	public int m_iLengthInBlocks;
	
	public bool m_GeneratePlatform;
	
	
	public string m_CurrentSpriteName;
	
	public string m_ReplaceSpriteName;
	public bool m_ReplaceSpritesWithName;
	
	public bool m_FixYPosition;
	// Use this for initialization
	void Awake()
	{
		// Awake forces the distance to 500 whatever the Inspector holds, so the decision point
		// always lies 500 units left of the platform's position at Awake.
		m_fDecisionMakingDistance = 500.0f;
		Messenger.AddListener<GameObject>("ManagerInitiated",ManagerInitialized);
		m_vDecisionPoint = transform.position + Vector3.left * m_fDecisionMakingDistance;
	}
	
	void ManagerInitialized(GameObject arg1)
	{
	}
	// Use this for initialization
	void Start () {
		
		
		m_fCheckInterval = 2;
		// The Application.isPlaying check keeps runs in edit mode from touching the AI manager.
		if(Application.isPlaying && m_OutOfScreenCheckObject != null)
		{
			AIManager.instance.m_ListofDecisionMakingPoints.Add(new DecisionMakingPoint(m_vDecisionPoint,m_OutOfScreenCheckObject.transform,ObjectType.PlatformCheckPoint));
		}
	}	
	
	
	
	void ScreenPointCheck()
	{
		Vector3 vector = Camera.mainCamera.WorldToViewportPoint(m_OutOfScreenCheckObject.transform.position);
		// A viewport x below 0 means the check object has passed the left screen edge.
		if(vector.x < 0)
		{
			Destroy(gameObject);
		}
	}
	
	void GameSpeedChanged(float speedChange)
	{
	}
	
	//Action to fall or vanish
	private void DisableCollider()
	{
	    this.collider.enabled = false;
	}
	
	void EnableCollider()
	{
		collider.enabled = true;
	}
	
	private void PopulateChildMeshes()
	{
		m_BlockList.Clear();
		MeshRenderer[] mr = GetComponentsInChildren<MeshRenderer>();
		
		if(mr.Length > 0)
		{
			for(int j = 0; j < mr.Length;j++)
			{
				m_BlockList.Add(mr[j].gameObject);
				
			}
		}
	}
	
	void StartPosition()
	{
		TweenPosition tp = GetComponent<TweenPosition>();
		if(tp != null)
		{
			tp.enabled = true;
			tp.Play(true);
		}
	}
	
	void StartRotation()
	{
		TweenRotation tr = GetComponent<TweenRotation>();
		if(tr != null)
		{
			tr.enabled = true;
			tr.Play(true);
		}
	}
	
	private void RecalculateCollider()
	{
		// Example: a platform at x = 0 and a check object at x = 640 give a box 640 wide centered
		// at local x = 320, spanning the gap, with a fixed height of 188 and a fixed depth of 60.
		float distance = Mathf.Abs(transform.position.x - m_OutOfScreenCheckObject.transform.position.x);
		GetComponent<BoxCollider>().size = new Vector3(distance,188f,60f);
		GetComponent<BoxCollider>().center = new Vector3(distance/2f,0,0);
		m_bRecalculateCollider = false;
	}
	
	void ReplaceSpritesWithName()
	{
		if(!string.IsNullOrEmpty(m_ReplaceSpriteName) && m_ReplaceSpritesWithName)
		{
			// Both ids are resolved through the first block's sprite, so m_BlockList must be
			// non-empty; only blocks showing the current sprite id are swapped.
			int currentSpriteId = m_BlockList[0].GetComponent<tk2dSprite>().GetSpriteIdByName(m_CurrentSpriteName);
			int newSpriteId = m_BlockList[0].GetComponent<tk2dSprite>().GetSpriteIdByName(m_ReplaceSpriteName);
			
			foreach(GameObject go in m_BlockList)
			{
				tk2dSprite currentSprite = go.GetComponent<tk2dSprite>();
				if(currentSprite.spriteId == currentSpriteId)
				{
					currentSprite.SetSprite(currentSprite.Collection,newSpriteId);
				}
			}
		}
	}
	
}
