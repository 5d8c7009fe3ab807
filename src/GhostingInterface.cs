using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the recorded run ("feed") that GhostAi replays. It is the GhostInterface object that
/// GameInitializer creates; the latest one is the instance.
/// </summary>
public class GhostingInterface : MonoBehaviour
{
    public static GhostingInterface instance;

    public List<DataFeed> m_DataFeedList = new List<DataFeed>();

    void Awake()
    {
        instance = this;
    }
}
