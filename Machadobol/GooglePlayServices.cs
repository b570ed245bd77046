/*
 * Shows a Google Play Games leaderboard, signing in first when needed, and reports the match's
 * score and achievements from ScoreBoard and the chosen team. InitLeaderBoard shows the
 * leaderboard only when the user is already authenticated. Otherwise it activates the platform and
 * authenticates, and a successful sign-in submits the score and achievements without opening the
 * leaderboard, so showing it needs another call.
 */
using UnityEngine;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;

public class GooglePlayServices : MonoBehaviour {
	
	public void InitLeaderBoard () {
		if(!Social.localUser.authenticated){
			Login();
		}
		else{
			((PlayGamesPlatform)Social.Active).ShowLeaderboardUI("YOUR_LEADERBOARD_ID");
		}
	}

    private void Login()
    {
        // Kept across scene loads once login starts.
        DontDestroyOnLoad(this);
		PlayGamesPlatform.DebugLogEnabled = true;
		PlayGamesPlatform.Activate ();
		Authenticate();
	}
    
	private void Authenticate(){
		if(!Social.localUser.authenticated){
            Social.localUser.Authenticate(success => {
				if(success){
					SubmitScore(getScore());
					GetAchievements();
				}
			});
		}
	}

	/// <summary>
	/// The player's goals count 10 each and the opponent's count minus 5: a Red player winning 3 to
	/// 1 scores 30 - 5 = 25, and the long literal makes the arithmetic long.
	/// </summary>
	private long getScore(){
        int redPoints = ScoreBoard.red;
        int bluePoints = ScoreBoard.blue;

        if(CharacterSelectionScreen.PlayerTeam == Team.Red){
           return ((redPoints*10L) - (bluePoints*5));
        }
        else{
            return ((bluePoints*10L)-(redPoints*5));
        }
    }

	private void SubmitScore(long score){
		Social.ReportScore(score, "YOUR_LEADERBOARD_ID", success => {
			Debug.Log("Score sent");
		});
	}

	public void GetAchievements(){
		// A win by three or more also reports the big-win achievement, and a 0-0 draw reports both
		// draw achievements.
		if((CharacterSelectionScreen.PlayerTeam == Team.Red && ScoreBoard.red > ScoreBoard.blue)){
			SubmitAchievements("YOUR_ACHIEVEMENT_RED_WIN_ID");
            if(ScoreBoard.red - ScoreBoard.blue >= 3 ){
                SubmitAchievements("YOUR_ACHIEVEMENT_BIG_WIN_ID");
            }
		}
		
		if((CharacterSelectionScreen.PlayerTeam == Team.Blue && ScoreBoard.blue > ScoreBoard.red)){
			SubmitAchievements("YOUR_ACHIEVEMENT_BLUE_WIN_ID");
            if (ScoreBoard.blue - ScoreBoard.red >= 3 ){
                SubmitAchievements("YOUR_ACHIEVEMENT_BIG_WIN_ID");
            }
		}
		
		if(ScoreBoard.blue == ScoreBoard.red){
			SubmitAchievements("YOUR_ACHIEVEMENT_DRAW_ID");
		}
		
		if(ScoreBoard.blue == ScoreBoard.red && ScoreBoard.blue == 0){
			SubmitAchievements("YOUR_ACHIEVEMENT_GOALLESS_DRAW_ID");
		}
	}
	
	private void SubmitAchievements(string ID){
		Social.ReportProgress (ID, 100.0, success => {Debug.Log(success);});
	}
}
