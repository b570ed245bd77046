/*
 * Abstract base for the team characters: it tracks ball possession, facing direction, power-up and
 * freeze state, and picks sprite animations by names built from team, action and direction. Start
 * caches the opposing player, finds its team's goal trigger and subscribes to pause and goal
 * events, which OnDisable removes. Collisions pick up a loose ball or a Bizuim power-up, and
 * LeftBall releases the ball ahead of the sprite direction. Animation coroutines set Freezed or
 * IsPlayingIdleAnimation while playing, so movement and sprite restarts hold until they finish.
 */
using UnityEngine;
using System.Collections;

public abstract class MachadobolPlayer : MonoBehaviour
{
    /// <summary>
    /// Non-null while this player carries the ball; IsCarryingBall and the WithBall suffix of the
    /// run sprite name both read it.
    /// </summary>
    internal Ball _ball;

    [SerializeField]
    public PlayerProperties properties;

    public ASprite shotStrengthMarker;

    public GameObject bizuwinMarker;

    public float movSpritePlaybackSpeed;

    [HideInInspector]
    public bool posInstantiated = false;

    [SerializeField]
    protected ASpriteAnimator characterSprite;

    internal Task LoadShootStrengthTask;

    /// <summary>
    /// Static and set in every Start, so it holds whichever player started last.
    /// </summary>
    public static MachadobolPlayer instance;

    public delegate void OnBizuwimCarrierStatusChangedEventHandler(bool carrying, Transform target);

    /// <summary>
    /// Raised with true and this transform when a Bizuim power-up begins, and with false and null
    /// when it ends.
    /// </summary>
    public static event OnBizuwimCarrierStatusChangedEventHandler OnBizuwimCarrierStatusChanged;

    internal PowerUp PowerUp { get; set; }
    internal bool IsLoadingShot { get; set; }
    internal MachadobolPlayer OtherPlayer { get; set; }
    public Directions CurrentDirection { get; private set; }
    public Team MyTeam { get; internal set; }
    public GoalTrigger MyGoalTrigger { get; internal set; }

    public bool IsCarryingBall
    {
        get { return _ball != null; }
    }

    public Ball ball { get { return _ball; } }
    public bool Freezed { get; internal set; }
    public bool IsPlayingIdleAnimation { get; internal set; }

    public bool IsEnemy
    {
        get { return (MyTeam == CharacterSelectionScreen.CPUTeam); }
    }

    public void ShowParticles()
    {
        ParticlesManager.InstantiateParticleSystem("AnimatedSmoke", transform.position, Vector3.up);
    }

    public Vector3 SpriteDirection
    {
        get { return characterSprite.SpriteInfo.Direction; }
    }
    /// <summary>
    /// Height captured in Start that ClampYPos writes back while keeping x and z.
    /// </summary>
    private float initialYPos;

    internal virtual void Start()
    {
        instance = this;
        bizuwinMarker.SetActive(false);

        // GetOther compares MyTeam, so the team must be assigned before Start runs.
        OtherPlayer = GetOther();
		
        // A player not yet placed starts frozen and without the run animation.
        if (!posInstantiated) {
            Freezed = true;
        }
        MyGoalTrigger = GoalTrigger.GetGoalTriggerFor(MyTeam);
        SubscribeEvents();

		initialYPos = transform.position.y;
		CurrentDirection = Directions.Forward;

		if(posInstantiated){
	        characterSprite.SetAnimation(getSpriteName(SpriteName.Run), movSpritePlaybackSpeed, SpriteLoopMode.Loop, true);
		}
    }

    internal virtual void OnDisable()
    {
        UnsubscribeEvents();
    }

    private void SubscribeEvents()
    {
        GameManager.OnGamePaused            += OnGamePaused;
        GoalTrigger.OnGoal += OnGoal;
    }

    private void UnsubscribeEvents()
    {
        GameManager.OnGamePaused            -= OnGamePaused;
        GoalTrigger.OnGoal -= OnGoal;
    }

	private void ClampYPos()
	{
		transform.position = new Vector3(
			transform.position.x,
			initialYPos,
			transform.position.z
		);
	}
	
    internal void IncreaseDirection()
    {
        // Steps one value up the Directions enum, wrapping from ForwardLeft to Forward;
        // DecreaseDirection walks the other way, and both restart the run sprite so it faces the
        // new direction.
        CurrentDirection = (CurrentDirection == Directions.ForwardLeft ? Directions.Forward : CurrentDirection + 1);
        RestartCurrentMovementSprite();
    }

    internal void DecreaseDirection()
    {
        CurrentDirection = (CurrentDirection == Directions.Forward ?  Directions.ForwardLeft : CurrentDirection - 1);
        RestartCurrentMovementSprite();
    }

    internal virtual void GetBall(Ball b)
    {
        this._ball = b;
        // The carried ball is frozen, hidden and its collider disabled so it stops colliding, then
        // parked two units ahead of the player.
        _ball.rigidbody.constraints = RigidbodyConstraints.FreezeAll;

        this._ball.collider.enabled = this._ball.renderer.enabled = false;
        _ball.transform.position = transform.position + transform.forward * 2;
        _ball.AttachedTo = this;

        // The condition lambda lets the carryability coroutine check whether the ball is still
        // held.
        new Task(properties.IncreaseCurrentBallCarryability(() => IsCarryingBall, 5f));
        Color c = new Color32(231, 164, 116, 255);
        if (MyTeam == Team.Blue)
            c = new Color32(197, 197, 231, 255);
        SelectionMarkerController.Instance.Color = c;

        // Restarts the run sprite so its name gains the WithBall suffix.
        if (IsCarryingBall) RestartCurrentMovementSprite();
    }

    internal virtual void OnCollisionEnter(Collision c)
    {
        Ball ball = c.transform.GetComponent<Ball>();
        // A ball already carried by someone is ignored.
        if (ball != null && !ball.IsBeingCarried)
        {
            GetBall(ball);
            AudioCenter.PlayAttached("jogador_pega_bola", false, ball.gameObject);
        }
        Bizuim bizuim = c.transform.GetComponent<Bizuim>();
        if(bizuim != null)
        {
            // The first Bizuim starts a 10 s PowerUp whose first action boosts the stats and whose
            // second restores the values captured just before. A Bizuim taken while one is active
            // adds 5 s instead.
            if (PowerUp == null)
            {
                // Captured before the boost so the end action restores them: a rawVelocity of 5 is
                // doubled to 10 during the power-up and set back to 5 afterwards.
                float currentVelocity = properties.rawVelocity;
                float currentSpriteVelocity = movSpritePlaybackSpeed;
                int currentAttackForce = properties.attackForce;
                PowerUp = new PowerUp(
                () => { bizuwinMarker.SetActive(true); properties.attackForce = 6; properties.rawVelocity = properties.rawVelocity * 2; movSpritePlaybackSpeed = movSpritePlaybackSpeed / 1.5f; },
                () => { bizuwinMarker.SetActive(false); properties.attackForce = currentAttackForce; properties.rawVelocity = currentVelocity; movSpritePlaybackSpeed = currentSpriteVelocity; PowerUp = null; if (OnBizuwimCarrierStatusChanged != null) OnBizuwimCarrierStatusChanged(false, null); },
                10f);
            AudioCenter.PlayAttached("bizuwin_pego", false, bizuim.gameObject);
				// Random.Range with ints excludes the maximum, so this picks clip 1 or 2.
				AudioCenter.Play("pega_bizuwin_" + Random.Range(1,3), false);
                new Task(PlayBizuwinAnimation(() => { RestartCurrentMovementSprite(); }));
                if (OnBizuwimCarrierStatusChanged != null) OnBizuwimCarrierStatusChanged(true, transform);
            }
            else
            {
                PowerUp.TimeToComplete += 5f;
            }
            bizuim.DoDestroy();
        }

    }

    public virtual Ball LeftBall()
    {
        if (_ball == null)
        {
            throw new System.Exception("A ball instance wasn't found in this player!");
        }

        // The released ball reappears 1.6 units along the sprite's facing direction with its
        // collider and renderer back on.
        _ball.transform.position = transform.position + SpriteDirection * 1.6f;
        _ball.collider.enabled = _ball.renderer.enabled = true;
        _ball.AttachedTo = null;
        Ball ret = _ball;
        _ball = null;
        // Run sprite is set after _ball is cleared, so the name no longer carries the WithBall
        // suffix.
        characterSprite.SetAnimation(getSpriteName(SpriteName.Run), movSpritePlaybackSpeed, SpriteLoopMode.Loop, true);
        // Dropping the ball also ends any shot being loaded and hides the strength marker.
        IsLoadingShot = false;
        shotStrengthMarker.Visible = false;
        return ret;
    }

    internal void RestartCurrentMovementSprite()
    {
        // Returns early while frozen or in a one-shot animation so those aren't cut off; otherwise
        // it resets the playback speed to 0.04 and restarts the run loop for the current direction
        // and ball state.
        if (IsPlayingIdleAnimation || Freezed) return;
        movSpritePlaybackSpeed = 0.04f;
        characterSprite.SetAnimation(getSpriteName(SpriteName.Run), movSpritePlaybackSpeed, SpriteLoopMode.Loop, true);
    }

    internal virtual void MovementCallback()
    {
        // Frozen players get zero velocity; others move along the sprite direction at
        // properties.velocity.
        if (!Freezed)
            rigidbody.velocity = SpriteDirection * properties.velocity;
        else rigidbody.velocity = Vector3.zero;
    }

    internal MachadobolPlayer GetOther()
    {
        // Returns the first player found on another team, or null when none exists.
        MachadobolPlayer[] ms = FindObjectsOfType(typeof(MachadobolPlayer)) as MachadobolPlayer[];

        foreach (MachadobolPlayer m in ms)
        {
            if (m.MyTeam != MyTeam)
                return m;
        }
        return null;
    }

    internal virtual IEnumerator LoadShootStrength(System.Func<bool> condition, float increaseRate, System.Action onComplete)
    {
        // The base version only yields one frame; subclasses supply the shot-loading logic.
        yield return null;
    }

    protected void setShotStrengthMarker(float scale)
    {
        // Maps a fraction to a frame index by truncation: with 10 frames, 0.55 gives frame 5.
        int index = (int)(scale * ASpriteDatabase.Instance.GetSprite("ShootMarker").Frames.Length);
        shotStrengthMarker.SetFrame("ShootMarker", index);
    }

	internal virtual void CancelShot()
	{
		// Stops the loading task only if it is still running, before clearing the loading state.
		if(LoadShootStrengthTask != null && LoadShootStrengthTask.Running){
            LoadShootStrengthTask.Stop();
		}
		IsLoadingShot = false;
		shotStrengthMarker.Visible = false;
	}
    internal virtual IEnumerator GetHit()
    {
        // Freezing blocks movement and sprite restarts until the struck animation finishes.
        Freezed = IsPlayingIdleAnimation = true;

        characterSprite.SetAnimation(getSpriteName(SpriteName.Struck), 0.1f, SpriteLoopMode.Once, true);
        // The hit sound plays only for the human player's team.
        if (MyTeam == CharacterSelectionScreen.PlayerTeam)
			AudioCenter.Play("pos_hit",false);

        while (characterSprite.Playing)
        {
            yield return null;
        }

        Freezed = IsPlayingIdleAnimation = false;

        // If the game ended while this played, the idle pose is set, and because it freezes the
        // player, the RestartCurrentMovementSprite call below returns without replacing it.
        if(GameManager.PauseReason == PauseReason.EndGame && GameManager.GamePaused)
        {
			PlayIdleAnimation();
		}
        RestartCurrentMovementSprite();
    }

	internal virtual void ShotCallback(){
	}
	
    internal bool IsCloseToOther(float minDistance, float minAllignment)
    {
        if (OtherPlayer == null) return false;
        // Compares squared distance, so minDistance must be squared: a 3-unit range needs 9.
        return ((OtherPlayer.transform.position - transform.position).sqrMagnitude <= minDistance);
    }

    internal virtual void OnGoal(Team t)
    {
        // After any goal each player respawns at a random point in its side's area at its current
        // height, and an active power-up is stopped.
        Vector3 spawnPosition = (IsEnemy ? FieldAreas.GetRandomPositionOverField("EnemyArea") : FieldAreas.GetRandomPositionOverField("PlayerArea"));
        transform.position = new Vector3(spawnPosition.x, transform.position.y, spawnPosition.z);
        if (PowerUp != null){
            PowerUp.ForceStop();
            PowerUp = null;
        }
    }



    internal void AttackOther(int carryabilityReduceRate, out bool canPickBall, MachadobolPlayer other)
    {
        canPickBall = false;
        // An opponent loading a shot can't be hit. Otherwise its carryability drops, and only when
        // it goes below zero may the attacker take the ball: 3 minus 5 gives -2, so canPickBall is
        // true.
        if (other.IsLoadingShot) return;
		// Random.Range with ints excludes the maximum, so this picks clip 1, 2 or 3.
		AudioCenter.Play("hit_jogador" + Random.Range(1,4), false);
        other.properties.CurrentBallCarryability -= carryabilityReduceRate;
        if (other.properties.CurrentBallCarryability < 0)
        {
            canPickBall = true;
            other.OnAttackReceived();
        }
    }

    internal IEnumerator PlayShotAnimation(System.Action OnComplete)
    {
        // Unlike the hit and taunt animations, this doesn't freeze the player; it only blocks
        // sprite restarts until the shot animation ends.
        IsPlayingIdleAnimation = true;
		AudioCenter.Play("golpe_machado" + Random.Range(1,4), false);
        characterSprite.SetAnimation(getSpriteName(SpriteName.Shoot), 0.05f, SpriteLoopMode.Once, true);

        while (characterSprite.Playing)
        {
            yield return null;
        }

        IsPlayingIdleAnimation = false;
        if (OnComplete != null) OnComplete();
    }
    public void Destroy()
    {
        ParticlesManager.InstantiateParticleSystem("Smoke", transform.position, Vector3.up);

        // Inside this method the call with gameObject resolves to Unity's Object.Destroy.
        Destroy(gameObject);

    }
    internal void PlayIdleAnimation()
    {
        // Stays frozen until something clears Freezed.
        Freezed = true;
        characterSprite.SetAnimation(getSpriteName(SpriteName.Idle), 0.1f, SpriteLoopMode.Loop, true);
    }

    internal virtual void OnGamePaused(bool paused, PauseReason reason)
    {

    }

    internal IEnumerator PlayBizuwinAnimation(System.Action OnComplete)
    {
        Freezed = IsPlayingIdleAnimation = true;

        characterSprite.SetAnimation(getSpriteName(SpriteName.Taunt), 0.08f, SpriteLoopMode.Once, true);

        while (characterSprite.Playing)
        {
            yield return null;
        }

        Freezed = IsPlayingIdleAnimation = false;

        // When the game has ended, the idle pose is kept and OnComplete is skipped.
        if(GameManager.PauseReason == PauseReason.EndGame && GameManager.GamePaused)
        {
			PlayIdleAnimation();
			yield break;
		}
        if (OnComplete != null) OnComplete();
    }

    internal virtual void OnAttackReceived(){
    }
    protected enum SpriteName { Idle, Run, Struck, Shoot, Taunt }
    protected string getSpriteName(SpriteName name)
    {
        // Names are built from enum names: a Red player facing Forward with the ball runs
        // "RedRunForwardWithBall", and the taunt ignores direction.
        switch (name)
        {
            case SpriteName.Idle:
                return MyTeam + "Idle" + CurrentDirection;
            case SpriteName.Run:
                return MyTeam + "Run" + CurrentDirection + (IsCarryingBall ? "WithBall" : string.Empty);
            case SpriteName.Struck:
                return MyTeam + "Struck" + CurrentDirection;
            case SpriteName.Shoot:
                return MyTeam + "Shot" + CurrentDirection;
            case SpriteName.Taunt:
                return "Taunt" + MyTeam + "Backward";
            default: throw new System.NotImplementedException();
        }
    }
}
