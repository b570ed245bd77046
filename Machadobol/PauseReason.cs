using UnityEngine;

/// <summary>
/// Why the game was paused: a movie, the pause menu or the end of the match.
/// </summary>
public enum PauseReason
{
	Movie,
	PauseMenu,
	EndGame
}
