using UnityEngine;
using System.Collections;

/// <summary>
/// Runs the coroutine of every Task on one object that it makes when first needed; a scene load
/// destroys it with the tasks of that scene, and the next Task makes a new one.
/// </summary>
public class TaskManager : MonoBehaviour
{
	/// <summary>
	/// One coroutine with its running and paused state; Finished tells whether Stop ended it.
	/// </summary>
	public class TaskState
	{
		public delegate void FinishedHandler(bool manual);
		public event FinishedHandler Finished;

		private IEnumerator coroutine;
		private bool running;
		private bool paused;
		private bool stopped;

		public TaskState(IEnumerator c)
		{
			coroutine = c;
		}

		public bool Running
		{
			get { return running; }
		}

		public bool Paused
		{
			get { return paused; }
		}

		public void Pause()
		{
			paused = true;
		}

		public void Unpause()
		{
			paused = false;
		}

		public void Start()
		{
			running = true;
			singleton.StartCoroutine(CallWrapper());
		}

		/// <summary>
		/// The coroutine is not stepped again; Finished is raised when the wrapper next runs.
		/// </summary>
		public void Stop()
		{
			stopped = true;
			running = false;
		}

		/// <summary>
		/// Starts on the next frame, then hands every yield of the task to the engine, holding a frame
		/// at a time while paused.
		/// </summary>
		private IEnumerator CallWrapper()
		{
			yield return null;
			while(running)
			{
				if(paused)
				{
					yield return null;
				}
				else if(coroutine != null && coroutine.MoveNext())
				{
					yield return coroutine.Current;
				}
				else
				{
					running = false;
				}
			}

			FinishedHandler handler = Finished;
			if(handler != null)
				handler(stopped);
		}
	}

	private static TaskManager singleton;

	/// <summary>
	/// Makes the TaskManager object again if it was destroyed.
	/// </summary>
	public static TaskState CreateTask(IEnumerator coroutine)
	{
		MakeSingleton();
		return new TaskState(coroutine);
	}

	/// <summary>
	/// Runs routine on the TaskManager object, so that a coroutine can yield until it ends.
	/// </summary>
	public static Coroutine Run(IEnumerator routine)
	{
		MakeSingleton();
		return singleton.StartCoroutine(routine);
	}

	private static void MakeSingleton()
	{
		if(singleton == null)
		{
			GameObject go = new GameObject("TaskManager");
			singleton = go.AddComponent<TaskManager>();
		}
	}
}
