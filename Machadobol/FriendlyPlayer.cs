/*
 * A helper on the human player's team. It picks a random enemy currently in the scene, turns
 * toward it in steps of its sprite direction, and starts a fight focus once it is within 3 units.
 * When no enemies remain, it destroys itself. While paused it freezes and may show its idle
 * animation. A ball that hits it makes it swap positions with the human player. Attacks on it have
 * no effect.
 */
using UnityEngine;

public class FriendlyPlayer : MachadobolPlayer 
{
	private const float minAngleToRotateTowardsTarget = 45;
	private EnemyPlayer _target;

	void Start()
	{
		MyTeam = CharacterSelectionScreen.PlayerTeam;
		_target = GetNewTarget();

		ShowParticles();

		Freezed = IsPlayingIdleAnimation = false;

		// It moves at the current level's enemy speed.
		properties.velocity = LevelAdministrator.CurrentLevel.EnemySpeed;
		movSpritePlaybackSpeed = .04f;
		RestartCurrentMovementSprite();

		GameManager.OnGamePaused += OnGamePaused;
	}

	void Update()
	{
		MovementCallback();
		// MovementCallback still runs while frozen; only targeting and fighting stop.
		if(Freezed) return;

		if(_target)
			RotateTowardsTarget(_target.transform.position);
		else
			_target = GetNewTarget();

		if(IsCloseEnough(3))
		{
			FightFocusAdder.AddNewFocus(this, _target);
		}
	}

	internal override void OnDisable()
	{
		GameManager.OnGamePaused -= OnGamePaused;
	}
	
	private void OnGamePaused(bool paused, PauseReason reason)
	{
		Freezed = paused;
		IsPlayingIdleAnimation = paused;

		// The pause menu freezes the helper but leaves its sprite as it is. After the game ends,
		// unpausing does not restart the movement animation.
		if(reason == PauseReason.PauseMenu) return;
		if(paused)
			characterSprite.SetAnimation(getSpriteName(SpriteName.Idle), 0.2f, SpriteLoopMode.Loop, true);
		else if(reason != PauseReason.EndGame)
			RestartCurrentMovementSprite();
	}

	private bool IsCloseEnough(float minDistance)
	{
		return (_target != null && Vector3.Distance(transform.position, _target.transform.position) < minDistance);
	}

	private EnemyPlayer GetNewTarget()
	{
		// The enemy list is copied into an array before the random pick.
		EnemyPlayer[] targets = EnemyPlayerInstantiator.instance.currentlyInScene.ToArray();

		if(targets.Length > 0)
			return targets[Random.Range(0,targets.Length)];
		else
			Destroy(); 
		return null;
	}

	internal override void OnCollisionEnter(Collision c)
	{
		// The swap only happens while this helper belongs to the player's team.
		if(MyTeam != CharacterSelectionScreen.PlayerTeam)
			return;
		
		Ball b = c.transform.GetComponent<Ball>();
		if(b != null)
		{
			//Swap the positions of the player and this helper
			Vector3 playerPosition = GameManager.player.transform.position;

			GameManager.player.transform.position = this.transform.position;
			this.transform.position = playerPosition;
		}
	}
	
	private void RotateTowardsTarget(Vector3 target)
	{
		Vector3 dir = target - transform.position;

		System.Func<float> angleBetween = ()=> {
			return Vector3.Angle(dir, SpriteDirection);};

		float angle = angleBetween();
		int times = 0;
		int timeLimit = 8;
		// Runs at most nine IncreaseDirection steps per frame. It stops early once the angle is
		// within 45 degrees, so the helper can still face away if nine steps are not enough.
		while(angle > minAngleToRotateTowardsTarget && times <= timeLimit)
		{
			IncreaseDirection();
			times++;
			angle = angleBetween();
		}
	}

	internal override void OnAttackReceived()
	{
	}
}
