// Stand-in for the Unity engine (UnityEngine): AnimationClip, a named clip with a length in
// seconds. Nothing is animated; the length tells Animation how long the clip plays. A clip that no
// file describes has a short default length.
using System;

namespace UnityEngine
{
	public sealed class AnimationClip : Object
	{
		internal const float DefaultLength = 1f;

		internal float m_Length = DefaultLength;
		internal WrapMode m_WrapMode = WrapMode.Default;

		public float length
		{
			get { return m_Length; }
		}

		public WrapMode wrapMode
		{
			get { return m_WrapMode; }
			set { m_WrapMode = value; }
		}
	}
}
