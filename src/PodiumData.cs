/*
 * Plain record of one racer's finish for the podium: names, tag, place, and finish time both as
 * text and as a number.
 */
using UnityEngine;

public class PodiumData {
	
	public string m_sPlayerTag;
	public string m_sPlayerName;
	public string m_sCharacterName;
	public int m_iFinishedPosition;
	public string m_sFinishedTime;
	public float m_fFinishedTimeFloat;
	public string m_sPlayerSpriteName;
	
	public PodiumData()
	{
	}
	
	/// <summary>
	/// Neither constructor sets m_sPlayerSpriteName, so it stays null until it is assigned.
	/// </summary>
	public PodiumData(string playerName, string characterName, int finishedPlace, string timeTakenString, float timeTakenFloat, string playerTag)
	{
		m_sPlayerName = playerName;
		m_iFinishedPosition = finishedPlace;
		m_sFinishedTime = timeTakenString;
		m_sPlayerTag = playerTag;
		m_fFinishedTimeFloat = timeTakenFloat;
		m_sCharacterName = characterName;
	}
}
