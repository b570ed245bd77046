/*
 * Counts a minutes-and-seconds duration down one second per tick in a coroutine run through Task.
 * Each tick turns timePointer and grows timerFill, and OnComplete is called at zero. While
 * GameManager.GamePaused is set, ticks are skipped frame by frame.
 */
using System.Collections;
using UnityEngine;

public class Timer
{
	private int _minutes;
	private int _seconds;
	private Task task;
	private bool _paused;
	public UISprite timePointer;
	public UISprite timerFill;

	public Timer(int minutes, int seconds)
	{
		_minutes = minutes;
		_seconds = seconds;
	}

	public bool Paused
	{
		get
		{
			return _paused;
		}
		
		set
		{
			// Pause and Unpause act on the task created by CountDown.
			if (value == _paused)
				return;
			
			_paused = value;
			if (_paused)
				task.Pause ();
			else
				task.Unpause ();
		}
	}

	public void CountDown(System.Action OnComplete)
	{
		if (!IsCounting)
			task = new Task (_CountDown (OnComplete));
	}

	IEnumerator _CountDown(System.Action OnComplete)
	{
		IsCounting = true;
		int totalSeconds = _minutes * 60 + _seconds;
		// Example: 1:30 gives 90 ticks of 4 degrees and 1/90 fill each.
		float rotationPerSecond = 360.0f/totalSeconds;
		float fillAmountPerSecond = 1.0f / totalSeconds;
		while (!Finished)
		{
			if(GameManager.GamePaused)
			{
				yield return null;
				continue;
			}
			
			// Borrows a minute when seconds are at zero, e.g. 1:00 → 0:59.
			if (_seconds - 1 >= 0)
				_seconds--;
			else
			{
				_minutes--;
				_seconds = 59;
			}

			if(_minutes == 0 && _seconds == 30)
			{
				timerFill.color = Color.red;
			}

			timePointer.transform.eulerAngles -= Vector3.forward*rotationPerSecond;
			timerFill.fillAmount += fillAmountPerSecond;
			yield return new WaitForSeconds(1);
		}

		if (OnComplete != null)
			OnComplete ();

		IsCounting = false;
	}

	public bool IsCounting { get; private set; }

	public bool Finished
	{
		get
		{
			return _minutes == 0 && _seconds == 0;
		}
	}

	public override string ToString()
	{
		string minutesString, secondsString;
		
		// Prefixes "0" to single digits, so 5 minutes 7 seconds prints 05:07.
		if (_minutes < 10)
			minutesString = 0 + _minutes.ToString ();
		else
			minutesString = _minutes.ToString ();

		if (_seconds < 10)
			secondsString = 0 + _seconds.ToString ();
		else
			secondsString = _seconds.ToString ();

		return minutesString + ":" + secondsString;
	}
}
