// Stand-in for NGUI, which can't be had here: UIPanel, reduced to the alpha it applies to its widgets.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	float mAlpha = 1f;

	public float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}
}
