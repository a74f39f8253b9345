// Stand-in for UniRx (UniRx.DisposableExtensions.AddTo): ties a subscription to a component's
// GameObject, so that it is disposed when that object is destroyed (at once if there is none).
using System;
using UnityEngine;

namespace UniRx
{
	public static class DisposableExtensions
	{
		public static T AddTo<T>(this T disposable, Component component)
			where T : IDisposable
		{
			if (component == null)
			{
				disposable.Dispose();
				return disposable;
			}

			GameObject go = component.gameObject;
			ObservableDestroyTrigger trigger = go.GetComponent<ObservableDestroyTrigger>();
			if (trigger == null)
			{
				trigger = go.AddComponent<ObservableDestroyTrigger>();
			}
			trigger.AddDisposableOnDestroy(disposable);
			return disposable;
		}
	}
}
