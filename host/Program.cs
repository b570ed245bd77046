using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// The start: registers the scenes and prefabs, opens the main menu and plays a play script, one
/// command a line (see example.txt). Frames are a fixed 1/30 s of real time.
/// </summary>
public static class Program {

	const float FrameTime = 1f / 30f;

	public static int Main(string[] args) {
		string path = null;
		int seed = 1;
		for(int i = 0; i < args.Length; i++) {
			if(args[i] == "--seed" && i + 1 < args.Length && int.TryParse(args[i + 1], NumberStyles.Integer, CultureInfo.InvariantCulture, out seed))
				i++;
			else
				path = args[i];
		}
		if(path == null || !File.Exists(path)) {
			System.Console.Error.WriteLine("usage: Host PLAYSCRIPT [--seed N]");
			return 1;
		}
		string[] lines = File.ReadAllLines(path);

		UnityEngine.Random.seed = seed;
		Scenes.Register();
		GameplayScene.Register();
		Application.LoadLevel("MainMenu");
		Engine.Step();
		for(int n = 0; n < lines.Length && !Engine.QuitRequested; n++) {
			Run(lines[n], n + 1);
		}
		return 0;
	}

	/// <summary>
	/// Runs one line of the play script; a line it can't read is reported and skipped.
	/// </summary>
	static void Run(string line, int number) {
		int comment = line.IndexOf('#');
		string text = (comment >= 0 ? line.Substring(0, comment) : line).Trim();
		string[] words = text.Split((char[])null, System.StringSplitOptions.RemoveEmptyEntries);
		if(words.Length == 0)
			return;
		string command = words[0].ToLowerInvariant();
		string rest = text.Substring(words[0].Length).Trim();
		float seconds;
		KeyCode key;

		if(command == "wait" && words.Length == 2 && Seconds(words[1], out seconds)) {
			Frames(seconds);
		}
		else if(command == "press" && words.Length == 2 && Key(words[1], out key)) {
			Engine.Print(text);
			Engine.SetKey(key, true);
			Engine.Step();
			Engine.SetKey(key, false);
			Engine.Step();
		}
		else if(command == "hold" && words.Length == 3 && Key(words[1], out key) && Seconds(words[2], out seconds)) {
			Engine.Print(text);
			Engine.SetKey(key, true);
			Frames(seconds);
			Engine.SetKey(key, false);
			Engine.Step();
		}
		else if(command == "click" && rest.Length > 0) {
			Click(rest);
		}
		else if((command == "suspend" || command == "resume") && words.Length == 1) {
			Engine.Print(command);
			Engine.Pause(command == "suspend");
		}
		else if(command == "show" && words.Length == 1) {
			Show();
		}
		else {
			Engine.Print("error play script line " + number + ": " + text);
		}
	}

	static bool Seconds(string word, out float seconds) {
		return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) && seconds >= 0;
	}

	static bool Key(string word, out KeyCode key) {
		return System.Enum.TryParse<KeyCode>(word, true, out key) && System.Enum.IsDefined(typeof(KeyCode), key) && !char.IsDigit(word[0]);
	}

	/// <summary>
	/// Runs frames for that many seconds of real time, stopping early once the game quits.
	/// </summary>
	static void Frames(float seconds) {
		int frames = (int)System.Math.Round(seconds / FrameTime);
		for(int i = 0; i < frames && !Engine.QuitRequested; i++) {
			Engine.Step();
		}
	}

	/// <summary>
	/// Clicks the active object of that name as NGUI does: its button or toggle gets OnClick.
	/// </summary>
	static void Click(string name) {
		Engine.Print("click " + name);
		GameObject go = GameObject.Find(name);
		if(go == null || !go.activeInHierarchy) {
			Engine.Print("no object " + name);
			return;
		}
		go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		Engine.Step();
	}

	/// <summary>
	/// Prints the screen as text: every active object with its position, then every active label.
	/// </summary>
	static void Show() {
		Engine.Print("show");
		foreach(Object o in Object.FindObjectsOfType(typeof(GameObject))) {
			GameObject go = (GameObject)o;
			if(!go.activeInHierarchy)
				continue;
			Vector3 p = go.transform.position;
			Engine.Output(string.Format(CultureInfo.InvariantCulture, "  object {0} ({1:0.00}, {2:0.00}, {3:0.00})", go.name, p.x, p.y, p.z));
		}
		foreach(Object o in Object.FindObjectsOfType(typeof(UILabel))) {
			UILabel label = (UILabel)o;
			if(label.enabled && label.gameObject.activeInHierarchy)
				Engine.Output("  label " + label.name + ": " + label.text);
		}
	}
}
