// Stand-in for UniRx (UniRx.Unit): the value of an observable that reports only that something
// happened, such as a coroutine having run to its end.
namespace UniRx
{
	public struct Unit
	{
		public static readonly Unit Default = new Unit();

		public override string ToString()
		{
			return "()";
		}
	}
}
