using UnityEngine;

/// <summary>
/// Gives the level settings in play, the first of the GameManager's.
/// </summary>
public static class LevelAdministrator
{
	public static LevelSettings CurrentLevel
	{
		get { return GameManager.Instance._levelSettings[0]; }
	}
}
