/*
 * Records a player's gameplay events into the GameStats that GameManager.Instance.m_GameStats
 * holds under that player's name. Awake finds the PlayerController on the parent, and Start
 * derives mode and player-type codes from the game mode and the controller's tag, then writes the
 * type back to the controller. Handlers for power use, power hits, deaths, rank changes and
 * distance take message-style arguments, and in multiplayer only the Player-tagged object updates
 * stats. Power use and hits set flags that PowerEffective, run after a fixed delay, clears if a
 * rank change was reported meanwhile.
 */
using UnityEngine;
using System.Collections.Generic;

public class EventsTracker : MonoBehaviour
{

	public PlayerController m_ThisPlayerController;
    private Power m_Power;
    private GameMode m_GameMode;
    private string m_sGameModeCode;
	private float m_fDistanceOnMap;
    /// <summary>
    /// Seconds between a power use or hit and the PowerEffective check scheduled with Invoke.
    /// </summary>
    private float m_fEventLogInverval;
    private int m_iPreviousPosition;
	private int m_iCurrentPosition;
	private bool m_PositionChanged;
    private bool m_bSuperRunUsed;
    private bool m_bPowerHit;
    private string m_sPlayerType;
    private string m_sCharacterName;
    private string m_sPowerHit;
    
    private static Dictionary<string, int> mr;
    
    private void Awake()
    {
		// Expects the PlayerController on the parent transform; Start reads its tag, so it must be
		// found here first.
		m_ThisPlayerController = transform.parent.GetComponent<PlayerController>();
        m_fEventLogInverval = 3;
    }

    private void Start()
    {
        m_GameMode = GameManager.Instance.m_GameMode;

        // Every mode other than Multiplayer gets the SP code.
        if (m_GameMode == GameMode.Multiplayer)
        {
            m_sGameModeCode = "MP";
        }
        else
        {
            m_sGameModeCode = "SP";
        }

        // Ghost objects are tagged AI and AI players NI, while the human gets SI in single-player mode
        // and SN otherwise.
        if (m_ThisPlayerController.tag == "Ghost")
        {
            m_sPlayerType = "AI";
        }
        else if (m_ThisPlayerController.tag == "AIPlayer")
        {
            m_sPlayerType = "NI";
        }

        // For any tag other than Ghost, AIPlayer or Player, m_sPlayerType stays null, and that
        // null is written to the controller.
        if (m_ThisPlayerController.tag == "Player")
        {
            if (GameManager.Instance.m_GameMode == GameMode.SinglePlayer)
            {
                m_sPlayerType = "SI";
            }
            else
            {
                m_sPlayerType = "SN";
            }
        }

        m_ThisPlayerController.m_sPlayerType = m_sPlayerType;
    }

    private void OnTriggerEnter(Collider collidedObject)
    {
        if (collidedObject.tag == "Power")
        {
            // Hands the power object this tracker's gameObject; DontRequireReceiver avoids an
            // error when nothing there handles GetPower.
            collidedObject.SendMessage("GetPower", gameObject, SendMessageOptions.DontRequireReceiver);
        }
    }

    private void PowerCollected(PowerUpType type)
    {
        
    }

    private void PowerUsed(PowerUpType type)
    {	
		if (GameManager.Instance.m_GameMode == GameMode.Multiplayer && m_ThisPlayerController.gameObject.tag != "Player")
            return;
		
        m_iPreviousPosition = m_ThisPlayerController.m_iPlayerCurrentRank;

        if (type == PowerUpType.SuperRun)
        {
            m_bSuperRunUsed = true;
            Invoke("PowerEffective", m_fEventLogInverval);
        }

        GameStats gameStats = GameManager.Instance.m_GameStats[m_ThisPlayerController.m_sPlayerName];

        switch (type)
        {
            case PowerUpType.Egg:
                gameStats.egg_used++;
                break;
            case PowerUpType.PortalGun:
                gameStats.portal_used++;
                break;
            case PowerUpType.Shield:
                gameStats.shield_used++;
                break;
            case PowerUpType.SuperRun:
                gameStats.speedrun_used++;
                break;
            case PowerUpType.TimeFreeze:
                gameStats.time_freeze_used++;
                break;
            case PowerUpType.Trap:
                gameStats.punchbox_used++;
                break;
            default:
                break;
        }
    }

    private void PowerHit(object[] param)
    {
        if (GameManager.Instance.m_GameMode == GameMode.Multiplayer && m_ThisPlayerController.gameObject.tag != "Player")
            return;

        // The hit power's name arrives as the second argument and is matched against the strings
        // below; any other name only sets the hit flag.
        m_sPowerHit = param[1].ToString();
        m_iPreviousPosition = m_ThisPlayerController.m_iPlayerCurrentRank;
        m_bPowerHit = true;

        GameStats gameStats = GameManager.Instance.m_GameStats[m_ThisPlayerController.m_sPlayerName];

        switch (m_sPowerHit)
        {
            case "Egg":
                gameStats.egg_hit ++;
                break;
            case "PortalGun":
                gameStats.portal_hit ++;
                break;
            case "Trap":
                gameStats.punchbox_hits ++;
                break;
            default:
                break;
        }
        
        Invoke("PowerEffective", m_fEventLogInverval);
    }
    
    private void PositionChanged(object[] param)
    {
        // The third argument must be a boxed int, since this cast unboxes it.
        m_iCurrentPosition = (int)param[2];
        m_PositionChanged = true;
    }

    private void Suicide(string platformName)
    {
        if (GameManager.Instance.m_GameMode == GameMode.Multiplayer && m_ThisPlayerController.gameObject.tag != "Player")
            return;

        GameStats gameStats = GameManager.Instance.m_GameStats[m_ThisPlayerController.m_sPlayerName];
        gameStats.num_of_deaths ++;
        // Positions build up with a trailing separator, so deaths on A and then B give A|B|.
        gameStats.death_positions += platformName + "|";

        // Each state is checked on its own, so one death can count under several causes.
        if (m_ThisPlayerController.m_bFreeze)
        {
            gameStats.deaths_due_to_eggs++;
        }

        if (m_ThisPlayerController.m_bSuperRun)
        {
            gameStats.deaths_due_to_speedrun++;
        }

        if (m_ThisPlayerController.m_bTimeFreezed)
        {
            gameStats.deaths_due_to_timefreeze++;
        }
    }
    
    private void PowerDodge()
    {
        
    }
    
    private void PowerEffective()
    {
        // A pending flag is cleared only if a rank change was reported before this runs; otherwise
        // it stays set.
        if (m_PositionChanged && m_bPowerHit)
        {
            m_PositionChanged = false;
            m_bPowerHit = false;
        }

        if (m_PositionChanged && m_bSuperRunUsed)
        {
            m_PositionChanged = false;
            m_bSuperRunUsed = false;
        }
    }

    private void SetPower(Power power)
    {
        m_Power = power;
    }

    private void DistanceOnMap(object[] param)
    {
        // Both arguments must be boxed floats. 250 of 1000 gives 25, and a zero total gives
        // infinity or NaN rather than an exception.
        float distanceTravelled = (float)param[0];
        float totalDistance = (float)param[1];
        // Gives travelled over total as a percentage.
        m_fDistanceOnMap = (distanceTravelled / totalDistance) * 100;
    }
}
