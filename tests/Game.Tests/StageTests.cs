using System.Linq;
using UnityEngine;
using Xunit;

// The battle in chapter 1's first stage, entered from the town's dungeon NPC.
public class StageTests
{
	[Fact]
	public void TheStagesMonsterWalksUpAndStrikesTheFallenPlayerGivesUpToTheTown()
	{
		QuestTests.EnterStage();
		GameObject goblin = Boot.Find("Goblin/Goblin");
		PlayerHealth player = CharacterManager.Instance.Player.GetComponent<PlayerHealth>();

		Assert.True(World.RunUntil(() => player.IsDie, 120f));
		// It stood 3.8 ahead of the player (its view) and came within its reach of 3.
		Assert.True(goblin.transform.position.z <= 3.1f);
		Assert.True(World.RunUntil(() => Boot.Find("UI Result Failed/Btn Retire") != null, 10f));

		World.Tap("UI Result Failed/Btn Retire");
		World.Tap("Message Box UI(Clone)/Panel/Btn Yes");
		Assert.True(World.RunUntil(() => LoadingManager.LevelIsTown && Boot.Find("NPC") != null, 60f));
		Assert.Contains(Boot.Server.Received, r => r.Name == Protocol.ITEM_USE_FEATHERS.Key && r.Params.GetByte("1") == 2);
		Assert.Null(StageManager.Instance);
	}
}
