/*
 * Tracks a level's ball goal and its countdown timer. The acquired-ball count rises up to
 * ballNumber. CountDown starts a coroutine that ticks once per second on the given MonoBehaviour,
 * at most once per instance. ToString formats the remaining time as m:ss.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class LevelSettings 
{
	public int ballNumber;
	
	[SerializeField]
	private int _curBallNumber;
	
	public int levelTimeInSeconds;
	public float EnemySpeed;
	private int _curLevelTime;
	
	private bool _countingDown;
	
	public bool TimeHasEnded
	{
		get
		{
			return _curLevelTime <= 0;
		}
	}
	
	public int CurrentBallNumber
	{
		get
		{
			return _curBallNumber;
		}
	}
	
	public void IncreaseAcquiredBallNumber()
	{
		// Caps the count at ballNumber, so calls made after the goal is reached change nothing.
		if(_curBallNumber + 1 <= ballNumber)
			_curBallNumber++;
	}
	
	public bool ObjectiveReached
	{
		get
		{
			return _curBallNumber == ballNumber;
		}
	}
	
	public void CountDown(MonoBehaviour coroutineManager)
	{
		if(!_countingDown)
		{
			coroutineManager.StartCoroutine( _CountDown() );
			// Nothing here clears this flag, so later calls never start a second timer.
			_countingDown = true;
		}
	}
	
	IEnumerator _CountDown()
	{
		_curLevelTime = levelTimeInSeconds;
		
		// Each pass decrements before waiting, so 3 drops to 2 at once, then to 1 and 0 a second
		// apart.
		while( _curLevelTime -1 >= 0 )
		{
			_curLevelTime--;
			yield return new WaitForSeconds(1);
		}
	}
	
	public override string ToString()
	{
		int minutes = 0;
		int seconds = 0;
		
		string strSec;
		string strMin;
		
		int up;
		// Counts minutes by repeatedly subtracting 60; for example, 125 gives 2 minutes and 5
		// seconds, shown as "2:05".
		for(up = _curLevelTime; up - 60 >= 0; up -= 60)
		{
			minutes++;
		}
		
		seconds = up;
		
		if(seconds < 10)
			strSec = "0" + seconds.ToString();
		else
			strSec = seconds.ToString();
		
		strMin = minutes.ToString();
		
		return string.Format("{0}:{1}", strMin, strSec);
	}
}
