// Stand-in for the Unity engine (UnityEngine), which can't be had here: audio clips and sources, timed and printed, not played.
using System;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		float m_Length;

		internal AudioClip(string name, float length)
		{
			this.name = name;
			m_Length = length;
		}

		/// <summary>Length in seconds.</summary>
		public float length { get { return m_Length; } }
	}

	public static class AudioListener
	{
		/// <summary>Master volume; 0 silences every source.</summary>
		public static float volume = 1f;
	}

	/// <summary>Plays nothing: Play prints "sound CLIP" and the playing state is timed on scaled game time.</summary>
	public class AudioSource : Behaviour
	{
		AudioClip m_Clip;
		public float volume = 1f;
		public bool loop;
		public bool mute;
		public float pitch = 1f;
		public float maxDistance = 500f;

		[NonSerialized] bool m_Started, m_Paused;
		[NonSerialized] float m_StartTime, m_PausedElapsed;

		public AudioClip clip
		{
			get { return m_Clip; }
			set
			{
				if (!ReferenceEquals(value, m_Clip))
					Stop();
				m_Clip = value;
			}
		}

		/// <summary>Starts the clip (or resumes it when paused).</summary>
		public void Play()
		{
			if (m_Clip == null)
				return;
			if (m_Started && m_Paused)
				m_StartTime = Time.time - m_PausedElapsed;
			else
				m_StartTime = Time.time;
			m_Started = true;
			m_Paused = false;
			if (!mute && AudioListener.volume != 0)
				Engine.Print("sound " + m_Clip.name);
		}

		public void Stop()
		{
			m_Started = false;
			m_Paused = false;
		}

		public void Pause()
		{
			if (!isPlaying)
				return;
			m_PausedElapsed = Time.time - m_StartTime;
			m_Paused = true;
		}

		public bool isPlaying
		{
			get
			{
				if (!m_Started || m_Paused || m_Clip == null)
					return false;
				if (loop)
					return true;
				return Time.time - m_StartTime < m_Clip.length / Math.Abs(pitch);
			}
		}
	}
}
