using System.Linq;
using UnityEngine;
using Xunit;

// The tag match, from the PvP hub that the town's PvP NPC opens.
public class TagMatchTests
{
	static GameServer.ServerRequest Sent(Protocol protocol)
	{
		return Boot.Server.Received.LastOrDefault(r => r.Name == protocol.Key);
	}

	static void Enter()
	{
		World.Tap("Character Info UI/base/Btn Challenge");
		World.Tap("Offset(Friend)/0000/Btn Select");
		World.Tap("UI Accompany Popup/Btn Enter");
	}

	[Fact]
	public void TheTagMatchFindsARivalFightsAndEnds()
	{
		World.Town();
		World.EquipSword();
		World.Tap("NPC/PvP");
		World.RunUntil(() => Boot.Find("TagMach UI/base/Schedule/Label (Start)") != null
			&& World.Label("TagMach UI/base/Schedule/Label (Start)") != "", 10f);
		World.Tap("TagMach UI/base/Btn Entrance");
		Assert.True(World.RunUntil(() => UIManagerBase<TagMatchUIManager>.Instance != null && UIManagerBase<TagMatchUIManager>.Instance.mQuestData != null, 10f));
		int ap = ActionPointManager.Instance.CurrentAP;
		// the ranking (REQUEST_PVP_RANKING): each ranked player's name and job from its id
		Assert.True(World.RunUntil(() => World.Label("Ranking List UI/0000/base/character/label/label (Name)") == "Rival1", 5f));
		Assert.Equal("Fighter", World.Label("Ranking List UI/0000/base/character/label/label (Job)"));

		// the companion chosen, the entry spends the match's action points; no rival found: the code's message
		Enter();
		Assert.True(World.RunUntil(() => Sent(Protocol.REQUEST_MATCH_PVPTAG) != null, 5f));
		Assert.Equal(2, Sent(Protocol.REQUEST_MATCH_PVPTAG).Params.GetInt("2"));
		Assert.Equal(ap - 5, ActionPointManager.Instance.CurrentAP);
		Assert.True(World.RunUntil(() => Boot.Find("Message Box UI(Clone)/Panel/No Item/Message Label") != null, 5f));
		Assert.Equal(Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A1321), World.Label("Message Box UI(Clone)/Panel/No Item/Message Label"));
		World.Tap("Message Box UI(Clone)/Panel/Btn OK");

		// the second finds Rival1's team: ready without extras, the arena, the fight
		Enter();
		Assert.True(World.RunUntil(() => Boot.Find("Enemy Info UI/info/character info/character/label/label (Name)") != null, 10f));
		Assert.Equal("Rival1", World.Label("Enemy Info UI/info/character info/character/label/label (Name)"));
		World.Tap("League Item UI/base/Btn Ready");
		Assert.True(World.RunUntil(() => MultiDungeonManager.Instance.DGState == MultiDungeonManager.DungeonState.DungeonPlaying, 60f));
		Assert.Equal("PvPTag01", LoadingManager.loadedLevelName);
		Assert.True(World.RunUntil(() => Boot.Find("UI Player Left/P1 Sub/Label Name") != null, 10f));
		Assert.Equal("Friend1", World.Label("UI Player Left/P1 Sub/Label Name"));
		Assert.Equal("Rival1", World.Label("UI Player Right/P2 Main/Label Name"));

		// the companion swapped in, then the clock runs out and the server ends the room: a loss
		World.Tap("UI Player Left/P1 Sub/profile");
		Assert.True(World.RunUntil(() => Sent(Protocol.REQUEST_CHANGE_PVPTAG_CHAR) != null, 5f));
		Assert.True(World.RunUntil(() => MultiDungeonManager.Instance.ActivePlayerPvPTagCharInfo.CharIndex == 2, 5f));
		Assert.True(World.RunUntil(() => Boot.Find("UI Result Popup/Label Total Score") != null, 150f));
		Assert.Equal("5", World.Label("UI Result Popup/Label Total Score"));
		Assert.Equal(650, SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold);

		// back on the tag match screen after the season's end: its reward
		World.Tap("UI Result Popup/Btn Okay");
		Assert.True(World.RunUntil(() => Sent(Protocol.REQUEST_OUT_DUNGEON_DAILY) != null && UIManagerBase<TagMatchUIManager>.IsVisible, 20f));
		World.RunUntil(() => Boot.Server.Received.Count(r => r.Name == Protocol.REQUEST_PVP_RANKING.Key) == 3, 10f);
		World.RunUntil(() => false, 1f);
		World.Tap("Character Info UI/base/Btn Challenge");
		Assert.True(World.RunUntil(() => Sent(Protocol.REQUEST_PVP_REWARD) != null && Boot.Find("Message Box UI(Clone)/Panel/No Item/Message Label") != null, 5f));
		Assert.Equal(Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A1273), World.Label("Message Box UI(Clone)/Panel/No Item/Message Label"));
	}

	[Fact]
	public void ARankingTabLeftBeforeItsReplyLeavesItsRowsOutOfTheNewTab()
	{
		World.Town();
		World.EquipSword();
		World.Tap("NPC/PvP");
		World.RunUntil(() => World.Label("TagMach UI/base/Schedule/Label (Start)") != null && World.Label("TagMach UI/base/Schedule/Label (Start)") != "", 10f);
		World.Tap("TagMach UI/base/Btn Entrance");
		Assert.True(World.RunUntil(() => World.Label("Ranking List UI/0001/base/character/label/label (Name)") == "Rival2", 10f));

		// my rank, then the whole ranking again before my rank's reply: only the last tab's rows
		Assert.True(UICamera.Click(Boot.Find("Rank Info UI/base/Btn MyRank")));
		Assert.True(UICamera.Click(Boot.Find("Rank Info UI/base/Btn AllRank")));
		Assert.True(World.RunUntil(() => Boot.Server.Received.Count(r => r.Name == Protocol.REQUEST_PVP_RANKING.Key) == 3, 5f));
		World.RunUntil(() => Boot.Find("Ranking List UI/0002") != null, 3f);
		Assert.Equal("Rival2", World.Label("Ranking List UI/0001/base/character/label/label (Name)"));
		Assert.Null(Boot.Find("Ranking List UI/0002"));
	}
}
