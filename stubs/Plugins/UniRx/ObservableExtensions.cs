// Stand-in for UniRx (UniRx.ObservableExtensions.Subscribe): subscribes with no handlers; an error
// from the source is thrown on, as UniRx does when no error handler is given.
using System;

namespace UniRx
{
	public static class ObservableExtensions
	{
		public static IDisposable Subscribe<T>(this IObservable<T> source)
		{
			return source.Subscribe(new EmptyObserver<T>());
		}

		private class EmptyObserver<T> : IObserver<T>
		{
			public void OnNext(T value)
			{
			}

			public void OnError(Exception error)
			{
				throw new Exception("Unhandled error in an observable", error);
			}

			public void OnCompleted()
			{
			}
		}
	}
}
