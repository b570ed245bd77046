using System.Reflection;
using UnityEngine;
using Xunit;

public class MatchRuleTests
{
	Jogador human;
	EnemyPlayer cpu;

	/// <summary>
	/// A match reached as a player does, still paused in its intro unless played on.
	/// </summary>
	Game Match(float play)
	{
		Game g = MatchTests.Match();
		human = GameObject.Find("Player").GetComponent<Jogador>();
		cpu = GameObject.Find("AwayPlayer").GetComponent<EnemyPlayer>();
		g.Wait(play);
		return g;
	}

	/// <summary>
	/// Runs into the ball: the player carries it from then on.
	/// </summary>
	static void GiveBall(MachadobolPlayer p)
	{
		Ball.CurrentInstance.transform.position = p.transform.position + p.SpriteDirection * 0.8f;
		Assert.True(MatchTests.Until(delegate { return p.IsCarryingBall; }, 0.5f));
	}

	/// <summary>
	/// The rules' internal members, reached as the game's own classes reach them.
	/// </summary>
	static object Call(object target, string method, params object[] args)
	{
		return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, args);
	}

	static void Set(object target, string property, object value)
	{
		target.GetType().GetProperty(property, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
	}

	[Fact]
	public void AttackTakesTheBallOnlyBelowZeroCarryabilityAndNotFromALoadingShot()
	{
		// Carryability 3 hit by 3 is zero: held; hit again it is below zero: taken, the human is struck.
		Game g = Match(0);
		object[] args = { 3, false, human };
		human.properties.CurrentBallCarryability = 3;
		Call(cpu, "AttackOther", args);
		Assert.False((bool)args[1]);
		Assert.Equal(0, human.properties.CurrentBallCarryability);
		g.Wait(0.5f);
		Assert.False(g.Printed("sound pos_hit"));

		Call(cpu, "AttackOther", args);
		Assert.True((bool)args[1]);
		g.Wait(0.5f);
		Assert.True(g.Printed("sound pos_hit"));

		// A player loading a shot can't be hit.
		human.properties.CurrentBallCarryability = -1;
		Set(human, "IsLoadingShot", true);
		Call(cpu, "AttackOther", args);
		Assert.False((bool)args[1]);
		Assert.Equal(-1, human.properties.CurrentBallCarryability);
	}

	[Fact]
	public void ShotForceGrowsWhileSpaceIsHeldUpToTheMaximumAndGoesToTheGoal()
	{
		Game g = Match(10.5f);
		cpu.transform.position = new Vector3(-12, 1, 20);
		human.transform.position = new Vector3(6, 1, -5);
		GiveBall(human);
		Engine.SetKey(KeyCode.Space, true);
		g.Wait(0.5f);
		Assert.InRange(human.properties.currentShootForce, 10, 15);
		Assert.True(human.shotStrengthMarker.Visible && human.IsCarryingBall);
		g.Wait(1.5f);
		Assert.Equal(25, human.properties.currentShootForce);

		// Released from x = 6: aimed at the goal at x = 0, not straight ahead.
		Engine.SetKey(KeyCode.Space, false);
		Assert.True(MatchTests.Until(delegate { return !human.IsCarryingBall; }, 1));
		Vector3 v = Ball.CurrentInstance.rigidbody.velocity;
		Assert.InRange(v.magnitude, 24.9f, 25.1f);
		Assert.True(v.x < -2 && v.z > 20, v.ToString());
	}

	[Fact]
	public void PowerUpStartsAtOnceAndEndsOnceAfterItsTimeOrWhenStopped()
	{
		Game g = new Game(null);
		int starts = 0, ends = 0;
		PowerUp p = new PowerUp(delegate { starts++; }, delegate { ends++; }, 1);
		Assert.Equal(1, starts);
		// Raised from 1 s to 2 s while it runs.
		g.Wait(0.5f);
		p.TimeToComplete += 1;
		g.Wait(1.2f);
		Assert.Equal(0, ends);
		g.Wait(0.5f);
		Assert.Equal(1, ends);
		p.ForceStop();
		Assert.Equal(1, ends);

		// Stopped at once, and its time running out later doesn't end it again.
		p = new PowerUp(null, delegate { ends++; }, 1);
		p.ForceStop();
		Assert.Equal(2, ends);
		g.Wait(1.5f);
		Assert.Equal(2, ends);
	}

	[Fact]
	public void BrawlKnocksTheBallLooseRemovesCpuAndHelperAndHoldsTheHuman()
	{
		Game g = Match(0);
		FightFocus focus = ((GameObject)Object.Instantiate(Resources.Load("Prefabs/FightFocus"), new Vector3(0, 1, 0), Quaternion.identity)).GetComponent<FightFocus>();
		FriendlyPlayerInstantiator.instance.Instantiate();
		g.Wait(0.1f);
		FriendlyPlayer helper = (FriendlyPlayer)Object.FindObjectsOfType(typeof(FriendlyPlayer))[0];
		GiveBall(cpu);
		Ball ball = Ball.CurrentInstance;

		// The CPU at z 10 loses the ball toward the cloud at z 0, out of reach for a second; CPU and helper go.
		FightFocus.PullMachadobolPlayerToFight(cpu, focus);
		FightFocus.PullMachadobolPlayerToFight(helper, focus);
		Assert.False(ball.IsBeingCarried);

		// The human's power-up ends; he is hidden and held until the cloud is gone.
		int ended = 0;
		Set(human, "PowerUp", new PowerUp(null, delegate { ended++; }, 10));
		FightFocus.PullMachadobolPlayerToFight(human, focus);
		GameObject sprite = human.transform.FindChild("spriteHolder").gameObject;
		g.Wait(0.1f);
		Assert.True(cpu == null && helper == null);
		Assert.Equal(LayerMask.NameToLayer("GhostLayer"), ball.gameObject.layer);
		Assert.True(ball.rigidbody.velocity.z < -9, ball.rigidbody.velocity.ToString());
		Assert.True(ended == 1 && !sprite.activeSelf && !human.collider.enabled && human.Freezed);

		Object.Destroy(focus.gameObject);
		g.Wait(0.1f);
		Assert.True(sprite.activeSelf && human.collider.enabled && GameManager.player == human);
		g.NoExceptions();
	}

	[Fact]
	public void GoalsCountOnlyForALooseBallWhilePlayingAndDecideTheWinner()
	{
		// A new match starts from 0:0, a draw; a carried ball in the goal doesn't count.
		ScoreBoard.red = ScoreBoard.blue = 3;
		Game g = Match(10.5f);
		Assert.True(ScoreBoard.red == 0 && ScoreBoard.blue == 0 && g.Printed("label BlueScore: 0"));
		Assert.Equal(Team.None, GameManager.WinnerTeam);
		GameObject goal = GameObject.Find("NorthGoal");
		// A shot's ray finds the goal in front of it; force 25 reaches it from under 10 away.
		Assert.True(Ball.CurrentInstance.DetectGoal(new Vector3(0, 1, 15), Vector3.forward, 25, 5));
		Assert.False(Ball.CurrentInstance.DetectGoal(new Vector3(0, 1, 15), Vector3.forward, 25, 12));

		GiveBall(human);
		Ball ball = Ball.CurrentInstance;
		goal.SendMessage("OnTriggerEnter", ball.collider);
		Assert.Equal(0, ScoreBoard.blue);

		// Loose, it scores; the new ball entering during the goal pause doesn't.
		human.LeftBall();
		goal.SendMessage("OnTriggerEnter", ball.collider);
		goal.SendMessage("OnTriggerEnter", Ball.CurrentInstance.collider);
		Assert.Equal(1, ScoreBoard.blue);
		Assert.Equal(Team.Blue, GameManager.WinnerTeam);
		ScoreBoard.red = 2;
		Assert.Equal(Team.Red, GameManager.WinnerTeam);
		// The goal movie ends before the next test (GameManager would hear it).
		g.Wait(0.2f);
	}

	[Fact]
	public void ACpuTeammateWithTheBallIsTheCpuAndTheOthersRoamUntilItIsLost()
	{
		Game g = Match(10.5f);
		EnemyPlayerInstantiator.instance.Instantiate();
		g.Wait(1);
		EnemyPlayer mate = System.Array.Find((EnemyPlayer[])Object.FindObjectsOfType(typeof(EnemyPlayer)), delegate(EnemyPlayer e) { return e != cpu; });
		GiveBall(mate);
		Assert.Same(mate, GameManager.CPU);
		g.Wait(1);

		// The ball comes loose: the roaming ends with it, and nothing turns the CPU back before its next look.
		mate.LeftBall();
		for(int i = 0; i < 4; i++)
			Call(cpu, "IncreaseDirection");
		Directions turned = cpu.CurrentDirection;
		for(int i = 0; i < 9; i++)
		{
			Engine.Step();
			Assert.Equal(turned, cpu.CurrentDirection);
		}
	}

	[Fact]
	public void CpuChasesTheBallOrItsCarrier()
	{
		Match(0);
		Assert.True(MatchTests.Until(delegate { return cpu.status == EnemyPlayer.PursuerStatus.PursuingBall; }, 1));
		GiveBall(human);
		Assert.True(MatchTests.Until(delegate { return cpu.status == EnemyPlayer.PursuerStatus.PursuingPlayer; }, 1));
		human.LeftBall();
		Assert.True(MatchTests.Until(delegate { return cpu.status == EnemyPlayer.PursuerStatus.PursuingBall; }, 1));
	}
}
