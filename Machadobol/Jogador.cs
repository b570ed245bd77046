using UnityEngine;
using System.Collections;

/// <summary>
/// The human player: turns one direction step per key press, charges a shot while the Shoot key is
/// held with the ball and shoots on release, and attacks the carrier with Attack otherwise.
/// </summary>
public class Jogador : MachadobolPlayer
{
	public delegate void OnPlayerInsideConfusionEventHandler(bool inside, FightFocus focus, Transform player);
	public static event OnPlayerInsideConfusionEventHandler OnPlayerInsideConfusion;

	/// <summary>
	/// Compared with the squared distance to the carrier, like EnemyPlayer's distanceToStartAttacking.
	/// </summary>
	public float distanceToAttack = 9f;

	private GameOptions.PlayerControls controls;
	private bool inConfusion;
	private FightFocus confusionFocus;

	private void Awake()
	{
		// Set before base.Start uses the team, as EnemyPlayer does for the CPU.
		this.MyTeam = CharacterSelectionScreen.PlayerTeam;
	}

	internal override void Start()
	{
		base.Start();
		controls = GameOptions.GetControls(MyTeam);
	}

	void Update()
	{
		if (inConfusion && confusionFocus == null)
			LeaveConfusion();

		// The opponent may have been destroyed by a brawl.
		if (OtherPlayer == null)
			OtherPlayer = GetOther();

		MovementCallback();

		if (Freezed) return;

		if (Input.GetKeyDown(controls.Left)) DecreaseDirection();
		if (Input.GetKeyDown(controls.Right)) IncreaseDirection();

		if (IsPlayingIdleAnimation) return;

		if (IsCarryingBall)
		{
			if (Input.GetKeyDown(controls.Shoot) && (LoadShootStrengthTask == null || !LoadShootStrengthTask.Running))
			{
				// Full strength after one second of holding.
				LoadShootStrengthTask = new Task(LoadShootStrength(() => { return Input.GetKey(controls.Shoot); },
					properties.maxShootForce,
					() => { LeftBall().ShootBall(this, MyGoalTrigger.transform.position, properties.currentShootForce); }));
			}
		}
		else if (Input.GetKeyDown(controls.Attack))
		{
			Attack();
		}
	}

	/// <summary>
	/// Hits the opposing carrier when close enough and takes the ball once it comes loose.
	/// </summary>
	private void Attack()
	{
		MachadobolPlayer carrier = (Ball.CurrentInstance != null ? Ball.CurrentCarryingBall : null);
		if (carrier != null && carrier.MyTeam != MyTeam)
			OtherPlayer = carrier;

		if (OtherPlayer == null || !OtherPlayer.IsCarryingBall || !IsCloseToOther(distanceToAttack, 0))
			return;

		new Task(PlayShotAnimation(() =>
		{
			RestartCurrentMovementSprite();

			bool canPickBall;
			AttackOther(properties.attackForce, out canPickBall, OtherPlayer);

			if (canPickBall && OtherPlayer.IsCarryingBall)
				GetBall(OtherPlayer.LeftBall());
		}));
	}

	/// <summary>
	/// increaseRate is force per second; the force stays at its maximum while the key is held.
	/// </summary>
	internal override IEnumerator LoadShootStrength(System.Func<bool> condition, float increaseRate, System.Action onComplete)
	{
		properties.currentShootForce = 0;
		IsLoadingShot = true;
		shotStrengthMarker.Visible = true;

		if (MyTeam == Team.Blue)
			shotStrengthMarker.Color = new Color32(197, 197, 231, 255);
		else
			shotStrengthMarker.Color = new Color32(231, 164, 116, 255);

		while (condition() && IsCarryingBall)
		{
			shotStrengthMarker.transform.rotation = Quaternion.LookRotation(SpriteDirection);
			shotStrengthMarker.transform.position = transform.position + SpriteDirection * 0.3f;
			setShotStrengthMarker(properties.currentShootForce / properties.maxShootForce);

			properties.currentShootForce = Mathf.Min(properties.currentShootForce + increaseRate * Time.deltaTime, properties.maxShootForce);
			yield return null;
		}

		if (IsCarryingBall)
		{
			Task shot = new Task(PlayShotAnimation(() => { RestartCurrentMovementSprite(); }));

			while (shot.Running)
				yield return null;

			// The ball may have been taken during the animation.
			if (onComplete != null && IsCarryingBall)
				onComplete();
		}

		IsLoadingShot = false;
		shotStrengthMarker.Visible = false;
	}

	internal override void OnGamePaused(bool paused, PauseReason reason)
	{
		Freezed = paused || inConfusion;
		IsPlayingIdleAnimation = paused;

		// The pause menu only freezes.
		if (reason == PauseReason.PauseMenu) return;

		if (paused)
			characterSprite.SetAnimation(getSpriteName(SpriteName.Idle), 0.2f, SpriteLoopMode.Loop, true);
		else if (reason != PauseReason.EndGame)
			RestartCurrentMovementSprite();
	}

	internal override void OnAttackReceived()
	{
		new Task(GetHit());
	}

	/// <summary>
	/// Hides and freezes the player inside a brawl cloud until the cloud is gone; with no focus
	/// given, the nearest cloud is taken.
	/// </summary>
	internal void GetInConfusion(FightFocus focus)
	{
		if (focus == null)
			focus = GetNearestFocus();

		CancelShot();
		inConfusion = Freezed = true;
		confusionFocus = focus;
		transform.FindChild("spriteHolder").gameObject.SetActive(false);
		// Hidden players neither take the ball nor get tackled.
		collider.enabled = false;

		// CameraControl follows focus.transform, so there is no event without a cloud.
		if (focus != null && OnPlayerInsideConfusion != null)
			OnPlayerInsideConfusion(true, focus, transform);
	}

	private void LeaveConfusion()
	{
		inConfusion = false;
		Freezed = GameManager.GamePaused;
		transform.FindChild("spriteHolder").gameObject.SetActive(true);
		collider.enabled = true;

		// The brawl cleared GameManager.player (OnNewFighter); spawners read it again from now on.
		GameManager.player = this;

		if (OnPlayerInsideConfusion != null)
			OnPlayerInsideConfusion(false, null, transform);

		RestartCurrentMovementSprite();
	}

	private FightFocus GetNearestFocus()
	{
		FightFocus nearest = null;
		FightFocus[] foci = FindObjectsOfType(typeof(FightFocus)) as FightFocus[];

		foreach (FightFocus f in foci)
		{
			if (nearest == null || (f.transform.position - transform.position).sqrMagnitude <
			    (nearest.transform.position - transform.position).sqrMagnitude)
				nearest = f;
		}
		return nearest;
	}
}
