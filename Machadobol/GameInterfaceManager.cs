/*
 * Drives the in-game pause menu. Pausing raises the game's paused event with the PauseMenu reason,
 * freezes time, pauses all audio and swaps the pause button for the pause screen; continuing
 * undoes each step. Quit and tutorial restore the time scale before leaving, so the next scene
 * does not start frozen.
 */
using UnityEngine;

public class GameInterfaceManager : MonoBehaviour {
	public static GameInterfaceManager instance;
	public Transform pauseScreen;
	public Transform pauseButton;

	void Start () {
		// Set in Start, so other scripts can reach it only after this object has started.
		instance = this;
	}

	public void OnPause(){
		GameManager.InvokeOnGamePaused(true, PauseReason.PauseMenu);
		Time.timeScale = 0;
		AudioCenter.PauseAllSounds();
		pauseScreen.gameObject.SetActive(true);
		pauseButton.gameObject.SetActive(false);
    }

	public void OnContinue(){
		pauseScreen.gameObject.SetActive(false);
		Time.timeScale = 1;
		AudioCenter.ResumeAllSounds();
		pauseButton.gameObject.SetActive(true);
		GameManager.InvokeOnGamePaused(false, PauseReason.PauseMenu);
	}

	public void OnQuit(){
		if(Time.timeScale == 0) {
			Time.timeScale = 1;
		}
		GameManager.InvokeOnGamePaused(false, PauseReason.PauseMenu);
		LoadingScreen.CallNextScene("MainMenu");
	}

    public void OnTutorial() {
        if(Time.timeScale == 0) {
			Time.timeScale = 1;
		}
        GameManager.InvokeOnGamePaused(false, PauseReason.PauseMenu);
        TutorialHandler.AccessType = TutorialHandler.TutorialAccessType.FromGameplay;
        LoadingScreen.CallNextScene("Tutorial");
    }
	
	/// <summary>
	/// Escape resumes only a pause this menu opened; a pause with any other reason is left as it
	/// is.
	/// </summary>
	void Update() {
		if(Input.GetKeyDown(KeyCode.Escape)) {
			if(GameManager.GamePaused) {
				if(GameManager.PauseReason == PauseReason.PauseMenu) {
						OnContinue();
				}
			}
			else{
				OnPause();
			}
		}
	}
}
