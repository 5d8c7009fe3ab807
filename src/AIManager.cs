using UnityEngine;
using System;
using System.Collections.Generic;

public class AIManager : MonoBehaviour
{
	public static AIManager instance;
	
	public List<DecisionStruct> m_GapDecision = new List<DecisionStruct>();
	public List<DecisionStruct> m_ObstacleDecision = new List<DecisionStruct>();
	public List<DecisionStruct> m_PowerUpsDecision = new List<DecisionStruct>();
	public List<DecisionStruct> m_JumperDecision = new List<DecisionStruct>();
		
	public List<MinMax> m_JumpGlobalMinMaxList;
	public List<MinMax> m_ObstacleGlobalMinMaxList;
	public List<MinMax> m_PowerUpGlobalMinMaxList;
	public List<MinMax> m_JumperGlobalMinMaxList;
	
	public List<Transform> m_TrapJunction = new List<Transform> ();
	
	public List<DecisionMakingPoint> m_ListofDecisionMakingPoints = new List<DecisionMakingPoint>();
	private bool m_DecisionMakingPoints;
	
	public bool message;
	public TinyAI[] m_GhostList;
	public bool populated;
	
	public List <LevelSpawnPoint> m_SpawnPointsList = new List<LevelSpawnPoint>();
	public int[] m_Spawned;
	
	public int m_iPlayerSpawnPosition;
	
	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake ()
	{
		// Awake sets the static instance before any Start runs, so other scripts can reach it from
		// their Start.
		instance = this;

		m_JumpGlobalMinMaxList = GenericAiInterface.ProbabilityFunction(m_GapDecision);
		m_ObstacleGlobalMinMaxList = GenericAiInterface.ProbabilityFunction(m_ObstacleDecision);
		m_PowerUpGlobalMinMaxList = GenericAiInterface.ProbabilityFunction(m_PowerUpsDecision);
		m_JumperGlobalMinMaxList = GenericAiInterface.ProbabilityFunction(m_JumperDecision);

		// Ghost and AI racers pass through players and each other; only world geometry collides
		// with them.
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Ghost"),LayerMask.NameToLayer("Player"),true);
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Ghost"),LayerMask.NameToLayer("Ghost"),true);
		
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("AIPlayer"),LayerMask.NameToLayer("AIPlayer"),true);
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("AIPlayer"),LayerMask.NameToLayer("Player"),true);
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("AIPlayer"),LayerMask.NameToLayer("Ghost"),true);
	}
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start ()
	{
		PopulateSpawnPoints();

		// Spawning only happens for single player with lobby players; otherwise spawn points are
		// gathered but left empty.
		if(GameManager.Instance.m_GameMode == GameMode.SinglePlayer &&
			GameManager.Instance.m_LobbyPlayers.Count > 0)
		{
			SpawnAi();
			Initiated();
		}
	}
	
	/// <summary>
	/// Initiateds this instance.
	/// </summary>
	void Initiated ()
	{
		// Run after SpawnAi so newly created racers are found and told the manager is ready.
		m_GhostList = FindObjectsOfType(typeof(TinyAI)) as TinyAI[];
		
		if (m_GhostList.Length > 0)
		{
			foreach (TinyAI ai in m_GhostList)
			{
				ai.SendMessage("ManagerInitialized",gameObject);
			}
		}
	}
	
	/// <summary>
	/// Populates the spawn points.
	/// </summary>
	void PopulateSpawnPoints ()
	{
		// FindObjectsOfType gives no set order, so which point gets which lobby player is not
		// fixed.
		LevelSpawnPoint[] spawnPointsArray = FindObjectsOfType (typeof(LevelSpawnPoint)) as LevelSpawnPoint [];
		foreach (LevelSpawnPoint points in spawnPointsArray)
		{
			m_SpawnPointsList.Add(points);
		}
	}
	
	/// <summary>
	/// Spawns the ai.
	/// </summary>
	void SpawnAi ()
	{	
		int i = 0;
		//Used an iterator to keep track with the 'GameManager.m_LobbyPlayers', so currently it only works with the single player
		foreach (LevelSpawnPoint points in m_SpawnPointsList)
		{
			if (points.m_bIsOccupied == false)
			{
				// i counts filled points and indexes lobby players; more free points than players
				// throws an out-of-range error.
				PlayerInfo playerInfo = GameManager.Instance.m_LobbyPlayers[i];
				GameObject racer = null;
				if (playerInfo.isAIPlayer == true)
				{
					racer = Instantiate(GetAiPlayerPrefabFor(playerInfo), points.transform.position, Quaternion.identity) as GameObject;
					GameManager.Instance.RegisterGhost(racer);
				}
				else
				{
					m_iPlayerSpawnPosition = i;
					racer = Instantiate(PlayerProfile.SinglePlayerPrefab, points.transform.position, Quaternion.identity) as GameObject;

					GameManager.Instance.PlayerSpawnComplete(racer);
				}

				// Analytics: Initialize Game Stats the game we need to do it here and not in the GameManager
				// because GameManager's registering of the AI only execute after Start() method is invoked on
				// every player and the GameManager.
				// :: GAME STATS
				racer.GetComponent<PlayerController>().SetPlayerTrail();
				// First spawn creates the stats table and session id shared by every racer in this
				// race.
				if (GameManager.Instance.m_GameStats == null)
				{
					GameManager.Instance.m_GameStats = new Dictionary<string, GameStats> ();
					GameManager.Instance.m_SessionId = Guid.NewGuid ();
				}

				LevelInfo LevelInfo = ZoneManager.GetLevelInfoByLevelNumber(GameManager.Instance.m_CurrentGamePlayLevelNumber);
				// Keyed by player name, so a second racer with the same name gets no stats entry.
				if (!GameManager.Instance.m_GameStats.ContainsKey (playerInfo.m_sPlayerName))
				{
					GameManager.Instance.m_GameStats.Add (playerInfo.m_sPlayerName, new GameStats (GameManager.Instance.m_SessionId) {
						start_timestamp = Util.ToUnixTimestamp (System.DateTime.Now),
						zone_name = LevelInfo.Zone.Name,
						level_name = LevelInfo.Name,
						level_map = LevelInfo.MapName,
						level_number = LevelInfo.LevelNumber,
						player_name = playerInfo.m_sPlayerName,
						player_avatar = playerInfo.m_sCharacterName,
						starting_pos = points.m_iStartingPosition,
						is_ai = playerInfo.isAIPlayer,
						is_multiplayer = GameManager.Instance.m_GameMode == GameMode.Multiplayer,
						ai_level = LevelInfo.AILevelCSV
					});
				}

				// Marked occupied so a later pass over these points skips them.
				points.m_bIsOccupied = true;
				i++;
				
			}
		}
	}
	
	/// <summary>
	/// Return the respective PlayerPrefab as AI for the provided 'playerInfo'.
	/// </summary>
	/// <returns>The player prefab for.</returns>
	/// <param name="playerInfo">Player info.</param>
	GameObject GetAiPlayerPrefabFor(PlayerInfo playerInfo)
	{
		return GameManager.Instance.GetPlayerPrefab(playerInfo, GameMode.SinglePlayer, true);
	}
}
