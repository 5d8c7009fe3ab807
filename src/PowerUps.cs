/*
 * Implements a power-up pickup in a race. Awake places a decision point m_fDecisionMakingDistance
 * along negative x, and Start registers it with AIManager. When a Player, Ghost or AIPlayer
 * touches the pickup, ChangeState picks a power and assigns it. The pick uses either a weighted
 * table chosen by the racer's rank or a uniform draw. Power carries the weighted entries, and its
 * unserialized m_fMin and m_fMax are read as roll ranges.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using P31RestKit.Data.TinyDB;

public class PowerUps : PickUp
{
    public PowerUpType m_PowerUpType;
    public float m_fTime;
    public float m_fDecisionMakingDistance;
    private Vector3 m_vDecisionPoint;
    private Color m_OriginalColor;
    public Color m_DesiredColorTint;
    public AudioClip m_PickupAudio;
    public GameObject m_SFX;
    Power power;

    //Ideal Pickup animations
    private tk2dSpriteAnimator m_ThisSprite;

    private List<PowerStruct> m_PowerStructList;

    void Awake()
    {
        Messenger.AddListener<GameObject>("ManagerInitiated", ManagerInitiated);
        m_vDecisionPoint = transform.position + Vector3.left * m_fDecisionMakingDistance;
        m_ThisSprite = GetComponent<tk2dSpriteAnimator>();
    }

    void Start()
    {
        //Save the original colors
        m_OriginalColor = GetComponent<tk2dSprite>().color;

        AIManager.instance.m_ListofDecisionMakingPoints.Add(new DecisionMakingPoint(m_vDecisionPoint, transform, ObjectType.PowerUp));

        m_PowerStructList = GameManager.Instance.m_PowerCollectionControlList;
    }

    void OnTriggerEnter(Collider collision)
    {
        GameObject collidedObject = collision.gameObject;
        if (collision.tag == "Player" || collision.tag=="Ghost" || collision.tag=="AIPlayer")
        {
            PlayerController player = collidedObject.GetComponent<PlayerController>();

            // The effect and animation play only when the racer holds no power, but ChangeState
            // runs either way.
            if (player.m_CurrentPower.m_PowerType == PowerUpType.None)
            {
                SFX(m_SFX);
                PickupAnimation();
            }
            ChangeState(collidedObject);
        }
    }

    public void ChangeState(GameObject collidedObject)
    {
        PlayerController player = collidedObject.GetComponent<PlayerController>();
        // Seeded with the current millisecond, so two pickups in the same millisecond roll the
        // same number.
        System.Random randomPower = new System.Random(DateTime.Now.Millisecond);
        power = new Power();
        int randompowerNumber = 0;

        // With m_bRetainPower set, a racer already holding a power keeps it and no pickup sound
        // plays.
        if(player.m_CurrentPower.m_PowerType != PowerUpType.None && GameManager.Instance.m_bRetainPower)
        {
            return;
        }

        if(GameManager.Instance.m_bPowerCollectionProbability)
        {
            List<Power> sortedPowers = null;
            int totalNumberOfRacers = GameManager.Instance.m_LobbyPlayers.Count;
            // Last place uses row 3 and every other rank uses row rank minus 1. Example: with 5
            // racers, rank 5 uses row 3 and rank 2 uses row 1.
            int currentIndex = (totalNumberOfRacers == player.m_iPlayerCurrentRank) ? 3 : (player.m_iPlayerCurrentRank - 1);
            sortedPowers = m_PowerStructList[currentIndex].m_PowerList;
            // The roll runs from 1 to the last entry's m_fMax, since Next's upper bound is
            // exclusive. Example: ranges (0,50], (50,80] and (80,100] with a roll of 63 pick the
            // second entry.
            randompowerNumber = randomPower.Next(1, sortedPowers[sortedPowers.Count-1].m_fMax + 1);
            foreach (Power power in sortedPowers)
            {
                if(randompowerNumber > power.m_fMin && randompowerNumber <= power.m_fMax)
                {
                    this.power.m_PowerType = power.m_PowerType;
                    player.AssignNewPower(this.power);
                    break;
                }
            }
        }
        else
        {
            // Next(1, 6) yields 1 to 5, cast to PowerUpType.
            m_PowerUpType =(PowerUpType)randomPower.Next(1, 6);
            this.power.m_PowerType = m_PowerUpType;
            player.AssignNewPower(power);
        }

        CameraControl.instance.PlaySoundEffect(m_PickupAudio);
    }

    void ManagerInitiated(GameObject go)
    {
    }

    protected override void PickupAnimation()
    {
        m_ThisSprite.Play("PickUpCollection");
        // When PickUpCollection finishes, CompleteDelegate plays PickUp and unhooks itself.
        m_ThisSprite.AnimationCompleted = CompleteDelegate;

    }

    void CompleteDelegate(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip)
    {
        m_ThisSprite.Play("PickUp");
        m_ThisSprite.AnimationCompleted = null;
    }

    protected override void SFX(GameObject sfxGameObject)
    {
        sfxGameObject.GetComponent<ParticleSystem>().Play();
    }

}

[Serializable]
public class Power
{
    [XmlElement("PowerType")]
    public PowerUpType m_PowerType;

    [XmlElement("PowerDec")]
    public PowerDecision m_PowerDec;

    [XmlElement("Waitage")]
    public float m_fWaitage;

    [XmlIgnore]
    public int m_fMin;

    [XmlIgnore]
    public int m_fMax;

    public Power(PowerUpType type)
    {
        m_PowerType = type;
    }

    public Power()
    {
        // The parameterless constructor starts at None, which ChangeState then overwrites.
        m_PowerType = PowerUpType.None;
    }
}

[Serializable]
public class PowerDecisonProbability
{
    [XmlElement("PowerType")]
    public PowerUpType m_PowerType;

    [XmlElementAttribute("PowerList")]
    public List<Power> m_PowerList;
}

[Serializable]
public class PowerStruct
{
    [XmlArray("PowerList")]
    public List<Power> m_PowerList = new List<Power>();
}
