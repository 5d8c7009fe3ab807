using UnityEngine;

/// <summary>
/// Running totals of the local player, kept on GameManager.
/// </summary>
[System.Serializable]
public class PlayerStats
{
    public int m_iTotalCoins;
    public int m_iTotalPointsScored;
}
