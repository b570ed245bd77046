// Stand-in for NGUI, which can't be had here: UIButton, which runs its wired calls when clicked while enabled.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public Color defaultColor = Color.white;
	public List<EventDelegate> onClick = new List<EventDelegate>();

	/// <summary>Sent by the input (the host's click).</summary>
	public void OnClick()
	{
		if (!enabled) return;
		for (int i = 0; i < onClick.Count; i++)
			onClick[i].Execute();
	}
}
