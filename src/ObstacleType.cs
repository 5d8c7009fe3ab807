using UnityEngine;

/// <summary>
/// Breakable is zero, so new serialized objects default to it.
/// </summary>
[System.Serializable]
//This enum tells the characteristics of the obstcales
public enum ObstacleType 
{
	//the platform is breakable. it looses players energy when ever the player touches it
	Breakable,
	//the platform is unbreakable, but if the player uses a eg/shield he gets a shield bounce
	//otherwise the platform neutralizes the player
	Unbreakable,
}
