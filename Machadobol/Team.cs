using UnityEngine;

/// <summary>
/// The two sides of a match; None is no team, as before a team is chosen or after a draw.
/// </summary>
public enum Team
{
	None,
	Red,
	Blue
}
