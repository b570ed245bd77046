/*
 * Coordinates the match through a static instance. It owns the global pause state and broadcasts
 * every change through OnGamePaused. It counts match seconds and reports progress as a percentage,
 * plays narrator lines at random intervals, and tracks which players stand for the human and the
 * CPU. Start begins the match paused for a movie, finds the players and loads the ball prefab.
 * After a goal, the end of video playback runs a camera walkthrough that unpauses the game.
 * OnDisable removes the subscriptions made in Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class GameManager : MonoBehaviour 
{
	public LevelSettings[] _levelSettings;
	public static int matchLengthInSeconds;
	public int _matchLengthInSeconds;

	private static GameObject _ballPrefab;
	public static MachadobolPlayer player;
	public static MachadobolPlayer CPU;
	private Task timeCounter;

	public delegate void BallInstantiationHandler(Ball b);
	public static event BallInstantiationHandler OnNewBallInstantiated;

	public delegate void OnGamePausedEventHandler(bool paused, PauseReason reason);
	public static event OnGamePausedEventHandler OnGamePaused;

	//Pause check
	private static bool _gamePaused = false;
	public static bool GamePaused
	{
		get{ return _gamePaused; }
	}

	private static PauseReason _pauseReason;
	public static PauseReason PauseReason
	{
		get{ return _pauseReason; }
	}

	public delegate void OnGamePercentageChangedEventHandler(int percentage, int secondsPassed);
	public static event OnGamePercentageChangedEventHandler OnGamePercentageChanged;


	public float _gameVelocity;

	public static GameManager Instance
	{
		get{ return _instance; }
		set { _instance = value; }
	}

	public static float GameVelocityIncrease
	{
		// For example, _gameVelocity 20 gives 1.2, a 20 percent speed multiplier.
		get{ return 1 + _instance._gameVelocity / 100; }
	}

	private EnemyPlayer _awayPlayers;
	public static EnemyPlayer AwayPlayers
	{
		get{ return _instance._awayPlayers; }
		set{ _instance._awayPlayers = value;}
	}
	
	private bool _nextLevelScreen;

	public List<MachadobolPlayer> players;

	private static GameManager _instance;

	void Awake()
	{
		_instance = this;
		matchLengthInSeconds = _matchLengthInSeconds;
	}

	void Start()
	{
		// This pause is raised before timeCounter exists and before this manager subscribes its
		// own handler below. That handler would otherwise call Pause on a null task.
		InvokeOnGamePaused(true,PauseReason.Movie);
		
		players = new List<MachadobolPlayer>();
	
		// Found by object name first; GetPlayers may then replace both by team.
		player = GameObject.Find("Player").GetComponent<MachadobolPlayer>();
		CPU = GameObject.Find("AwayPlayer").GetComponent<MachadobolPlayer>();

		_ballPrefab = Resources.Load("Prefabs/Ball") as GameObject;

		Ball.OnBallCarrierChanged += OnNewPlayerCarryingBall;
		FightFocus.OnNewFighter += OnNewFighter;
		GoalTrigger.OnGoal += OnGoal;

		//Avisa que há um adversário em campo
		EnemyPlayerInstantiator.instance.currentlyInScene.Add(CPU as EnemyPlayer);
		//Pega da cena a instânica de player que pertence ao time do player e uma do CPU
		GetPlayers();

		AudioCenter.Play("loop_torcida_todo_jogo",true,false);
		
		timeCounter = new Task(TimeCounter());
		OnGamePaused += OnGamePausedStatusChanged;

		new Task(NarratorsLoop(()=>{return UnityEngine.Random.Range(10f, 15f);}));
	}

	void OnDisable()
	{
		Ball.OnBallCarrierChanged -= OnNewPlayerCarryingBall;
		FightFocus.OnNewFighter -= OnNewFighter;
		GoalTrigger.OnGoal -= OnGoal;
		OnGamePaused -= OnGamePausedStatusChanged;
	}

	private void OnGamePausedStatusChanged(bool paused, PauseReason reason)
	{
		if(audio != null)
			audio.mute = paused;

		if(paused)
			timeCounter.Pause();
		else
			timeCounter.Unpause();

		// Reads the static PauseReason, which InvokeOnGamePaused sets before raising the event, so
		// it equals reason here.
		if(PauseReason == PauseReason.EndGame)
		{
			foreach(AudioInstance crowdLoop in AudioCenter.GetInstancesByClipName("loop_torcida_todo_jogo"))
			{
				print("Parando o som de loop da torcida");
				crowdLoop.Stop(0.1f);
			}
		}
	}

	private IEnumerator NarratorsLoop(System.Func<float> delayGenerator)
	{
		// Clips are drawn without repeats until all five have played, then the pool refills.
		List<string> remainingSounds = new List<string>();
		string[] clips = new string[5]{"narracao_1","narracao_2","narracao_3","narracao_4","narracao_5"};
		ToList(clips, remainingSounds);

		while(true)
		{
			if(!GamePaused)
			{
				// The delay keeps running through a pause; once it ends, playback waits until the
				// game resumes.
				yield return new WaitForSeconds(delayGenerator());
				while(GamePaused)
					yield return null;

				if(remainingSounds.Count == 0)
					ToList(clips, remainingSounds);

				string clip = remainingSounds[UnityEngine.Random.Range(0, remainingSounds.Count)];
				remainingSounds.Remove(clip);
				AudioCenter.Play(clip, false, false);
			}
			// Yielding here keeps the loop from spinning within a single frame while paused.
			yield return null;
		}
	}

	private void ToList(string[] array, List<string> target)
	{
		foreach(string s in array)
		{
			target.Add(s);
		}
	}

	public static void InvokeOnGamePaused(bool paused, PauseReason reason)
	{
		// State is stored before the event is raised, so handlers that read GamePaused or
		// PauseReason see the new values.
		_gamePaused = paused;
		_pauseReason = reason;

		if(OnGamePaused != null)
			OnGamePaused(paused,reason);
	}

	private void OnGoal(Team team)
	{
		// OnGoalWalkthrough removes this handler again, once the video has ended.
		VideoPlayerAdapter.OnVideoPlayback += OnVideoPlayback;
	}

	public static void CreateNewBallInstance()
	{
		// The ball drops from 10 units above a random point of BallArea.
		Ball ball = ((GameObject)Instantiate(_ballPrefab,FieldAreas.GetRandomPositionOverField("BallArea")
		                                     + new Vector3(0,10,0) ,_ballPrefab.transform.rotation)).GetComponent<Ball>();

		if(OnNewBallInstantiated != null)
			OnNewBallInstantiated(ball);
	}

	private IEnumerator TimeCounter()
	{
		// The bound is inclusive, so the last report is 100 percent. With 90 seconds, i equal to
		// 45 reports 50.
		for(int i = 0; i <= matchLengthInSeconds; i ++)
		{
			//If is paused, hold the coroutine
			while(GamePaused) yield return null;

			if(OnGamePercentageChanged != null)
				OnGamePercentageChanged((i * 100) / matchLengthInSeconds, i);

			//Wait one second
			yield return new WaitForSeconds(1);
		}
	}

	private IEnumerator OnGoalWalkthrough()
	{
		CameraControl.Instance.animation.Play("CameraWalkthroughGoal");
		VideoPlayerAdapter.OnVideoPlayback -= OnVideoPlayback;

		// The first child's tag is cleared while the ball falls and restored after a wait of 2.5
		// times the camera clip's length.
		Ball.CurrentInstance.transform.GetChild(0).tag = "Untagged";
		Ball.CurrentInstance.animation.Play("FallDown");

		yield return new WaitForSeconds(CameraControl.Instance.animation.clip.length * 2.5f);

		Ball.CurrentInstance.transform.GetChild(0).tag = "Sprite";
		InvokeOnGamePaused(false,PauseReason.Movie);
	}

	private void GetPlayers()
	{
		MachadobolPlayer[] tempPlayers = FindObjectsOfType(typeof(MachadobolPlayer)) as MachadobolPlayer[];
		foreach(MachadobolPlayer player in tempPlayers)
		{
			// Players on neither selected team are ignored; if several share a team, the last one
			// found wins.
			if(player.MyTeam == CharacterSelectionScreen.PlayerTeam)
				GameManager.player = player;
			else if(player.MyTeam == CharacterSelectionScreen.CPUTeam)
				GameManager.CPU = player;
		}
	}

	private void OnNewPlayerCarryingBall(MachadobolPlayer newPlayer)
	{
		//If there is no one carrying the ball or there is no one with the ball
		if(CPU == null || newPlayer == null)
			return;
		//If the player who is carrying the ball is of the CPU team, it becomes the CPU instance
		if(newPlayer.MyTeam == CPU.MyTeam)
			CPU = newPlayer;
	}

	private void OnNewFighter(MachadobolPlayer fighter)
	{
		// A player pulled into a fight stops being tracked as player or CPU.
		if(fighter == CPU)
			CPU = null;
		if(fighter == player)
			player = null;
	}

	public static MachadobolPlayer GetOpponent(Team team)
	{
		// Returns CPU when its team matches the argument, and player in every other case.
		if(CPU.MyTeam == team)
			return CPU;

		return player;
	}

	private void OnVideoPlayback(bool playback)
	{
		if(!playback)
			new Task(OnGoalWalkthrough());
	}

	public static Team WinnerTeam
	{
		get
		{
			// Equal scores give Team.None.
			if(ScoreBoard.red == ScoreBoard.blue)
				return Team.None;
			else if(ScoreBoard.red > ScoreBoard.blue)
				return Team.Red;
			return Team.Blue;
		}
	}
}
