/*
 * Follows a target from above with the camera and plays the match intro. Start registers the
 * instance, subscribes to confusion events and launches StartScene. StartScene plays the intro
 * movie, enables the camera for a walkthrough animation, then ends the Movie pause and starts the
 * gameplay music. Each frame, Update picks a height of 10 when the object named Player carries the
 * ball and 19 otherwise, then eases position and size toward it.
 */
using UnityEngine;
using System.Collections;

public class CameraControl : MonoBehaviour 
{
	int zoom;

	GameplayStatus status;

	bool hasTarget;
	Transform target;

	static CameraControl _instance;
	
	public static CameraControl Instance
	{
		get
		{
			return _instance;
		}
	}

	void Start()
	{
		zoom = 10;

		_instance = this;

		Jogador.OnPlayerInsideConfusion += OnPlayerInsideConfusion;

		this.target = GameManager.player.transform;

		this.StartCoroutine(StartScene());
	}

	void OnDisable()
	{
		Jogador.OnPlayerInsideConfusion -= OnPlayerInsideConfusion;
	}

	void OnPlayerInsideConfusion(bool inside, FightFocus focus, Transform player)
	{
		// During a confusion the camera follows the fight focus; afterwards it follows the player
		// passed in.
		if(inside)
		{
			this.target = focus.transform;
		}
		else
		{
			this.target = player;
		}
	}

	void Update()
	{
		if(Ball.CurrentInstance != null &&
		   Ball.CurrentInstance.IsBeingCarried &&
		   Ball.CurrentInstance.AttachedTo.name.Equals("Player"))
		{
			zoom = 10;
		}
		else
		{
			zoom = 19;
		}

		// Whenever Player's spriteHolder child is active, the target is reset to Player, replacing
		// any focus set by OnPlayerInsideConfusion.
		if(GameObject.Find("Player").transform.FindChild("spriteHolder").gameObject.activeSelf)
		{
			target = GameObject.Find("Player").transform;
		}
		
		
		Vector3 wantedPos = this.target.position;

		// A factor of Time.deltaTime*5 closes about a twelfth of the gap each frame at 60 fps.
		this.transform.position = 
			Vector3.Lerp(this.transform.position, wantedPos + Vector3.up * this.zoom, Time.deltaTime * 5);

		// The orthographic size eases toward 0.7 of the camera's height. At a height of 10 over a
		// target at y 0 the size is 7; at 19 it is 13.3.
		this.transform.camera.orthographicSize =
			Mathf.Lerp(this.transform.camera.orthographicSize, transform.position.y * 0.7f, Time.deltaTime * 5);
	}

	public enum GameplayStatus { BallFree, BallCarriedByOtherPlayer, BallCarriedByMainPlayer }

	IEnumerator StartScene()
	{
		this.camera.enabled = false;
		Task t = VideoPlayerAdapter.PlayMovieSequence(true, new string[] { "IntroLaunch" });

		while(t.Running)
		{
			yield return null;
		}
		
		AudioCenter.Play("entrada_estadio_apos_cutscenes", false, true);

		this.camera.enabled = true;
		// A speed of 0.15 plays the walkthrough at under a sixth of its normal rate.
		this.animation["CameraWalkthrough"].speed = 0.15f;
		this.animation.Play();
		

		while(this.animation.isPlaying)
		{
			yield return null;
		}
		
		// Tells pause listeners that the movie pause is over.
		GameManager.InvokeOnGamePaused(false, PauseReason.Movie);
		
		BackgroundMusicPlayer.instance.PlayGameplayAudio();
	}
}
