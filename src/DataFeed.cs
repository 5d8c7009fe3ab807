using UnityEngine;

/// <summary>
/// One recorded sample of a run: when it was taken (time and frames after spawn), where the player
/// was and in which state.
/// </summary>
[System.Serializable]
public class DataFeed
{
    public float m_TimeElapsedAfterSpawn;
    public int m_FrameCount;
    public Position m_PlayerPosition;
    public PlayerStates m_PlayerState;
}
