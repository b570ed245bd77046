/*
 * Plays the screens around a match end to end, clicking, pressing keys and waiting, from MainMenu
 * through LoadingScene, CharacterSelectionScreen, Tutorial and Gameplay to GameOver and back.
 * Assertions read the current scene, active objects and the harness's printed lines, such as
 * sound, scene, label and url entries. Static state the scenes read on start (PlayerTeam, CPUTeam,
 * ScoreBoard.blue and red, TutorialHandler.AccessType, PlayerPrefs) is set before the scene loads.
 * The internal helpers are shared with ScreenRuleTests.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The screens around the match, driven as a player would.
/// </summary>
public class ScreenTests
{
	/// <summary>The child at path under the active root object of that name.</summary>
	internal static GameObject Obj(string root, string path)
	{
		// GameObject.Find returns only active objects, while transform.Find also reaches inactive
		// children, so hidden emblems are reached through their active root.
		return GameObject.Find(root).transform.Find(path).gameObject;
	}

	/// <summary>
	/// Starts at the main menu, as the game does (it makes AudioCenter and the music player, which
	/// the later scenes expect), then loads the scene.
	/// </summary>
	internal static Game ViaMenu(string scene)
	{
		Game g = new Game("MainMenu");
		// The Step lets the requested load take effect before the caller starts asserting.
		Application.LoadLevel(scene);
		Engine.Step();
		return g;
	}

	internal static T Get<T>(string name) where T : Component
	{
		return GameObject.Find(name).GetComponent<T>();
	}

	/// <summary>True when a `sound CLIP...` line (any with "") was printed after the first `from` lines.</summary>
	internal static bool SoundSince(Game g, int from, string clip)
	{
		// The search starts at index from, so only lines printed after that count was taken are
		// checked. An empty clip matches every sound line.
		return g.Lines.FindIndex(from, delegate(string l) { return l.Contains("] sound " + clip); }) >= 0;
	}

	[Fact]
	public void MainMenuAnimatesPlaysMusicAndLeads()
	{
		Game g = new Game("MainMenu");
		// Both sounds are printed on load, while the axes only appear after the entrance delay of
		// about 1.5 s.
		Assert.True(g.Printed("sound abertura_menu_inicial") && g.Printed("sound musica_menus"));
		Assert.False(g.Active("AxeOne"));
		g.Wait(1.5f);
		Assert.True(g.Active("AxeOne") && g.Active("AxeTwo") && g.Active("Logo"));
		Assert.True(Get<Animation>("PlayButton").IsPlaying("PlayButtonEntrance"));
		g.Wait(1);
		Assert.True(Get<Animation>("Ball").IsPlaying("BallEntrance"));
		// After the entrance animations end, the button falls back to its idle clip.
		g.Wait(11);
		Assert.StartsWith("PlayButtonIdle", Get<Animation>("PlayButton").clip.name);
		g.Press(KeyCode.Escape);
		Assert.True(Engine.QuitRequested && g.Printed("quit"));
		g.Wait(1);
		// Play goes through LoadingScene, and then on to team selection.
		g.Click("PlayButton");
		g.Wait(1);
		Assert.True(g.Printed("scene LoadingScene"));
		Assert.Equal("CharacterSelectionScreen", g.Scene);
		g.NoExceptions();
	}

	[Fact]
	public void LoadingSceneReleasesOldSceneAndLoadsNext()
	{
		Game g = new Game("MainMenu");
		// With no next scene set, LoadingScene goes on to CharacterSelectionScreen.
		LoadingScreen.nextSceneName = null;
		Application.LoadLevel("LoadingScene");
		g.Wait(1);
		Assert.Equal("CharacterSelectionScreen", g.Scene);
		LoadingScreen.CallNextScene("GameOver");
		// CallNextScene shows LoadingScene first, and after one step the old scene's objects are
		// gone before the target arrives.
		Engine.Step();
		Assert.Equal("LoadingScene", g.Scene);
		Assert.False(g.Active("CharacterSelectionScreen"));
		g.Wait(1);
		Assert.Equal("GameOver", g.Scene);
		g.NoExceptions();
	}

	static Game Selection(string team)
	{
		Game g = ViaMenu("CharacterSelectionScreen");
		g.Wait(0.1f);
		// A null team leaves the screen with nothing selected.
		if(team != null)
			g.Click(team);
		return g;
	}

	[Fact]
	public void TeamSelectionHighlightsAndAsksAboutTutorial()
	{
		// Setting the other value first proves that answering Yes sets FromCharSelectionScreen.
		TutorialHandler.AccessType = TutorialHandler.TutorialAccessType.FromGameplay;
		Game g = Selection(null);
		Assert.False(g.Active("PlayButton"));
		g.Click("RedTeam");
		Assert.True(Get<UISpriteAnimation>("RedTeam").enabled && Obj("Brasao", "Red").activeSelf && g.Active("PlayButton"));
		Assert.Equal(Color.white, Get<UIButton>("RedTeam").defaultColor);
		Assert.Equal(Team.Blue, CharacterSelectionScreen.CPUTeam);
		// Choosing the other team moves the highlight and emblem over; clicking the chosen team
		// again clears the choice and hides Play.
		g.Click("BlueTeam");
		Assert.True(Get<UISpriteAnimation>("BlueTeam").enabled && Obj("Brasao", "Blue").activeSelf);
		Assert.False(Get<UISpriteAnimation>("RedTeam").enabled || Obj("Brasao", "Red").activeSelf);
		Assert.Equal(Team.Blue, CharacterSelectionScreen.PlayerTeam);
		g.Click("BlueTeam");
		Assert.False(Get<UISpriteAnimation>("BlueTeam").enabled || Obj("Brasao", "Blue").activeSelf || g.Active("PlayButton"));
		// Re-selects Blue so that Play is available again.
		g.Click("BlueTeam");
		g.Click("PlayButton");
		g.Click("YesButton");
		g.Wait(0.5f);
		Assert.Equal("Tutorial", g.Scene);
		Assert.Equal(TutorialHandler.TutorialAccessType.FromCharSelectionScreen, TutorialHandler.AccessType);

		g = Selection("RedTeam");
		g.Click("PlayButton");
		g.Click("NoButton");
		g.Wait(0.5f);
		Assert.Equal("Gameplay", g.Scene);

		// Once the prompt is answered, Play goes straight to the match.
		g = Selection("RedTeam");
		PlayerPrefs.SetString("TUTORIAL_ACCESSED", "");
		g.Click("PlayButton");
		Assert.False(g.Active("TutorialPopup"));
		g.Wait(0.5f);
		Assert.Equal("Gameplay", g.Scene);

		g = Selection(null);
		g.Press(KeyCode.Escape);
		g.Wait(0.5f);
		Assert.Equal("MainMenu", g.Scene);
		g.NoExceptions();
	}

	[Fact]
	public void SoundToggleSilencesEverythingAndIsRemembered()
	{
		Game g = new Game("MainMenu");
		g.Wait(0.5f);
		g.Click("SoundToggle");
		Assert.True(PlayerPrefs.GetInt("Sound", 1) == 0 && AudioListener.volume == 0);
		// The count is taken while still on the menu, so every sound from team selection through
		// the tutorial must be absent while the sound is muted.
		int from = g.Lines.Count;
		g.Click("PlayButton");
		g.Wait(0.5f);
		// The toggle on the next screen starts from the stored setting.
		Assert.True(Get<UIToggle>("SoundToggle").value);
		g.Click("BlueTeam");
		g.Click("PlayButton");
		g.Click("YesButton");
		g.Wait(3);
		Assert.Equal("Tutorial", g.Scene);
		Assert.False(SoundSince(g, from, ""));
	}

	[Fact]
	public void TutorialPagesAnimateAndLeave()
	{
		TutorialHandler.AccessType = TutorialHandler.TutorialAccessType.FromCharSelectionScreen;
		Game g = ViaMenu("Tutorial");
		// Entering the tutorial writes the key, which is later used to skip the prompt.
		Assert.True(PlayerPrefs.HasKey("TUTORIAL_ACCESSED"));
		g.Wait(0.5f);
		UISprite a = Get<UISprite>("AGlow"), d = Get<UISprite>("DGlow");
		float alpha = d.alpha;
		g.Wait(0.5f);
		// The D glow pulses first while A is hidden, and the runner faces +1; after about 4 s the
		// glows swap and the runner flips to -1.
		Assert.True(d.enabled && !a.enabled && d.alpha != alpha);
		Assert.Equal(1, GameObject.Find("RunningPlayer").transform.localScale.x);
		g.Wait(4);
		Assert.True(a.enabled && !d.enabled);
		Assert.Equal(-1, GameObject.Find("RunningPlayer").transform.localScale.x);
		g.Click("Page2");
		Engine.Step();
		ASpriteAnimator shooter = Get<ASpriteAnimator>("ShootingPlayer");
		UISprite space = Get<UISprite>("SpacebarGlow");
		alpha = space.alpha;
		// Page 2 starts on the shot frames and falls back to idle within 0.5 s; Same compares the
		// frame arrays by reference.
		Assert.Same(ASpriteDatabase.Instance.GetSprite("BlueShotBackward").Frames, shooter.SpriteInfo.Frames);
		g.Wait(0.5f);
		Assert.Same(ASpriteDatabase.Instance.GetSprite("BlueIdleBackward").Frames, shooter.SpriteInfo.Frames);
		// The anchor offset is -(page - 1): -1 on page 2 and -4 on page 5.
		Assert.Equal(-1, Get<UIAnchor>("Anchor1").relativeOffset.x, 3);
		Assert.True(space.enabled && space.alpha != alpha);
		g.Click("Page3");
		g.Wait(0.5f);
		Assert.True(Get<ASprite>("EnergyMarker").Visible);
		Assert.Same(ASpriteDatabase.Instance.GetSprite("BlueRunBackwardWithBall").Frames, Get<ASpriteAnimator>("StruckPlayer").SpriteInfo.Frames);
		g.Click("Page5");
		g.Wait(0.5f);
		Assert.Equal(-4, Get<UIAnchor>("Anchor1").relativeOffset.x, 3);
		// Skip from the selection screen goes on to Gameplay; when AccessType is FromGameplay,
		// Skip returns to CharacterSelectionScreen instead, and Escape always goes to MainMenu.
		g.Click("SkipButton");
		g.Wait(0.5f);
		Assert.Equal("Gameplay", g.Scene);

		TutorialHandler.AccessType = TutorialHandler.TutorialAccessType.FromGameplay;
		g = ViaMenu("Tutorial");
		g.Click("SkipButton");
		g.Wait(0.5f);
		Assert.Equal("CharacterSelectionScreen", g.Scene);
		g = ViaMenu("Tutorial");
		g.Press(KeyCode.Escape);
		g.Wait(0.5f);
		Assert.Equal("MainMenu", g.Scene);
		g.NoExceptions();
	}

	[Fact]
	public void PagedTutorialMovesWithGlowsAndAnimations()
	{
		Game g = ViaMenu("Tutorial");
		g.Wait(0.6f);
		// The first page hides Prev and Play.
		Assert.False(g.Active("ButtonPrev") || g.Active("ButtonPlay"));
		Assert.True(Obj("Pages", "1/Left/Glow").activeSelf && Get<UISpriteAnimation>("Animation").enabled);
		g.Click("ButtonNext");
		g.Wait(0.6f);
		Assert.True(g.Active("ButtonPrev") && Obj("Pages", "2/Shoot/Glow").activeSelf);
		g.Wait(2);
		Assert.True(g.Active("AnimationArremesso") && !g.Active("AnimationIdle"));
		g.Click("ButtonNext");
		g.Wait(1.5f);
		Assert.True(g.Active("AnimationGolpeado") && !g.Active("AnimationCorrida"));
		// Two more clicks from page 3 reach page 5, the last, where Play replaces Next and Skip;
		// Prev undoes that.
		g.Click("ButtonNext");
		g.Click("ButtonNext");
		Assert.True(g.Active("ButtonPlay") && !g.Active("ButtonNext") && !g.Active("ButtonSkip"));
		g.Click("ButtonPrev");
		Assert.True(g.Active("ButtonNext") && !g.Active("ButtonPlay"));
		g.Click("ButtonSkip");
		g.Wait(0.5f);
		Assert.Equal("Gameplay", g.Scene);

		g = ViaMenu("Tutorial");
		// Four clicks from page 1 reach page 5, the only page showing Play.
		for(int i = 0; i < 4; i++)
			g.Click("ButtonNext");
		g.Click("ButtonPlay");
		g.Wait(0.5f);
		Assert.Equal("Gameplay", g.Scene);
		g.NoExceptions();
	}

	static Game Match()
	{
		// Both teams are set before Gameplay loads, since the match reads them on start.
		CharacterSelectionScreen.PlayerTeam = Team.Blue;
		CharacterSelectionScreen.CPUTeam = Team.Red;
		return ViaMenu("Gameplay");
	}

	[Fact]
	public void PauseMenuStopsTimeAndSounds()
	{
		TutorialHandler.AccessType = TutorialHandler.TutorialAccessType.FromCharSelectionScreen;
		Game g = Match();
		// Waits long enough for the crowd loop to be playing, so the pause can be seen stopping
		// it.
		g.Wait(12);
		AudioSource crowd = AudioCenter.GetInstancesByClipName("loop_torcida_todo_jogo")[0].audio;
		g.Press(KeyCode.Escape);
		// With timeScale at 0, Time.time must not move during the wait.
		float time = Time.time;
		g.Wait(1);
		Assert.True(Time.timeScale == 0 && Time.time == time && GameManager.GamePaused && !crowd.isPlaying);
		Assert.True(g.Active("PauseScreen") && !g.Active("PauseButton"));
		int from = g.Lines.Count;
		g.Press(KeyCode.Escape);
		Assert.True(Time.timeScale == 1 && !GameManager.GamePaused && crowd.isPlaying && !g.Active("PauseScreen"));
		// Only what the pause stopped goes on: the pause music, which played on, doesn't start again.
		Assert.False(SoundSince(g, from, "musica_tutorial"));
		g.Click("PauseButton");
		g.Click("Continue");
		Assert.True(Time.timeScale == 1 && g.Active("PauseButton"));
		g.Click("PauseButton");
		// Opening the tutorial from the pause menu marks the access as FromGameplay and must
		// restore timeScale to 1, as Quit must too.
		g.Click("Tutorial");
		g.Wait(0.5f);
		Assert.Equal("Tutorial", g.Scene);
		Assert.Equal(TutorialHandler.TutorialAccessType.FromGameplay, TutorialHandler.AccessType);
		Assert.Equal(1, Time.timeScale);

		g = Match();
		g.Click("PauseButton");
		g.Click("Quit");
		g.Wait(0.5f);
		Assert.True(Time.timeScale == 1 && g.Scene == "MainMenu");
		g.NoExceptions();
	}

	internal static Game Results(Team player, int blue, int red)
	{
		CharacterSelectionScreen.PlayerTeam = player;
		// GameOver reads these statics on load; the Game starts there directly, without the menu.
		ScoreBoard.blue = blue;
		ScoreBoard.red = red;
		return new Game("GameOver");
	}

	[Fact]
	public void ResultsScreenShowsOutcomeAndLeads()
	{
		Game g = Results(Team.Blue, 2, 1);
		// The board shows blue's score first, and a Blue player at 2 to 1 wins.
		Assert.True(g.Printed("label MatchResult: Vitória!") && g.Printed("label ScoreBoard: 2x1"));
		Assert.True(Obj("Blue", "Winner").activeSelf && !Obj("Red", "Brasao").activeSelf);
		g.Click("Trailer");
		g.Click("Site");
		Assert.True(g.Printed("url http://video.example/trailer") && g.Printed("url https://film.example/"));
		g.Click("PlayAgain");
		g.Wait(0.5f);
		Assert.Equal("CharacterSelectionScreen", g.Scene);
		g = Results(Team.Blue, 2, 1);
		g.Click("MainMenuButton");
		g.Wait(0.5f);
		Assert.Equal("MainMenu", g.Scene);
		g = Results(Team.Blue, 2, 1);
		g.Press(KeyCode.Escape);
		g.Wait(0.5f);
		Assert.Equal("MainMenu", g.Scene);
		g.NoExceptions();
	}

	[Fact]
	public void LeaderboardSignsInSubmitsScoreAndAchievements()
	{
		Game g = Results(Team.Blue, 4, 1);
		g.Click("Leaderboard");
		// Blue winning 4 to 1 scores 35 and earns both BLUE_WIN and BIG_WIN; a second click only
		// opens the leaderboard.
		Assert.True(g.Printed("signed in") && g.Printed("score 35 to YOUR_LEADERBOARD_ID"));
		Assert.True(g.Printed("achievement YOUR_ACHIEVEMENT_BLUE_WIN_ID 100") && g.Printed("achievement YOUR_ACHIEVEMENT_BIG_WIN_ID 100"));
		g.Click("Leaderboard");
		Assert.True(g.Printed("leaderboard YOUR_LEADERBOARD_ID"));
		g.NoExceptions();
	}

	[Fact]
	public void CheatKeyJumpsToResults()
	{
		Game g = Match();
		g.Wait(1);
		// Holding G for 0.1 s ends the match at once, going straight to GameOver without
		// LoadingScene.
		g.Hold(KeyCode.G, 0.1f);
		Assert.Equal("GameOver", g.Scene);
		Assert.False(g.Printed("scene LoadingScene"));
		g.NoExceptions();
	}

	[Fact]
	public void MusicFollowsTheScreens()
	{
		Game g = new Game("MainMenu");
		Assert.True(g.Printed("sound musica_menus"));
		g.Wait(0.5f);
		g.Click("PlayButton");
		g.Wait(0.5f);
		g.Click("BlueTeam");
		g.Click("PlayButton");
		// The count is taken before Yes, so only music started by the tutorial counts.
		int from = g.Lines.Count;
		g.Click("YesButton");
		g.Wait(2);
		Assert.True(SoundSince(g, from, "musica_tutorial"));
		from = g.Lines.Count;
		g.Click("SkipButton");
		g.Wait(12);
		Assert.True(SoundSince(g, from, "musica_gameplay"));
		from = g.Lines.Count;
		g.Hold(KeyCode.G, 0.1f);
		g.Wait(2);
		// Back on the results screen, the menu music must both be printed and be the clip held by
		// the shared music player.
		Assert.True(SoundSince(g, from, "musica_menus"));
		Assert.Equal("musica_menus", BackgroundMusicPlayer.instance.audio.clip.name);
		g.NoExceptions();
	}
}
