// Stand-in for UniRx (UniRx.Triggers.ObservableDestroyTrigger): the component that AddTo puts on a
// GameObject; it disposes what was added to it when the object is destroyed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
	public class ObservableDestroyTrigger : MonoBehaviour
	{
		private readonly List<IDisposable> m_Disposables = new List<IDisposable>();
		private bool m_IsDestroyed;

		public void AddDisposableOnDestroy(IDisposable disposable)
		{
			if (m_IsDestroyed)
			{
				disposable.Dispose();
				return;
			}
			m_Disposables.Add(disposable);
		}

		private void OnDestroy()
		{
			m_IsDestroyed = true;
			IDisposable[] disposables = m_Disposables.ToArray();
			m_Disposables.Clear();
			for (int i = 0; i < disposables.Length; i++)
			{
				disposables[i].Dispose();
			}
		}
	}
}
