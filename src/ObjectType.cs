using UnityEngine;

/// <summary>
/// Stored by index, so add new types only at the end to keep saved objects' types.
/// </summary>
[System.Serializable]
//states predefined object types in the game
//We can choose the type of the object we wish to make. Only if it is by default, then
//	only we get the related values. Otherwise we have layout the object by specifying its parameters
public enum ObjectType
{	
	//This type is used to declare that this plaatform is going to act as a obstacle
	Obstacle,
	//This type is used to declare that this plaatform is going to act as a power up settings
	PowerUp,
	//This type is used to declare that this plaatform is going to act as a jumper
	Jumper,
	//This type is used to declare that this plaatform is going to act as a jump trigger point
	JumpPoint,
	Trap,
	PlatformCheckPoint
}
