/*
 * Checks that an AniLoopHelper plays its start, loop and finish clips in turn on the engine's
 * frame loop, and fires OnFinishedAni only after the finish clip ends.
 */
using UnityEngine;
using Xunit;

public class EngineLoopTests
{
	[Fact]
	public void AniLoopHelperRunsItsClipsThroughTheFrameLoopAndThenCallsBack()
	{
		Engine.Reset();
		GameObject go = new GameObject("Effect");
		AniLoopHelper helper = go.AddComponent<AniLoopHelper>();
		bool finished = false;
		helper.OnFinishedAni = () => finished = true;

		// start clip (1 s), the loop clip twice (2 s), then the finish clip (1 s)
		helper.StartAnimation("Start", "Loop", 2);
		helper.FinishAnimation("Finish");
		// At 3.5 s, the start clip and both loops (3 s) are done and the finish clip is halfway
		// through.
		Engine.RunSeconds(3.5f);
		Assert.False(finished);
		Assert.True(go.GetComponent<Animation>().IsPlaying("Finish"));

		// This carries the run to 4.5 s, past the 4 s total, so the finish clip has ended.
		Engine.RunSeconds(1f);
		Assert.True(finished);
		Assert.False(go.GetComponent<Animation>().isPlaying);
	}
}
