using UnityEngine;

/// <summary>
/// How an ASpriteAnimator goes on after the last frame.
/// </summary>
public enum SpriteLoopMode
{
	Loop,
	Once,
	PingPong,
	PingPongOnce
}
