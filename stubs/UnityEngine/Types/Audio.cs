// Stand-in for the Unity engine (UnityEngine): AudioSource, AudioClip and AudioListener. Nothing is
// heard; a source keeps its settings and whether it was told to play, pause or stop.
using System;

namespace UnityEngine
{
	public sealed class AudioSource : Behaviour
	{
		internal AudioClip m_Clip;
		internal float m_Volume = 1f;
		internal bool m_Loop;
		internal bool m_PlayOnAwake = true;
		internal bool m_Playing;
		internal AudioClip m_LastOneShot;

		public AudioClip clip
		{
			get { return m_Clip; }
			set { m_Clip = value; }
		}

		// 0..1, as in Unity.
		public float volume
		{
			get { return m_Volume; }
			set { m_Volume = Mathf.Clamp01(value); }
		}

		public bool loop
		{
			get { return m_Loop; }
			set { m_Loop = value; }
		}

		public bool playOnAwake
		{
			get { return m_PlayOnAwake; }
			set { m_PlayOnAwake = value; }
		}

		public void Play()
		{
			m_Playing = m_Clip != null;
		}

		public void Pause()
		{
			m_Playing = false;
		}

		public void Stop()
		{
			m_Playing = false;
		}

		public void PlayOneShot(AudioClip clip)
		{
			m_LastOneShot = clip;
		}
	}

	public sealed class AudioClip : Object
	{
	}

	public sealed class AudioListener : Behaviour
	{
	}
}
