// Stand-in for UniRx (UniRx.MainThreadDispatcher): one lasting object on the engine stand-in that runs
// Observable's coroutines and, in its Update, the actions that Post queued (from any thread).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
	public class MainThreadDispatcher : MonoBehaviour
	{
		private static MainThreadDispatcher s_Instance;
		private static readonly object s_Lock = new object();
		private static readonly List<KeyValuePair<Action<object>, object>> s_Queue = new List<KeyValuePair<Action<object>, object>>();

		public static void Post(Action<object> action, object state)
		{
			lock (s_Lock)
			{
				s_Queue.Add(new KeyValuePair<Action<object>, object>(action, state));
			}
			getInstance();
		}

		internal static Coroutine RunCoroutine(IEnumerator routine)
		{
			return getInstance().StartCoroutine(routine);
		}

		internal static void HaltCoroutine(Coroutine coroutine)
		{
			if (s_Instance != null)
			{
				s_Instance.StopCoroutine(coroutine);
			}
		}

		private static MainThreadDispatcher getInstance()
		{
			if (s_Instance == null)
			{
				GameObject go = new GameObject("MainThreadDispatcher");
				DontDestroyOnLoad(go);
				s_Instance = go.AddComponent<MainThreadDispatcher>();
			}
			return s_Instance;
		}

		private void Update()
		{
			KeyValuePair<Action<object>, object>[] actions;
			lock (s_Lock)
			{
				if (s_Queue.Count == 0)
				{
					return;
				}
				actions = s_Queue.ToArray();
				s_Queue.Clear();
			}

			for (int i = 0; i < actions.Length; i++)
			{
				try
				{
					actions[i].Key(actions[i].Value);
				}
				catch (Exception e)
				{
					Debug.LogError(e.ToString());
				}
			}
		}

		private void OnDestroy()
		{
			if (s_Instance == this)
			{
				s_Instance = null;
			}
		}
	}
}
