// Stand-in for the Unity engine (UnityEngine): Time, advanced by Engine.Frame() by a fixed step a frame
// (Engine.FrameStep), scaled by timeScale. realtimeSinceStartup and unscaledTime count the unscaled
// steps, so a run is the same each time.
namespace UnityEngine
{
	public static class Time
	{
		internal static float s_Time;
		internal static float s_DeltaTime;
		internal static float s_UnscaledTime;
		internal static float s_UnscaledDeltaTime;
		internal static float s_TimeScale = 1f;
		internal static float s_FixedDeltaTime = 0.02f;
		internal static float s_FixedTime;
		internal static int s_FrameCount;
		internal static bool s_InFixedStep;

		public static float time
		{
			get { return s_InFixedStep ? s_FixedTime : s_Time; }
		}

		public static float deltaTime
		{
			get { return s_InFixedStep ? s_FixedDeltaTime : s_DeltaTime; }
		}

		public static float unscaledTime
		{
			get { return s_UnscaledTime; }
		}

		public static float unscaledDeltaTime
		{
			get { return s_UnscaledDeltaTime; }
		}

		public static float realtimeSinceStartup
		{
			get { return s_UnscaledTime; }
		}

		public static float fixedDeltaTime
		{
			get { return s_FixedDeltaTime; }
		}

		public static float timeScale
		{
			get { return s_TimeScale; }
			set { s_TimeScale = value < 0f ? 0f : value; }
		}

		internal static void Reset()
		{
			s_Time = 0f;
			s_DeltaTime = 0f;
			s_UnscaledTime = 0f;
			s_UnscaledDeltaTime = 0f;
			s_TimeScale = 1f;
			s_FixedDeltaTime = 0.02f;
			s_FixedTime = 0f;
			s_FrameCount = 0;
			s_InFixedStep = false;
		}
	}
}
