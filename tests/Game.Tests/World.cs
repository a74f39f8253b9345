using System.Reflection;
using UnityEngine;

// A new run of the player, as each test needs one. The tests share one process, and LoadingManager
// keeps the last scene's name in a static that a new player starts without: left in the town by an
// earlier test, the next load would be taken as leaving the town.
static class World
{
	public static void Reset()
	{
		Engine.Reset();
		typeof(LoadingManager).GetField("m_loadedLevelName", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, string.Empty);
	}
}
