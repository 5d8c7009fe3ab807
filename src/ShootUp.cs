/*
 * Acts as a jump pad. On start it registers a decision point with the AI manager, placed
 * m_fDecisionMakingDistance units to its left, unless m_bSkipThisDecision is set. When a Player,
 * Ghost or AIPlayer collider enters its trigger, it plays its sound, launches that collider's
 * PlayerController left or right with m_fShootForce, and plays its sprite animation.
 */
using UnityEngine;
using System.Collections.Generic;
public class ShootUp : MonoBehaviour 
{
	
	public float m_fShootForce;
	public bool m_bDirectionReversed;
	public bool m_bSkipThisDecision = false;
	private float m_PreviousSpeed;
	public float m_fSpeedAssignedAfterShoot = 200f;
	public List<Transform> m_ListOfOtherPlayers = new List<Transform>();
	public Transform m_Player;
	public float m_fThreshold;
	public bool m_Once = false;
	public tk2dSpriteAnimator m_AnimatedSprite;
	public AudioClip m_JumperAudio;
	private bool m_PlayerSpawend = false;

   	private Vector3 m_vDecisionPoint;
    public float m_fDecisionMakingDistance;

	void Awake()
	{
		Messenger.AddListener<GameObject>("ManagerInitiated", ManagerInitiated);
	}
	void Start () 
	{
		m_AnimatedSprite = GetComponent<tk2dSpriteAnimator>();
        
        // For example, a pad at x 100 with a distance of 15 puts the point at x 85.
        m_vDecisionPoint = transform.position + Vector3.left * m_fDecisionMakingDistance;
        if( !m_bSkipThisDecision )
        {
            AIManager.instance.m_ListofDecisionMakingPoints.Add(new DecisionMakingPoint(m_vDecisionPoint,transform,ObjectType.Jumper));
        }

	}
	
	void OnTriggerEnter(Collider incoming) 
	{
		if( incoming.tag == "Player" || incoming.tag == "Ghost" || incoming.tag == "AIPlayer")
		{
			Shoot(incoming);
		}
	}

    void Shoot(Collider incoming)
    {
        if (GameManager.Instance.m_bSoundFXOn)
        {
            GetComponent<AudioSource>().PlayOneShot(m_JumperAudio);
        }
        // Each of the three tags must carry a PlayerController, or the jump call below throws.
        PlayerController playerController = incoming.GetComponent<PlayerController>();

        // When reversed, the pad launches toward negative x.
        if (m_bDirectionReversed)
        {
            playerController.ApplyJumperJump(m_fShootForce, Vector3.left);
        }
        else
        {
            playerController.ApplyJumperJump(m_fShootForce, Vector3.right);
        }
        PlayAnimation();
    }
	void ResetTrigger()
	{
		m_Once = false;
	}
	void PlayAnimation()
	{

		if(m_AnimatedSprite != null)
			m_AnimatedSprite.Play();
	}

	public void ChangeForce(float shootForce)
	{
		// Only triggers after this call use the new force.
		m_fShootForce = shootForce;
	}

	private void ManagerInitiated(GameObject gObj)
	{
	}
}
