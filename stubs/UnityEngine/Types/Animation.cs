// Stand-in for the Unity engine (UnityEngine): the legacy Animation component. Nothing moves; it
// keeps a state per named clip and plays it by the clock: a clip plays for its length (the
// AnimationClip's, or a short default for a name it was never given) and reports IsPlaying and
// isPlaying meanwhile; looping clips play until stopped. Play and CrossFade stop the other clips of
// the same layer (or all of them); PlayQueued and CrossFadeQueued play a copy after the others
// end (CompleteOthers) or at once (PlayNow).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Animation : Behaviour, IEnumerable
	{
		internal List<AnimationState> m_States = new List<AnimationState>();
		internal List<AnimationState> m_Clones = new List<AnimationState>();
		internal List<AnimationState> m_Pending = new List<AnimationState>();
		internal AnimationClip m_Clip;
		// The clips the component holds (a prefab's serialized list), found by name as they are played.
		internal AnimationClip[] m_Animations;
		internal WrapMode m_WrapMode = WrapMode.Default;
		internal AnimationCullingType m_CullingType = AnimationCullingType.BasedOnRenderers;

		public AnimationClip clip
		{
			get { return m_Clip; }
			set { m_Clip = value; }
		}

		// Sets the wrap mode of every clip it holds, and of clips added later.
		public WrapMode wrapMode
		{
			get { return m_WrapMode; }
			set
			{
				Refresh();
				m_WrapMode = value;
				for (int i = 0; i < m_States.Count; i++)
				{
					m_States[i].m_WrapMode = value;
				}
			}
		}

		public AnimationCullingType cullingType
		{
			get { return m_CullingType; }
			set { m_CullingType = value; }
		}

		public bool isPlaying
		{
			get
			{
				Refresh();
				return AnyEnabled();
			}
		}

		public AnimationState this[string name]
		{
			get { return GetState(name); }
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			if (clip == null)
			{
				Debug.LogError("AddClip: the clip is null");
				return;
			}
			Refresh();
			AnimationState old = FindState(newName);
			if (old != null)
			{
				m_States.Remove(old);
			}
			m_States.Add(new AnimationState(this, newName, clip, InitialWrapMode(clip)));
		}

		public void RemoveClip(string clipName)
		{
			Refresh();
			AnimationState old = FindState(clipName);
			if (old != null)
			{
				m_States.Remove(old);
			}
		}

		public AnimationClip GetClip(string name)
		{
			return GetState(name).m_Clip;
		}

		public void SyncLayer(int layer)
		{
			// Keeping clip weights in step has nothing to show here.
		}

		public bool IsPlaying(string name)
		{
			Refresh();
			AnimationState state = FindState(name);
			if (state != null && state.m_Enabled)
			{
				return true;
			}
			for (int i = 0; i < m_Clones.Count; i++)
			{
				if (m_Clones[i].m_Enabled && m_Clones[i].m_QueuedFrom == name)
				{
					return true;
				}
			}
			return false;
		}

		public bool Play()
		{
			return Play(PlayMode.StopSameLayer);
		}

		public bool Play(PlayMode mode)
		{
			if (m_Clip == null)
			{
				return false;
			}
			AnimationState state = null;
			for (int i = 0; i < m_States.Count && state == null; i++)
			{
				if (m_States[i].m_Clip == m_Clip)
				{
					state = m_States[i];
				}
			}
			if (state == null)
			{
				AddClip(m_Clip, m_Clip.name);
				state = FindState(m_Clip.name);
			}
			return Play(state.m_Name, mode);
		}

		public bool Play(string animation)
		{
			return Play(animation, PlayMode.StopSameLayer);
		}

		// An already playing clip goes on without rewinding, as in Unity.
		public bool Play(string animation, PlayMode mode)
		{
			AnimationState state = GetState(animation);
			float now = Time.time;
			StopOthers(state, mode);
			if (!state.m_Enabled)
			{
				state.Begin(now);
			}
			return true;
		}

		public void CrossFade(string animation)
		{
			CrossFade(animation, 0.3f, PlayMode.StopSameLayer);
		}

		public void CrossFade(string animation, float fadeLength)
		{
			CrossFade(animation, fadeLength, PlayMode.StopSameLayer);
		}

		// No blend is shown, so the fade is immediate: the others stop, this one plays.
		public void CrossFade(string animation, float fadeLength, PlayMode mode)
		{
			Play(animation, mode);
		}

		public AnimationState PlayQueued(string animation)
		{
			return PlayQueued(animation, QueueMode.CompleteOthers, PlayMode.StopSameLayer);
		}

		public AnimationState PlayQueued(string animation, QueueMode queue)
		{
			return PlayQueued(animation, queue, PlayMode.StopSameLayer);
		}

		public AnimationState PlayQueued(string animation, QueueMode queue, PlayMode mode)
		{
			AnimationState original = GetState(animation);
			AnimationState copy = new AnimationState(this, animation + " - Queued Clone", original.m_Clip, original.m_WrapMode);
			copy.m_QueuedFrom = animation;
			copy.m_Layer = original.m_Layer;
			copy.m_Speed = original.m_Speed;
			if (queue == QueueMode.PlayNow || !AnyEnabled())
			{
				if (queue == QueueMode.PlayNow)
				{
					StopOthers(copy, mode);
				}
				copy.Begin(Time.time);
				m_Clones.Add(copy);
			}
			else
			{
				m_Pending.Add(copy);
			}
			return copy;
		}

		public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue)
		{
			return PlayQueued(animation, queue, PlayMode.StopSameLayer);
		}

		// Stops every clip and forgets the queued ones; stopped clips rewind.
		public void Stop()
		{
			Refresh();
			for (int i = 0; i < m_States.Count; i++)
			{
				m_States[i].End();
			}
			m_Clones.Clear();
			m_Pending.Clear();
		}

		public void Stop(string name)
		{
			Refresh();
			AnimationState state = FindState(name);
			if (state != null)
			{
				state.End();
			}
			m_Clones.RemoveAll(delegate(AnimationState s) { return s.m_QueuedFrom == name; });
			m_Pending.RemoveAll(delegate(AnimationState s) { return s.m_QueuedFrom == name; });
		}

		// Enumerates the clip states (a copy, so clips may be removed meanwhile).
		public IEnumerator GetEnumerator()
		{
			return new List<AnimationState>(m_States).GetEnumerator();
		}

		// ---- inside ----

		WrapMode InitialWrapMode(AnimationClip clip)
		{
			if (clip != null && clip.m_WrapMode != WrapMode.Default)
			{
				return clip.m_WrapMode;
			}
			return m_WrapMode;
		}

		AnimationState FindState(string name)
		{
			for (int i = 0; i < m_States.Count; i++)
			{
				if (m_States[i].m_Name == name)
				{
					return m_States[i];
				}
			}
			return null;
		}

		// The named state; the default clip (clip) and the held clips are among them, as in Unity; a
		// name never given gets a clip of the default length.
		AnimationState GetState(string name)
		{
			Refresh();
			AnimationState state = FindState(name);
			if (state == null && m_Clip != null && m_Clip.name == name)
			{
				AddClip(m_Clip, name);
				state = FindState(name);
			}
			for (int i = 0; state == null && m_Animations != null && i < m_Animations.Length; i++)
			{
				if (m_Animations[i] != null && m_Animations[i].name == name)
				{
					AddClip(m_Animations[i], name);
					state = FindState(name);
				}
			}
			if (state == null)
			{
				AnimationClip made = new AnimationClip();
				made.name = name;
				state = new AnimationState(this, name, made, m_WrapMode);
				m_States.Add(state);
			}
			return state;
		}

		bool AnyEnabled()
		{
			for (int i = 0; i < m_States.Count; i++)
			{
				if (m_States[i].m_Enabled)
				{
					return true;
				}
			}
			for (int i = 0; i < m_Clones.Count; i++)
			{
				if (m_Clones[i].m_Enabled)
				{
					return true;
				}
			}
			return false;
		}

		void StopOthers(AnimationState keep, PlayMode mode)
		{
			bool all = mode == PlayMode.StopAll;
			for (int i = 0; i < m_States.Count; i++)
			{
				AnimationState s = m_States[i];
				if (s != keep && s.m_Enabled && (all || s.m_Layer == keep.m_Layer))
				{
					s.End();
				}
			}
			m_Clones.RemoveAll(delegate(AnimationState s) { return s != keep && (all || s.m_Layer == keep.m_Layer); });
			m_Pending.RemoveAll(delegate(AnimationState s) { return all || s.m_Layer == keep.m_Layer; });
		}

		// Brings the clips up to Time.time: those that reached their end stop, in the order they
		// ended, and a queued clip starts when the last one before it ends.
		internal void Refresh()
		{
			float now = Time.time;
			while (true)
			{
				AnimationState next = null;
				float best = float.PositiveInfinity;
				for (int i = 0; i < m_States.Count + m_Clones.Count; i++)
				{
					AnimationState s = i < m_States.Count ? m_States[i] : m_Clones[i - m_States.Count];
					float end = s.EndClock();
					if (end <= now && end < best)
					{
						best = end;
						next = s;
					}
				}
				if (next == null)
				{
					break;
				}
				next.End();
				m_Clones.Remove(next);
				if (m_Pending.Count > 0 && !AnyEnabled())
				{
					AnimationState queued = m_Pending[0];
					m_Pending.RemoveAt(0);
					queued.Begin(best);
					m_Clones.Add(queued);
				}
			}
			// A clamped clip (ClampForever) holds the queue only until its end: then the queued clip
			// starts and stops the clips of its layer.
			if (m_Pending.Count > 0 && AnyEnabled())
			{
				float at = float.NegativeInfinity;
				for (int i = 0; i < m_States.Count + m_Clones.Count; i++)
				{
					AnimationState s = i < m_States.Count ? m_States[i] : m_Clones[i - m_States.Count];
					if (s.m_Enabled)
					{
						at = Math.Max(at, s.m_WrapMode == WrapMode.ClampForever ? s.ClampEndClock() : s.EndClock());
					}
				}
				if (at <= now)
				{
					AnimationState queued = m_Pending[0];
					m_Pending.RemoveAt(0);
					StopOthers(queued, PlayMode.StopSameLayer);
					queued.Begin(at);
					m_Clones.Add(queued);
				}
			}
		}
	}
}
