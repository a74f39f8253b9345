/*
 * Checks that tapping the storage NPC opens its screen, that a second tap while it shows leaves a
 * single Storage UI root, and that once the screen is hidden another tap opens it again.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The town's openers: the NPC triggers (src/UIShowEvent.cs) that the town holds.
public class OpenerTests
{
	[Fact]
	public void ATouchOnATownNPCOpensItsScreenOnceWhileItIsVisibleAndAgainAfterItCloses()
	{
		World.Town();
		World.Tap("NPC/Storage");
		Assert.True(World.RunUntil(() => UIManagerBase<StorageUIManager>.IsVisible, 10f));
		// The two-second wait gives a second open time to appear before the roots are counted.
		World.RunUntil(() => false, 2f);
		World.Tap("NPC/Storage");
		World.RunUntil(() => false, 2f);
		Assert.Single(Engine.Roots().Where(r => r.name.StartsWith("Storage UI")));

		UIManagerBase<StorageUIManager>.ShowUI(false);
		Assert.True(World.RunUntil(() => !UIManagerBase<StorageUIManager>.IsVisible, 10f));
		World.RunUntil(() => false, 1f);
		World.Tap("NPC/Storage");
		Assert.True(World.RunUntil(() => UIManagerBase<StorageUIManager>.IsVisible, 10f));
	}
}
