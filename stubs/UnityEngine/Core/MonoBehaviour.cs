// Stand-in for the Unity engine (UnityEngine): MonoBehaviour, the base of the game's scripts.
// The engine calls the script's own Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable,
// OnDestroy, OnLevelWasLoaded, OnApplicationPause and OnApplicationQuit by name (any access level), as
// Unity does. Coroutines and Invoke run on the frame loop (see Engine).
using System;
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awakened;
		internal bool m_Live;
		internal bool m_Started;
		internal bool m_OnDestroyCalled;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			IEnumerator routine = Engine.CallForRoutine(this, methodName, value);
			if (routine == null)
			{
				return null;
			}
			return Engine.StartCoroutine(this, routine, methodName);
		}

		public void StopCoroutine(string methodName)
		{
			Engine.StopCoroutines(this, methodName);
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null)
			{
				routine.m_Done = true;
			}
		}

		public void StopAllCoroutines()
		{
			Engine.StopAllCoroutines(this);
		}

		public void Invoke(string methodName, float time)
		{
			Engine.AddInvoke(this, methodName, time);
		}

	}
}
