/*
 * Lets the player pick the red or blue side, highlights the pick, and then either loads gameplay
 * or offers the tutorial first. Button presses arrive as strings in OnPlayerSelected. It records
 * the team in the static PlayerTeam and CPUTeam fields, which later scenes read, and then updates
 * the sprites and crest through the CurrentSelected setter. Update shows the play button only
 * while a team is selected. Start must run before the first selection, because the setter restores
 * the colours that Start caches.
 */
using UnityEngine;

public class CharacterSelectionScreen : MonoBehaviour {

	public Team currentSelected;
	public Transform playButton, brasao, tutorial;
	public UISpriteAnimation redTeam, blueTeam;
	/// <summary>
	/// Static so the choice outlives this scene; until a team is picked they default to player blue
	/// against CPU red.
	/// </summary>
	public static Team CPUTeam = Team.Red, PlayerTeam = Team.Blue;
	Color startBlue, startRed;


	void Awake() {	
		//instantiates audio center (if not instantiated already)
		if(!AudioCenter.IsInitialized) {
			Instantiate(Resources.Load("AudioCenter", typeof(GameObject)));
			AudioCenter.MaxNumberOfSources = 10;
		}
		
		if(!BackgroundMusicPlayer.IsInitialized) {
			Instantiate(Resources.Load("BackgroundMusicPlayer", typeof(GameObject)));
		}	
	}

	void Start () {
		// Clearing the key here means the first Play press on each visit to this screen opens the
		// tutorial popup instead of loading gameplay.
		PlayerPrefs.DeleteKey("TUTORIAL_ACCESSED");
		currentSelected = Team.None;
		startBlue = blueTeam.transform.GetComponent<UISprite>().color;
		startRed = redTeam.transform.GetComponent<UISprite>().color;
	}

	/// <summary>
	/// Every assignment first resets both team animations and button colours to the unselected
	/// state. Assigning the team that is already selected toggles it off: the play button and both
	/// crests are hidden and the selection goes back to Team.None. For example, Red then Red again
	/// leaves nothing selected.
	/// </summary>
	public Team CurrentSelected{
		set{
			blueTeam.enabled = false;
			redTeam.enabled = false;
			blueTeam.transform.GetComponent<UIButton>().defaultColor = startBlue;
			redTeam.transform.GetComponent<UIButton>().defaultColor = startRed;
			if(currentSelected == value){
				playButton.gameObject.SetActive(false);
				brasao.FindChild("Red").gameObject.SetActive(false);
				brasao.FindChild("Blue").gameObject.SetActive(false);
				currentSelected = Team.None;
             	return;
			}
			switch(value){
			case Team.Red:
				redTeam.enabled = true;
				redTeam.transform.GetComponent<UIButton>().defaultColor = Color.white;
				brasao.FindChild("Red").gameObject.SetActive(true);
				brasao.FindChild("Blue").gameObject.SetActive(false);
				break;
			case Team.Blue:
				blueTeam.enabled = true;
				blueTeam.transform.GetComponent<UIButton>().defaultColor = Color.white;
				brasao.FindChild("Blue").gameObject.SetActive(true);
				brasao.FindChild("Red").gameObject.SetActive(false);
				break;
			}
			currentSelected = value;
		}
	}
	
	void OnPlayerSelected(string message){
		switch(message){
			case "Red":
				PlayerTeam = Team.Red;
				CPUTeam = Team.Blue;
				CurrentSelected = Team.Red;
				break;
			case "Blue":
				PlayerTeam = Team.Blue;
				CPUTeam = Team.Red;
				CurrentSelected = Team.Blue;
				break;
			case "Play":
				// Play does nothing until a team has been chosen.
				if(currentSelected != Team.None) {
					if(PlayerPrefs.HasKey("TUTORIAL_ACCESSED")) {
						LoadingScreen.CallNextScene("Gameplay");
					}
					else {
						TutorialPopup();
					}
				}
				break;
		}
	}


    void TutorialPopup() {
        tutorial.gameObject.SetActive(true);
    }

    public void YesButton() {
        TutorialHandler.AccessType = TutorialHandler.TutorialAccessType.FromCharSelectionScreen;
        LoadingScreen.CallNextScene("Tutorial");
    }

    public void NoButton() {
        // Only the key's presence is checked, so an empty value is enough to skip the popup the
        // next time.
        PlayerPrefs.SetString("TUTORIAL_ACCESSED", string.Empty);
        LoadingScreen.CallNextScene("Gameplay");
    }

	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			LoadingScreen.CallNextScene("MainMenu");
		}
		
		if(currentSelected != Team.None){
			playButton.gameObject.SetActive(true);
		}
		else{
			playButton.gameObject.SetActive(false);
			brasao.FindChild("Red").gameObject.SetActive(false);
			brasao.FindChild("Blue").gameObject.SetActive(false);
		}
	}
}
