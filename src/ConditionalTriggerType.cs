using UnityEngine;

//states the various type of triggers that effects a player power
[System.Serializable]
public enum ConditionalTriggerType
{
	/// <summary>
	/// Serialized by index, so reordering changes values already saved in assets.
	/// </summary>
	SendFlying,
	SwitchLayers

}
