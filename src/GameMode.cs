using UnityEngine;

/// <summary>
/// Game mode is basically that we have selected something from main menu.
/// </summary>
[System.Serializable]
public enum GameMode
{
	/// <summary>
	/// Serialized as its index; keep the existing order when adding modes.
	/// </summary>
	SinglePlayer,
	Multiplayer
}
