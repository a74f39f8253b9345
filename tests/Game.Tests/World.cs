using System;
using System.Reflection;
using System.Threading;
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

	// Frames with a little real time between them, so the server's replies arrive as they would.
	public static bool RunUntil(Func<bool> condition, float seconds = 60f)
	{
		for (float t = 0f; t < seconds; t += Engine.FrameStep)
		{
			if (condition())
			{
				return true;
			}
			Engine.Frame();
			Thread.Sleep(1);
		}
		return condition();
	}
}
