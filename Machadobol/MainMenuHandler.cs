/*
 * Sets up the main menu: it creates the audio and music objects if none exist yet and starts the
 * opening track. It moves on to character selection through the loading screen and quits the
 * application on Escape.
 */
using UnityEngine;

public class MainMenuHandler : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		//instantiates audio center (if not instantiated already)
		if(!AudioCenter.IsInitialized) {
			Instantiate(Resources.Load("AudioCenter", typeof(GameObject)));
			AudioCenter.MaxNumberOfSources = 10;
		}
		
		if(!BackgroundMusicPlayer.IsInitialized) {
			Instantiate(Resources.Load("BackgroundMusicPlayer", typeof(GameObject)));
		}

		AudioCenter.Play("abertura_menu_inicial", false, true);
	}

	public void loadingScene(){
		LoadingScreen.CallNextScene("CharacterSelectionScreen");
	}

	void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }
}
