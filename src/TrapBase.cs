/*
 * Acts as the scene component of a punch-box trap. In single-player mode it creates a TrapNormal
 * behaviour and forwards Start and trigger events to it. Its helpers pick a character-specific
 * sprite clip, stop collisions with a racer and play the punch animation.
 */
using UnityEngine;

public class TrapBase : MonoBehaviour
{

    public iBullet instance;
    public Vector3 m_vDecisionPoint;
    public string m_PlayerName;
    public float m_fDecisionMakingDistance;
    public GameObject m_SFX;
    public AudioClip m_Soundfx;
    public tk2dSpriteAnimator m_ThisSprite;
    public PlayerController m_PlayerFiredThisPower;
    public Transform m_PunchSprite;
    public float PunchForce = 300;

    void Awake()
    {
        m_ThisSprite = this.transform.parent.GetComponent<tk2dSpriteAnimator>();
        if (GameManager.Instance.m_GameMode == GameMode.SinglePlayer)
        {
            // Only single-player mode assigns a behaviour here.
            this.instance = new TrapNormal(this);
        }
        
    }
    // Use this for initialization
    void Start()
    {
        instance.Start(this.gameObject);
    }


    public void SetSpriteForCurrentCharacter(string characterName)
    {
        // Clip names are the character name plus Trap; -1 means there is no such clip, so the
        // current default clip is kept.
        var clipId = m_ThisSprite.Library.GetClipIdByName(characterName + "Trap");
        if (clipId != -1)
        {
            m_ThisSprite.DefaultClipId = clipId;
        }
    }

    void OnTriggerEnter(Collider incoming)
    {
        instance.OnTriggerEnter(incoming);
    }

    public void IgnorePlayerCollision(PlayerController controller)
    {
        // Both the trigger and its parent's collider are excluded so a punched racer is not caught
        // again.
        Physics.IgnoreCollision(this.gameObject.collider, controller.collider);
        Physics.IgnoreCollision(transform.parent.collider, controller.collider);
    }

    public void Animation()
    {
        m_PunchSprite.gameObject.SetActive(true);
        m_PunchSprite.GetComponent<tk2dSpriteAnimator>().Play("Punch");
        m_PunchSprite.GetComponent<tk2dSpriteAnimator>().AnimationCompleted = AnimationCompleteDelegate;

    }

    void AnimationCompleteDelegate(tk2dSpriteAnimator animatedSprite, tk2dSpriteAnimationClip m_CurrentClip)
    {
        m_PunchSprite.gameObject.SetActive(false);
        m_ThisSprite.AnimationCompleted = null;
    }
}
