// Stand-in for NGUI, which can't be had here: UIAtlas, reduced to the names of the sprites it holds.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	// Stand-in field: the names of the atlas's sprites (NGUI keeps full sprite data).
	public List<string> spriteNames = new List<string>();
}
