using System.Linq;
using UnityEngine;
using Xunit;

// The popups that other jobs open: a daily quest's reward shows the reward popup;
// a stage clear whose experience crosses a level shows the level-up banner (status rows
// for levels 1 and 2), then, the stage being a mission quest, the mission result banner.
public class PopupTests
{
	[Fact]
	public void ADailyQuestsRewardShowsTheRewardPopup()
	{
		World.Town();
		World.RunUntil(() => UICamera.IsReachable(Boot.Find("Daily/02")), 30f);
		World.Tap("Daily/02");
		World.Tap("Quest Info Panel/Btn Complete");
		Assert.True(World.RunUntil(() => Boot.Find("Daily Reward Popup UI(Clone)/Camera/Anchor/Popup/Label Quest Name") != null, 10f));
		Assert.Contains(Boot.Server.Received, r => r.Name == Protocol.DAILY_QUEST_REWARD.Key && r.Params.GetShort("1") == 3);
		Assert.Equal("[DD0000][" + QuestDataManager.Instance.GetQuest(3).QuestName + "][-]", Boot.Find("Popup/Label Quest Name").GetComponent<UILabel>().text);

		World.Tap("Daily Reward Popup UI(Clone)/Camera/Anchor/Popup/Btn Okay");
		Assert.True(World.RunUntil(() => !UIManagerBase<DailyRewardPopupUIManager>.IsVisible, 5f));
	}

	[Fact]
	public void AStageClearsExperienceShowsTheLevelUpBannerThenTheMissionResult()
	{
		QuestTests.EnterStage();
		World.RunUntil(() => UIManagerBase<BattleUIManager>.Instance.BattleUICamera, 10f);
		World.Tap("Anchor/btn Auto");

		Assert.True(World.RunUntil(() => Boot.Find("Level Up Info UI(Clone)/Level Up Info Panel/Level Up Info/Level Info/Label Level") != null, 90f));
		Assert.Contains(Boot.Server.Received, r => r.Name == Protocol.QUEST_END.Key && r.Params.GetShort("1") == 1011);
		Assert.Equal("A148 2A149", Boot.Find("Level Info/Label Level").GetComponent<UILabel>().text);
		Assert.Equal(2, SaveDataManager.Instance.m_PlayerLevel);

		Assert.True(World.RunUntil(() => Boot.Find("Mission Result Popup UI(Clone)") != null && !UIManagerBase<LevelUpInfoManager>.IsVisible, 20f));
		Assert.True(World.RunUntil(() => Boot.Find("Mission Info/Label StageName") != null, 5f));
		Assert.Equal(QuestDataManager.Instance.GetQuest(1011).QuestName, Boot.Find("Mission Info/Label StageName").GetComponent<UILabel>().text);
		Assert.True(World.RunUntil(() => Boot.Find("UI Result Clear/BtnGet") != null, 20f));
	}
}
