// Stand-in for the Unity engine (UnityEngine): the things a coroutine may yield. Coroutine is the
// handle StartCoroutine returns; WaitForSeconds waits scaled time; WaitForEndOfFrame resumes after
// LateUpdate and the frame's destroys; WaitForFixedUpdate after the next FixedUpdate step; an
// AsyncOperation (and its kinds) once isDone.
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal string m_MethodName;
		internal bool m_Done;
		internal bool m_Running;
		internal Engine.WaitKind m_Wait;
		internal float m_ResumeAt;
		internal int m_YieldFrame;
		internal object m_WaitOn;
		internal System.Collections.Generic.List<Coroutine> m_Waiters;

		internal Coroutine()
		{
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;

		public WaitForSeconds(float seconds)
		{
			m_Seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool m_IsDone;
		internal float m_Progress;

		public bool isDone
		{
			get { return m_IsDone; }
		}

		public float progress
		{
			get { return m_IsDone ? 1f : m_Progress; }
		}
	}

	public class ResourceRequest : AsyncOperation
	{
		internal Object m_Asset;

		public Object asset
		{
			get { return m_Asset; }
		}
	}

	public class AssetBundleRequest : AsyncOperation
	{
		internal Object m_Asset;

		public Object asset
		{
			get { return m_Asset; }
		}
	}
}
