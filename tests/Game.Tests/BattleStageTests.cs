using System.Linq;
using UnityEngine;
using Xunit;

// The battle in chapter 1's first stage (jobs 37 to 45), entered from the town's dungeon NPC with the
// companion chosen there.
public class BattleStageTests
{
	// The first town tutorial's sword from the bag (a stage needs a weapon), then the dungeon hub's
	// chapter 1, its first stage's reward, the start and the companion.
	public static void Enter()
	{
		World.Town();
		World.RunUntil(() => false, 3f);
		World.Tap("BtnBag");
		World.Tap("UI Item/Item_01");
		World.Tap("UI Item Info/Btn Equip");
		World.RunUntil(() => false, 1f);
		World.Tap("UI Tab Bar/Exit");
		World.RunUntil(() => false, 2f);
		World.Tap("NPC/Dungeon");
		World.Tap("dungeonList/01");
		World.Tap("Message Box UI(Clone)/Panel/Btn Yes");
		World.RunUntil(() => MissionUIManager.Instance != null && !MissionUIManager.Instance.GetComponent<Collider>().enabled, 20f);
		World.Tap("Stage 01/Mission");
		World.Tap("UI Start Popup/Mission/Btn Complete");
		World.Tap("Message Box UI(Clone)/Panel/Btn OK");
		World.Tap("UI Start Popup/Btn Start");
		World.Tap("Offset(Friend)/0001/Btn Select");
		World.Tap("UI Accompany Popup/Btn Enter");
		if (!World.RunUntil(() => LoadingManager.loadedLevelName == "Ch01_Q01_Z01" && StageManager.Instance != null && StageManager.Instance.IsPlaye, 60f))
		{
			throw new System.Exception("the stage did not start");
		}
	}

	[Fact]
	public void TheChosenCompanionFightsBesideThePlayerAndBeatsTheMonster()
	{
		Enter();
		Assert.Contains(Boot.Server.Received, r => r.Name == Protocol.QUEST_START.Key && r.Params.GetInt("3") == 3);
		// Made on the map before the stage loaded, the companion came along into it (its AI's table: job code 11).
		GameObject companion = GameObject.FindWithTag("AIPlayer");
		Assert.NotNull(companion);
		Assert.Equal("Friend2", companion.GetComponent<FriendData>().CharacterName);
		// It walks up to the monster and strikes it dead, the player standing still.
		Assert.True(World.RunUntil(() => EnemyManager.Instance.IsAllEnemyDie, 20f));
		Assert.Equal(1, StageManager.Instance.MonsterKillCount);
		Assert.True(companion.transform.position.z > 0.5f);
	}
}
