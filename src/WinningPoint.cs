/*
 * Manages the finish line. It collects racers through messages and reranks those still running at
 * intervals by their distance to the line. Each arrival gets a podium rank and position, is
 * stopped and starts the effects. The first arrival schedules level completion after a threshold;
 * completion fills in unfinished racers, broadcasts the result list and then either reports the
 * level complete or, in all-AI mode, moves to the next level. The static instance refers to the
 * most recently awoken one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WinningPoint : MonoBehaviour {

    public static WinningPoint instance;
    public List<PlayerController> m_PlayersList = new List<PlayerController>();
    /// <summary>
    /// Holds the finish order; entries arrive through the AddPlayerToFinishedList message, and
    /// unfinished racers are appended at level completion.
    /// </summary>
    private List<PodiumData> m_FinishedPlayerList = new List<PodiumData>();

    public Transform m_Player;
    public List<GameObject> m_EffectsList;
    public float m_PositionUpdateInterval;
    public int m_PlayerRank;
    /// <summary>
    /// Stores each racer's distance to the line as taken at the first ranking, keyed by transform.
    /// </summary>
    public Dictionary<Transform, float> m_OriginalDistances;
    bool m_bFirstPositionUpdate;

    /// <summary>
    /// Keyed by distance to the line, so Values come out nearest first, which is rank order.
    /// </summary>
    private SortedList<float, Transform> m_SortedListOfPlayers = new SortedList<float, Transform>();

    private int m_iCount;
    public List<Transform> m_Positions;
    public Transform m_CameraFollowPoint;
    public tk2dSpriteAnimator m_RibbonSprite;
    private Transform m_LastPlayer;

    private bool m_bPodiumFinished;
    private bool m_FirstPlayerReached;
    private int m_iRaceCompletedCount;
    private bool m_bCallGameOver;
    private bool m_bRaceFinished;
    private bool m_bLevelCompleted;
    private float m_fPositionSaveTime;
 
	// Use this for initialization
	void Awake () {
        instance = this;
        // The listeners are added in Awake so that messages sent from other objects' Start can
        // already reach this one.
        Messenger.AddListener<GameObject>("PlayerSpawnComplete", new Callback<GameObject>(PlayerSpawnComplete));
        Messenger.AddListener<GameObject>("RegisterGhost", new Callback<GameObject>(RegisterGhost));
        Messenger.AddListener<PodiumData>("AddPlayerToFinishedList", new Callback<PodiumData>(AddPlayerToFinishList));
        m_OriginalDistances = new Dictionary<Transform, float>();
        m_iCount = 1;
	}

    void Start()
    {
        foreach (GameObject go in m_EffectsList)
        {
            // The finish effects start muted and are switched on by arrivals.
            go.particleSystem.enableEmission = false;
  
        }
        Messenger.Broadcast<GameObject>("RegisterWinningPoint", this.gameObject);
    }
	
    void OnTriggerEnter(Collider incoming)
    {
        if (incoming.tag == "Player" || incoming.tag == "Ghost" || incoming.tag=="AIPlayer")
        {
            //Player has finished the race
            if (incoming.tag == "Player" && (GameManager.Instance.m_GameMode == GameMode.SinglePlayer))
            {
                HUDManager.Instance.StopGameTimer();
                CameraControl c = (CameraControl)FindObjectOfType(typeof(CameraControl));
                c.FadeOutMusic();
            }
            var racer = incoming.GetComponent<PlayerController>();
            PodiumData podiumData = null;
            int waypointIndex=0;
            int PlayerIndex=0;

            if (GameManager.Instance.m_GameMode == GameMode.SinglePlayer)
            {
                // In single player the slot is the number of entries already in the finish list,
                // so the first arrival takes position 0 and rank 1.
                waypointIndex = m_FinishedPlayerList.Count;
                PlayerIndex = m_FinishedPlayerList.Count + 1;
            }
            else
            {
                // In multiplayer the racer's current rank picks the slot, so rank 3 uses
                // m_Positions[2].
                waypointIndex = racer.m_iPlayerCurrentRank - 1;
                PlayerIndex = racer.m_iPlayerCurrentRank;
            }
            if (GameManager.Instance.m_GameMode == GameMode.SinglePlayer)
            {
                // The finishing order is the final rank, whatever the last position update said.
                racer.SetPlayerRank(PlayerIndex);
                racer.SetPodiumPosition(m_Positions[waypointIndex].position.x, m_Positions[waypointIndex].position.y, m_Positions[waypointIndex].position.z);
               
            }

            if (GameManager.Instance.m_GameMode == GameMode.Multiplayer)
            {
                if (racer.tag == "Player" || racer.tag=="AIPlayer")
                {
                    racer.SetPodiumPosition(m_Positions[waypointIndex].position.x, m_Positions[waypointIndex].position.y, m_Positions[waypointIndex].position.z);
                    racer.MoveToPodium();
                }
            }

            // In multiplayer, ghosts are neither stopped nor given effects.
            if (GameManager.Instance.m_GameMode == GameMode.SinglePlayer || racer.tag=="Player" || racer.tag=="AIPlayer")
            {
                racer.PlayerStop(true);
                ParticleEffect();
            }

            if (!m_FirstPlayerReached)
            {
                // Only the first arrival schedules level completion and cuts the ribbon.
                Invoke("CallLevelComplete", GameManager.Instance.m_fGameFinishTimeThreshold);
                m_RibbonSprite.Play("RibbonCut");
                m_FirstPlayerReached = true;
            }

            
            // Once every registered racer is in the finish list, Update schedules completion 3
            // seconds later; the first completion call cancels the other pending one.
            if (GameManager.Instance.m_GameMode == GameMode.SinglePlayer && m_FinishedPlayerList.Count == m_PlayersList.Count)
            {
                m_bPodiumFinished = true;
            }
           
            
        }
    }

    void Update()
    {
        if (m_bPodiumFinished)
        {
            // The flag is cleared here so the 3-second invoke is set only once.
            Invoke("CallLevelComplete", 3);
            m_bPodiumFinished = false;
        }

        if (m_bCallGameOver)
        {
            m_bCallGameOver = false;
        }

        // The racers still on the track are ranked as soon as they are there, then every
        // m_PositionUpdateInterval.
        if (!m_bLevelCompleted && (!m_bFirstPositionUpdate || Time.time >= m_fPositionSaveTime + m_PositionUpdateInterval))
        {
            m_fPositionSaveTime = Time.time;
            UpdatePlayerPositions();
        }
    }

    void UpdatePlayerPositions()
    {
        // Racers still on the track are ordered by their distance to the finish line and ranked
        // after those who have finished, who keep the rank they finished with.
        int iFinishedCount = 0;
        m_SortedListOfPlayers.Clear();
        foreach (PlayerController c in m_PlayersList)
        {
            // Destroyed racers compare equal to null in Unity and are skipped.
            if (c == null)
                continue;
            if (c.m_bFinishedRace)
            {
                iFinishedCount++;
                continue;
            }
            // The distance is positive while the racer is left of the line; a racer beyond the
            // line gets a negative key and sorts first.
            float fDistance = transform.position.x - c.transform.position.x;
            // Keys must be unique: a racer level with another is placed just behind it.
            while (m_SortedListOfPlayers.ContainsKey(fDistance))
            {
                // Example: two racers at distance 50 get keys 50 and 50.005; at distance 2 the
                // step is the 0.001 floor, giving 2.001.
                fDistance += Mathf.Max(0.001f, Mathf.Abs(fDistance) * 0.0001f);
            }
            m_SortedListOfPlayers.Add(fDistance, c.transform);
        }

        // Original distances are captured once, from the first pass that finds any racer still
        // running.
        if (!m_bFirstPositionUpdate && m_SortedListOfPlayers.Count > 0)
        {
            m_bFirstPositionUpdate = true;
            GetOriginalDistance();
        }

        for (int i = 0; i < m_SortedListOfPlayers.Count; i++)
        {
            Transform racer = m_SortedListOfPlayers.Values[i];
            // Example: with two racers finished, the nearest running racer gets rank 3.
            int rank = iFinishedCount + i + 1;
            racer.GetComponent<PlayerController>().SetPlayerRank(rank);
            if (racer == m_Player)
            {
                m_PlayerRank = rank;
            }
        }
    }

    void ParticleEffect()
    {
        foreach (GameObject go in m_EffectsList)
        {
            go.particleSystem.enableEmission = true;
   
        }
    }

    void CallLevelComplete()
    {
        // Cancels every pending invoke on this component, including a second scheduled completion.
        CancelInvoke();

        // The flag makes completion run only once and also stops the ranking in Update.
        if (m_bLevelCompleted)
            return;
        else
            m_bLevelCompleted = true;
        
        foreach (PlayerController c in m_PlayersList)
        {
            if (c != null)
            {
                if (!c.m_bFinishedRace)
                {

                    // Unfinished racers are appended after everyone already listed, with the
                    // current timer reading as their time.
                    PodiumData podiumData = new PodiumData(c.m_sPlayerName, c.m_sCharacterName, 0, GameTimer.instance.GetCurrentTimeString(), GameTimer.instance.GetFloatValueTime(), c.transform.tag);
                    m_FinishedPlayerList.Add(podiumData);
                }
            }
        }
        Messenger.Broadcast<List<PodiumData>>("UpdatePlayerStats", m_FinishedPlayerList);

        if (!GameManager.Instance.m_IsAllAiMode)
        {
            Messenger.Broadcast<GameObject>("LevelComplete", this.gameObject);
        }
        else
        {
            int prevLevel = GameManager.Instance.m_CurrentGamePlayLevelNumber;
            int CurrentLevel;
            // Levels cycle: 24 or above wraps to 1, and any other level advances by one.
            if (prevLevel >= 24)
            {
                CurrentLevel = 1;
            }
            else
            {
                CurrentLevel = prevLevel+1;
            }
            GameManager.Instance.m_CurrentGamePlayLevelNumber=CurrentLevel;
            GameManager.Instance.ChangeGameState(GameState.GamePlay);
            GameManager.Instance.ChangeLevel(GameManager.Instance.m_CurrentGamePlayLevelNumber);

        }
        
    }

    void PlayerSpawnComplete(GameObject player)
    {
        m_Player = player.transform;
        // The spawned player becomes the tracked m_Player and is also added to the ranked racers.
        m_PlayersList.Add(player.GetComponent<PlayerController>());
    }

    void RegisterGhost(GameObject ghost)
    {
        m_iCount++;
        m_PlayersList.Add(ghost.GetComponent<PlayerController>());
    }

    void GetOriginalDistance()
    {
        for (int i = 0; i < m_SortedListOfPlayers.Values.Count; i++)
        {
            m_OriginalDistances.Add(m_SortedListOfPlayers.Values[i], m_SortedListOfPlayers.Keys[i]);
        }
    }

    public void AddPlayerToFinishList(PodiumData playerData)
    {
        // Locks the list itself while counting and adding the entry.
        lock (m_FinishedPlayerList)
        {
            m_iRaceCompletedCount++;
            m_FinishedPlayerList.Add(playerData);
        }
    }

    void SaveData(PodiumData data)
    {
        int level = GameManager.Instance.m_CurrentGamePlayLevelNumber;
        float bestTime = PlayerProfile.Levels[level].BestTime;
        string str = PlayerProfile.Levels[level].BestTimeString;
        // A stored best time of 0 counts as none, so the new finish time is taken.
        if (bestTime != 0)
        {
            //logic to find best time
            bestTime = bestTime < data.m_fFinishedTimeFloat ? bestTime : data.m_fFinishedTimeFloat;
        }
        else
        {
            bestTime = data.m_fFinishedTimeFloat;
        }
        // Example: a stored 62.5 and a finish of 58.1 keep 58.1, which is formatted for display
        // and written back to the profile.
        GameManager.Instance.m_sBestTime = GameTimer.instance.ConvertTimeToString(bestTime);
        PlayerProfile.Levels[level].BestTime = bestTime;
    }
}
