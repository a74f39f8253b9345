using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

// The event dungeon (job 29) and the party dungeon (job 30), from their HUD notices in the town.
public class EventDungeonTests
{
	static ServerRequest Sent(Protocol protocol)
	{
		return global::Boot.Server.Received.LastOrDefault(r => r.Kind == "extension" && r.Name == protocol.Key);
	}

	static string Text(string path)
	{
		return global::Boot.Find(path).GetComponent<UILabel>().text;
	}

	static void TapNotice(string name)
	{
		World.RunUntil(() => UICamera.IsReachable(global::Boot.Find(name)), 30f);
		World.Tap(name);
	}

	[Fact]
	public void TheEventDungeonNoticeOpensTheRunningEventAndItsStartAsksForAWeapon()
	{
		World.Town();
		TapNotice("Notice Panel/5_EventDungeon");
		Assert.True(World.RunUntil(() => Sent(Protocol.EVENT_DUNGEON_CHAR_INFO) != null, 10f));
		Assert.Equal(1, Sent(Protocol.EVENT_DUNGEON_CHAR_INFO).Params.GetInt("1"));
		Assert.True(World.RunUntil(() => Text("UI Start Popup/Label Exp") == "50", 10f));
		Assert.Equal(1, SaveDataManager.Instance.m_PlayerData.m_EventDungeonInfo.free_join);
		Assert.True(global::Boot.Find("UI Start Popup/freeEnter/labelRemainFreeEnter").activeInHierarchy);

		// The new guest holds no weapon: the companion window's enter gives the code's message.
		World.Tap("UI Start Popup/Btn Start");
		World.Tap("UI Accompany Popup/Btn Enter");
		Assert.True(World.RunUntil(() => global::Boot.Find("Message Box UI(Clone)/Panel/No Item/Message Label") != null, 5f));
		Assert.Equal("A366", Text("Message Box UI(Clone)/Panel/No Item/Message Label"));
		Assert.Null(Sent(Protocol.EVENT_DUNGEON_START));
	}

	[Fact]
	public void ThePartyNoticeListsThePartyDungeonAndItsStartAsksForAWeapon()
	{
		World.Town();
		TapNotice("Notice Panel/6_Party");
		Assert.True(World.RunUntil(() => UIManagerBase<MultiEventDungeonUIManager>.IsVisible && Sent(Protocol.REQUEST_DUNGEON_LIST) != null, 10f));
		Assert.True(World.RunUntil(() => Text("UI Start Popup/Label Boss Name") == "Ch31", 10f));
		Assert.Equal("50", Text("UI Start Popup/Basic Reward/Exp/Label Exp"));

		World.Tap("UI Start Popup/Btn World Start");
		Assert.True(World.RunUntil(() => global::Boot.Find("Message Box UI(Clone)/Panel/No Item/Message Label") != null, 5f));
		Assert.Equal("A366", Text("Message Box UI(Clone)/Panel/No Item/Message Label"));
		Assert.Null(Sent(Protocol.REQUEST_MATCH_DUNGEON_DAILY));
	}
}
