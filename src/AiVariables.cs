using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// //---------------Class Info---
/// Variables and decision lists used by AI
/// </summary>
/// 
[System.Serializable]
public class AiVariables
{
    /// <summary>
    /// Filled from the level's AI XML file; the element names are the keys in that file.
    /// </summary>
    [XmlElement("DoubleJump")]
    public bool m_bDoubleJump;

    [XmlElement("FlyMode")]
    public bool m_bFlyMode;

    [XmlElement("Dodging")]
    public bool m_bDodging;
    [XmlElement("DodgingWaitage")]
    public float m_fDodgingWaitage; // percentage of dodging per dodge

    [XmlElement("BestPowerComboPercentage")]
    public float m_fBestPowerComboPercentage; // POWER percentage optimum use

    [XmlElement("WaitForShootTime")]
    public float m_fWaitForShootTime; // time given to wait before shooting power

    [XmlElement("StartJumpCounter")]
    public bool m_bStartJumpCounter;

    [XmlElement("JumpTimer")]
    public float m_fJumpTimer; // time period for ai jump multiple jumps

    [XmlElement("StartJumpTime")]
    public float m_fStartJumpTime;

    /// <summary>
    /// Raycast results are runtime state and are kept out of the XML.
    /// </summary>
    [XmlIgnore]
    public RaycastHit m_ForwardHit;
    [XmlIgnore]
    public RaycastHit m_BackwardHit;
    [XmlIgnore]
    public RaycastHit m_DownwardHit;

    [XmlElement("ForwardRaycastDistance")]
    public float m_fForwardRaycastDistance; // raycast distance in front of AI to detect power and Player

    [XmlElement("BackwardRaycastDistance")]
    public float m_fBackwardRaycastDistance; // raycast distance in back of  AI to detect Player

    [XmlElement("JumpCounter")]
    public int m_iJumpCounter; // number of jumps used recently

    [XmlIgnore]
    public Transform m_ClosestPlatform; // closests platform the AI is standing on

    [XmlIgnore]
    public Vector3 m_SpawnPoint; // spawn point on the closest platform

    [XmlElement("AiCoopMode")]
    public bool m_AiCoopMode; // AiCoopMode for Co op mode

    [XmlElement("WasTimeFreezed")]
    public bool m_bWasTimeFreezed; // check if AI was freezed in given time, used on Freeze power

    [XmlElement("HasTimeFreezed")]
    public bool m_bHasTimeFreezed; //check if AI has freezed a player and sets trap in given time, Used in Freeze power

    [XmlElement("SuperRun_Fatified")]
    public float m_fSuperRun_Fatified; // superrun use when freezed probablity

    [XmlElement("SuperRun_NonFatified")]
    public float m_fSuperRun_NonFatified; // superrun use when not freeezed probablity

    [XmlElement("TrapJunctionUsePercentage")]
    public float m_fTrapJunctionUsePercentage; // trap use probability

    [XmlElement("TrapShootImmediatePercentage")]
    public float m_fTrapShootImmediatePercentage; // trap use immediately instead of wait probablity

    [XmlElement("ShieldUsePercentage")]
    public float m_fShieldUsePercentage; // Shield use probability

    [XmlElement("PowerUsed")]
    public bool m_bPowerUsed;

    /// <summary>
    /// Read by DetectAndDestroy, where each entry's min and max bound a roll of 1 to 9.
    /// </summary>
    [XmlArray("PowerDecisionList")]
    public List<PowerDecisonProbability> m_PowerDecisionList;

    [XmlArray("GapDecisionList")]
    public List<DecisionStruct> m_GapDecisionList; // AI decision when encountered with trap or gap

    [XmlArray("JumperDecisionList")]
    public List<DecisionStruct> m_JumperDecisionList; // AI decision when encountered with jumper

    [XmlArray("TrapDecisionList")]
    public List<DecisionStruct> m_TrapDecisionList; // AI decision when encountered with trap

    [XmlArray("DodgeDecisionList")]
    public List<DecisionStruct> m_DodgeDecisionList; // AI decision when encountered with dodge parts

    /// <summary>
    /// Not set by XML loading; TinyAI builds its own managers from the lists above.
    /// </summary>
    public DecisionManager GAP_DECISION_LIST; // List of decision AI takes when encountered with Gap

    public AiVariables() { }
}
