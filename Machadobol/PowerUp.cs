using UnityEngine;
using System.Collections;

/// <summary>
/// A timed bonus: onStart runs at once and onEnd once, when the game time runs out or on ForceStop,
/// whichever comes first.
/// </summary>
public class PowerUp
{
	private System.Action onEnd;
	private bool ended;
	private Task task;

	/// <summary>
	/// Seconds of game time the bonus lasts; raising it while it runs makes it last longer.
	/// </summary>
	public float TimeToComplete { get; set; }

	public PowerUp(System.Action onStart, System.Action onEnd, float seconds)
	{
		this.onEnd = onEnd;
		TimeToComplete = seconds;
		if(onStart != null)
			onStart();
		task = new Task(CountTime());
	}

	public void ForceStop()
	{
		task.Stop();
		End();
	}

	private IEnumerator CountTime()
	{
		float elapsed = 0;
		while(elapsed < TimeToComplete)
		{
			yield return null;
			elapsed += Time.deltaTime;
		}
		End();
	}

	private void End()
	{
		if(ended)
			return;
		ended = true;
		if(onEnd != null)
			onEnd();
	}
}
