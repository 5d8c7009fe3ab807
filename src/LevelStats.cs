using UnityEngine;

/// <summary>
/// Inspector data per level (GameManager.m_LevelStatsList): the counts the results screen needs
/// for two and three stars.
/// </summary>
[System.Serializable]
public class LevelStats
{
    public int m_iLevelNumber;
    public int m_iTwoStarCount;
    public int m_iThreeStarCount;
}
