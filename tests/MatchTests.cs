using UnityEngine;
using Xunit;

public class MatchTests
{
	[Fact]
	public void GoalsCountAndTheClockEndsTheMatch()
	{
		Game g = Match();
		Jogador human = GameObject.Find("Player").GetComponent<Jogador>();
		EnemyPlayer cpu = GameObject.Find("AwayPlayer").GetComponent<EnemyPlayer>();
		Transform cam = Camera.main.transform;

		// The stands: the animated root, its seats replaced by fans showing one frame at a time.
		g.Wait(0.1f);
		Assert.False(g.Active("StaticFans") || g.Active("Seat0"));
		Transform group = GameObject.Find("FanGroup").transform;
		Assert.Equal(4, group.childCount);
		Renderer frame = group.GetChild(0).GetChild(0).GetComponent<Renderer>();
		bool shown = frame.enabled;
		Assert.NotEqual(shown, group.GetChild(0).GetChild(1).GetComponent<Renderer>().enabled);
		g.Wait(0.2f);
		Assert.NotEqual(shown, frame.enabled);

		// Intro movie and walkthrough, then play: the camera hangs high over the human without the ball.
		g.Wait(10.5f);
		Assert.True(g.Printed("movie IntroLaunch") && g.Printed("sound loop_torcida_todo_jogo"));
		Assert.False(GameManager.GamePaused);
		Assert.True(cam.position.y > 18);

		g.Press(KeyCode.D);
		Assert.Equal(Directions.ForwardRight, human.CurrentDirection);
		g.Press(KeyCode.A);
		Assert.Equal(Directions.Forward, human.CurrentDirection);

		// The CPU runs into the ball; the human next to it takes it with Space; the camera closes in.
		Ball ball = Ball.CurrentInstance;
		ball.transform.position = cpu.transform.position + cpu.SpriteDirection;
		g.Wait(0.2f);
		Assert.True(cpu.IsCarryingBall);
		human.transform.position = cpu.transform.position - cpu.SpriteDirection * 2;
		g.Press(KeyCode.Space);
		g.Wait(1);
		Assert.True(human.IsCarryingBall && !cpu.IsCarryingBall);
		Assert.True(cam.position.y < 13 && Mathf.Abs(cam.position.z - human.transform.position.z) < 2);

		// A charged shot from in front of the goal scores; the team's fans throw hats.
		human.transform.position = new Vector3(3, 1, 10);
		g.Hold(KeyCode.Space, 1);
		Assert.True(Until(delegate { return ScoreBoard.blue == 1; }, 2));
		g.Wait(0.1f);
		Assert.True(g.Printed("label BlueScore: 1") && g.Printed("movie GoalLaunch") && GameManager.GamePaused);
		Assert.NotEmpty(System.Array.FindAll((ParticleSystem[])Object.FindObjectsOfType(typeof(ParticleSystem)),
			delegate(ParticleSystem p) { return p.name.StartsWith("HatsBlue"); }));

		// After the goal walkthrough a new ball is in play; the CPU carries it to its goal and scores.
		g.Wait(6);
		Assert.False(GameManager.GamePaused);
		Assert.True(Ball.CurrentInstance != null && Ball.CurrentInstance != ball);
		Ball.CurrentInstance.transform.position = cpu.transform.position + cpu.SpriteDirection;
		Assert.True(Until(delegate { return ScoreBoard.red == 1; }, 15));
		Assert.True(g.Printed("label RedScore: 1"));
		Assert.Contains(g.Lines, delegate(string l) { return l.Contains("] sound narracao_"); });

		// The clock runs out: EndGame, then the results screen.
		Assert.True(Until(delegate { return GameManager.GamePaused && GameManager.PauseReason == PauseReason.EndGame; }, 60));
		// The crowd loop stops with it.
		g.Wait(0.5f);
		Assert.True(g.Printed("log Parando o som de loop da torcida"));
		Assert.Empty(AudioCenter.GetInstancesByClipName("loop_torcida_todo_jogo"));
		g.Wait(2.5f);
		Assert.Equal("GameOver", g.Scene);
		g.NoExceptions();
	}

	[Fact]
	public void HelpersAndBrawlCloudsJoinTheMatch()
	{
		Game g = Match();
		Jogador human = GameObject.Find("Player").GetComponent<Jogador>();
		GameObject sprite = human.transform.FindChild("spriteHolder").gameObject;
		Transform cam = Camera.main.transform;
		g.Wait(10.5f);

		// An extra CPU player appears, then a helper who chases one into a brawl cloud; both are gone.
		Assert.True(Until(delegate { return Count(typeof(EnemyPlayer)) > 1; }, 20));
		Assert.True(Until(delegate { return Count(typeof(FriendlyPlayer)) == 1; }, 20));
		int enemies = Count(typeof(EnemyPlayer));
		Assert.True(Until(delegate { return Count(typeof(FightFocus)) == 1; }, 20));
		FightFocus focus = (FightFocus)Object.FindObjectsOfType(typeof(FightFocus))[0];
		Assert.Equal(0, Count(typeof(FriendlyPlayer)));
		Assert.Equal(enemies - 1, Count(typeof(EnemyPlayer)));

		// The human, carrying the ball, is put into it: the ball comes loose, he is held inside, the camera follows the cloud.
		Ball.CurrentInstance.transform.position = human.transform.position + human.SpriteDirection;
		Assert.True(Until(delegate { return human.IsCarryingBall; }, 1));
		human.transform.position = focus.transform.position;
		g.Wait(1);
		Assert.False(human.IsCarryingBall || Ball.CurrentInstance.IsBeingCarried || sprite.activeSelf);
		Assert.True(Mathf.Abs(cam.position.x - focus.transform.position.x) + Mathf.Abs(cam.position.z - focus.transform.position.z) < 2);

		// The cloud fades away and lets him out.
		Assert.True(Until(delegate { return focus == null; }, 15));
		g.Wait(0.1f);
		Assert.True(sprite.activeSelf && !human.Freezed);
		g.NoExceptions();
	}

	[Fact]
	public void BizuimDoublesSpeedAndAttackUntilAGoal()
	{
		Game g = Match();
		Jogador human = GameObject.Find("Player").GetComponent<Jogador>();
		g.Wait(10.5f);

		// One appears; the human runs into it: double speed and attack, marker, taunt.
		Assert.True(Until(delegate { return Count(typeof(Bizuim)) == 1; }, 20));
		Transform bizuim = ((Bizuim)Object.FindObjectsOfType(typeof(Bizuim))[0]).transform;
		human.transform.position = new Vector3(bizuim.position.x, 1, bizuim.position.z) - human.SpriteDirection * 2;
		Assert.True(Until(delegate { return human.properties.attackForce == 6; }, 1));
		Engine.Step();
		ASpriteAnimator sprite = human.transform.FindChild("spriteHolder").GetComponent<ASpriteAnimator>();
		Assert.True(human.properties.rawVelocity == 8 && human.bizuwinMarker.activeSelf && human.Freezed);
		Assert.Same(ASpriteDatabase.Instance.GetSprite("TauntBlueBackward").Frames, sprite.SpriteInfo.Frames);
		Assert.True(g.Printed("sound bizuwin_aparece") && g.Printed("sound bizuwin_pego"));
		Assert.True(Until(delegate { return Count(typeof(Bizuim)) == 0; }, 2));

		// A second one adds five seconds without stacking: still on past the first ten.
		human.transform.position = new Vector3(0, 1, -15);
		GameObject prefab = ((BizuimInstantiator)Object.FindObjectsOfType(typeof(BizuimInstantiator))[0]).bizuimPrefab;
		Object.Instantiate(prefab, new Vector3(0, 1.6f, -15) + human.SpriteDirection * 2, Quaternion.identity);
		g.Wait(9.5f);
		Assert.True(human.properties.rawVelocity == 8 && human.properties.attackForce == 6);

		// A goal ends it.
		Ball ball = Ball.CurrentInstance;
		if(ball.IsBeingCarried)
			ball.AttachedTo.LeftBall();
		ball.transform.position = GameObject.Find("NorthGoal").transform.position;
		Assert.True(Until(delegate { return ScoreBoard.blue == 1; }, 0.2f));
		Assert.True(human.properties.rawVelocity == 4 && human.properties.attackForce == 3 && !human.bizuwinMarker.activeSelf);
		// The goal movie ends before the next test (GameManager would hear it).
		g.Wait(0.2f);
		g.NoExceptions();
	}

	/// <summary>
	/// The way a player gets to a match: main menu, Blue team, no tutorial.
	/// </summary>
	internal static Game Match()
	{
		Game g = new Game("MainMenu");
		g.Wait(1);
		g.Click("PlayButton");
		g.Wait(0.5f);
		g.Click("BlueTeam");
		g.Click("PlayButton");
		g.Click("NoButton");
		g.Wait(0.5f);
		Assert.Equal("Gameplay", g.Scene);
		return g;
	}

	static int Count(System.Type type)
	{
		return Object.FindObjectsOfType(type).Length;
	}

	/// <summary>
	/// Runs frames until done holds or the time is up; tells whether it held.
	/// </summary>
	internal static bool Until(System.Func<bool> done, float seconds)
	{
		for(int i = 0; i < seconds * 30 && !done(); i++)
			Engine.Step();
		return done();
	}
}
