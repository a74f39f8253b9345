using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

// The event dungeon and the party dungeon, from their HUD notices in the town.
public class EventDungeonTests
{
	static ServerRequest Sent(Protocol protocol)
	{
		return global::Boot.Server.Received.LastOrDefault(r => r.Kind == "extension" && r.Name == protocol.Key);
	}

	// The new guest of the default replies holds no weapon: a start gives the code's message (A366)
	// and sends nothing; a guest holding one sends the start.
	static bool Armed
	{
		get { return SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic.ContainsKey(Constants.InvenEnum.EquipTarget.Weapon); }
	}

	static void AssertNoWeaponMessage()
	{
		Assert.True(World.RunUntil(() => global::Boot.Find("Message Box UI(Clone)/Panel/No Item/Message Label") != null, 5f));
		Assert.Equal("A366", World.Label("Message Box UI(Clone)/Panel/No Item/Message Label"));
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
		Assert.True(World.RunUntil(() => World.Label("UI Start Popup/Label Exp") == "50", 10f));
		Assert.Equal(1, SaveDataManager.Instance.m_PlayerData.m_EventDungeonInfo.free_join);
		Assert.True(global::Boot.Find("UI Start Popup/freeEnter/labelRemainFreeEnter").activeInHierarchy);

		// Mission 1 is cleared and its reward waits: taking it gives its 50 gold to the guest's 600.
		Assert.Equal("A384", World.Label("UI Start Popup/Label Mission Reward"));
		World.Tap("UI Start Popup/Btn Complete");
		Assert.True(World.RunUntil(() => SaveDataManager.Instance.m_PlayerData.m_EventDungeonInfo.reward_squest_no == 0, 10f));
		Assert.Equal((byte)1, Sent(Protocol.EVENT_DUNGEON_REWARD).Params.GetByte("2"));
		Assert.Equal(650, SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold);
		World.Tap("Message Box UI(Clone)/Panel/Btn OK");

		World.Tap("UI Start Popup/Btn Start");
		World.Tap("UI Accompany Popup/Btn Enter");
		if (!Armed)
		{
			AssertNoWeaponMessage();
			Assert.Null(Sent(Protocol.EVENT_DUNGEON_START));
			return;
		}
		// The free entry is spent and the event's stage 1 (chapter 30) is entered.
		Assert.True(World.RunUntil(() => Sent(Protocol.EVENT_DUNGEON_START) != null, 10f));
		Assert.Equal((byte)1, Sent(Protocol.EVENT_DUNGEON_START).Params.GetByte("2"));
		Assert.True(World.RunUntil(() => LoadingManager.loadedLevelName == "Ch30_Q01_Z01", 20f));
		Assert.Equal(0, SaveDataManager.Instance.m_PlayerData.m_EventDungeonInfo.free_join);
	}

	// A guest with the bag's sword: the HUD takes touches again once an NPC's screen has been closed.
	static void ArmedInTown()
	{
		World.Town();
		World.EquipSword();
		World.Tap("NPC/Daily Quest Board");
		World.Tap("Back Button/Btn Back");
	}

	[Fact]
	public void TheEventDungeonsStageClearedSendsItsEndShowsTheResultAndLeadsBackToTheTown()
	{
		ArmedInTown();
		TapNotice("Notice Panel/5_EventDungeon");
		Assert.True(World.RunUntil(() => global::Boot.Find("UI Start Popup/Label Exp") != null && World.Label("UI Start Popup/Label Exp") == "50", 10f));
		World.Tap("UI Start Popup/Btn Complete");
		World.RunUntil(() => SaveDataManager.Instance.m_PlayerData.m_EventDungeonInfo.reward_squest_no == 0, 10f);
		World.Tap("Message Box UI(Clone)/Panel/Btn OK");
		World.Tap("UI Start Popup/Btn Start");
		World.Tap("UI Accompany Popup/Btn Enter");
		Assert.True(World.RunUntil(() => LoadingManager.loadedLevelName == "Ch30_Q01_Z01" && StageManager.Instance != null && StageManager.Instance.IsPlaye, 30f));

		// The stage's monster falls to the attack key; the box opens and the event's end is sent.
		World.RunUntil(() => UIManagerBase<BattleUIManager>.Instance.BattleUICamera, 10f);
		Assert.True(UICamera.Press(global::Boot.Find("btn X"), true));
		UICamera.Press(global::Boot.Find("btn X"), false);
		Assert.True(World.RunUntil(() => Sent(Protocol.EVENT_DUNGEON_END) != null, 30f));
		Assert.Equal(1, Sent(Protocol.EVENT_DUNGEON_END).Params.GetInt("1"));
		Assert.True(World.RunUntil(() => global::Boot.Find("UI Result Clear/BtnGet") != null, 30f));
		Assert.Equal(760, SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold);

		World.RunUntil(() => UICamera.IsReachable(global::Boot.Find("UI Result Clear/BtnGet")), 10f);
		World.Tap("UI Result Clear/BtnGet");
		Assert.True(World.RunUntil(() => LoadingManager.LevelIsTown && global::Boot.Find("NPC") != null && Sent(Protocol.REQUEST_TOWN_ROOM_ENTER) != null, 60f));
	}

	[Fact]
	public void ThePartyNoticeListsThePartyDungeonAndItsStartAsksForAWeapon()
	{
		World.Town();
		TapNotice("Notice Panel/6_Party");
		Assert.True(World.RunUntil(() => UIManagerBase<MultiEventDungeonUIManager>.IsVisible && Sent(Protocol.REQUEST_DUNGEON_LIST) != null, 10f));
		Assert.True(World.RunUntil(() => World.Label("UI Start Popup/Label Boss Name") == "Ch31", 10f));
		Assert.Equal("50", World.Label("UI Start Popup/Basic Reward/Exp/Label Exp"));

		// The ranking of the dungeon's season (its RankSeq 1): Friend1 first, the guest second.
		World.Tap("UI Start Popup/Mission/Btn RankScore");
		Assert.True(World.RunUntil(() => global::Boot.Find("UI Rank List/List/01/Base/Child/Label Name") != null && World.Label("UI Rank List/List/01/Base/Child/Label Name") == "Friend1", 10f));
		Assert.Equal(1, Sent(Protocol.REQUEST_DUNGEON_RANKING).Params.GetInt("3"));
		Assert.Equal("2", World.Label("UI Rank List/List/02/Base/Child/rankIcon/Label"));
		World.Tap("UI Rank Popup/Btn Exit");

		World.Tap("UI Start Popup/Btn World Start");
		if (!Armed)
		{
			AssertNoWeaponMessage();
			Assert.Null(Sent(Protocol.REQUEST_MATCH_DUNGEON_DAILY));
			return;
		}
		// The world match waits in its queue until it is cancelled.
		Assert.True(World.RunUntil(() => NonCreateSingleton<MultiDungeonManager>.Instance.DGState == MultiDungeonManager.DungeonState.Matching, 10f));
		Assert.Equal((short)31011, Sent(Protocol.REQUEST_MATCH_DUNGEON_DAILY).Params.GetShort("1"));
		// The party's invitation goes to the chat, where the channel's copy of it shows.
		World.Tap("UI Wait Popup/Btn Party");
		Assert.True(World.RunUntil(() => Sent(Protocol.REQUEST_INVITEROOM_BYCHATTING) != null, 10f));
		Assert.Equal(31011, Sent(Protocol.REQUEST_INVITEROOM_BYCHATTING).Params.GetInt("1"));
		World.Tap("Notice Panel/2_Chat");
		Assert.True(World.RunUntil(() => global::Boot.Find("chatList/list/0002/btnUserName") != null, 10f));
		Assert.Equal("Guest1", World.Label("chatList/list/0002/btnUserName"));
		World.Tap("UI Wait Popup/Btn Cancel");
		Assert.True(World.RunUntil(() => NonCreateSingleton<MultiDungeonManager>.Instance.DGState == MultiDungeonManager.DungeonState.None, 10f));
		Assert.NotNull(Sent(Protocol.REQUEST_CANCEL_MATCHING));

		// The town match is made at once with Friend1: the party's stage loads and plays.
		World.Tap("UI Start Popup/Btn Town Start");
		Assert.True(World.RunUntil(() => LoadingManager.loadedLevelName == "Ch31_Q01_Z01", 20f));
		Assert.True(World.RunUntil(() => NonCreateSingleton<MultiDungeonManager>.Instance.DGState == MultiDungeonManager.DungeonState.DungeonPlaying, 20f));
		Assert.NotNull(Sent(Protocol.REQUEST_DUNGEON_LOAD_COMPLETE));
		// Friend1 is in the party's bar.
		Assert.True(World.RunUntil(() => global::Boot.Find("Multi Grid/01/labelName") != null, 10f));
		Assert.Equal("Friend1", World.Label("Multi Grid/01/labelName"));
		Assert.NotNull(NonCreateSingleton<MultiDungeonManager>.Instance.MultiCharDatas[2].FriendData);
	}
	[Fact]
	public void ThePartyDungeonEndedByTheServerSendsItsEndShowsTheRewardAndLeadsBackToTheTown()
	{
		ArmedInTown();
		TapNotice("Notice Panel/6_Party");
		Assert.True(World.RunUntil(() => global::Boot.Find("UI Start Popup/Label Boss Name") != null && World.Label("UI Start Popup/Label Boss Name") == "Ch31", 10f));
		World.Tap("UI Start Popup/Btn Town Start");
		Assert.True(World.RunUntil(() => NonCreateSingleton<MultiDungeonManager>.Instance.DGState == MultiDungeonManager.DungeonState.DungeonPlaying, 30f));
		// Friend1 walks to where the server's push says (REQUEST_DUNGEONROOM_MOVE_USER: x 1, z 3).
		FriendData friend = Object.FindObjectsOfType<FriendData>().Single(f => f.CharacterName == "Friend1");
		Assert.True(World.RunUntil(() => Mathf.Abs(friend.transform.position.x - 1f) < 0.1f && Mathf.Abs(friend.transform.position.z - 3f) < 0.1f, 10f));

		// A line in the party's chat.
		World.Tap("btnChatOpen");
		Program.Command("type inputChatNormal hello");
		Program.Command("key Return");
		Assert.True(World.RunUntil(() => World.Label("UI Chat Bar/chatBar/labelContext") == "hello", 5f));

		// The player's attack goes to the room, whose server ends the stage: the dungeon's end is sent.
		World.RunUntil(() => UIManagerBase<BattleUIManager>.Instance.BattleUICamera, 10f);
		Assert.True(UICamera.Press(global::Boot.Find("btn X"), true));
		UICamera.Press(global::Boot.Find("btn X"), false);
		Assert.True(World.RunUntil(() => Sent(Protocol.REQUEST_DUNGEON_END) != null, 20f));
		Assert.Equal((byte)1, Sent(Protocol.REQUEST_DUNGEON_END).Params.GetByte("1"));
		Assert.True(World.RunUntil(() => global::Boot.Find("UI Result Clear/BtnGet") != null, 30f));
		Assert.Equal(700, SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold);

		World.RunUntil(() => UICamera.IsReachable(global::Boot.Find("UI Result Clear/BtnGet")), 10f);
		World.Tap("UI Result Clear/BtnGet");
		Assert.True(World.RunUntil(() => LoadingManager.LevelIsTown && global::Boot.Find("NPC") != null, 60f));
		Assert.NotNull(Sent(Protocol.REQUEST_OUT_DUNGEON_DAILY));

		// The next party's chat starts empty.
		TapNotice("Notice Panel/6_Party");
		Assert.True(World.RunUntil(() => global::Boot.Find("UI Start Popup/Label Boss Name") != null && World.Label("UI Start Popup/Label Boss Name") == "Ch31", 10f));
		World.Tap("UI Start Popup/Btn Town Start");
		Assert.True(World.RunUntil(() => NonCreateSingleton<MultiDungeonManager>.Instance.DGState == MultiDungeonManager.DungeonState.DungeonPlaying, 30f));
		Assert.Equal("", World.Label("UI Chat Bar/chatBar/labelContext"));
		Assert.Null(global::Boot.Find("chatList/list/0000"));
	}

	[Fact]
	public void ThePartyNPCOpensThePartyScreenWhoseChatSendsAndWhoseExitClosesIt()
	{
		World.Town();
		World.Tap("NPC/Party");
		Assert.True(World.RunUntil(() => UIManagerBase<PartyUIManager>.IsVisible && UICamera.IsReachable(global::Boot.Find("UI Party Base/base/inputChat/inputChatNormal")), 10f));
		UICamera.Type(global::Boot.Find("UI Party Base/base/inputChat/inputChatNormal"), "hello\n");
		Assert.True(World.RunUntil(() => World.Label("UI Party Base/base/chatList/list/0000/labelContext") == "hello", 10f));
		// The window shows the line before the server has it (another thread).
		Assert.True(World.RunUntil(() => Sent(Protocol.REQUEST_CHANNEL_CHAT_MSG) != null, 10f));
		Assert.Equal("hello", Sent(Protocol.REQUEST_CHANNEL_CHAT_MSG).Params.GetUtfString("1"));
		World.Tap("UI Party Base/base/scrollBarAnchor/scrollBar/btnExit");
		Assert.True(World.RunUntil(() => !UIManagerBase<PartyUIManager>.IsVisible, 10f));
	}
}
