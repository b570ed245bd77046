/*
 * Shows the result of the finished match. It combines the static red and blue scores with the side
 * the player chose on the selection screen to set the result text, the winner, loser and draw
 * sprites, and the score line. Its buttons let the player play again, return to the menu or open
 * external pages.
 */
using UnityEngine;

public class GameOverManager : MonoBehaviour {

	public UILabel scoreBoard, matchResult;
	public Transform red, blue;

    /// <summary>
    /// The higher-scoring side shows its Winner child and hides its Loser child, and the other
    /// side's crest is hidden. On a draw, both crests give way to their draw versions.
    /// </summary>
    void SetSprites(int redScore, int blueScore) {
        if(redScore > blueScore) {
            red.FindChild("Winner").gameObject.SetActive(true);
            red.FindChild("Loser").gameObject.SetActive(false);
            blue.FindChild("Brasao").gameObject.SetActive(false);
        }
        else if(blueScore > redScore) {
            blue.FindChild("Winner").gameObject.SetActive(true);
            blue.FindChild("Loser").gameObject.SetActive(false);
            red.FindChild("Brasao").gameObject.SetActive(false);
        }
        else {
            red.FindChild("Brasao").gameObject.SetActive(false);
            blue.FindChild("Brasao").gameObject.SetActive(false);
            red.FindChild("BrasaoEmpate").gameObject.SetActive(true);
            blue.FindChild("BrasaoEmpate").gameObject.SetActive(true);
        }
    }

	void Start () {
		int red = ScoreBoard.red;
		int blue = ScoreBoard.blue;
		
		// For a blue player, any result other than red winning counts as a win, including a draw.
		// The draw test below therefore has to come after this block so it can overwrite the text.
		if(CharacterSelectionScreen.PlayerTeam == Team.Red){
			if(red > blue) {
				matchResult.text = "Vitória!";
			}
			else{
				matchResult.text = "Derrota!";
			}
		}
		else{
			if(red > blue) {
				matchResult.text = "Derrota!";
			}
			else{
				matchResult.text = "Vitória!";
			}
		}
		
		if(red == blue) {
			matchResult.text = "Empate!";
		}
        SetSprites(red, blue);
		// Blue's score is shown first. With red 2 and blue 1 this reads "1x2", and a blue player
		// sees "Derrota!".
		scoreBoard.text = string.Format("{0}x{1}", blue, red);
	}
	
	public void PlayAgain(){
		LoadingScreen.CallNextScene("CharacterSelectionScreen");
	}
	
	public void MainMenu(){
		LoadingScreen.CallNextScene("MainMenu");
	}

	public void AbrirTrailer() {
		Application.OpenURL("http://video.example/trailer");
	}

	public void SiteFilme() {
		Application.OpenURL("https://film.example/");
	}

	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			LoadingScreen.CallNextScene("MainMenu");
		}
	}
}
