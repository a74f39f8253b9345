// Stand-in for the Unity engine (UnityEngine): Screen, the size the host sets (Engine.ScreenWidth,
// Engine.ScreenHeight). Nothing is drawn.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width
		{
			get { return Engine.ScreenWidth; }
		}

		public static int height
		{
			get { return Engine.ScreenHeight; }
		}
	}
}
