/*
 * Builds the menu scenes and audio prefabs in code and registers each scene with Engine under a
 * name and a Utility.Level index, so Register has to run before any of those scenes is loaded.
 * Each scene builder makes GameObjects with Child, adds the scripts and fills the fields they
 * read, and wires clicks through the Button and Message helpers. A wired click goes
 * UIButton.OnClick → EventDelegate.Execute, which finds the method by name through reflection,
 * public or not. Renaming a target method therefore only shows up as a logged warning at click
 * time, not as a build error.
 */
using UnityEngine;

/// <summary>
/// The menu scenes (all but Gameplay) and the audio prefabs, built in code as the engine would load
/// them: only the objects, names, fields and button wiring that the scripts use.
/// </summary>
public static class Scenes {

	public static void Register() {
		// IntroScene gets an empty builder, so loading it leaves the scene with no objects.
		Engine.RegisterScene("IntroScene", (int)Utility.Level.IntroScene, () => { });
		Engine.RegisterScene("MainMenu", (int)Utility.Level.MainMenu, MainMenu);
		Engine.RegisterScene("CharacterSelectionScreen", (int)Utility.Level.CharacterSelectionScreen, CharacterSelection);
		Engine.RegisterScene("LoadingScene", (int)Utility.Level.LoadingScreen, () => { new GameObject("LoadingScreen").AddComponent<LoadingScreen>(); });
		Engine.RegisterScene("GameOver", (int)Utility.Level.GameOver, GameOver);
		Engine.RegisterScene("Tutorial", (int)Utility.Level.Tutorial, Tutorial);

		// The instance prefab is built first and never registered by name; AudioCenter's
		// audioInstancePrefab field is the only reference to it.
		GameObject audioInstance = Engine.Prefab(() => {
			GameObject go = new GameObject("AudioInstance");
			go.AddComponent<AudioSource>();
			go.AddComponent<AudioInstance>();
			return go;
		});
		Engine.RegisterPrefab("AudioCenter", Engine.Prefab(() => {
			GameObject go = new GameObject("AudioCenter");
			go.AddComponent<AudioCenter>().audioInstancePrefab = audioInstance;
			return go;
		}));
		Engine.RegisterPrefab("BackgroundMusicPlayer", Engine.Prefab(() => {
			GameObject go = new GameObject("BackgroundMusicPlayer");
			go.AddComponent<AudioSource>();
			go.AddComponent<BackgroundMusicPlayer>();
			return go;
		}));
	}

	/// <summary>
	/// Logo and play button animations, the sound toggle, and the small mobile and camera helpers.
	/// </summary>
	static void MainMenu() {
		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(0, 10, 0);
		camera.AddComponent<Camera>();
		camera.AddComponent<TouchMouseEmulation>().layers = -1;

		MainMenuHandler handler = new GameObject("MainMenu").AddComponent<MainMenuHandler>();
		GameObject menu = handler.gameObject;

		// Every logo part gets an entrance clip named after it (for example "AxeOneEntrance") and
		// starts inactive; see LogoPart.
		AnimateGameLogo logo = Child(menu, "GameLogo").AddComponent<AnimateGameLogo>();
		logo.axeOne = LogoPart(logo, "AxeOne");
		logo.axeTwo = LogoPart(logo, "AxeTwo");
		logo.logo = LogoPart(logo, "Logo");
		logo.ball = LogoPart(logo, "Ball");

		GameObject logoCamera = Child(menu, "LogoCamera");
		logoCamera.AddComponent<Camera>();
		UIViewport viewport = logoCamera.AddComponent<UIViewport>();
		viewport.sourceCamera = camera.GetComponent<Camera>();
		viewport.topLeft = Child(logo.gameObject, "TopLeft").transform;
		// Together the two corners span 4 units in x and 2 in z under a camera placed at y = 10.
		viewport.topLeft.position = new Vector3(-2, 0, 2);
		viewport.bottomRight = Child(logo.gameObject, "BottomRight").transform;
		viewport.bottomRight.position = new Vector3(2, 0, 0);

		GameObject play = Child(menu, "PlayButton");
		// This is the three-argument overload: the button sits on play itself, and a click calls
		// handler.loadingScene with no argument.
		Button(play, handler, "loadingScene");
		Anim(play, "PlayButtonEntrance", 1f);
		// The idle clips last 1 s and 1.5 s; the entrance clip is the Animation's default clip.
		play.AddComponent<AnimatePlayButton>().clips = new AnimationClip[] { Clip("PlayButtonIdle1", 1f), Clip("PlayButtonIdle2", 1.5f) };

		SoundToggle(menu);

		GooglePlayServices services = new GameObject("GooglePlayServices").AddComponent<GooglePlayServices>();
		GameObject leaderboard = Button(menu, "LeaderboardButton", services, "InitLeaderBoard").gameObject;
		// The leaderboard button starts inactive, so the host's click prints "no object
		// LeaderboardButton" unless EnableOnMobile turns it on. KeyboardHelp is listed in
		// ObjectsToDisable.
		leaderboard.SetActive(false);
		EnableOnMobile mobile = menu.AddComponent<EnableOnMobile>();
		mobile.ObjectsToEnable = new GameObject[] { leaderboard };
		mobile.ObjectsToDisable = new GameObject[] { Child(menu, "KeyboardHelp") };
	}

	static Transform LogoPart(AnimateGameLogo logo, string name) {
		GameObject part = Child(logo.gameObject, name);
		Anim(part, name + "Entrance", 1f);
		part.SetActive(false);
		return part.transform;
	}

	/// <summary>
	/// Team buttons send OnPlayerSelected through GameMessage; Play only shows once a team is chosen.
	/// </summary>
	static void CharacterSelection() {
		GameObject go = new GameObject("CharacterSelectionScreen");
		CharacterSelectionScreen screen = go.AddComponent<CharacterSelectionScreen>();
		screen.redTeam = TeamButton(go, "RedTeam", "Red");
		screen.blueTeam = TeamButton(go, "BlueTeam", "Blue");

		GameObject play = Child(go, "PlayButton");
		// Play goes through the same GameMessage path as the team buttons, with "Play" as its
		// argument. Because it starts inactive, it can't be clicked until some script activates
		// it.
		Message(play, go, "OnPlayerSelected", "Play");
		play.SetActive(false);
		screen.playButton = play.transform;

		GameObject brasao = Child(go, "Brasao");
		// Both crest faces start hidden, so nothing is shown until a team is picked.
		Child(brasao, "Red").SetActive(false);
		Child(brasao, "Blue").SetActive(false);
		screen.brasao = brasao.transform;

		GameObject popup = Child(go, "TutorialPopup");
		Button(popup, "YesButton", screen, "YesButton");
		Button(popup, "NoButton", screen, "NoButton");
		// The popup starts inactive, so Yes and No can't be clicked while it stays hidden.
		popup.SetActive(false);
		screen.tutorial = popup.transform;

		SoundToggle(go);
	}

	static UISpriteAnimation TeamButton(GameObject parent, string name, string team) {
		GameObject go = Child(parent, name);
		// With 4 frames the atlas holds RedTeam1..RedTeam4 and shows RedTeam1, tinted grey. The
		// animation starts disabled; once enabled, the ordinal sort steps it 1→2→3→4→1.
		Sprite(go, name, 4).color = new Color(0.6f, 0.6f, 0.6f);
		UISpriteAnimation animation = go.AddComponent<UISpriteAnimation>();
		animation.namePrefix = name;
		animation.enabled = false;
		// The click sends OnPlayerSelected with "Red" or "Blue" to the CharacterSelectionScreen
		// object.
		Message(go, parent, "OnPlayerSelected", team);
		return animation;
	}

	/// <summary>
	/// Both tutorials share the scene: TutorialHandler's page buttons Page1..Page5 and SkipButton, and
	/// TutorialController's Pages "1".."5" with ButtonPrev, ButtonNext, ButtonSkip and ButtonPlay.
	/// </summary>
	static void Tutorial() {
		TutorialHandler handler = new GameObject("TutorialHandler").AddComponent<TutorialHandler>();
		GameObject h = handler.gameObject;
		// Each element holder is created before its fields are set; otherwise the assignments
		// below would hit a null reference.
		handler.pageOneElements = new TutorialHandler.PageOneElements();
		handler.pageOneElements.sprite = SpriteAnimator(h, "RunningPlayer", "BlueRunRight");
		handler.pageOneElements.aGlow = Child(h, "AGlow").AddComponent<UISprite>();
		handler.pageOneElements.dGlow = Child(h, "DGlow").AddComponent<UISprite>();
		handler.pageTwoElements = new TutorialHandler.PageTwoElements();
		handler.pageTwoElements.sprite = SpriteAnimator(h, "ShootingPlayer", "BlueIdleBackward");
		handler.pageTwoElements.spacebarGlow = Child(h, "SpacebarGlow").AddComponent<UISprite>();
		handler.pageThreeElements = new TutorialHandler.PageThreeElements();
		handler.pageThreeElements.playerSprite = SpriteAnimator(h, "StruckPlayer", "BlueIdleBackward");
		handler.pageThreeElements.energyMarkerSprite = Child(h, "EnergyMarker").AddComponent<ASprite>();
		handler.pageThreeElements.energyMarkerSprite.SpriteName = "Marker";
		string[] pages = { "First", "Second", "Third", "Fourth", "Fifth" };
		handler.anchors = new UIAnchor[pages.Length];
		// Index i gives Anchor(i+1) and a button Page(i+1) that calls ChangePage with the matching
		// word; for example i = 2 gives Page3 → ChangePage("Third").
		for(int i = 0; i < pages.Length; i++) {
			handler.anchors[i] = Child(h, "Anchor" + (i + 1)).AddComponent<UIAnchor>();
			Button(h, "Page" + (i + 1), handler, "ChangePage", pages[i]);
		}
		Button(h, "SkipButton", handler, "SkipTutorial");

		TutorialController controller = new GameObject("TutorialController").AddComponent<TutorialController>();
		GameObject root = Child(controller.gameObject, "Pages");
		controller.Pages = root.transform;
		GameObject[] page = new GameObject[5];
		for(int i = 0; i < page.Length; i++) {
			page[i] = Child(root, (i + 1).ToString());
			// Pages are laid out 1000 units apart in x: page "1" is at 0 and page "5" is at 4000.
			page[i].transform.localPosition = new Vector3(i * 1000, 0, 0);
		}
		Glow(Child(page[0], "Left"));
		Glow(Child(page[0], "Right"));
		GameObject run = Child(page[0], "Animation");
		Sprite(run, "corrida_", 4);
		run.AddComponent<UISpriteAnimation>().enabled = false;
		run.AddComponent<PauseAnimation>();
		Glow(Child(page[1], "Shoot"));
		Child(page[1], "AnimationIdle");
		Child(page[1], "AnimationArremesso").SetActive(false);
		Child(page[2], "AnimationCorrida");
		Child(page[2], "AnimationGolpeado").SetActive(false);
		GameObject vida = Child(page[2], "AnimationVida");
		// Six frames at 5 fps means 0.2 s per frame, so one loop takes 1.2 s. At the host's 1/30 s
		// frames, the sprite changes every sixth step.
		Sprite(vida, "vida_", 6);
		UISpriteAnimation life = vida.AddComponent<UISpriteAnimation>();
		life.namePrefix = "vida_";
		life.framesPerSecond = 5;
		// In its Start, UICenterOnChild centres on the first child, page "1", when nothing is
		// centred yet.
		root.AddComponent<UICenterOnChild>();

		GameObject buttons = Child(controller.gameObject, "Buttons");
		controller.Buttons = buttons.transform;
		Button(buttons, "ButtonPrev", controller, "MovePrevPage");
		Button(buttons, "ButtonNext", controller, "MoveNextPage");
		Button(buttons, "ButtonSkip", controller, "skipTutorial");
		// ButtonPlay starts inactive; only the other three buttons can be clicked at first.
		Button(buttons, "ButtonPlay", controller, "playGame").gameObject.SetActive(false);
	}

	/// <summary>
	/// Adds an inactive "Glow" child under the given key object.
	/// </summary>
	static void Glow(GameObject key) {
		Child(key, "Glow").SetActive(false);
	}

	/// <summary>
	/// A sprite animator looping that database sprite.
	/// </summary>
	static ASpriteAnimator SpriteAnimator(GameObject parent, string name, string sprite) {
		ASpriteAnimator animator = Child(parent, name).AddComponent<ASpriteAnimator>();
		animator.SpriteName = sprite;
		// Each sprite frame lasts 0.1 s, and the animator is playing from the start.
		animator.FrameDelay = 0.1f;
		animator.Playing = true;
		return animator;
	}

	/// <summary>
	/// Result and score labels, both sides' crests, the result buttons and the leaderboard button.
	/// </summary>
	static void GameOver() {
		GameOverManager manager = new GameObject("GameOver").AddComponent<GameOverManager>();
		GameObject go = manager.gameObject;
		manager.scoreBoard = Child(go, "ScoreBoard").AddComponent<UILabel>();
		manager.matchResult = Child(go, "MatchResult").AddComponent<UILabel>();
		manager.red = Crest(go, "Red");
		manager.blue = Crest(go, "Blue");
		Button(go, "PlayAgain", manager, "PlayAgain");
		Button(go, "MainMenuButton", manager, "MainMenu");
		Button(go, "Trailer", manager, "AbrirTrailer");
		Button(go, "Site", manager, "SiteFilme");
		// Each GameOver load makes its own GooglePlayServices object to receive the leaderboard
		// click.
		Button(go, "Leaderboard", new GameObject("GooglePlayServices").AddComponent<GooglePlayServices>(), "InitLeaderBoard");
	}

	static Transform Crest(GameObject parent, string name) {
		GameObject side = Child(parent, name);
		// Each side starts out showing Loser and Brasao; Winner and BrasaoEmpate are hidden until
		// the result is known.
		Child(side, "Winner").SetActive(false);
		Child(side, "Loser");
		Child(side, "Brasao");
		Child(side, "BrasaoEmpate").SetActive(false);
		return side.transform;
	}

	/// <summary>
	/// The sound button: AudioController on "SoundButton", its UIToggle on the child "SoundToggle".
	/// </summary>
	public static UIToggle SoundToggle(GameObject parent) {
		AudioController controller = Child(parent, "SoundButton").AddComponent<AudioController>();
		UIToggle toggle = Child(controller.gameObject, "SoundToggle").AddComponent<UIToggle>();
		// UIToggle.OnClick flips value before it runs onChange, so ToggleSound sees the new value.
		// value starts at startsActive, which is false unless set.
		toggle.onChange.Add(new EventDelegate(controller, "ToggleSound"));
		return toggle;
	}

	/// <summary>
	/// A new object under parent (a root object when parent is null).
	/// </summary>
	public static GameObject Child(GameObject parent, string name) {
		GameObject go = new GameObject(name);
		// A null parent leaves the object at the scene root.
		if(parent != null)
			go.transform.parent = parent.transform;
		return go;
	}

	/// <summary>
	/// A button on go whose click calls target's method.
	/// </summary>
	public static UIButton Button(GameObject go, MonoBehaviour target, string method) {
		UIButton button = go.AddComponent<UIButton>();
		button.onClick.Add(new EventDelegate(target, method));
		return button;
	}

	/// <summary>
	/// A new child button named name whose click calls target's method (with the argument when given).
	/// </summary>
	public static UIButton Button(GameObject parent, string name, MonoBehaviour target, string method) {
		return Button(Child(parent, name), target, method);
	}

	/// <summary>
	/// Because an argument is wired, EventDelegate looks up a method taking a single string
	/// parameter. If the target has only a parameterless method of that name, the click just logs a
	/// warning.
	/// </summary>
	public static UIButton Button(GameObject parent, string name, MonoBehaviour target, string method, string argument) {
		UIButton button = Child(parent, name).AddComponent<UIButton>();
		button.onClick.Add(new EventDelegate(target, method, argument));
		return button;
	}

	/// <summary>
	/// A GameMessage on go, clicked through its button, that sends functionName(argument) to target.
	/// </summary>
	public static GameMessage Message(GameObject go, GameObject target, string functionName, string argument) {
		GameMessage message = go.AddComponent<GameMessage>();
		message.functionName = functionName;
		message.target = target;
		message.argument = argument;
		// The button calls GameMessage's own SelectTeam, not the function named in functionName;
		// the three fields set above are what that component has to work with.
		Button(go, message, "SelectTeam");
		return message;
	}

	/// <summary>
	/// An Animation on go whose default clip is a blank one of that name and length in seconds.
	/// </summary>
	public static Animation Anim(GameObject go, string clip, float length) {
		Animation animation = go.AddComponent<Animation>();
		// Setting clip also adds it as a state under its name, so both Play() and Play(name) can
		// find it.
		animation.clip = Clip(clip, length);
		return animation;
	}

	/// <summary>
	/// A blank clip that lasts length seconds.
	/// </summary>
	public static AnimationClip Clip(string name, float length) {
		AnimationClip clip = new AnimationClip();
		clip.name = name;
		// The clip holds no curves; only its length matters, because AnimationState uses it to
		// time a non-looping play.
		clip.length = length;
		return clip;
	}

	/// <summary>
	/// A UISprite on go with a blank atlas holding prefix1..prefixN, showing the first.
	/// </summary>
	public static UISprite Sprite(GameObject go, string prefix, int frames) {
		UISprite sprite = go.AddComponent<UISprite>();
		// Every call makes a separate atlas named prefix + "Atlas"; sprites never share an atlas,
		// even when their prefixes are the same.
		GameObject atlas = Engine.Prefab(() => {
			GameObject a = new GameObject(prefix + "Atlas");
			a.AddComponent<UIAtlas>();
			return a;
		});
		sprite.atlas = atlas.GetComponent<UIAtlas>();
		for(int i = 1; i <= frames; i++) {
			// Names are 1-based with no padding, for example vida_1..vida_6. With frames = 0 the
			// list stays empty, but spriteName is still set to prefix + "1".
			sprite.atlas.spriteNames.Add(prefix + i);
		}
		sprite.spriteName = prefix + 1;
		return sprite;
	}
}
