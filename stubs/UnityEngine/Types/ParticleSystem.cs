// Stand-in for the Unity engine (UnityEngine): ParticleSystem. Nothing is emitted; with Unity's
// defaults it starts playing when made (or copied) and, when it does not loop, stops once its
// duration and its particles' lifetime have passed (Time.time, scaled).
using System;

namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		internal float m_Duration = 5f;
		internal float m_StartLifetime = 5f;
		internal bool m_Loop = true;
		internal bool m_PlayOnAwake = true;
		internal bool m_Playing;
		internal float m_StartClock;
		internal int m_AwokenAs;

		public ParticleSystem()
		{
			m_AwokenAs = GetInstanceID();
			m_StartClock = Time.time;
			m_Playing = m_PlayOnAwake;
		}

		public bool isPlaying
		{
			get
			{
				// A copy made by Instantiate carries the original's fields: it starts afresh.
				if (m_AwokenAs != GetInstanceID())
				{
					m_AwokenAs = GetInstanceID();
					m_StartClock = Time.time;
					m_Playing = m_PlayOnAwake;
				}
				if (m_Playing && !m_Loop && Time.time - m_StartClock >= m_Duration + m_StartLifetime)
				{
					m_Playing = false;
				}
				return m_Playing;
			}
		}
	}
}
