// Stand-in for NGUI, which can't be had here: UILabel, a text widget; setting its text prints a transcript line.
using UnityEngine;

public class UILabel : MonoBehaviour
{
	string mText = "";

	public string text
	{
		get { return mText; }
		set
		{
			mText = value;
			Engine.Print("label " + name + ": " + value);
		}
	}
}
