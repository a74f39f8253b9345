// Stand-in for UniRx (UniRx.Observable.FromCoroutine): an observable that, on each Subscribe, runs the
// coroutine on the engine stand-in (through MainThreadDispatcher) and reports Unit and completion when
// it has run to its end. Disposing the subscription stops the coroutine where it is.
using System;
using System.Collections;
using UnityEngine;

namespace UniRx
{
	public static class Observable
	{
		public static IObservable<Unit> FromCoroutine(Func<IEnumerator> coroutine)
		{
			return new CoroutineObservable(coroutine);
		}

		private class CoroutineObservable : IObservable<Unit>
		{
			private readonly Func<IEnumerator> m_Coroutine;

			public CoroutineObservable(Func<IEnumerator> coroutine)
			{
				m_Coroutine = coroutine;
			}

			public IDisposable Subscribe(IObserver<Unit> observer)
			{
				CoroutineRun run = new CoroutineRun(observer);
				run.Start(m_Coroutine());
				return run;
			}
		}

		private class CoroutineRun : IDisposable
		{
			private readonly IObserver<Unit> m_Observer;
			private Coroutine m_Coroutine;
			private bool m_IsDisposed;
			private bool m_IsFinished;

			public CoroutineRun(IObserver<Unit> observer)
			{
				m_Observer = observer;
			}

			public void Start(IEnumerator routine)
			{
				Coroutine coroutine = MainThreadDispatcher.RunCoroutine(run(routine));
				if (!m_IsFinished)
				{
					m_Coroutine = coroutine;
				}
			}

			public void Dispose()
			{
				if (m_IsDisposed)
				{
					return;
				}
				m_IsDisposed = true;
				if (m_Coroutine != null && !m_IsFinished)
				{
					MainThreadDispatcher.HaltCoroutine(m_Coroutine);
				}
				m_Coroutine = null;
			}

			private IEnumerator run(IEnumerator routine)
			{
				while (!m_IsDisposed)
				{
					bool hasNext;
					try
					{
						hasNext = routine.MoveNext();
					}
					catch (Exception e)
					{
						m_IsFinished = true;
						m_Observer.OnError(e);
						yield break;
					}

					if (!hasNext)
					{
						break;
					}
					yield return routine.Current;
				}

				m_IsFinished = true;
				if (!m_IsDisposed)
				{
					m_Observer.OnNext(Unit.Default);
					m_Observer.OnCompleted();
				}
			}
		}
	}
}
