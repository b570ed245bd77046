using UnityEngine;
using System.Collections;

/// <summary>
/// The match's score and clock; when the clock runs out the match ends and the results screen loads.
/// </summary>
public class ScoreBoard : MonoBehaviour
{
	public static int red;
	public static int blue;

	public UILabel redLabel;
	public UILabel blueLabel;
	public UISprite timePointer;
	public UISprite timerFill;

	private Timer timer;

	void Awake()
	{
		red = blue = 0;
	}

	void OnEnable()
	{
		GoalTrigger.OnGoal += OnGoal;
	}

	void OnDisable()
	{
		GoalTrigger.OnGoal -= OnGoal;
	}

	void Start()
	{
		ShowScore();

		timer = new Timer(GameManager.matchLengthInSeconds / 60, GameManager.matchLengthInSeconds % 60);
		timer.timePointer = timePointer;
		timer.timerFill = timerFill;
		timer.CountDown(OnTimeOver);
	}

	private void OnGoal(Team team)
	{
		if (team == Team.Red)
			red++;
		else if (team == Team.Blue)
			blue++;

		ShowScore();
		FansParticleInstantiator.EmitParticles(team);
	}

	private void ShowScore()
	{
		redLabel.text = red.ToString();
		blueLabel.text = blue.ToString();
	}

	private void OnTimeOver()
	{
		GameManager.InvokeOnGamePaused(true, PauseReason.EndGame);
		StartCoroutine(GoToGameOver(2f));
	}

	/// <summary>
	/// Waits so the end of the match is seen before the results screen.
	/// </summary>
	private IEnumerator GoToGameOver(float delay)
	{
		yield return new WaitForSeconds(delay);
		LoadingScreen.CallNextScene("GameOver");
	}
}
