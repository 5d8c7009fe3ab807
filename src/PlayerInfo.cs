/*
 * Serializable record naming a player, their character, controller object and whether AI plays.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayerInfo
{
	public string m_sPlayerName;
	
	public string m_sCharacterName;
	
	public GameObject m_PlayerController;
	
	public bool isAIPlayer;
}
