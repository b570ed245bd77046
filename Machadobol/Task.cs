/*
 * Wraps a TaskManager task state so a coroutine can be started, paused, resumed and stopped
 * through one object. It re-raises the state's Finished event, passing its manual flag on.
 */
using UnityEngine;
using System.Collections;

public class Task {
	public TaskManager.TaskState task;
	public delegate void FinishedHandler(bool manual);
	
	public event FinishedHandler Finished;
	
	public Task(IEnumerator c) : this(c, true) { }
	
	/// <summary>
	/// Passing false leaves the coroutine idle until Start is called.
	/// </summary>
	public Task(IEnumerator c, bool autoStart) {
		task = TaskManager.CreateTask(c);
		task.Finished += TaskFinished;
		if(autoStart)
			Start();
	}

	public bool Running {
		get{ return task.Running; }
	}

	public bool Paused {
		get{ return task.Paused; }
	}

	/// <summary>
	/// A coroutine that yields on this goes on once the task is no longer running, checked every
	/// second.
	/// </summary>
	public static YieldInstruction Wait(Task task) {
		return TaskManager.Run(WaitWhileRunning(task));
	}

	static IEnumerator WaitWhileRunning(Task task) {
		while(task.Running)
			yield return new WaitForSeconds(1f);
	}
	
	public void Start() {
		task.Start();
	}
	
	public void Stop() {
		task.Stop();
	}

	public void Pause() {
		task.Pause();
	}
	
	public void Unpause() {
		task.Unpause();
	}

	void TaskFinished(bool manual) {
		// Raising the event only when it has subscribers avoids invoking a null delegate.
		if(Finished != null)
			Finished(manual);
	}
}
