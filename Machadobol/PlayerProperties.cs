using System;
using UnityEngine;
using System.Collections;

/// <summary>
/// A player's speed, attack and shot settings, and how firmly it holds the ball.
/// </summary>
[Serializable]
public class PlayerProperties
{
	public float rawVelocity;
	public int attackForce;
	public float maxBallCarryability;
	public float maxShootForce;
	public float maxShootImprecision;
	public float currentShootForce;
	public float currentShootImprecision;

	private float _currentBallCarryability;

	/// <summary>
	/// rawVelocity scaled by the game's velocity increase; setting it stores the unscaled value.
	/// </summary>
	public float velocity
	{
		get { return rawVelocity * GameManager.GameVelocityIncrease; }
		set { rawVelocity = value / GameManager.GameVelocityIncrease; }
	}

	/// <summary>
	/// Attacks take attackForce off; the ball can be taken once it drops below zero.
	/// </summary>
	public float CurrentBallCarryability
	{
		get { return _currentBallCarryability; }
		set { _currentBallCarryability = value; }
	}

	/// <summary>
	/// While condition holds, adds rate per second up to maxBallCarryability, a frame at a time.
	/// </summary>
	public IEnumerator IncreaseCurrentBallCarryability(Func<bool> condition, float rate)
	{
		while(condition())
		{
			if(_currentBallCarryability < maxBallCarryability)
				_currentBallCarryability = Mathf.Min(_currentBallCarryability + rate * Time.deltaTime, maxBallCarryability);
			yield return null;
		}
	}
}
