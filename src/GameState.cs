using UnityEngine;

/// <summary>
/// A brief description of current state of the game.
/// </summary>
[System.Serializable]
public enum GameState
{
	Menu,
	GamePlay,
	Win,
	Lose,
	Pause,
    /// <summary>
    /// New states go after the last entry to keep serialized indices.
    /// </summary>
    GhostPlay,
    InteractiveNinjaAd
}
