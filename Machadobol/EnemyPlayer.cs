/*
 * Drives a computer-controlled player with a small state machine over PursuerStatus. Two Tasks
 * take turns. UpdateCoroutine wakes every half second, refreshes the aim point, turns the sprite
 * toward GetTarget and runs the handler for the current status. RunAround wanders to random field
 * points while a teammate holds the ball. Carrier changes, new balls and goals rebuild or switch
 * these tasks. GetBall arms a DoIfCondition that Update polls to move from Waiting to
 * GettingToGoal, and shooting loads force and imprecision over several frames before the ball is
 * released toward the goal.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnemyPlayer : MachadobolPlayer 
{
	private Task updateTask;
	private Task runAroundTask;
	[SerializeField] private PursuerStatus _status;
	[SerializeField] private Transform _currentTarget;

	public static PlayerProperties EnemyProperties
	{
		get { return instance.properties; }
		set { instance.properties = value; }
	}

	public PursuerStatus status
	{
		get
		{
			return _status;
		}
		// Setting the same status is ignored, so targets are chosen only on a real change.
		// PursuingBall keeps the old target when no ball exists, and GettingToGoal also draws a
		// random point in OpponentArea.
		set
		{
			if (_status == value)
			{
				return;
			}

			switch (value)
			{
				case PursuerStatus.PursuingBall:
					if (Ball.CurrentInstance != null)
					{
						this._currentTarget = Ball.CurrentInstance.transform;
					}

					break;

				case PursuerStatus.PursuingPlayer:
					this._currentTarget = this.OtherPlayer.transform;
					break;

				case PursuerStatus.GettingToGoal:
					this._currentTarget = this.MyGoalTrigger.transform;
					this._currentTargetPos = FieldAreas.GetRandomPositionOverField("OpponentArea");
					break;

				case PursuerStatus.DodgingFromObstacle:
					break;

				case PursuerStatus.None:
					break;

				case PursuerStatus.Waiting:
					break;
			}

			this._status = value;
		}
	}

	public float minAngleToRotateTowardsPlayer;

	public enum PursuerStatus
	{
		None,
		PursuingBall,
		TryingToRetrieveBall,
		PursuingPlayer,
		GettingToGoal,
		DodgingFromObstacle,
		Waiting,
		FollowingPath
	}

	public GameObject fightFocus;

	public float distanceToStartAttacking;

	public float dumbness;

	private Vector3 _currentTargetPos;
	public float minDistanceToShoot;
	public float minDistanceToForceShoot;
	private DoIfCondition _doIf;

	private void Awake()
	{
		this.MyTeam = CharacterSelectionScreen.CPUTeam;
	}

	internal override void Start()
	{
		base.Start();

		if (this.posInstantiated)
		{
			this.animation.Play("EnemyAppearing");
			this.ShowParticles();
		}

		// The update loop starts at once. The wander task is built with false and stays idle until
		// it is started or replaced.
		this.updateTask = new Task(UpdateCoroutine(0.5f));
		this.runAroundTask = new Task(RunAround(), false);

		Ball.OnBallCarrierChanged += OnBallCarrierChanged;
		GameManager.OnNewBallInstantiated += OnNewBallInstantiated;
        GoalTrigger.OnGoal += OnGoal;
	}

    /// <summary>
    /// Both tasks are replaced with fresh ones, so no coroutine state from before the goal carries
    /// over. The update loop runs at once and the wander task waits.
    /// </summary>
    internal override void OnGoal(Team t)
    {
        this.updateTask.Stop();
        this.updateTask = new Task(UpdateCoroutine(0.5f));

        this.runAroundTask.Stop();
        this.runAroundTask = new Task(RunAround(), false);

        base.OnGoal(t);
    }

	void Update()
	{
	    // Movement runs even while the player is frozen; only the DoIf test is skipped.
	    this.MovementCallback();

		if (Freezed)
		{
			return;
		}

        if (_doIf != null)
        {
            this._doIf.Test();
        }
	}

    internal override void OnDisable()
    {
        base.OnDisable();

        Ball.OnBallCarrierChanged -= OnBallCarrierChanged;
        GameManager.OnNewBallInstantiated -= OnNewBallInstantiated;
        GoalTrigger.OnGoal -= OnGoal;
    }

    /// <summary>
    /// Turns the sprite with IncreaseDirection until the angle to target is at most
    /// minAngleToRotateTowardsPlayer. Because of i &lt;= max, it takes at most nine steps. Any
    /// exception from the early checks simply returns.
    /// </summary>
    private void RotateTowardsTarget(Vector3 target)
    {
        try
        {
            if (this.gameObject == null || this.Freezed ||
                this.status == PursuerStatus.FollowingPath)
            {
                return;
            }

        }
        catch
        {
            return;
        }

        Vector3 dir = (target - this.transform.position);
    
        // The angle is recomputed after each step, so the loop sees every turn.
        System.Func<float> angle = () => { return Vector3.Angle(dir, this.SpriteDirection); };

        float val = angle();

        int i = 0, max = 8;

        while (val > this.minAngleToRotateTowardsPlayer && i <= max)
        {
            this.IncreaseDirection();
            i++;

            val = angle();
        }
    }

    internal override void MovementCallback()
    {
        base.MovementCallback();
    }

    Vector3 GenerateNewGoalEstimative()
    {
        // While heading to goal, only x is scaled by a random factor in [1-dumbness, 1+dumbness].
        // With a dumbness of 0.2 and a goal x of 30, the result lies between 24 and 36. In every
        // other status the target position is returned unchanged.
        float start = 1 - dumbness, end = 1 + dumbness;

        if (this._currentTarget && this._status == PursuerStatus.GettingToGoal)
        {
            return new Vector3(this._currentTarget.position.x * Random.Range(start, end),
                            this._currentTarget.position.y,
                            this._currentTarget.position.z);
        }

        return this._currentTarget.position;
    }

    IEnumerator UpdateCoroutine(float delay)
    {
        while (true)
        {
            // When a teammate carries the ball, this loop pauses its own task and starts a fresh,
            // running RunAround.
            if (!this.IsCarryingBall && Ball.CurrentCarryingBall != null && Ball.CurrentCarryingBall.MyTeam == this.MyTeam)
            {
                this.updateTask.Pause();
                this.runAroundTask.Stop();
                this.runAroundTask = new Task(RunAround());
            }

            // A frozen or path-following player only waits one extra frame here; the rest of the
            // iteration still runs.
            if (this.Freezed || this.status == PursuerStatus.FollowingPath)
            {
                yield return null;
            }

            yield return new WaitForSeconds(delay);

            if(this._currentTarget && this.status != PursuerStatus.Waiting)
            {
                this._currentTargetPos = GenerateNewGoalEstimative();
            }
          
            // Turning uses GetTarget, not _currentTargetPos.
            this.RotateTowardsTarget(this.GetTarget());

            switch (_status)
            {
                case PursuerStatus.GettingToGoal:
                    this.GettingToGoal();                    
                    break;

                case PursuerStatus.DodgingFromObstacle:
                    this.DodgingFromObstacle();
                    break;

                case PursuerStatus.PursuingPlayer:
                    this.PursuingPlayer();
                    break;

                case PursuerStatus.PursuingBall:
                    this.PursuingBall();
                    break;

                case PursuerStatus.None:
                    this.None();
                    break;

                case PursuerStatus.Waiting:
                    this.Waiting();
                    break;
            }
        }
    }

    internal void PursuingBall()
    {
        // Ball chasing switches to player chasing once the other player holds the ball.
        if (this.OtherPlayer.IsCarryingBall)
        {
            this.status = PursuerStatus.PursuingPlayer;
        }
    }

    void OnDestroy()
    {
        this.updateTask.Stop();
        this.runAroundTask.Stop();

        // Removes itself from the instantiator's list, so that list holds only live enemies.
        EnemyPlayerInstantiator.instance.currentlyInScene.Remove(this);
    }

    internal void DodgingFromObstacle()
    {
        // A squared distance below 1 means the player is within 1 unit of the dodge point.
        if ((this._currentTargetPos - this.transform.position).sqrMagnitude < 1)
        {
            this.status = PursuerStatus.None;
            print("Distance is within min. value. now status is None");
        }
    }

    internal void GettingToGoal()
    {
        Vector3 dir = this.GetCurrentDirection();

        if (!this.IsCarryingBall)
        {
            this.status = PursuerStatus.None;
            return;
        }

        // The squared distance to the goal is compared with minDistanceToShoot, so a value of 25
        // triggers a shot within 5 units.
        if (dir.sqrMagnitude < this.minDistanceToShoot)
        {
            this.ShotCallback();
        }
    }

    internal void PursuingPlayer()
    {
        if (!this.OtherPlayer.IsCarryingBall)
        {
            this.status = PursuerStatus.PursuingBall;
        }
        else
        {
            // An attack is considered only outside the idle or shot animation and while the other
            // player is not loading a shot. Even then, each half-second tick has a 50% chance.
            if (!this.IsPlayingIdleAnimation && !this.OtherPlayer.IsLoadingShot)
            {
                if (IsCloseToOther(this.distanceToStartAttacking, 0))
                {
                    if (Random.Range(0.0f, 1.0f) < 0.5f)
                    {
                        // The attack happens when the shot animation ends. If AttackOther reports
                        // the ball can be taken, the ball leaves the other player and goes
                        // straight to this one.
                        new Task(PlayShotAnimation(() =>
                                                   {
                                                       this.RestartCurrentMovementSprite();

                                                       bool canPickBall;
                                                       this.AttackOther(this.properties.attackForce, out canPickBall, OtherPlayer);
                                                       
                                                       if (canPickBall)
                                                       {
                                                           this.GetBall(this.OtherPlayer.LeftBall());
                                                       }
                                                   }));
                    }
                }
            }
        }
    }

    internal void Waiting()
    {
        // A new random MiddleField point is drawn on every tick while waiting.
        this._currentTargetPos = FieldAreas.GetRandomPositionOverField("MiddleField");
    }

    internal void None()
    {
        if (!this.OtherPlayer.IsCarryingBall)
        {
            this.status = PursuerStatus.PursuingBall;
        }
        else
        {
            this.status = PursuerStatus.PursuingPlayer;
        }
    }

    public override Ball LeftBall()
    {
        this.status = PursuerStatus.None;
        // The wait to head for the goal ends with the ball.
        this._doIf = null;
        return base.LeftBall();
    }

    internal override void GetBall(Ball b)
    {
        base.GetBall(b);

        // Once the goal is farther than sqrt(2*minDistanceToShoot) away, the condition switches to
        // GettingToGoal and clears itself. For example, a value of 25 means beyond about 7.07
        // units.
        this._doIf = new DoIfCondition(() => { return GetDirection(this.MyGoalTrigger.transform.position).sqrMagnitude > this.minDistanceToShoot * 2;}, () => 
                                                                                                            { this.status = PursuerStatus.GettingToGoal;
                                                                                                              this._doIf = null;
                                                                                                            }, true);

        this.status = PursuerStatus.Waiting;
    }

    private void OnNewBallInstantiated(Ball b)
    {
        // A new ball sends this player after it, with the update loop running and the wander loop
        // paused.
        this.status = PursuerStatus.PursuingBall;

        this.updateTask.Unpause();
        this.runAroundTask.Pause();
    }

    private void OnPlayerCatchBall()
    {
        if (this.IsCarryingBall)
        {
            this.LeftBall();
        }

        this.status = PursuerStatus.PursuingPlayer;
    }

    private Vector3 GetCurrentDirection()
    {
        return this.GetTarget() - this.transform.position;
    }

    private Vector3 GetDirection(Vector3 target)
    {
        return target - this.transform.position;
    }

    private Vector3 GetTarget()
    {
        Vector3 target = Vector3.zero;
        // None, DodgingFromObstacle and FollowingPath give Vector3.zero. Waiting draws a fresh
        // random point on every call.
        switch (this.status)
        {
            case PursuerStatus.GettingToGoal:
                target = this.MyGoalTrigger.transform.position;
                break;
            case PursuerStatus.PursuingBall:
                target = Ball.CurrentInstance.transform.position;
                break;
            case PursuerStatus.PursuingPlayer:
                target = this.OtherPlayer.transform.position;
                break;
            case PursuerStatus.Waiting:
                target = FieldAreas.GetRandomPositionOverField("MiddleField"); 
                break;
        }

        return target;
    }

	internal override void ShotCallback()
	{
		// Only one load runs at a time; a new one starts only when none exists or the last one has
		// finished.
		if (this.LoadShootStrengthTask == null || !this.LoadShootStrengthTask.Running)
		{
            // Loading continues while the squared distance to the target is at least
            // minDistanceToForceShoot. The rate is ten times the frame time at the call, computed
            // once. On release the goal position is scaled by (1+imprecision), so an imprecision
            // of 0.1 aims at 1.1 times the goal's position vector.
            this.LoadShootStrengthTask = new Task(this.LoadShootStrength(() => { return (this.GetCurrentDirection().sqrMagnitude) >= this.minDistanceToForceShoot; }, 
                                         Time.deltaTime * 10,
                                         () => { this.LeftBall().ShootBall(this, MyGoalTrigger.transform.position * (1 + properties.currentShootImprecision), this.properties.currentShootForce);}));
		}
	}
	
	/// <summary>
	/// Each frame adds increaseRate to force and increaseRate*deltaTime to imprecision, up to
	/// maxShootImprecision. The loop stops when the condition fails, force reaches its maximum or
	/// the ball is lost. For example, a rate of 0.16 and a maximum of 8 take 50 frames. The shot
	/// animation then plays, and onComplete fires only if the player still carries the ball.
	/// </summary>
	internal override IEnumerator LoadShootStrength(System.Func<bool> condition, float increaseRate, System.Action onComplete)
	{
		this.properties.currentShootForce = 0;
		this.properties.currentShootImprecision = 0;
		this.IsLoadingShot = true;
	    this.shotStrengthMarker.Visible = true;

	    if (this.MyTeam == Team.Blue)
	    {
	        this.shotStrengthMarker.Color = new Color32(197, 197, 231, 255);
	    }
	    else
	    {
	        this.shotStrengthMarker.Color = new Color32(231, 164, 116, 255);
	    }

        while (condition() && this.properties.currentShootForce < this.properties.maxShootForce && this.IsCarryingBall)
		{
            this.shotStrengthMarker.transform.rotation = Quaternion.LookRotation(SpriteDirection);
            this.shotStrengthMarker.transform.position = transform.position + SpriteDirection * 0.3f;
            this.setShotStrengthMarker(this.properties.currentShootForce / this.properties.maxShootForce);

            this.properties.currentShootForce += increaseRate;
            this.properties.currentShootImprecision += increaseRate * Time.deltaTime;

			if(this.properties.currentShootImprecision > this.properties.maxShootImprecision)
			{
				this.properties.currentShootImprecision = this.properties.maxShootImprecision;
			}

			yield return null;
		}
		
		// Setting this flag blocks PursuingPlayer from attacking during the wind-up animation.
		this.IsPlayingIdleAnimation = true;

		Task idleAnimationPlayback = 
			new Task(this.PlayShotAnimation(() => { this.IsPlayingIdleAnimation = false; this.RestartCurrentMovementSprite(); }));
		
		while (idleAnimationPlayback.Running)
		{
			yield return null;
		}
		
	    if (onComplete != null && this.IsCarryingBall)
	    {
	        onComplete();
	    }
	    
        this.IsLoadingShot = false;
	    this.shotStrengthMarker.Visible = false;
	}

	internal override void OnGamePaused(bool paused, PauseReason reason)
	{
        // The frozen and idle flags follow every pause. For other reasons, pausing loops the idle
        // sprite, and EndGame also halts both tasks and parks the player in Waiting. Unpausing
        // restarts the movement sprite, except for EndGame.
        this.Freezed = paused;
		this.IsPlayingIdleAnimation = paused;

        if (reason == PauseReason.PauseMenu)
        {
            // do nothing
            return;
        }
		
		if(reason != PauseReason.PauseMenu)
		{
			if(paused)
			{
                this.characterSprite.SetAnimation(getSpriteName(SpriteName.Idle), 0.2f, SpriteLoopMode.Loop, true);
				if(reason == PauseReason.EndGame)
				{
                    this.updateTask.Pause();
					this.runAroundTask.Pause();
					this.status = PursuerStatus.Waiting;
				}
			}
			else
			{
                if(reason != PauseReason.EndGame)
                    this.RestartCurrentMovementSprite();
			}
		}
	}

	internal override void OnAttackReceived()
	{
		base.OnAttackReceived();

		new Task(GetHit());
	}

	public IEnumerator RunAround()
	{
		while (true)
		{
		    // && binds tighter than ||, so carrying the ball alone is enough to hand control back
		    // to the update loop.
		    if (Ball.CurrentInstance != null && Ball.CurrentCarryingBall != null &&
		        Ball.CurrentCarryingBall.MyTeam != this.MyTeam || this.IsCarryingBall)
		    {
		        this.runAroundTask.Pause();
		        this.updateTask.Unpause();
		    }

			Vector3 target = FieldAreas.GetRandomPositionOverField("Field");
			// The move runs inside this task, so it stops and pauses with it.
			IEnumerator move = this.MoveTo(target);

			while (move.MoveNext())
			{
				yield return move.Current;
			}
		}
	}

	/// <summary>
	/// Yields every frame while turning toward target until within 3 units. The distance is taken
	/// before the yield, and the this == null check ends the loop once the component has been
	/// destroyed.
	/// </summary>
	internal IEnumerator MoveTo(Vector3 target)
	{
		float distance = 0;

		do
		{
			if (this.transform != null)
			{
				distance = Vector3.Distance(this.transform.position, target);
				this.RotateTowardsTarget(target);
			}

			yield return null;

			if (this == null)
			{
				yield break;
			}

		} while (distance > 3.0f);
	}

	private IEnumerator FollowPath(Transform target)
	{
		// The previous status is restored when the path is done.
		PursuerStatus last = status;
		this.status = PursuerStatus.FollowingPath;

		Vector3[] path = NavigationPath.Instance.AStar(this.transform.position, target.position);
		
		for (int i = 0; i < path.Length; i++)
		{
			// Waypoints take this player's height, so only x and z matter.
			Vector3 curPath = new Vector3(path[i].x, this.transform.position.y, path[i].z);
			
			// A waypoint counts as reached only within 0.5 units and with no collider on the line
			// to it. The check runs every 0.2 seconds.
			while (Vector3.Distance(this.transform.position, curPath) > 0.5f ||
			       Physics.Linecast(this.transform.position, curPath))
			{
				this.RotateTowardsTarget(curPath);
				yield return new WaitForSeconds(0.2f);
			}			
		}

		this.status = last;
	}

    private Vector3 dodgeTo;

	private void OnBallCarrierChanged(MachadobolPlayer player)
	{
        // Every carrier change discards both loops and builds unstarted ones, then starts just
        // one. The update loop starts when this player, nobody or an opponent holds the ball; the
        // wander loop starts when a teammate holds it.
        this.updateTask.Stop();
        this.updateTask = new Task(UpdateCoroutine(0.5f), false);

		this.runAroundTask.Stop();
        this.runAroundTask = new Task(RunAround(), false);
	
	    if (player == this || player == null || player.MyTeam != this.MyTeam)
	    {
	        this.updateTask.Start();
	    }
	    else
	    {
	        this.runAroundTask.Start();
	    }
	}
}
