// Stand-in for the Unity engine (UnityEngine): Application. The data paths are folders under
// Engine.DataRoot; LoadLevel/LoadLevelAsync end the scene at the end of the frame and ask the host to
// build the new one (Engine.SceneLoading); Quit ends the loop (Engine.IsQuitting); OpenURL only writes
// the address to the log.
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public static string persistentDataPath
		{
			get { return Folder("persistent"); }
		}

		public static string streamingAssetsPath
		{
			get { return Folder("StreamingAssets"); }
		}

		static string Folder(string name)
		{
			string path = Path.Combine(Engine.DataRoot, name);
			Directory.CreateDirectory(path);
			return path.Replace('\\', '/');
		}

		public static bool isPlaying
		{
			get { return true; }
		}

		public static RuntimePlatform platform
		{
			get { return Engine.Platform; }
		}

		public static NetworkReachability internetReachability
		{
			get { return Engine.Reachability; }
		}

		public static bool CanStreamedLevelBeLoaded(string levelName)
		{
			return Engine.Scenes.Count == 0 || Engine.Scenes.Contains(levelName);
		}

		public static void LoadLevel(string name)
		{
			Engine.RequestLoadLevel(name);
		}

		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			return Engine.RequestLoadLevel(levelName);
		}

		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL: " + url);
		}

		public static void Quit()
		{
			Engine.RequestQuit();
		}
	}
}
