// Stand-in for NGUI, which can't be had here: UIAnchor, reduced to its offset in screen fractions.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
	public Vector2 relativeOffset = Vector2.zero;
}
