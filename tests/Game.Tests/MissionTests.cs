using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

// The co-op mission (job 28): Friend1's invitation in the town's chat opens the mission's wait popup.
public class MissionTests
{
	static ServerRequest Sent(Protocol protocol)
	{
		return global::Boot.Server.Received.LastOrDefault(r => r.Kind == "extension" && r.Name == protocol.Key);
	}

	[Fact]
	public void AChatInvitationOpensTheCoopMissionsWaitAndItsMatchIsCancelled()
	{
		World.Town();
		World.RunUntil(() => UICamera.IsReachable(global::Boot.Find("Notice Panel/2_Chat")), 30f);
		World.Tap("Notice Panel/2_Chat");
		Assert.True(World.RunUntil(() => global::Boot.Find("chatList/list/0001/btnUserName") != null, 10f));
		Assert.Equal("Friend1", global::Boot.Find("chatList/list/0001/btnUserName").GetComponent<UILabel>().text);
		World.Tap("chatList/list/0001/labelContext/00");
		if (TutorialManager.Instance.IsTutorial)
		{
			// The code takes no invitation during a tutorial (the new guest's first town tutorial).
			World.RunUntil(() => false, 1f);
			Assert.Null(global::Boot.Find("Message Box UI(Clone)/Panel/Btn Yes"));
			return;
		}
		World.Tap("Message Box UI(Clone)/Panel/Btn Yes");
		Assert.True(World.RunUntil(() => UIManagerBase<MissionWaitUIManager>.IsVisible, 10f));
		if (!SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic.ContainsKey(Constants.InvenEnum.EquipTarget.Weapon))
		{
			Assert.True(World.RunUntil(() => global::Boot.Find("Message Box UI(Clone)/Panel/No Item/Message Label") != null, 5f));
			Assert.Equal("A366", global::Boot.Find("Message Box UI(Clone)/Panel/No Item/Message Label").GetComponent<UILabel>().text);
			return;
		}
		Assert.True(World.RunUntil(() => NonCreateSingleton<MultiDungeonManager>.Instance.DGState == MultiDungeonManager.DungeonState.Matching, 10f));
		Assert.Equal((short)1033, Sent(Protocol.REQUEST_MATCH_DUNGEON_MISSION).Params.GetShort("1"));
		World.Tap("Mission Wait UI(Clone)/Camera/Anchor/Popup/Inside/Btn Cancel");
		Assert.True(World.RunUntil(() => !UIManagerBase<MissionWaitUIManager>.IsVisible, 10f));
		Assert.NotNull(Sent(Protocol.REQUEST_CANCEL_MATCHING));
	}
}
