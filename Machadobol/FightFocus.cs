/*
 * A wandering fight cloud that pulls any player it touches into a brawl. It moves at a fixed speed
 * in a random horizontal direction and reverses when it touches something that is not a player.
 * Its fight animation switches to the team of the player it catches. In Start it picks a random
 * lifetime and counts it down in a coroutine; catching a Jogador near the end extends the count.
 * When the count ends, the cloud fades its sprite and destroys itself. It follows the game pause
 * event to stop moving, mute audio and disable its collider, and it unsubscribes in OnDestroy.
 */
using UnityEngine;
using System.Collections;

public class FightFocus : MonoBehaviour 
{
	public delegate void OnNewFighterEventHandler(MachadobolPlayer fighter);
	public static event OnNewFighterEventHandler OnNewFighter;

	//Movement
	public float movementSpeed;

	private float initialMovementSpeed;
	private Transform t;

	[SerializeField]
	private ASpriteAnimator sprite;
	private Vector3 forward;

	//Lifetime
	private float lifetime;
	public float minLifetime;
	public float maxLifetime;
	private float currentLifetime;

	/// <summary>
	/// Extra seconds added after lifetime. It only grows in UpdateSprite, when a Jogador is caught
	/// with three seconds or less left.
	/// </summary>
	private float additionalLifeTime;

	void Start () 
	{
		// Kept so that unpausing can restore the inspector speed after a pause has set it to zero.
		initialMovementSpeed = movementSpeed;
		currentLifetime = additionalLifeTime = 0;
		t = transform;
		GetRandomDirection();
		transform.position = new Vector3(transform.position.x, 0.7f, transform.position.z);
		UpdateSprite(null);

		lifetime = Random.Range(minLifetime, maxLifetime);
		new Task(Destroy(lifetime));

		AudioCenter.PlayAttached("loop_confusao_jogadores", true, gameObject);
		audio.maxDistance *= 0.3f;
		GameManager.OnGamePaused += OnGamePaused;
	}

	private IEnumerator Destroy(float life) {
		while (currentLifetime < life) {
			currentLifetime += Time.deltaTime;
			yield return null;
		}

		//While the fight sprite doesn't end completely
		while (currentLifetime - life < additionalLifeTime) {
			currentLifetime += Time.deltaTime;
			yield return null;
		}

		new Task(Disappear(1));
	}

	void Update()
	{
		// Velocity is overwritten every frame, so pausing works by setting movementSpeed to zero.
		rigidbody.velocity = forward * movementSpeed;
	}

	private void OnGamePaused(bool paused, PauseReason reason)
	{
		if (collider != null)
			collider.enabled = !paused;
		audio.mute = paused;
		
		if(paused)
			movementSpeed = 0;
		else
			movementSpeed = initialMovementSpeed;
	}

	void OnTriggerEnter(Collider c)
	{
		MachadobolPlayer tPlayer = c.transform.GetComponent<MachadobolPlayer>();
		// Contact with a non-player, or any contact while paused, sends the cloud back the way it
		// came.
		if(tPlayer && !GameManager.GamePaused)
		{
			PullMachadobolPlayerToFight(tPlayer,this);
			UpdateSprite(tPlayer);
		}else
			GetRandomDirection();
	}

	public static void PullMachadobolPlayerToFight(MachadobolPlayer player, FightFocus focus)
	{
		if(OnNewFighter != null)
			OnNewFighter(player);

		// A carried ball is released and spread out from the cloud, along the direction from the
		// player to the cloud.
		if(player.IsCarryingBall)
		{
			Vector3 dir = (focus.transform.position - player.transform.position).normalized;
			new Task(player.LeftBall().SpreadOutFromConfusion(focus.transform.position, dir,10,1));
		}
		if(player.PowerUp != null)
			player.PowerUp.ForceStop();

		// Enemy and friendly helpers are removed outright. Any other player is treated as a
		// Jogador and joins the confusion at this focus.
		if((player is EnemyPlayer) || (player is FriendlyPlayer))
			player.Destroy();
		else
			((Jogador)player).GetInConfusion(focus);
	}

	private void GetRandomDirection()
	{
		//If is initiated (forward is different than zero), go to the opposite direction
		if (forward != Vector3.zero)
			forward = (-forward).normalized;
		else
			forward = new Vector3(Random.Range(-1f,1f),0,Random.Range(-1f,1f)).normalized;
	}
	
	private IEnumerator IncreaseSize(Vector3 from, Vector3 goalSize, float increaseVelocity, float epsilon)
	{
		transform.position = from;
		Vector3 dir = goalSize - t.localScale;
		while(dir.sqrMagnitude > epsilon)
		{
			dir = goalSize - t.localScale;
			t.localScale += dir * Time.deltaTime * increaseVelocity;
			yield return null;
		}
		transform.position = goalSize;
	}

	private IEnumerator Disappear(float alphaReduceSpeed)
	{

		// Removing the collider first stops the cloud from pulling in more players while it fades.
		Destroy(collider);

		yield return new WaitForSeconds(3.1f);

		new Task(AudioCenter.Fade(audio, 0.9f));

		Color c = sprite.Sprite.Color;
		// With alphaReduceSpeed 1, an opaque sprite fades out in about one second.
		while(c.a > 0)
		{
			c.a -= alphaReduceSpeed * Time.deltaTime;
			sprite.Sprite.Color = c;
			yield return null;
		}
		Destroy(gameObject);
	}

	void OnDestroy()
	{
		GameManager.OnGamePaused -= OnGamePaused;
	}

	private void UpdateSprite(MachadobolPlayer newPlayer)
	{
		// Start passes null, so a new cloud shows the Red fight animation until it catches
		// someone.
		string team = "Red";
		if(newPlayer != null)
			team = newPlayer.MyTeam.ToString();

		//Change the animation
		sprite.SetAnimation(team+"Fight", 0.05f,SpriteLoopMode.Loop,true);

		//Check if the current player is a Jogador
		if(newPlayer is Jogador)
		{
			// Example: with lifetime 10 and currentLifetime 8, timeLeft is 2, which adds 2
			// seconds, so the fight ends at 12 instead of 10.
			float timeLeft = lifetime - currentLifetime;
			if(timeLeft <= 3)
				additionalLifeTime += timeLeft;
		}
	}
}
