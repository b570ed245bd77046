// Stand-in for the Unity engine (UnityEngine), which can't be had here: Time, Application, Input, Debug, PlayerPrefs, Resources and Social.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	/// <summary>Game time advances by deltaTime (1/30 s times timeScale) at the end of every frame.</summary>
	public static class Time
	{
		internal static double now;
		static float scale = 1f;

		public static float time { get { return (float)now; } }
		public static float deltaTime { get; internal set; } = Engine.FrameTime;
		public static float timeScale { get { return scale; } set { scale = Math.Max(0f, value); } }
		public static float realtimeSinceStartup { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public static class Application
	{
		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName { get; internal set; } = "";

		/// <summary>The scene (name matched without regard to case) loads at the start of the next frame.</summary>
		public static void LoadLevel(string name) { Engine.RequestLoad(name, -1); }
		public static AsyncOperation LoadLevelAsync(string levelName) { return Engine.RequestLoad(levelName, -1); }

		public static void Quit()
		{
			Engine.Print("quit");
			Engine.QuitRequested = true;
		}

		/// <summary>
		/// Only prints the URL to the transcript, unlike Unity, which opens it.
		/// </summary>
		public static void OpenURL(string url) { Engine.Print("url " + url); }
	}

	/// <summary>Keys set by Engine.SetKey; Down/Up hold on the frame after the change.</summary>
	public static class Input
	{
		public static bool GetKey(KeyCode key) { return Engine.keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return Engine.keys.Contains(key) && !Engine.lastKeys.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !Engine.keys.Contains(key) && Engine.lastKeys.Contains(key); }
		public static int touchCount { get { return Engine.Touches.Count; } }
		public static Touch GetTouch(int index) { return Engine.Touches[index]; }
	}

	/// <summary>Log output goes to the transcript.</summary>
	public static class Debug
	{
		public static void Log(object message) { Engine.Print("log " + Text(message)); }
		public static void LogWarning(object message) { Engine.Print("warning " + Text(message)); }
		public static void LogError(object message) { Engine.Print("error " + Text(message)); }
		public static void LogException(Exception exception) { Engine.Report(exception); }

		static string Text(object message) { return message == null ? "Null" : Convert.ToString(message, CultureInfo.InvariantCulture); }
	}

	/// <summary>Kept in memory for the run.</summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> data = new Dictionary<string, object>();

		public static int GetInt(string key, int defaultValue) { object v; return data.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static void SetInt(string key, int value) { data[key] = value; }
		public static string GetString(string key, string defaultValue) { object v; return data.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		public static void SetString(string key, string value) { data[key] = value; }
		public static bool HasKey(string key) { return data.ContainsKey(key); }
		public static void DeleteKey(string key) { data.Remove(key); }
		public static void DeleteAll() { data.Clear(); }
	}

	/// <summary>Prefabs registered by the host, data assets (`path.json`) and sound files under Engine.ResourcesFolder.</summary>
	public static class Resources
	{
		static readonly string[] audioExtensions = { ".wav", ".ogg", ".mp3", ".aif", ".aiff" };
		internal static readonly Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			GameObject prefab;
			if (Engine.prefabs.TryGetValue(path, out prefab)) return systemTypeInstance.IsInstanceOfType(prefab) ? prefab : null;
			string file = Path.Combine(Engine.ResourcesFolder, path);
			if (systemTypeInstance.IsAssignableFrom(typeof(AudioClip)))
				foreach (string ext in audioExtensions)
					if (File.Exists(file + ext)) return Clip(file + ext);
			if (typeof(ScriptableObject).IsAssignableFrom(systemTypeInstance) && File.Exists(file + ".json"))
				using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file + ".json")))
					return (Object)Read(doc.RootElement, systemTypeInstance);
			return null;
		}

		/// <summary>For AudioClip: one clip per sound file in the folder, named after the file.</summary>
		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			List<Object> found = new List<Object>();
			string dir = Path.Combine(Engine.ResourcesFolder, path);
			if (systemTypeInstance.IsAssignableFrom(typeof(AudioClip)) && Directory.Exists(dir))
			{
				string[] files = Directory.GetFiles(dir);
				Array.Sort(files, StringComparer.Ordinal);
				foreach (string f in files)
					if (Array.IndexOf(audioExtensions, Path.GetExtension(f).ToLowerInvariant()) >= 0) found.Add(Clip(f));
			}
			return found.ToArray();
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			// Finishes at once and frees nothing, unlike Unity, where the operation runs over time
			// and unloads unused assets.
			AsyncOperation op = new AsyncOperation();
			op.isDone = true;
			return op;
		}

		static AudioClip Clip(string file)
		{
			AudioClip clip;
			if (!clips.TryGetValue(file, out clip)) clips[file] = clip = new AudioClip(Path.GetFileNameWithoutExtension(file), 0f);
			return clip;
		}

		/// <summary>A JSON value as the given type; objects fill public fields (or settable properties) by name.</summary>
		static object Read(JsonElement e, Type t)
		{
			if (e.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (t == typeof(string)) return e.GetString();
			if (t.IsEnum) return e.ValueKind == JsonValueKind.String ? Enum.Parse(t, e.GetString(), true) : Enum.ToObject(t, e.GetInt64());
			if (t == typeof(bool)) return e.GetBoolean();
			if (t.IsPrimitive) return Convert.ChangeType(e.GetDouble(), t, CultureInfo.InvariantCulture);
			if (t.IsArray || Cloner.IsList(t))
			{
				Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
				IList list = t.IsArray ? (IList)Array.CreateInstance(et, e.GetArrayLength()) : (IList)Activator.CreateInstance(t);
				int i = 0;
				foreach (JsonElement item in e.EnumerateArray())
				{
					if (t.IsArray) list[i++] = Read(item, et);
					else list.Add(Read(item, et));
				}
				return list;
			}
			object o = typeof(ScriptableObject).IsAssignableFrom(t) ? ScriptableObject.CreateInstance(t) : Cloner.New(t);
			foreach (JsonProperty p in e.EnumerateObject())
			{
				FieldInfo f = t.GetField(p.Name, BindingFlags.Public | BindingFlags.Instance);
				PropertyInfo pi = f == null ? t.GetProperty(p.Name, BindingFlags.Public | BindingFlags.Instance) : null;
				if (f != null) f.SetValue(o, Read(p.Value, f.FieldType));
				else if (pi != null && pi.GetSetMethod(true) != null) pi.SetValue(o, Read(p.Value, pi.PropertyType));
			}
			return o;
		}
	}

	/// <summary>The social platform (leaderboards, achievements); by default a local one where nobody signs in.</summary>
	public static class Social
	{
		static ISocialPlatform active;

		public static ISocialPlatform Active
		{
			get { if (active == null) active = new LocalPlatform(); return active; }
			set { active = value; }
		}

		public static ILocalUser localUser { get { return Active.localUser; } }
		public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }

		class LocalPlatform : ISocialPlatform, ILocalUser
		{
			public ILocalUser localUser { get { return this; } }
			public bool authenticated { get { return false; } }
			public void Authenticate(Action<bool> callback) { if (callback != null) callback(false); }
			public void ReportScore(long score, string board, Action<bool> callback) { if (callback != null) callback(false); }
			public void ReportProgress(string achievementID, double progress, Action<bool> callback) { if (callback != null) callback(false); }
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportScore(long score, string board, Action<bool> callback);
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
	}
}
