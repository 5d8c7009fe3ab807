/*
 * Value pair that ties a PlayerController to a PowerUpType; because it is a struct, assigning it
 * copies both fields.
 */
using UnityEngine;

public struct NeutralizerObject
{
    public PlayerController m_Player;
    public PowerUpType m_PowerType;
}
