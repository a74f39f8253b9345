// Stand-in for the Unity engine (UnityEngine): AnimationState, one clip's playback inside an
// Animation. Its time runs on Time.time (scaled) times its speed while it is enabled; a clip that
// does not loop stops (and rewinds) when it reaches its end. Like Unity's tracked references it
// converts to bool.
using System;

namespace UnityEngine
{
	public sealed class AnimationState
	{
		internal Animation m_Owner;
		internal string m_Name;
		internal AnimationClip m_Clip;
		internal bool m_Enabled;
		internal float m_TimeAt;
		internal float m_Clock;
		internal float m_Speed = 1f;
		internal int m_Layer;
		internal WrapMode m_WrapMode;
		internal string m_QueuedFrom;

		internal AnimationState(Animation owner, string name, AnimationClip clip, WrapMode wrapMode)
		{
			m_Owner = owner;
			m_Name = name;
			m_Clip = clip;
			m_WrapMode = wrapMode;
		}

		public string name
		{
			get { return m_Name; }
		}

		public AnimationClip clip
		{
			get { return m_Clip; }
		}

		public float length
		{
			get { return m_Clip == null ? AnimationClip.DefaultLength : m_Clip.length; }
		}

		public float time
		{
			get
			{
				Sync();
				return CurrentTime(Time.time);
			}
			set
			{
				Sync();
				m_TimeAt = value;
				m_Clock = Time.time;
			}
		}

		public float speed
		{
			get { return m_Speed; }
			set
			{
				Sync();
				m_TimeAt = CurrentTime(Time.time);
				m_Clock = Time.time;
				m_Speed = value;
			}
		}

		public float normalizedSpeed
		{
			get { return length > 0f ? m_Speed / length : 0f; }
			set { speed = value * length; }
		}

		public WrapMode wrapMode
		{
			get { return m_WrapMode; }
			set
			{
				Sync();
				m_WrapMode = value;
			}
		}

		public int layer
		{
			get { return m_Layer; }
			set { m_Layer = value; }
		}

		public static implicit operator bool(AnimationState state)
		{
			return !ReferenceEquals(state, null);
		}

		void Sync()
		{
			if (m_Owner != null)
			{
				m_Owner.Refresh();
			}
		}

		internal float CurrentTime(float now)
		{
			if (!m_Enabled)
			{
				return m_TimeAt;
			}
			return m_TimeAt + (now - m_Clock) * m_Speed;
		}

		internal void Begin(float clock)
		{
			m_Enabled = true;
			m_Clock = clock;
		}

		internal void End()
		{
			m_Enabled = false;
			m_TimeAt = 0f;
		}

		// Once (and Default) stop at the end of the clip; Loop, PingPong and ClampForever play on.
		internal bool StopsAtEnd
		{
			get { return m_WrapMode == WrapMode.Once || m_WrapMode == WrapMode.Default; }
		}

		// The clock time at which this playing state reaches its end, or +infinity.
		// When a clamped clip (ClampForever) reaches its end; never for other clips.
		internal float ClampEndClock()
		{
			if (!m_Enabled || m_WrapMode != WrapMode.ClampForever || m_Speed <= 0f)
			{
				return float.PositiveInfinity;
			}
			return m_Clock + Math.Max(0f, length - m_TimeAt) / m_Speed;
		}

		internal float EndClock()
		{
			if (!m_Enabled || !StopsAtEnd)
			{
				return float.PositiveInfinity;
			}
			float len = length;
			if (m_Speed > 0f)
			{
				return m_Clock + Math.Max(0f, len - m_TimeAt) / m_Speed;
			}
			if (m_Speed < 0f)
			{
				return m_Clock + Math.Max(0f, m_TimeAt) / -m_Speed;
			}
			return float.PositiveInfinity;
		}
	}
}
