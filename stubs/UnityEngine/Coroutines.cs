// Stand-in for the Unity engine (UnityEngine), which can't be had here: coroutines and what they can wait for.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	/// <summary>Waits that many seconds of scaled game time (forever while timeScale is 0).</summary>
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>A background job such as a scene load; a coroutine yielding it waits until isDone.</summary>
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	/// <summary>A running coroutine; yielding it waits until it ends.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal static readonly List<Coroutine> running = new List<Coroutine>();

		MonoBehaviour owner;
		IEnumerator routine;
		object waitFor;
		double until;
		int frame;
		bool done;

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine();
			c.owner = owner;
			c.routine = routine;
			c.done = true;
			if (routine == null) return c;
			if (owner.go.template || !owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return c;
			}
			c.done = false;
			running.Add(c);
			c.MoveNext();
			return c;
		}

		void MoveNext()
		{
			try
			{
				if (!routine.MoveNext())
				{
					done = true;
					return;
				}
			}
			catch (Exception e)
			{
				Engine.Report(e);
				done = true;
				return;
			}
			waitFor = routine.Current;
			frame = Time.frameCount;
			WaitForSeconds w = waitFor as WaitForSeconds;
			if (w != null) until = Time.now + w.seconds;
		}

		bool Ready
		{
			get
			{
				if (frame >= Time.frameCount) return false;
				if (waitFor is WaitForSeconds) return Time.now >= until - 1e-5;
				AsyncOperation op = waitFor as AsyncOperation;
				if (op != null) return op.isDone;
				Coroutine co = waitFor as Coroutine;
				return co == null || co.done;
			}
		}

		/// <summary>One step of every coroutine whose wait is over; ones whose object is gone or inactive end.</summary>
		internal static void StepAll()
		{
			foreach (Coroutine c in running.ToArray())
			{
				if (c.done) continue;
				if (c.owner == null || !c.owner.gameObject.activeInHierarchy) c.done = true;
				else if (c.Ready) c.MoveNext();
			}
			running.RemoveAll(delegate(Coroutine c) { return c.done; });
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			foreach (Coroutine c in running)
				if (ReferenceEquals(c.owner, owner)) c.done = true;
		}
	}
}
