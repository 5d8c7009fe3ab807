/*
 * Holds one spot where an AI may act: its world position, the transform it belongs to and its
 * object type. It also holds the decision and target distance that DecisionManager.TakeDecision
 * writes and TinyAI.AiCalculate reads.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

[System.Serializable]
public class DecisionMakingPoint
{
    public Vector3 m_GlobalPosition;
    public Transform m_AssociatedTransform;
    public ObjectType m_ObjectType;
    public Decision m_Decision;
    public float m_CurrentDistance;
    public float m_TargetDistance;

    public DecisionMakingPoint(Vector3 point, Transform objectTransform, ObjectType type)
    {
        m_GlobalPosition = point;
        m_ObjectType = type;
        m_AssociatedTransform = objectTransform;
    }

    public float CurrentDistance
    {
        get { return m_CurrentDistance; }
        set { m_CurrentDistance = value; }
    }

    public float TargetDistance
    {
        get { return m_TargetDistance; }
        set { m_TargetDistance = value; }
    }
}
