using Sfs2X.Entities.Data;
using UnityEngine;
using Xunit;

// Job 7: the popups that other jobs' replies open (a daily quest's reward, job 24; a stage clear,
// job 26), through the calls those handlers make: the reward popup, the level-up banner that the
// reply's character update opens when its exp crosses a level (status rows for levels 1 and 2), and
// the mission result banner.
public class PopupTests
{
	[Fact]
	public void ARewardThatCrossesALevelShowsTheRewardPopupAndTheLevelUpBanner()
	{
		World.Town();
		DailyRewardPopupUIManager.ShowPopup(1, true);
		SFSObject update = SFSObject.NewInstance();
		update.PutInt("4", 2);
		update.PutInt("5", 0);
		new CharUpdateData(update);

		Assert.True(World.RunUntil(() => Boot.Find("Level Up Info UI(Clone)/Level Up Info Panel/Level Up Info/Level Info/Label Level") != null, 5f));
		Assert.Equal("A148 2A149", Boot.Find("Level Info/Label Level").GetComponent<UILabel>().text);
		Assert.Equal(2, SaveDataManager.Instance.m_PlayerLevel);
		Assert.True(World.RunUntil(() => Boot.Find("Level Up Info UI(Clone)") == null, 15f));

		World.Tap("Daily Reward Popup UI(Clone)/Camera/Anchor/Popup/Btn Okay");
		Assert.True(World.RunUntil(() => Boot.Find("Daily Reward Popup UI(Clone)") == null, 5f));

		MissionResultPopupManager.ShowPopup("Q1", "Icon Q1");
		Assert.True(World.RunUntil(() => Boot.Find("Mission Info/Label StageName") != null, 5f));
		Assert.Equal("Q1", Boot.Find("Mission Info/Label StageName").GetComponent<UILabel>().text);
		Assert.True(World.RunUntil(() => Boot.Find("Mission Result Popup UI(Clone)") == null, 5f));
	}
}
