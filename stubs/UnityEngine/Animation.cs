// Stand-in for the Unity engine (UnityEngine), which can't be had here: legacy Animation, timed on scaled game time; nothing is moved.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationClip : Object
	{
		/// <summary>Length in seconds.</summary>
		public float length;
		public WrapMode wrapMode;
	}

	/// <summary>One clip's playback in an Animation; time runs from Play at speed until it leaves 0..length.</summary>
	public class AnimationState
	{
		readonly AnimationClip m_Clip;
		float m_Time, m_Speed = 1f, m_StartedAt;
		bool m_Playing;
		public WrapMode wrapMode;

		internal AnimationState(AnimationClip clip)
		{
			m_Clip = clip;
		}

		public float length { get { return m_Clip != null ? m_Clip.length : 0; } }

		public float time
		{
			get { Refresh(); return m_Playing ? m_Time + (Time.time - m_StartedAt) * m_Speed : m_Time; }
			set { m_Time = value; m_StartedAt = Time.time; }
		}

		public float speed
		{
			get { return m_Speed; }
			set { float t = time; m_Speed = value; m_Time = t; m_StartedAt = Time.time; }
		}

		internal bool Playing { get { Refresh(); return m_Playing; } }

		bool Loops
		{
			get
			{
				WrapMode w = wrapMode != WrapMode.Default ? wrapMode : (m_Clip != null ? m_Clip.wrapMode : WrapMode.Default);
				return w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever;
			}
		}

		/// <summary>Ends a non-looping state whose time has run past either end, rewinding it.</summary>
		void Refresh()
		{
			if (!m_Playing || Loops || m_Speed == 0)
				return;
			float duration = m_Speed > 0 ? (length - m_Time) / m_Speed : m_Time / -m_Speed;
			if (Time.time - m_StartedAt >= duration)
			{
				m_Playing = false;
				m_Time = 0;
			}
		}

		internal void Play()
		{
			if (Playing)
				return;
			m_StartedAt = Time.time;
			m_Playing = true;
		}

		internal void Stop()
		{
			m_Playing = false;
			m_Time = 0;
		}
	}

	public class Animation : Behaviour
	{
		// Clips and their state names; arrays are replaced, never changed, so clones can share them.
		AnimationClip[] m_Clips = new AnimationClip[0];
		string[] m_Names = new string[0];
		AnimationClip m_Clip;

		[NonSerialized] Dictionary<string, AnimationState> m_States;

		Dictionary<string, AnimationState> States
		{
			get
			{
				if (m_States == null)
				{
					m_States = new Dictionary<string, AnimationState>();
					for (int i = 0; i < m_Clips.Length; i++)
						m_States[m_Names[i]] = new AnimationState(m_Clips[i]);
				}
				return m_States;
			}
		}

		/// <summary>The default clip; setting it adds it as a state too.</summary>
		public AnimationClip clip
		{
			get { return m_Clip; }
			set
			{
				m_Clip = value;
				if (value != null && !States.ContainsKey(value.name))
					AddClip(value, value.name);
			}
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			if (clip == null)
				throw new NullReferenceException("clip");
			int i = Array.IndexOf(m_Names, newName);
			if (i < 0)
				i = m_Names.Length;
			AnimationClip[] clips = new AnimationClip[Math.Max(m_Clips.Length, i + 1)];
			string[] names = new string[clips.Length];
			m_Clips.CopyTo(clips, 0);
			m_Names.CopyTo(names, 0);
			clips[i] = clip;
			names[i] = newName;
			m_Clips = clips;
			m_Names = names;
			States[newName] = new AnimationState(clip);
		}

		public AnimationState this[string name]
		{
			get
			{
				AnimationState s;
				return States.TryGetValue(name, out s) ? s : null;
			}
		}

		/// <summary>Plays the default clip.</summary>
		public bool Play()
		{
			if (m_Clip == null)
				return false;
			return Play(m_Clip.name);
		}

		/// <summary>Plays the named state from its current time and stops the others; one already playing goes on.</summary>
		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			if (state == null)
			{
				Debug.LogError("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			foreach (AnimationState s in States.Values)
				if (s != state)
					s.Stop();
			state.Play();
			return true;
		}

		public void Stop()
		{
			foreach (AnimationState s in States.Values)
				s.Stop();
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in States.Values)
					if (s.Playing)
						return true;
				return false;
			}
		}

		public bool IsPlaying(string name)
		{
			AnimationState s = this[name];
			return s != null && s.Playing;
		}
	}
}
