/*
 * Drives single screens through the Game harness and the ScreenTests helpers, and checks the rules
 * behind them against live scene state. It covers the result labels and emblems, the leaderboard
 * log lines, the sound toggle with its PlayerPrefs key, the mobile-only objects, the logo camera
 * rect, touch-to-mouse messages and sprite animation during a pause. Each fact builds a fresh Game
 * and reads objects back through GameObject.Find, so anything it looks up by name must be active
 * at that moment.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The rules and branches the screens rest on: results, leaderboard, sound toggle and the small
/// mobile and camera helpers.
/// </summary>
public class ScreenRuleTests
{
	/// <summary>Receives the mouse messages that TouchMouseEmulation sends.</summary>
	public class MouseProbe : MonoBehaviour
	{
		/// <summary>
		/// Holds the last mouse message received; the touch test sets it to null to prove that no
		/// later message arrived.
		/// </summary>
		public string last;

		void OnMouseDown() { last = "down"; }

		void OnMouseUp() { last = "up"; }
	}

	/// <summary>
	/// Reads activeSelf, the object's own flag, so a child reports its setting even while its root
	/// is hidden.
	/// </summary>
	static bool On(string root, string path)
	{
		return ScreenTests.Obj(root, path).activeSelf;
	}

	static string Text(string name)
	{
		return ScreenTests.Get<UILabel>(name).text;
	}

	[Fact]
	public void ResultIsReadFromThePlayersSide()
	{
		// Arguments are player, blue, red: the player is Red with 3 against 1, so the label reads
		// a win, while the board keeps blue's score first as "1x3".
		ScreenTests.Results(Team.Red, 1, 3);
		Assert.Equal("Vitória!", Text("MatchResult"));
		Assert.Equal("1x3", Text("ScoreBoard"));
		Assert.True(On("Red", "Winner") && !On("Red", "Loser") && !On("Blue", "Brasao") && !On("Blue", "Winner"));

		// The same Red player at 2 to 0 loses, so the winner mark moves to the Blue root.
		ScreenTests.Results(Team.Red, 2, 0);
		Assert.Equal("Derrota!", Text("MatchResult"));
		Assert.True(On("Blue", "Winner") && !On("Red", "Brasao") && !On("Red", "Winner"));

		ScreenTests.Results(Team.Blue, 0, 2);
		Assert.Equal("Derrota!", Text("MatchResult"));

		// A draw reads the same from either side: both draw emblems show and no plain emblem or
		// winner mark does.
		foreach(Team side in new Team[] { Team.Red, Team.Blue })
		{
			ScreenTests.Results(side, 1, 1);
			Assert.Equal("Empate!", Text("MatchResult"));
			Assert.True(On("Red", "BrasaoEmpate") && On("Blue", "BrasaoEmpate"));
			Assert.False(On("Red", "Brasao") || On("Blue", "Brasao") || On("Red", "Winner") || On("Blue", "Winner"));
		}
	}

	/// <summary>Signs in from the results screen; the achievements reported.</summary>
	static string Board(Team player, int blue, int red, int score)
	{
		// Each call loads GameOver afresh, so log lines from earlier calls are not counted.
		Game g = ScreenTests.Results(player, blue, red);
		g.Click("Leaderboard");
		Assert.True(g.Printed("signed in") && g.Printed("score " + score + " to YOUR_LEADERBOARD_ID"));
		string achieved = "";
		// Keeps the text after "ACHIEVEMENT_" (12 characters) and turns "_ID 100" into a space, so
		// one achievement line yields "RED_WIN " and several join with spaces; Trim gives "" when
		// none were reported.
		foreach(string l in g.Lines)
		{
			if(l.Contains("] achievement YOUR_ACHIEVEMENT_"))
				achieved += l.Substring(l.IndexOf("ACHIEVEMENT_") + 12).Replace("_ID 100", " ");
		}
		return achieved.Trim();
	}

	[Fact]
	public void LeaderboardScoresAndAchievementsFollowTheResult()
	{
		// The expected scores are 15 for a one-goal win, 30 for 3 to 0, -15 for 0 to 3, 0 for a
		// one-goal loss, 10 for 2 to 2 and 0 for 0 to 0; only a win by three adds BIG_WIN, and
		// only 0 to 0 adds GOALLESS_DRAW.
		Assert.Equal("RED_WIN", Board(Team.Red, 1, 2, 15));
		Assert.Equal("RED_WIN BIG_WIN", Board(Team.Red, 0, 3, 30));
		Assert.Equal("", Board(Team.Red, 3, 0, -15));
		Assert.Equal("", Board(Team.Blue, 1, 2, 0));
		Assert.Equal("DRAW", Board(Team.Blue, 2, 2, 10));
		Assert.Equal("DRAW GOALLESS_DRAW", Board(Team.Red, 0, 0, 0));

		Game g = ScreenTests.Results(Team.Blue, 1, 0);
		g.Click("Leaderboard");
		// Once signed in, a second click must add exactly one line, which opens the leaderboard;
		// the prefix up to "] " is cut off before comparing.
		int lines = g.Lines.Count;
		g.Click("Leaderboard");
		Assert.Equal(new string[] { "leaderboard YOUR_LEADERBOARD_ID" }, g.Lines.GetRange(lines, g.Lines.Count - lines).ConvertAll(delegate(string l) { return l.Substring(l.IndexOf("] ") + 2); }).ToArray());
	}

	[Fact]
	public void SoundToggleWorksBothWaysAndStartsFromTheStoredSetting()
	{
		Game g = new Game("MainMenu");
		g.Wait(0.1f);
		UIToggle toggle = ScreenTests.Get<UIToggle>("SoundToggle");
		g.Click("SoundToggle");
		// Each GetInt default is the opposite of the expected value, so a missing key fails the
		// check. A checked toggle means muted.
		Assert.True(PlayerPrefs.GetInt("Sound", 1) == 0 && AudioListener.volume == 0 && toggle.value);
		g.Click("SoundToggle");
		Assert.True(PlayerPrefs.GetInt("Sound", 0) == 1 && AudioListener.volume == 1 && !toggle.value);

		// Starting without a scene lets the stored setting be written before MainMenu loads and
		// reads it.
		g = new Game(null);
		PlayerPrefs.SetInt("Sound", 0);
		Application.LoadLevel("MainMenu");
		g.Wait(0.1f);
		Assert.True(AudioListener.volume == 0 && ScreenTests.Get<UIToggle>("SoundToggle").value);
	}

	[Fact]
	public void EnableOnMobileSwitchesItsLists()
	{
		Game g = new Game("MainMenu");
		g.Wait(0.1f);
		// Under the harness, the leaderboard button is shown and the keyboard help is hidden.
		Assert.True(g.Active("LeaderboardButton") && !g.Active("KeyboardHelp"));
	}

	[Fact]
	public void ViewportCameraRectFollowsItsCorners()
	{
		Game g = new Game("MainMenu");
		// The corners are moved before the first wait, so the camera helper's first run already
		// sees them; the expected rect is in viewport fractions, and the orthographic size is
		// compared alongside it.
		GameObject.Find("TopLeft").transform.position = new Vector3(-4, 0, 2);
		GameObject.Find("BottomRight").transform.position = new Vector3(4, 0, -2);
		g.Wait(0.1f);
		Camera camera = ScreenTests.Get<Camera>("LogoCamera");
		Assert.Equal(0.26f, camera.rect.x, 4);
		Assert.Equal(0.3f, camera.rect.y, 4);
		Assert.Equal(0.48f, camera.rect.width, 4);
		Assert.Equal(0.4f, camera.rect.height, 4);
		Assert.Equal(0.4f, camera.orthographicSize, 4);
	}

	static void Touch(float x, float y, TouchPhase phase)
	{
		// Adds one touch, steps one frame and clears it, so each touch lasts exactly one frame.
		Touch touch = new Touch();
		touch.position = new Vector2(x, y);
		touch.phase = phase;
		Engine.Touches.Add(touch);
		Engine.Step();
		Engine.Touches.Clear();
	}

	[Fact]
	public void TouchOverAColliderActsAsTheMouse()
	{
		Game g = new Game("MainMenu");
		GameObject box = new GameObject("Box");
		box.transform.position = new Vector3(0, -1, 0);
		box.AddComponent<BoxCollider>();
		MouseProbe probe = box.AddComponent<MouseProbe>();
		// A touch at (400, 240) is expected to hit the box placed at y -1, and one at (0, 0) to
		// miss it; a Moved phase must send nothing either.
		Touch(400, 240, TouchPhase.Began);
		Assert.Equal("down", probe.last);
		Touch(400, 240, TouchPhase.Ended);
		Assert.Equal("up", probe.last);
		probe.last = null;
		Touch(400, 240, TouchPhase.Moved);
		Touch(0, 0, TouchPhase.Began);
		Assert.Null(probe.last);
		g.NoExceptions();
	}

	[Fact]
	public void SpriteAnimationStopsWhileSuspended()
	{
		Game g = new Game("Tutorial");
		g.Wait(1);
		UISpriteAnimation animation = ScreenTests.Get<UISpriteAnimation>("Animation");
		UISprite sprite = animation.GetComponent<UISprite>();
		// The frame is read after pausing, so a frame that is still the same after 0.5 s shows the
		// animation stopped; after resuming, 0.1 s is enough for it to advance.
		Engine.Pause(true);
		string frame = sprite.spriteName;
		g.Wait(0.5f);
		Assert.False(animation.enabled);
		Assert.Equal(frame, sprite.spriteName);
		Engine.Pause(false);
		g.Wait(0.1f);
		Assert.True(animation.enabled);
		Assert.NotEqual(frame, sprite.spriteName);
	}
}
