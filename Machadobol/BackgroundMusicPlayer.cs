/*
 * Keeps one music player alive across scene loads and switches its looping track by scene and by
 * pause state. Start publishes the component through the static instance, subscribes to pause
 * events, keeps the object alive through loads and starts the menu track with a volume ramp.
 * OnLevelWasLoaded then picks a clip for each level. CameraControl calls PlayGameplayAudio once
 * its intro has finished.
 */
using UnityEngine;

public class BackgroundMusicPlayer : MonoBehaviour 
{
	public static BackgroundMusicPlayer instance;
	
	public static bool IsInitialized
	{
		get { return instance != null; }
	}
	
	void Start()
	{
		instance = this;
		
		GameManager.OnGamePaused += OnGamePaused;
		
		DontDestroyOnLoad(gameObject);
		AudioCenter.PlayAttached("musica_menus", true, gameObject);
		
		// The ramp runs as its own Task, so Start does not wait for it.
		new Task(audio.ChangeVolumeOverTime(1f, 0f, 0.7f, 2f));
	}
	
	void OnDestroy()
	{
		GameManager.OnGamePaused -= OnGamePaused;
	}
	
	void OnLevelWasLoaded(int level)
	{
		switch((Utility.Level)level)
		{
			case Utility.Level.Tutorial:
				new Task(this.audio.ChangeBetweenClips("musica_tutorial", 1f, 0.7f));
				break;
			
			case Utility.Level.GameOver:
				new Task(this.audio.ChangeBetweenClips("musica_menus", 1f, 0.7f));
				break;
			
			case Utility.Level.MainMenu:
				new Task(this.audio.ChangeBetweenClips("musica_menus", 1f, 0.7f));
				break;
			
			case Utility.Level.CharacterSelectionScreen:
				// The menu track is not restarted if it is already the current clip, for example
				// when coming from the main menu.
				if(this.audio.clip.name != "musica_menus")
				{
					new Task(this.audio.ChangeBetweenClips("musica_menus", 1f, 0.7f));
				}
				break;
			
			case Utility.Level.Gameplay:
				// Entering gameplay only fades the current clip; the gameplay track starts later
				// through PlayGameplayAudio.
				new Task(this.audio.Fade(0.5f));
				break;
		}
	}
	
	void OnGamePaused(bool paused, PauseReason reason)
	{
		// Only pauses from the pause menu change the music; every other reason leaves the track as
		// it is.
		if(reason == PauseReason.PauseMenu)
		{
			if(paused)
			{
				AudioCenter.PlayAttached("musica_tutorial", true, gameObject);
			}
			else
			{
				new Task(this.audio.ChangeBetweenClips("musica_gameplay", 1f, 0.6f));
			}	
		}
	}
	
	public void PlayGameplayAudio()
	{
		new Task(this.audio.ChangeBetweenClips("musica_gameplay", 1f, 0.6f));
	}
}
