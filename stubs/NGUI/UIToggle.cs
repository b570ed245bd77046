// Stand-in for NGUI, which can't be had here: UIToggle, an on/off button that runs its wired calls when clicked.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	public bool startsActive;
	public bool value;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	void Start()
	{
		value = startsActive;
	}

	/// <summary>Sent by the input (the host's click): flips the value and runs onChange.</summary>
	public void OnClick()
	{
		if (!enabled) return;
		value = !value;
		for (int i = 0; i < onChange.Count; i++)
			onChange[i].Execute();
	}
}
