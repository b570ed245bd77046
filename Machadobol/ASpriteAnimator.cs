/*
 * Steps an ASprite through the frames of a database sprite over time. SetSprite or SetAnimation
 * loads the ASpriteInfo and resets to frame 0. Update then adds elapsed time, calls advanceFrame
 * once per FrameDelay passed, and pushes the current frame to the sprite. advanceFrame picks the
 * next index by LoopMode and clears Playing when a one-shot mode ends.
 */
using UnityEngine;

public class ASpriteAnimator : MonoBehaviour
{
	private ASprite sprite;
	private ASpriteInfo sprite_info;

	private float elapsed_frame_time;
	private bool reversed;
	
	public string SpriteName;
	public float FrameDelay;
	public bool Playing;
	public int CurrentFrame;
	public SpriteLoopMode LoopMode;

	public ASprite Sprite
	{
		get { return sprite; }
	}

	public ASpriteInfo SpriteInfo
	{
		get { return sprite_info; }
	}

	public void Awake()
	{
		// Ensures a sprite component exists before Start or SetSprite uses it.
		sprite = GetComponent<ASprite>();
		if (sprite == null)
			sprite = gameObject.AddComponent<ASprite>();
	}

	public void Start()
	{
		if (!string.IsNullOrEmpty(SpriteName))
			SetSprite(SpriteName);
	}
	
	public void Update()
	{
		if (Playing)
		{
			// A delay of zero or less would never let the loop below finish, so it falls back to
			// 0.1.
			if (FrameDelay <= 0)
				FrameDelay = 0.1f;

			elapsed_frame_time += Time.deltaTime;
			// Example: a delay of 0.1 and 0.25 s elapsed advance two frames and keep 0.05 s.
			while (elapsed_frame_time > FrameDelay)
			{
				advanceFrame();
				elapsed_frame_time -= FrameDelay;
			}
			
			sprite.SetFrame(sprite_info.Frames[CurrentFrame]);
		}
	}

	private void advanceFrame()
	{
		switch (LoopMode)
		{
			case SpriteLoopMode.Loop:
				// Wraps to 0, e.g. 2 → 0 with three frames.
				CurrentFrame = ++CurrentFrame % sprite_info.Frames.Length;
				break;
				
			case SpriteLoopMode.Once:
				if (CurrentFrame == sprite_info.Frames.Length - 1)
					Playing = false;
				else
					CurrentFrame++;
				break;
				
			case SpriteLoopMode.PingPong:
				if (reversed)
				{
					if (CurrentFrame == 0)
					{
						reversed = false;
						// Turning at an end skips repeating it, e.g. 0,1,2,1,0,1 for three frames; a
						// single frame stays on 0.
						CurrentFrame = Mathf.Min(CurrentFrame + 1, sprite_info.Frames.Length - 1);
					}
					else
						CurrentFrame--;
				}
				else
				{
					if (CurrentFrame == sprite_info.Frames.Length - 1)
					{
						reversed = true;
						CurrentFrame = Mathf.Max(CurrentFrame - 1, 0);
					}
					else
						CurrentFrame++;
				}
				break;
				
			// Plays 0, 1, 2, 1, 0 for three frames, then stops on 0.
			case SpriteLoopMode.PingPongOnce:
				if (reversed)
				{
					if (CurrentFrame == 0)
					{
						Playing = false;
						reversed = false;
					}
					else
						CurrentFrame--;
				}
				else
				{
					if (CurrentFrame == sprite_info.Frames.Length - 1)
					{
						reversed = true;
						CurrentFrame = Mathf.Max(CurrentFrame - 1, 0);
					}
					else
						CurrentFrame++;
				}
				break;
		}
	}

	public void SetSprite(string sprite_name)
	{
		sprite_info = ASpriteDatabase.Instance.GetSprite(sprite_name);
		CurrentFrame = 0;
		sprite.SetFrame(sprite_info.Frames[0]);
	}

	public void SetAnimation(string sprite_name, float frame_delay, SpriteLoopMode loop_mode, bool set_scale = true)
	{
		// Unity's overloaded equality makes a destroyed component compare equal to null, so calls
		// on one are ignored.
		if (this == null)
			return;
		
		SetSprite(sprite_name);
		// Sprite y goes to local z because the quad lies in the XZ plane.
		if (set_scale)
			transform.localScale = new Vector3(sprite_info.Scale.x, 1, sprite_info.Scale.y);

		FrameDelay = frame_delay;
		LoopMode = loop_mode;

		CurrentFrame = 0;
		Playing = true;
	}
}
