/*
 * Xunit tests that each check one game part: sprite frames and animation, A* pathfinding, Task
 * coroutines, audio, field areas, timers and small helpers. Every test first constructs a Game and
 * only then builds its GameObjects, so the objects belong to that run. Time moves only when the
 * test asks: Engine.Step runs one frame of 1/30 s, g.Wait runs frames for a span of game time, and
 * g.Hold keeps a key down for a span. Several parts keep static state, such as
 * ASpriteDatabase.Instance, StringExtensions.CurrentText, GameOptions and the CopyToTemp store, so
 * the order of steps inside a test matters.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

// The parts that other code calls, one short test a part.

public class SpritePartTests
{
	/// <summary>Adds a three-frame sprite "Test3" (frames 16 px apart on the atlas) to the game's database.</summary>
	static void AddThreeFrameSprite()
	{
		// Takes the stored "Marker" entry and overwrites its frame array in place, so the copy and
		// Marker keep the same info object.
		ASpriteInfo info = ASpriteDatabase.Instance.GetSprite("Marker");
		AFrameInfo frame = info.Frames[0];
		info.Frames = new AFrameInfo[3];
		for(int i = 0; i < 3; i++)
		{
			// Frame i's rect starts 16 * i px from the atlas's left edge: frames 0, 1 and 2 sit at
			// x = 0, 16 and 32.
			frame.TextureRect = new Rect(16 * i, 0, 16, 16);
			info.Frames[i] = frame;
		}
		ASpriteDatabase.Instance.sprites["Test3"] = info;
	}

	[Fact]
	public void SetFrameClampsOutOfRangeFrames()
	{
		new Game(null);
		AddThreeFrameSprite();
		ASprite sprite = new GameObject("S").AddComponent<ASprite>();
		float width = ASpriteDatabase.Instance.GetSprite("Test3").Frames[0].Atlas.width;
		// Frame 7 is past the last frame (2), so the expected first UV x is frame 2's left edge,
		// 32 px divided by the atlas width.
		sprite.SetFrame("Test3", 7);
		Assert.Equal(32 / width, sprite.GetComponent<MeshFilter>().sharedMesh.uv[0].x, 4);
		// A negative frame is expected to clamp to frame 0, whose left edge is at UV x 0.
		sprite.SetFrame("Test3", -2);
		Assert.Equal(0, sprite.GetComponent<MeshFilter>().sharedMesh.uv[0].x, 4);
	}

	[Theory]
	[InlineData(SpriteLoopMode.Loop, "1,2,0,1,2,0", true)]
	[InlineData(SpriteLoopMode.Once, "1,2,2,2,2,2", false)]
	[InlineData(SpriteLoopMode.PingPong, "1,2,1,0,1,2", true)]
	[InlineData(SpriteLoopMode.PingPongOnce, "1,2,1,0,0,0", false)]
	public void AnimatorStepsFramesByLoopMode(SpriteLoopMode mode, string frames, bool playing)
	{
		new Game(null);
		AddThreeFrameSprite();
		ASpriteAnimator anim = new GameObject("A").AddComponent<ASpriteAnimator>();
		// A delay just under a frame's 1/30 s: one step a frame.
		anim.SetAnimation("Test3", 0.033f, mode);
		List<string> seen = new List<string>();
		for(int i = 0; i < 6; i++)
		{
			Engine.Step();
			seen.Add(anim.CurrentFrame.ToString());
		}
		Assert.Equal(frames, string.Join(",", seen));
		Assert.Equal(playing, anim.Playing);
	}

	[Fact]
	public void PingPongStaysOnASingleFrame()
	{
		Game g = new Game(null);
		ASpriteAnimator anim = new GameObject("A").AddComponent<ASpriteAnimator>();
		anim.SetAnimation("Marker", 0.033f, SpriteLoopMode.PingPong);
		g.Wait(0.1f);
		// The test takes Marker to be a single frame; PingPong on it keeps playing on frame 0.
		Assert.True(anim.Playing && anim.CurrentFrame == 0);
		anim.SetAnimation("Marker", 0.033f, SpriteLoopMode.PingPongOnce);
		g.Wait(0.1f);
		// PingPongOnce on the same sprite is expected to stop on frame 0.
		Assert.True(!anim.Playing && anim.CurrentFrame == 0);
		// Checks that no exception was reported while the animation turned on its only frame.
		g.NoExceptions();
	}

	[Fact]
	public void EverySpriteNameThePlayersBuildIsInTheDatabase()
	{
		new Game(null);
		Jogador player = new GameObject("P").AddComponent<Jogador>();
		Ball ball = new GameObject("B").AddComponent<Ball>();
		System.Type type = typeof(MachadobolPlayer);
		// getSpriteName and the SpriteName enum are non-public, so they are reached by reflection.
		MethodInfo getName = type.GetMethod("getSpriteName", BindingFlags.Instance | BindingFlags.NonPublic);
		List<string> missing = new List<string>();
		// Tries every team, direction, carried or empty ball and SpriteName value, so every name
		// the method can build is looked up.
		foreach(Team team in new Team[] { Team.Red, Team.Blue })
			foreach(Directions d in System.Enum.GetValues(typeof(Directions)))
				foreach(Ball carried in new Ball[] { null, ball })
					foreach(object name in System.Enum.GetValues(type.GetNestedType("SpriteName", BindingFlags.NonPublic)))
					{
						type.GetProperty("MyTeam").SetValue(player, team);
						type.GetProperty("CurrentDirection").SetValue(player, d);
						// A null _ball stands for a player that carries no ball.
						type.GetField("_ball", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(player, carried);
						string sprite = (string)getName.Invoke(player, new object[] { name });
						if(!ASpriteDatabase.Instance.sprites.ContainsKey(sprite))
							missing.Add(sprite);
					}
		// Missing names are gathered, not asserted one by one, so a failure lists all of them at
		// once.
		Assert.Empty(missing);
	}
}

public class PathfindingPartTests
{
	/// <summary>
	/// Puts a node at (x, 0, z) with an empty neighbour list and registers it in the path's
	/// NodeList, which AStar searches.
	/// </summary>
	static NodeTransform Node(NavigationPath nav, float x, float z)
	{
		NodeTransform n = new GameObject("Node").AddComponent<NodeTransform>();
		n.transform.position = new Vector3(x, 0, z);
		n.Neighbours = new List<NodeTransform>();
		nav.NodeList.Add(n);
		return n;
	}

	/// <summary>
	/// Links go both ways, so every edge can be walked in either direction.
	/// </summary>
	static void Link(NodeTransform a, NodeTransform b)
	{
		a.Neighbours.Add(b);
		b.Neighbours.Add(a);
	}

	[Fact]
	public void AStarFindsTheShortestWayAndAPartialOneToAnUnreachableNode()
	{
		new Game(null);
		NavigationPath nav = new GameObject("Nav").AddComponent<NavigationPath>();
		nav.NodeList = new List<NodeTransform>();
		NodeTransform s = Node(nav, 0, 0), t = Node(nav, 10, 0);
		NodeTransform far = Node(nav, 5, 8), b = Node(nav, 7, -2), c = Node(nav, 3, -2), trap = Node(nav, 2, 3);
		NodeTransform island = Node(nav, 30, 30);
		// Fewest hops: over far (18.9) or trap (12.1); nearest to the start first: trap; shortest: b, c (11.2).
		Link(t, far); Link(far, s);
		Link(t, trap); Link(trap, s);
		Link(t, b); Link(b, c); Link(c, s);

		Vector3 from = new Vector3(-0.5f, 0, 0), to = new Vector3(30.5f, 0, 30);
		// island has no links. The expected result for an unreachable goal is the start point
		// alone, with no partial way through the nodes.
		Assert.Equal(new Vector3[] { from }, nav.AStar(from, to));

		to = new Vector3(10.5f, 0, 0);
		// The result starts with the query point itself in place of the start node s and ends with
		// the query point in place of t. Only the nodes in between appear as positions: c, then b.
		Assert.Equal(new Vector3[] { from, c.position, b.position, to }, nav.AStar(from, to));

		// Over e and d, d turns out cheaper after it was opened over m: it must move up the open
		// heap before k is taken, or the search closes k and ends on the way over m.
		nav.NodeList.Clear();
		s = Node(nav, 0, 12);
		t = Node(nav, 12, 0);
		NodeTransform k = Node(nav, 9, 12), d = Node(nav, 15, 12), e = Node(nav, 12, 8), m = Node(nav, 3, 12), dead = Node(nav, 12, 4);
		Link(s, k); Link(t, dead); Link(t, e); Link(t, m);
		Link(k, d); Link(k, m); Link(d, e); Link(d, m);
		// Worked costs: s, k, d, e, t is 9 + 6 + 5 + 8 = 28, while s, k, m, t is 9 + 6 + 15 = 30.
		// dead hangs off t and leads nowhere.
		Assert.Equal(new Vector3[] { s.position, k.position, d.position, e.position, t.position }, nav.AStar(s.position, t.position));
	}
}

public class TaskPartTests
{
	/// <summary>
	/// Shared by the coroutines of one test. Xunit makes a new class instance for each test, so it
	/// starts at 0.
	/// </summary>
	int ticks;

	/// <summary>
	/// Counts one tick per frame, for a given number of frames.
	/// </summary>
	IEnumerator Tick(int times)
	{
		for(int i = 0; i < times; i++)
		{
			ticks++;
			yield return null;
		}
	}

	int ticksWhenWaited = -1;

	/// <summary>
	/// Records the tick count at the moment Task.Wait lets this coroutine go on.
	/// </summary>
	IEnumerator AfterWaiting(Task task)
	{
		yield return Task.Wait(task);
		ticksWhenWaited = ticks;
	}

	[Fact]
	public void TaskRunsPausesStopsAndReportsHowItFinished()
	{
		new Game(null);
		List<bool> finished = new List<bool>();
		// The one-argument constructor starts the task at once; two steps later it is expected to
		// be running.
		Task task = new Task(Tick(5));
		task.Finished += finished.Add;
		Engine.Step();
		Engine.Step();
		Assert.True(task.Running);
		task.Pause();
		int before = ticks;
		for(int i = 0; i < 5; i++)
			Engine.Step();
		// While paused, no ticks are expected to happen over five frames.
		Assert.Equal(before, ticks);
		task.Unpause();
		for(int i = 0; i < 10; i++)
			Engine.Step();
		Assert.Equal(5, ticks);
		Assert.False(task.Running);
		// Finished is expected to fire once, with false, for a task that ran to its end.
		Assert.Equal(new bool[] { false }, finished);

		ticks = 0;
		// With false the task is made stopped; no tick is expected until Start is called.
		Task stopped = new Task(Tick(1000), false);
		stopped.Finished += finished.Add;
		Engine.Step();
		Assert.Equal(0, ticks);
		stopped.Start();
		Engine.Step();
		Engine.Step();
		stopped.Stop();
		int atStop = ticks;
		Engine.Step();
		Engine.Step();
		Assert.True(atStop > 0);
		Assert.Equal(atStop, ticks);
		Assert.False(stopped.Running);
		// A task ended by Stop is expected to report true, after the earlier false.
		Assert.Equal(new bool[] { false, true }, finished);

		// A coroutine waiting on a task goes on once the task has finished.
		ticks = 0;
		new Task(AfterWaiting(new Task(Tick(45))));
		for(int i = 0; i < 120; i++)
			Engine.Step();
		// Tick(45) needs 45 frames, well inside the 120 stepped. The waiter is expected to see all
		// 45 ticks, so it resumes only after the last one.
		Assert.Equal(45, ticksWhenWaited);
	}
}

public class AudioPartTests
{
	/// <summary>
	/// Loads the clip from Resources under "Sounds/"; a null name leaves the source without a clip.
	/// </summary>
	static AudioSource Source(string clip)
	{
		AudioSource a = new GameObject("Source").AddComponent<AudioSource>();
		if(clip != null)
			a.clip = (AudioClip)Resources.Load("Sounds/" + clip, typeof(AudioClip));
		return a;
	}

	[Fact]
	public void AudioCenterReusesIdleSourcesAndDestroysWhenDone()
	{
		Game g = new Game(null);
		Object.Instantiate(Resources.Load("AudioCenter"));
		AudioCenter.Play("loop_torcida_todo_jogo", true);
		AudioCenter.Play("narracao_1", false);
		AudioCenter.Play("narracao_2", false);
		// Three plays, one looping and two not, are expected to leave two AudioInstances.
		// narracao_2 is expected to reuse the source narracao_1 played on, so narracao_1 no longer
		// matches any instance.
		Assert.Equal(2, Object.FindObjectsOfType(typeof(AudioInstance)).Length);
		Assert.Empty(AudioCenter.GetInstancesByClipName("narracao_1"));
		Assert.Single(AudioCenter.GetInstancesByClipName("narracao_2"));
		Assert.True(g.Printed("sound narracao_2"));
		// A clip name that AudioCenter does not know is expected to throw KeyNotFoundException.
		Assert.Throws<KeyNotFoundException>(delegate { AudioCenter.Play("no_such_clip", false); });

		AudioCenter.Play("narracao_3", false, true);
		Engine.Step();
		// With the third argument true, the narracao_3 instance is expected to be gone after one
		// frame, leaving only the looping crowd sound.
		Assert.Single(Object.FindObjectsOfType(typeof(AudioInstance)));
		Assert.Empty(AudioCenter.GetInstancesByClipName("narracao_3"));
		Assert.Single(AudioCenter.GetInstancesByClipName("loop_torcida_todo_jogo"));

		// A stopped source has no clip and matches no name.
		AudioCenter.GetInstancesByClipName("loop_torcida_todo_jogo")[0].Stop(0.1f);
		g.Wait(0.2f);
		Assert.Empty(AudioCenter.GetInstancesByClipName("loop_torcida_todo_jogo"));
	}

	[Fact]
	public void SourceExtensionsFadeSwitchClipsAndRespectTheMusicOption()
	{
		Game g = new Game(null);
		Object.Instantiate(Resources.Load("AudioCenter"));
		AudioSource fading = Source("narracao_1");
		new Task(fading.ChangeVolumeOverTime(0.2f, 0.2f, 0.8f, 1f));
		g.Wait(0.7f);
		// Midway through the fade the volume is expected to be between 0.35 and 0.65, and it must
		// end exactly on 0.8.
		Assert.InRange(fading.volume, 0.35f, 0.65f);
		g.Wait(1);
		Assert.Equal(0.8f, fading.volume);

		AudioSource music = Source("musica_menus");
		new Task(music.ChangeBetweenClips("musica_gameplay", 1f, 0.5f));
		g.Wait(2);
		Assert.Equal("musica_gameplay", music.clip.name);
		Assert.True(music.isPlaying);
		// After the switch the new clip is expected to be playing at volume 0.5.
		Assert.Equal(0.5f, music.volume);

		AudioClip tutorial = (AudioClip)Resources.Load("Sounds/musica_tutorial", typeof(AudioClip));
		AudioSource off = Source(null), on = Source(null);
		GameOptions.Music = false;
		off.Play(tutorial, AudioSourceExtensions.Sound.Music);
		// With GameOptions.Music off, a clip played as Music is not set, while the same clip
		// played as Audio is.
		Assert.Null(off.clip);
		off.Play(tutorial, AudioSourceExtensions.Sound.Audio);
		Assert.Equal(tutorial, off.clip);
		GameOptions.Music = true;
		on.Play(tutorial, AudioSourceExtensions.Sound.Music);
		Assert.Equal(tutorial, on.clip);
	}
}

public class FieldAreaPartTests
{
	static FieldArea Area(string name, Vector3 min, Vector3 max, Transform follow)
	{
		FieldArea a = new FieldArea();
		a.Name = name;
		a.Follow = follow;
		a.MinPosition = min;
		a.MaxPosition = max;
		return a;
	}

	[Fact]
	public void RandomPositionsStayInTheAreaThatMayFollowATransform()
	{
		new Game(null);
		Transform holder = new GameObject("Holder").transform;
		holder.position = new Vector3(5, 0, 5);
		FieldAreas areas = new GameObject("FieldAreas").AddComponent<FieldAreas>();
		// The moving area is set up while holder is at (5, 0, 5); its corners then move with
		// holder.
		FieldArea moving = Area("BlueMoving", new Vector3(6, 1, 6), new Vector3(8, 1, 7), holder);
		areas.fieldAreas = new FieldArea[] {
			Area("RedLeft", new Vector3(-10, 0, -5), new Vector3(-8, 0, 5), null),
			Area("RedRight", new Vector3(8, 0, -5), new Vector3(10, 0, 5), null),
			moving };

		for(int i = 0; i < 20; i++)
		{
			Vector3 p = FieldAreas.GetRandomPositionOverField("RedRight");
			// Both corners of RedRight have y 0, so every random point must have y exactly 0.
			Assert.True(p.x >= 8 && p.x <= 10 && p.z >= -5 && p.z <= 5 && p.y == 0, p.ToString());
		}
		// From the right, the farther field is the left one.
		Assert.True(FieldAreas.GetRandomPositionOverFartherField(new Vector3(9, 0, 0)).x <= -8);
		FieldArea[] red = FieldAreas.GetAreasWhichContains("Red");
		// The two red areas are expected to come back in array order.
		Assert.Equal(new string[] { "RedLeft", "RedRight" }, new string[] { red[0].Name, red[1].Name });

		holder.position = new Vector3(-5, 0, 0);
		// Worked: holder moved from (5, 0, 5) to (-5, 0, 0), a shift of (-10, 0, -5). Min (6, 1,
		// 6) becomes (-4, 1, 1) and max (8, 1, 7) becomes (-2, 1, 2).
		Assert.Equal(new Vector3(-4, 1, 1), moving.MinPosition);
		Assert.Equal(new Vector3(-2, 1, 2), moving.MaxPosition);
		Vector3 q = FieldAreas.GetRandomPositionOverField("BlueMoving");
		Assert.True(q.x >= -4 && q.x <= -2 && q.z >= 1 && q.z <= 2, q.ToString());
	}
}

public class TimerPartTests
{
	[Fact]
	public void TimerCountsDownOnceTurnsRedAtHalfAMinuteAndPauses()
	{
		Game g = new Game(null);
		GameManager.InvokeOnGamePaused(false, PauseReason.Movie);
		// Minutes and seconds are both shown with two digits.
		Assert.Equal("05:07", new Timer(5, 7).ToString());
		Timer timer = new Timer(0, 32);
		timer.timePointer = new GameObject("Pointer").AddComponent<UISprite>();
		timer.timerFill = new GameObject("Fill").AddComponent<UISprite>();
		int completed = 0;
		timer.CountDown(delegate { completed++; });
		Engine.Step();
		Engine.Step();
		// Two frames after starting from 32 s, the display is expected to read 00:31.
		Assert.Equal("00:31", timer.ToString());
		// A second CountDown while one is running is expected neither to restart nor to speed the
		// count. The end callback runs once in all, as completed shows below.
		timer.CountDown(delegate { completed++; });
		g.Wait(0.5f);
		Assert.Equal("00:31", timer.ToString());
		Assert.NotEqual(Color.red, timer.timerFill.color);
		g.Wait(0.6f);
		Assert.Equal("00:30", timer.ToString());
		// timerFill is expected to turn red once the display reaches 00:30.
		Assert.Equal(Color.red, timer.timerFill.color);

		timer.Paused = true;
		g.Wait(3);
		// Three seconds while paused are expected to leave the display unchanged.
		Assert.Equal("00:30", timer.ToString());
		timer.Paused = false;
		g.Wait(28.5f);
		Assert.Equal("00:01", timer.ToString());
		Assert.Equal(0, completed);
		g.Wait(2);
		Assert.Equal("00:00", timer.ToString());
		// The end is expected to be reported exactly once, on reaching 00:00.
		Assert.Equal(1, completed);
	}

	[Fact]
	public void LevelSettingsCountsDownOnceAndCapsTheBallCount()
	{
		Game g = new Game(null);
		LevelSettings level = new LevelSettings();
		level.levelTimeInSeconds = 66;
		level.ballNumber = 2;
		UIPanel host = new GameObject("Host").AddComponent<UIPanel>();
		level.CountDown(host);
		// As with Timer, a second CountDown is expected to change nothing.
		level.CountDown(host);
		// Here minutes have no leading zero: 66 s is shown as "1:05" right after starting.
		Assert.Equal("1:05", level.ToString());
		Assert.False(level.TimeHasEnded);
		g.Wait(64.5f);
		Assert.Equal("0:01", level.ToString());
		g.Wait(1);
		Assert.True(level.TimeHasEnded);

		level.IncreaseAcquiredBallNumber();
		Assert.False(level.ObjectiveReached);
		level.IncreaseAcquiredBallNumber();
		level.IncreaseAcquiredBallNumber();
		// Three acquired balls against a ballNumber of 2 are expected to cap CurrentBallNumber at
		// 2.
		Assert.Equal(2, level.CurrentBallNumber);
		Assert.True(level.ObjectiveReached);
	}
}

public class HelperPartTests
{
	public class CopySettings : ScriptableObject
	{
		public int speed;
		/// <summary>
		/// Private, but reachable through the public Weight property.
		/// </summary>
		float weight;
		[Uncopyable] public string id;

		public float Weight { get { return weight; } set { weight = value; } }
	}

	public class TextSettings : ScriptableObject
	{
		public string speed;
		public float weight;
	}

	[Fact]
	public void DoIfConditionRunsOnlyWhenTheConditionHasTheValue()
	{
		bool condition = false;
		int runs = 0;
		// Each Test call runs its action only when the condition returns the value given as the
		// third argument.
		DoIfCondition whenTrue = new DoIfCondition(delegate { return condition; }, delegate { runs++; }, true);
		DoIfCondition whenFalse = new DoIfCondition(delegate { return condition; }, delegate { runs += 10; }, false);
		whenTrue.Test();
		whenFalse.Test();
		// With the condition false, only whenFalse runs: runs is 10.
		Assert.Equal(10, runs);
		condition = true;
		whenTrue.Test();
		whenFalse.Test();
		// With the condition true, only whenTrue runs: 10 + 1 = 11.
		Assert.Equal(11, runs);
	}

	[Fact]
	public void DoWhenButtonPressedRunsOnceOnTheKeyUnlessStopped()
	{
		Game g = new Game(null);
		int space = 0, stopped = 0;
		new DoWhenButtonPressed(KeyCode.Space, delegate { space++; });
		DoWhenButtonPressed other = new DoWhenButtonPressed(KeyCode.G, delegate { stopped++; });
		g.Wait(0.2f);
		Assert.Equal(0, space);
		// Stopped before G is ever pressed, so its action never runs.
		other.StopUpdate();
		g.Hold(KeyCode.Space, 0.2f);
		g.Hold(KeyCode.Space, 0.2f);
		g.Hold(KeyCode.G, 0.2f);
		// Space is held twice, yet its action is expected to have run once.
		Assert.Equal(1, space);
		Assert.Equal(0, stopped);
	}

	[Fact]
	public void CopyTempCopiesFieldsByNameButNotUncopyableOnes()
	{
		CopySettings from = ScriptableObject.CreateInstance<CopySettings>(), to = ScriptableObject.CreateInstance<CopySettings>();
		from.speed = 5;
		from.Weight = 2.5f;
		from.id = "from";
		to.id = "to";
		// The temp store keeps the values from this call. CopyFromTemp on another object, even of
		// another type, reads from it.
		from.CopyToTemp();
		to.CopyFromTemp();
		Assert.Equal(5, to.speed);
		Assert.Equal(2.5f, to.Weight);
		// id is marked [Uncopyable], so to keeps its own value.
		Assert.Equal("to", to.id);

		// A field that can't take the value, here still null, is passed over; the rest is copied.
		TextSettings text = ScriptableObject.CreateInstance<TextSettings>();
		text.CopyFromTemp();
		Assert.Null(text.speed);
		Assert.Equal(2.5f, text.weight);
	}

	[Fact]
	public void CoroutineExtensionsRevealTextScaleMoveAndFade()
	{
		Game g = new Game(null);
		new Task(StringExtensions.Write("GOL", 0.9f));
		Transform scaled = new GameObject("Scaled").transform, moved = new GameObject("Moved").transform;
		new Task(scaled.Scale(new Vector3(4, 4, 4), 6));
		new Task(moved.Move(new Vector3(3, 0, 4), 0.5f));
		UIPanel panel = new GameObject("Panel").AddComponent<UIPanel>();
		new Task(panel.LerpAlpha(1, 0.2f, 1));
		Engine.Step();
		Engine.Step();
		// After two frames the written text is expected to show its first letter.
		Assert.Equal("G", StringExtensions.CurrentText);
		g.Wait(0.4f);
		Assert.Equal("GO", StringExtensions.CurrentText);
		Assert.InRange(panel.alpha, 0.3f, 0.9f);
		g.Wait(1);
		Assert.Equal("GOL", StringExtensions.CurrentText);
		// Scale stops once within length 1 of the target.
		Assert.InRange(scaled.localScale.x, 3.4f, 3.7f);
		// Unlike Scale, Move and LerpAlpha are expected to land exactly on their targets.
		Assert.Equal(new Vector3(3, 0, 4), moved.position);
		Assert.Equal(0.2f, panel.alpha);
	}

	[Fact]
	public void AnimationPlaysBackwardsFromTheEnd()
	{
		new Game(null);
		Animation anim = new GameObject("Anim").AddComponent<Animation>();
		AnimationClip clip = new AnimationClip();
		clip.name = "Open";
		clip.length = 2;
		anim.Play(clip, 1.5f, true);
		// Playing backwards starts at the clip's end (length 2) with the speed negated.
		Assert.Equal(2, anim["Open"].time);
		Assert.Equal(-1.5f, anim["Open"].speed);
		Assert.True(anim.IsPlaying("Open"));
		anim.Play(clip, 1.5f, false);
		Assert.Equal(1.5f, anim["Open"].speed);
	}

	[Fact]
	public void UtilityReusesOneTransformAndNamesTheLoadedLevel()
	{
		new Game("MainMenu");
		Transform first = Utility.InstantiateTransform(new Vector3(1, 0, 0));
		Transform second = Utility.InstantiateTransform(new Vector3(2, 0, 0));
		// Both calls are expected to give back the same transform, placed at the latest position.
		Assert.Same(first, second);
		Assert.Equal(new Vector3(2, 0, 0), second.position);
		// Game("MainMenu") starts on that level, and Utility is expected to map its name to
		// Utility.Level.MainMenu.
		Assert.Equal(Utility.Level.MainMenu, Utility.LastLoadedLevel);
	}

	[Fact]
	public void BoxColliderFollowsTheSpriteHolderScale()
	{
		new Game(null);
		GameObject go = new GameObject("Player");
		BoxCollider box = go.AddComponent<BoxCollider>();
		Transform holder = new GameObject("spriteHolder").transform;
		holder.parent = go.transform;
		go.AddComponent<AjustaBoxCollider>();
		holder.localScale = new Vector3(2, 1, 3);
		Engine.Step();
		// One frame after the child "spriteHolder" is rescaled, the box size is expected to equal
		// that child's localScale.
		Assert.Equal(new Vector3(2, 1, 3), box.size);
	}

	[Fact]
	public void GoalForceFieldPullsOnlyTaggedBodiesTowardItsTarget()
	{
		new Game(null);
		GameObject field = new GameObject("ForceField");
		field.AddComponent<SphereCollider>().isTrigger = true;
		field.GetComponent<SphereCollider>().radius = 3;
		GoalForceField force = field.AddComponent<GoalForceField>();
		force.tagFilter = "Ball";
		force.target = new GameObject("Target").transform;
		// The ball is tagged "Ball" and the player "Player"; only the ball matches tagFilter.
		Rigidbody ball = Body("Ball", new Vector3(2, 0, 0)), player = Body("Player", new Vector3(0, 0, 2));
		Engine.Step();
		// Target sits at the origin and the ball at (2, 0, 0), so the pull points along -x; the
		// player is expected to stay still.
		Assert.Equal(new Vector3(-8, 0, 0), ball.velocity);
		Assert.Equal(Vector3.zero, player.velocity);
	}

	/// <summary>
	/// Gravity is off so that any velocity can only come from the force field. The unit box lets
	/// the physics stub see the body inside the trigger.
	/// </summary>
	static Rigidbody Body(string tag, Vector3 position)
	{
		GameObject go = new GameObject(tag);
		go.tag = tag;
		go.transform.position = position;
		go.AddComponent<BoxCollider>();
		Rigidbody rb = go.AddComponent<Rigidbody>();
		rb.useGravity = false;
		return rb;
	}

	[Fact]
	public void GameOptionsKeepsTheFirstAndGivesEachTeamItsControls()
	{
		new Game(null);
		// Made before the kept one, so the search may find the duplicate first.
		GameObject second = new GameObject("GameOptions");
		GameObject first = new GameObject("GameOptions");
		first.tag = "GameOptions";
		first.AddComponent<GameOptions>();
		GameOptions.PlayerControls p1 = GameOptions.P1Controls;
		// P1's controls are expected to serve the Blue team and P2's the Red team.
		Assert.Same(p1, GameOptions.GetControls(Team.Blue));
		Assert.Same(GameOptions.P2Controls, GameOptions.GetControls(Team.Red));
		Assert.Equal(KeyCode.A, GameOptions.GetControls(Team.Red).Left);

		second.tag = "GameOptions";
		second.AddComponent<GameOptions>();
		Engine.Step();
		// After one frame the duplicate's GameObject is expected to be destroyed, so it compares
		// equal to null. The first survives with the same P1Controls object.
		Assert.True(second == null);
		Assert.True(first != null);
		Assert.Same(p1, GameOptions.P1Controls);
	}
}
