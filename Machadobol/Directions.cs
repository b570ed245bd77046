using UnityEngine;

/// <summary>
/// The eight facings of a player in turning order, so adding one turns a step to the right.
/// </summary>
public enum Directions
{
	Forward,
	ForwardRight,
	Right,
	BackwardRight,
	Backward,
	BackwardLeft,
	Left,
	ForwardLeft
}
