using UnityEngine;
using Xunit;

// The co-op mission: Friend1's invitation comes into the town's chat (a push on joining the
// chat channel); its link opens the mission's wait popup (MissionWaitUIManager), which the code
// refuses during a tutorial: the new guest of the default replies is in its first town tutorial.
public class MissionTests
{
	[Fact]
	public void FriendsCoopInvitationShowsInTheChatAndIsRefusedDuringTheFirstTutorial()
	{
		World.Town();
		World.RunUntil(() => UICamera.IsReachable(global::Boot.Find("Notice Panel/2_Chat")), 30f);
		World.Tap("Notice Panel/2_Chat");
		Assert.True(World.RunUntil(() => global::Boot.Find("chatList/list/0001/btnUserName") != null, 10f));
		Assert.Equal("Friend1", global::Boot.Find("chatList/list/0001/btnUserName").GetComponent<UILabel>().text);
		Assert.True(TutorialManager.Instance.IsTutorial);

		World.Tap("chatList/list/0001/labelContext/00");
		World.RunUntil(() => false, 1f);
		Assert.Null(global::Boot.Find("Message Box UI(Clone)/Panel/Btn Yes"));
		Assert.False(UIManagerBase<MissionWaitUIManager>.IsVisible);
	}
}
