using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The engine stand-in and the game keep static state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the host does (every scene and prefab registered, seed 1) at the given scene,
/// and drives it like a play script, keeping the transcript.
/// </summary>
public class Game
{
	public readonly List<string> Lines = new List<string>();

	public Game(string scene)
	{
		Engine.Reset();
		Engine.Output = Lines.Add;
		Random.seed = 1;
		Scenes.Register();
		GameplayScene.Register();
		if(scene != null)
		{
			Application.LoadLevel(scene);
			Engine.Step();
		}
	}

	public string Scene
	{
		get { return Application.loadedLevelName; }
	}

	public void Wait(float seconds)
	{
		for(int i = 0; i < (int)System.Math.Round(seconds * 30); i++)
			Engine.Step();
	}

	public void Press(KeyCode key)
	{
		Hold(key, 0);
	}

	public void Hold(KeyCode key, float seconds)
	{
		Engine.SetKey(key, true);
		Engine.Step();
		Wait(seconds);
		Engine.SetKey(key, false);
		Engine.Step();
	}

	/// <summary>Clicks the active object of that name as NGUI does.</summary>
	public void Click(string name)
	{
		GameObject go = GameObject.Find(name);
		Assert.True(go != null, "no active object " + name);
		go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		Engine.Step();
	}

	public bool Active(string name)
	{
		return GameObject.Find(name) != null;
	}

	/// <summary>True when a transcript line (after its time) is exactly this text.</summary>
	public bool Printed(string text)
	{
		return Lines.Exists(delegate(string l) { return l.Substring(l.IndexOf("] ") + 2) == text; });
	}

	public void NoExceptions()
	{
		Assert.DoesNotContain(Lines, delegate(string l) { return l.Contains("] exception "); });
	}
}
