// Stand-in for the Unity engine (UnityEngine), which can't be had here: Engine, the driver that Unity itself would be (scenes, prefabs, frame loop, input), plus the lifecycle machinery.
//
// Internal interface for the other stand-in files (math/physics/audio/rendering, NGUI, Play Games):
// - GameObject.live: every live GameObject (no templates, not destroyed) in creation order, inactive ones too;
//   don't modify it. GameObject.LiveActive() returns a fresh list of those active in the hierarchy.
// - go.GetComponents<T>(), GetComponent<T>(), go.layer, go.tag, go.activeInHierarchy, go.transform;
//   Transform.position, localScale, lossyScale, rotation, forward.
// - go.SendMessage(name, arg, SendMessageOptions.DontRequireReceiver): calls the method (private or inherited,
//   0 or 1 parameter) on every MonoBehaviour of the object; exceptions are caught and printed. Use it for
//   OnCollisionEnter/Stay/Exit and OnTriggerEnter/Stay/Exit.
// - Engine.Print(text) writes a transcript line; Engine.Report(exception) prints the `exception ...` line.
// - Physics.Step(Time.deltaTime) is called once a frame before Update, only while deltaTime > 0.
// - Lifecycle methods and messages go to MonoBehaviours only; other components get no per-frame call.
// - Instantiate makes components with Activator.CreateInstance(type, true) and copies every instance field of a
//   stand-in class except [NonSerialized] ones (Object references inside the copied hierarchy remapped, arrays,
//   List<T> and stand-in/[Serializable] classes copied, other references such as dictionaries shared).
// - Resources makes sound clips with `new AudioClip(name, 0f)`.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>Drives the engine from a host or a test: scenes, prefabs, frames, keys and touches.</summary>
	public static class Engine
	{
		internal const float FrameTime = 1f / 30f;

		class Scene
		{
			public string name;
			public int index;
			public Action build;
		}

		static readonly List<Scene> scenes = new List<Scene>();
		static Scene pendingScene;
		static AsyncOperation pendingLoad;
		static int templateDepth;
		static bool building;
		static List<GameObject> sleepers = new List<GameObject>();
		static List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
		static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
		static readonly Dictionary<(Type, string), MethodInfo> hooks = new Dictionary<(Type, string), MethodInfo>();
		internal static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), lastKeys = new HashSet<KeyCode>();

		/// <summary>What Input.touchCount and Input.GetTouch read.</summary>
		public static List<Touch> Touches = new List<Touch>();

		/// <summary>Set by Application.Quit.</summary>
		public static bool QuitRequested;

		/// <summary>Gets each whole transcript line.</summary>
		public static Action<string> Output = Console.WriteLine;

		public static string ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");

		/// <summary>Writes `[T] text` (T = Time.time) to Output.</summary>
		public static void Print(string text)
		{
			Output("[" + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + "] " + text);
		}

		/// <summary>build makes the scene's objects; they wake (Awake, OnEnable) only after it returns.</summary>
		public static void RegisterScene(string name, int buildIndex, Action build)
		{
			scenes.RemoveAll(delegate(Scene s) { return string.Equals(s.name, name, StringComparison.OrdinalIgnoreCase); });
			Scene scene = new Scene();
			scene.name = name;
			scene.index = buildIndex;
			scene.build = build;
			scenes.Add(scene);
		}

		/// <summary>Everything build creates is a template: it never wakes and isn't found; Instantiate copies it.</summary>
		public static GameObject Prefab(Func<GameObject> build)
		{
			templateDepth++;
			try { return build(); }
			finally { templateDepth--; }
		}

		/// <summary>What Resources.Load(resourcesPath) returns.</summary>
		public static void RegisterPrefab(string resourcesPath, GameObject prefab) { prefabs[resourcesPath] = prefab; }

		public static void SetKey(KeyCode key, bool down)
		{
			if (down) keys.Add(key);
			else keys.Remove(key);
		}

		/// <summary>OnApplicationPause(paused) to every live object: the application is suspended or resumed.</summary>
		public static void Pause(bool paused)
		{
			foreach (GameObject go in GameObject.LiveActive()) Send(go, "OnApplicationPause", paused, SendMessageOptions.DontRequireReceiver);
		}

		/// <summary>One frame of 1/30 s: level load, Start, physics, Update, coroutines, LateUpdate, destroys, time.</summary>
		public static void Step()
		{
			Time.deltaTime = FrameTime * Time.timeScale;
			if (pendingScene != null) LoadNow();
			RunStarts();
			if (Time.deltaTime > 0)
			{
				try { Physics.Step(Time.deltaTime); }
				catch (Exception e) { Report(e); }
			}
			RunHook("Update");
			Coroutine.StepAll();
			RunHook("LateUpdate");
			List<KeyValuePair<Object, float>> due;
			while ((due = destroyQueue.FindAll(IsDue)).Count > 0)
			{
				destroyQueue.RemoveAll(IsDue);
				foreach (KeyValuePair<Object, float> d in due) DestroyNow(d.Key);
			}
			Time.now += Time.deltaTime;
			Time.frameCount++;
			Time.realtimeSinceStartup += FrameTime;
			lastKeys.Clear();
			lastKeys.UnionWith(keys);
		}

		/// <summary>For tests: destroys every object (OnDisable, OnDestroy), forgets scenes, prefabs, keys, preferences, the clock.</summary>
		public static void Reset()
		{
			foreach (GameObject go in GameObject.live.ToArray())
				if (!go.destroyed && go.transform.parent == null) DestroyNow(go);
			foreach (GameObject go in GameObject.live.ToArray()) Forget(go);
			foreach (GameObject go in GameObject.templates.ToArray()) Forget(go);
			GameObject.live.Clear();
			GameObject.templates.Clear();
			sleepers.Clear();
			pendingStart.Clear();
			destroyQueue.Clear();
			Coroutine.running.Clear();
			scenes.Clear();
			prefabs.Clear();
			Resources.clips.Clear();
			pendingScene = null;
			pendingLoad = null;
			building = false;
			templateDepth = 0;
			keys.Clear();
			lastKeys.Clear();
			Touches.Clear();
			PlayerPrefs.DeleteAll();
			Time.now = 0;
			Time.timeScale = 1f;
			Time.deltaTime = FrameTime;
			Time.frameCount = 0;
			Time.realtimeSinceStartup = 0;
			Application.loadedLevel = 0;
			Application.loadedLevelName = "";
			AudioListener.volume = 1f;
			Social.Active = null;
			QuitRequested = false;
		}

		static void Forget(GameObject go)
		{
			go.destroyed = true;
			foreach (Component c in go.components) c.destroyed = true;
		}

		static bool IsDue(KeyValuePair<Object, float> d) { return d.Value <= Time.time + 1e-4f; }

		// ---- scenes ----

		internal static AsyncOperation RequestLoad(string name, int index)
		{
			Scene scene = scenes.Find(delegate(Scene s) { return name != null ? string.Equals(s.name, name, StringComparison.OrdinalIgnoreCase) : s.index == index; });
			if (scene == null)
			{
				Debug.LogError("Level '" + (name != null ? name : index.ToString()) + "' couldn't be loaded because it has not been added to the build settings.");
				return null;
			}
			pendingScene = scene;
			pendingLoad = new AsyncOperation();
			return pendingLoad;
		}

		/// <summary>Destroys what isn't kept, builds the scene, wakes it, prints `scene NAME`, then OnLevelWasLoaded.</summary>
		static void LoadNow()
		{
			Scene scene = pendingScene;
			AsyncOperation op = pendingLoad;
			pendingScene = null;
			pendingLoad = null;
			foreach (GameObject go in GameObject.live.ToArray())
				if (!go.destroyed && go.transform.parent == null && !go.keep) DestroyNow(go);
			Application.loadedLevel = scene.index;
			Application.loadedLevelName = scene.name;
			building = true;
			try { scene.build(); }
			catch (Exception e) { Report(e); }
			finally { building = false; }
			List<GameObject> woken = sleepers;
			sleepers = new List<GameObject>();
			foreach (GameObject go in woken) go.sleeping = false;
			foreach (GameObject go in woken) Activate(go);
			Print("scene " + scene.name);
			op.isDone = true;
			foreach (GameObject go in GameObject.LiveActive()) Send(go, "OnLevelWasLoaded", scene.index, SendMessageOptions.DontRequireReceiver);
		}

		// ---- lifecycle ----

		internal static void Register(GameObject go)
		{
			if (templateDepth > 0)
			{
				go.template = true;
				GameObject.templates.Add(go);
				return;
			}
			GameObject.live.Add(go);
			if (building)
			{
				go.sleeping = true;
				sleepers.Add(go);
			}
		}

		/// <summary>Applies a change to a hierarchy, then sends OnEnable/OnDisable where activeInHierarchy changed.</summary>
		internal static void ChangeTree(GameObject root, Action change)
		{
			List<GameObject> tree = root.transform.Tree();
			bool[] was = tree.ConvertAll(delegate(GameObject g) { return g.activeInHierarchy; }).ToArray();
			change();
			for (int i = 0; i < tree.Count; i++)
			{
				bool now = tree[i].activeInHierarchy;
				if (now && !was[i]) Activate(tree[i]);
				else if (!now && was[i]) Deactivate(tree[i]);
			}
		}

		/// <summary>Awake (first time) and OnEnable for each script of this one object, if it is live and active.</summary>
		internal static void Activate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null) Wake(mb);
			}
		}

		internal static void Wake(MonoBehaviour mb)
		{
			GameObject go = mb.go;
			if (mb.destroyed || go.template || go.sleeping || !go.activeInHierarchy) return;
			if (!mb.awoken)
			{
				mb.awoken = true;
				Invoke(mb, "Awake");
			}
			if (mb.enabledFlag && !mb.enableCalled && !mb.destroyed && go.activeInHierarchy)
			{
				mb.enableCalled = true;
				if (!mb.started) pendingStart.Add(mb);
				Invoke(mb, "OnEnable");
			}
		}

		static void Deactivate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null) continue;
				Disable(mb);
				Coroutine.StopAll(mb);
			}
		}

		static void Disable(MonoBehaviour mb)
		{
			if (!mb.enableCalled) return;
			mb.enableCalled = false;
			Invoke(mb, "OnDisable");
		}

		internal static void EnabledChanged(MonoBehaviour mb)
		{
			if (mb.enabledFlag) Wake(mb);
			else Disable(mb);
		}

		static void RunStarts()
		{
			while (pendingStart.Count > 0)
			{
				List<MonoBehaviour> batch = pendingStart;
				pendingStart = new List<MonoBehaviour>();
				foreach (MonoBehaviour mb in batch)
				{
					if (mb.started || !mb.enableCalled || mb.destroyed) continue;
					mb.started = true;
					IEnumerator routine = Invoke(mb, "Start") as IEnumerator;
					if (routine != null) mb.StartCoroutine(routine);
				}
			}
		}

		static void RunHook(string hook)
		{
			foreach (GameObject go in GameObject.live.ToArray())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && mb.started && mb.enableCalled) Invoke(mb, hook);
				}
			}
		}

		/// <summary>Destroys at once: OnDisable and OnDestroy, then the object (and its children) count as null.</summary>
		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			GameObject go = obj as GameObject;
			Component comp = obj as Component;
			if (go != null)
			{
				List<GameObject> tree = go.transform.Tree();
				foreach (GameObject g in tree) Deactivate(g);
				foreach (GameObject g in tree)
					foreach (Component c in g.components.ToArray())
					{
						MonoBehaviour mb = c as MonoBehaviour;
						if (mb != null && mb.awoken) Invoke(mb, "OnDestroy");
					}
				foreach (GameObject g in tree)
				{
					Forget(g);
					GameObject.live.Remove(g);
					GameObject.templates.Remove(g);
				}
				go.transform.SetParentRaw(null);
			}
			else if (comp is Transform) Debug.LogError("Can't destroy Transform component of '" + comp.name + "'.");
			else if (comp != null)
			{
				MonoBehaviour mb = comp as MonoBehaviour;
				if (mb != null)
				{
					Disable(mb);
					if (mb.awoken) Invoke(mb, "OnDestroy");
					Coroutine.StopAll(mb);
				}
				comp.destroyed = true;
				comp.go.components.Remove(comp);
			}
			else obj.destroyed = true;
		}

		// ---- messages ----

		/// <summary>Methods of that name with at most one parameter, most derived first, private ones of base classes included.</summary>
		static MethodInfo[] Methods(Type type, string name)
		{
			MethodInfo[] found;
			if (methods.TryGetValue((type, name), out found)) return found;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition) list.Add(m);
			methods[(type, name)] = found = list.ToArray();
			return found;
		}

		/// <summary>Calls a parameterless lifecycle method if the script has one; exceptions are printed.</summary>
		static object Invoke(MonoBehaviour mb, string name)
		{
			MethodInfo hook;
			if (!hooks.TryGetValue((mb.GetType(), name), out hook))
				hooks[(mb.GetType(), name)] = hook = Array.Find(Methods(mb.GetType(), name), delegate(MethodInfo m) { return m.GetParameters().Length == 0; });
			return hook != null ? Call(mb, hook, null) : null;
		}

		static object Call(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			try { return m.Invoke(mb, args); }
			catch (Exception e) { Report(e); return null; }
		}

		/// <summary>SendMessage: every script of the object that has the method (taking the value, or nothing).</summary>
		internal static void Send(GameObject go, string name, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed) continue;
				MethodInfo none = null, one = null;
				foreach (MethodInfo m in Methods(mb.GetType(), name))
				{
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 0 && none == null) none = m;
					else if (ps.Length == 1 && one == null && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) one = m;
				}
				MethodInfo pick = value != null ? (one != null ? one : none) : (none != null ? none : one);
				if (pick == null) continue;
				received = true;
				Call(mb, pick, pick.GetParameters().Length == 0 ? null : new object[] { value });
			}
			if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		/// <summary>Prints `exception Type: Message (at Class.Method)` for the exception's innermost frame.</summary>
		internal static void Report(Exception e)
		{
			while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			Print("exception " + e.GetType().Name + ": " + e.Message + " (at " + Where(e) + ")");
		}

		static string Where(Exception e)
		{
			foreach (StackFrame frame in new StackTrace(e, false).GetFrames())
			{
				MethodBase m = frame.GetMethod();
				if (m == null) continue;
				string name = m.Name;
				if (name.StartsWith("<") && name.IndexOf('>') > 1) name = name.Substring(1, name.IndexOf('>') - 1);
				Type t = m.DeclaringType;
				while (t != null && t.IsNested && t.Name.StartsWith("<"))
				{
					int end = t.Name.IndexOf('>');
					if (end > 1 && !m.Name.StartsWith("<")) name = t.Name.Substring(1, end - 1);
					t = t.DeclaringType;
				}
				return (t != null ? t.Name + "." : "") + name;
			}
			return "unknown";
		}
	}
}
