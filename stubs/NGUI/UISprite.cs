// Stand-in for NGUI, which can't be had here: UISprite, a widget showing one sprite of an atlas, tinted and filled.
using UnityEngine;

public class UISprite : MonoBehaviour
{
	public Color color = Color.white;
	public string spriteName;
	public UIAtlas atlas;

	float mFillAmount = 1f;

	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}

	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); }
	}
}
