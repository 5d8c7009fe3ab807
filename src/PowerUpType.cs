using UnityEngine;

//States the various type of power ups avaliable in the game
[System.Serializable]
public enum PowerUpType
{
	/// <summary>
	/// None is zero, so a fresh field holds no power-up.
	/// </summary>
	None, 
	Shield, 
	Egg, 
	PortalGun, 
	SuperRun, 
	Trap,
	TimeFreeze,
	TimeShift
}
