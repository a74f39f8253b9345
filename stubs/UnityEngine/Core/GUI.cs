// Stand-in for the Unity engine (UnityEngine): the immediate-mode GUI (GUI, GUILayout, GUIUtility)
// and Handheld. Nothing is drawn and no OnGUI is called: a button is never pressed, a text area
// gives back its text, a movie is only named in the log. GUIUtility keeps the clipboard text.
namespace UnityEngine
{
	public static class GUI
	{
		static bool s_Enabled = true;

		public static bool enabled
		{
			get { return s_Enabled; }
			set { s_Enabled = value; }
		}

		public static void Label(Rect position, string text)
		{
		}

		public static bool Button(Rect position, string text)
		{
			return false;
		}

		public static string TextArea(Rect position, string text)
		{
			return text;
		}
	}

	public static class GUILayout
	{
		public static void Label(string text)
		{
		}

		public static bool Button(string text)
		{
			return false;
		}

		public static void BeginHorizontal()
		{
		}

		public static void EndHorizontal()
		{
		}
	}

	public static class GUIUtility
	{
		static string systemCopyBuffer
		{
			get; set;
		}
	}

	public static class Handheld
	{
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
		{
			Debug.Log("PlayFullScreenMovie: " + path);
			return true;
		}
	}
}
