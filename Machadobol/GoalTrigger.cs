using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One on each goal; a loose ball entering it scores for the goal's team, pauses play for the goal
/// movie and brings a new ball into play.
/// </summary>
public class GoalTrigger : MonoBehaviour
{
	public delegate void OnGoalEventHandler(Team team);
	public static event OnGoalEventHandler OnGoal;

	/// <summary>
	/// The team that scores in this goal.
	/// </summary>
	public Team team;

	private static List<GoalTrigger> goals = new List<GoalTrigger>();

	void Awake()
	{
		goals.Add(this);
	}

	void OnDestroy()
	{
		goals.Remove(this);
	}

	/// <summary>
	/// The goal the team shoots at, or null when none is registered.
	/// </summary>
	public static GoalTrigger GetGoalTriggerFor(Team team)
	{
		foreach (GoalTrigger g in goals)
		{
			if (g.team == team)
				return g;
		}
		return null;
	}

	void OnTriggerEnter(Collider c)
	{
		Ball ball = c.GetComponent<Ball>();

		// A second entry during the goal pause is ignored.
		if (ball == null || ball.IsBeingCarried || GameManager.GamePaused)
			return;

		GameManager.InvokeOnGamePaused(true, PauseReason.Movie);

		if (OnGoal != null)
			OnGoal(team);

		// The new ball exists before the movie ends, when GameManager's walkthrough reads it.
		Destroy(ball.gameObject);
		GameManager.CreateNewBallInstance();

		VideoPlayerAdapter.PlayMovieSequence(true, new string[] { "GoalLaunch" });
	}
}
