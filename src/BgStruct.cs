/*
 * Describes one parallax level: its level number and its tiles in chain order.
 */
using UnityEngine;
using System.Collections.Generic;


[System.Serializable]
public class BgStruct
{
    public float m_Level;
    public List<Transform> m_BgTransformList;
}
