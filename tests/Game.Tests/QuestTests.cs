using System.Linq;
using UnityEngine;
using Xunit;

// Daily quests, achievements and the scenario dungeon, from their openers in the town.
public class QuestTests
{
	static bool sent(string command, short quest)
	{
		return Boot.Server.Received.Any(r => r.Kind == "extension" && r.Name == command && r.Params.GetShort("1") == quest);
	}

	[Fact]
	public void TheDailyQuestBoardListsTheDaysQuestsAQuestIsTakenAndADoneOneGivesItsReward()
	{
		World.Town();
		World.Tap("NPC/Daily Quest Board");
		World.RunUntil(() => Boot.Find("Table/0001") != null, 10f);
		Assert.Equal("+100", World.Label("Table/0000/Item/Amount Label"));
		Assert.Equal("+200", World.Label("Table/0001/Item/Amount Label"));
		World.Tap("Table/0000/Btn Confirm");
		World.Tap("Message Box UI(Clone)/Panel/Btn Yes");
		var quests = SaveDataManager.Instance.m_PlayerData.m_UserQuestData;
		Assert.True(World.RunUntil(() => quests.QuestOfDailyCountDic.ContainsKey(1), 10f));
		Assert.True(sent(Protocol.DAILY_QUEST_TO_RECEIVE.Key, 1));
		Assert.Equal("+200", World.Label("Table/0000/Item/Amount Label"));
		Assert.Null(Boot.Find("Table/0001"));

		// The held quest 3 is done (JOIN_GAME_MAP): its icon on the HUD opens its board, whose button takes the reward.
		World.Tap("Back Button/Btn Back");
		Assert.True(World.RunUntil(() => UIManagerBase<BattleUIManager>.Instance.BattleUICamera, 10f));
		World.Tap("Daily/02");
		World.Tap("Quest Info Panel/Btn Complete");
		Assert.True(World.RunUntil(() => !quests.QuestOfDailyCountDic.ContainsKey(3), 10f));
		Assert.True(sent(Protocol.DAILY_QUEST_REWARD.Key, 3));
		Assert.Equal(800, SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold);
	}

	[Fact]
	public void TheMedalButtonListsTheAchievementsAndAReachedOneGivesItsReward()
	{
		World.Town();
		Assert.True(World.RunUntil(() => Boot.Find("BtnMedal/New Mark") != null && UIManagerBase<BattleUIManager>.Instance.BattleUICamera, 10f));
		// The HUD's buttons wait for its opening animation.
		World.RunUntil(() => false, 3f);
		World.Tap("BtnMedal");
		World.RunUntil(() => Boot.Find("Table/0001") != null, 10f);
		Assert.Equal("1 / 1", World.Label("Table/0000/Bar/Label Count"));
		Assert.Equal("0 / 2", World.Label("Achievement/Label Progress"));
		World.Tap("Table/0000/Bar/Btn Get");
		var achievements = SaveDataManager.Instance.m_PlayerData.m_UserAchievementData;
		Assert.True(World.RunUntil(() => achievements.AchievementCompleteList.Contains(10001), 10f));
		Assert.Contains(Boot.Server.Received, r => r.Name == Protocol.ACHIEVE_REWARD.Key && r.Params.GetInt("1") == 10001);
		Assert.Equal(700, SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold);
		// the popup names the taken row's reward (10001's 100, not 10002's 200 that the refreshed row holds)
		Assert.True(World.RunUntil(() => World.Label("Message Box UI(Clone)/Panel/Reward/Item/Amount Label") != null, 5f));
		Assert.Equal("+100", World.Label("Message Box UI(Clone)/Panel/Reward/Item/Amount Label"));
		Assert.Equal("1 / 2", World.Label("Achievement/Label Progress"));
		Assert.Null(Boot.Find("BtnMedal/New Mark"));
	}

	// From the dungeon hub: chapter 1's first stage, a companion, the start, and the stage's first scene.
	public static void EnterStage(bool takeDailyQuest = false)
	{
		World.Town();
		World.EquipSword();
		if (takeDailyQuest)
		{
			// The board's first quest (quest 1: kill monsters), then back to the town.
			World.Tap("NPC/Daily Quest Board");
			World.Tap("Table/0000/Btn Confirm");
			World.Tap("Message Box UI(Clone)/Panel/Btn Yes");
			World.RunUntil(() => SaveDataManager.Instance.m_PlayerData.m_UserQuestData.QuestOfDailyCountDic.ContainsKey(1), 10f);
			World.Tap("Back Button/Btn Back");
			World.RunUntil(() => !UIManagerBase<DailyQuestBoardUIManager>.IsVisible && UIManagerBase<BattleUIManager>.Instance.BattleUICamera, 10f);
		}
		World.Stage("0000");
	}

	[Fact]
	public void TheDungeonHubsChapterGivesItsStagesRewardAndStartsTheStageWithACompanion()
	{
		EnterStage();
		Assert.Contains(Boot.Server.Received, r => r.Name == Protocol.QUEST_INFO.Key && r.Params.GetByte("2") == 1 && r.Params.GetByte("3") == 1);
		Assert.Contains(Boot.Server.Received, r => r.Name == Protocol.QUEST_REWARD.Key && r.Params.GetShort("1") == 1011);
		Assert.Equal(700, SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold);
		Assert.Contains(Boot.Server.Received, r => r.Name == Protocol.QUEST_START.Key && r.Params.GetShort("1") == 1011 && r.Params.GetInt("3") == 2);
		Assert.Equal(5, ActionPointManager.Instance.ActionPoint);
		Assert.Equal(1011, StageManager.Instance.m_QuestData.QuestCode);
		// The stage's monster stands in the scene, registered and alive.
		Assert.Single(EnemyManager.Instance.EnableEnemyList);
		Assert.False(EnemyManager.Instance.IsAllEnemyDie);
	}
}
