// Stand-in for NGUI, which can't be had here: UISpriteAnimation, which steps its UISprite through the atlas sprites named with a prefix.
using System.Collections.Generic;
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
	public string namePrefix = "";
	public int framesPerSecond = 30;

	float mDelta;

	/// <summary>While enabled, moves to the next name (sorted, looping) framesPerSecond times a second.</summary>
	void Update()
	{
		UISprite sprite = GetComponent<UISprite>();
		if (sprite == null || sprite.atlas == null || framesPerSecond <= 0) return;
		mDelta += Time.deltaTime;
		float rate = 1f / framesPerSecond;
		while (mDelta >= rate)
		{
			mDelta -= rate;
			List<string> names = new List<string>();
			foreach (string n in sprite.atlas.spriteNames)
				if (n.StartsWith(namePrefix)) names.Add(n);
			if (names.Count == 0) return;
			names.Sort(string.CompareOrdinal);
			sprite.spriteName = names[(names.IndexOf(sprite.spriteName) + 1) % names.Count];
		}
	}
}
