using System.Linq;
using UnityEngine;
using Xunit;

// The league, from the PvP hub that the town's PvP NPC opens, with the bag's sword equipped.
public class LeagueTests
{
	// A new guest in the town, armed, at the PvP hub's league entrance.
	static void enter()
	{
		World.Town();
		World.EquipSword();
		World.Tap("NPC/PvP");
		World.RunUntil(() => Boot.Find("League UI/base/Schedule/Label (Start)") != null
			&& World.Label("League UI/base/Schedule/Label (Start)") != "", 10f);
		World.Tap("League UI/base/Btn Entrance");
	}

	[Fact]
	public void TheLeagueShowsTheSeasonJoinsAndFightsARival()
	{
		enter();

		// the ended season's result (LEAGUE_RESULT): the rank, then the reward; its OK ends it (LEAGUE_FINISH)
		Assert.True(World.RunUntil(() => Boot.Find("UI Popup Shadow/League End/Label Rank") != null, 10f));
		Assert.Equal("2", World.Label("UI Popup Shadow/League End/Label Rank"));
		World.Tap("UI Popup Shadow/Btn OK");
		World.Tap("UI Popup Shadow/Btn OK");
		Assert.Equal("+100", World.Label("UI Popup Shadow/Reward/Items/Item_01/Item/Amount Label"));
		World.Tap("UI Popup Shadow/Btn OK");
		Assert.True(World.RunUntil(() => Boot.Server.Received.Any(r => r.Name == Protocol.LEAGUE_FINISH.Key) && Boot.Find("UI Popup Shadow") == null, 5f));

		// the start button: first the table (no league yet), then the join and the new table
		World.Tap("UI League Title/Btn League Start");
		World.RunUntil(() => Boot.Server.Received.Any(r => r.Name == Protocol.LEAGUE_TABLE.Key), 5f);
		World.RunUntil(() => false, 1f);
		World.Tap("UI League Title/Btn League Start");
		Assert.True(World.RunUntil(() => Boot.Find("Item List/01/Label Name") != null, 10f));
		Assert.Contains(Boot.Server.Received, r => r.Name == Protocol.LEAGUE_JOIN.Key);
		Assert.Equal("Rival1", World.Label("Item List/01/Label Name"));
		Assert.Equal("Guest1", World.Label("Item List/02/Label Name"));

		// the rival challenged with the free invitation: the arena, and the result when the time runs out
		World.Tap("Item List/01");
		World.Tap("Character Info League/Contents/Btn Challenge");
		Assert.True(World.RunUntil(() => LoadingManager.loadedLevelName == "LeagueStage01", 30f));
		Assert.Equal(101, Boot.Server.Received.Last(r => r.Name == Protocol.LEAGUE_BATTLE_START.Key).Params.GetInt("1"));
		Assert.True(World.RunUntil(() => Boot.Find("UI Result Popup/Label Total Score") != null, 150f));
		Assert.Equal(0, Boot.Server.Received.Last(r => r.Name == Protocol.LEAGUE_BATTLE_END.Key).Params.GetByte("2"));
		Assert.Equal("33", World.Label("UI Result Popup/Label Total Score"));
		Assert.Equal("Rival1", World.Label("League Battle UI(Clone)/Right Anchor/UI Player Right/P2 Main/Label Name"));
		Assert.Equal(650, SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold);

		// back on the league screen: no invitation left and too few action points for another challenge
		World.Tap("UI Result Popup/Btn Okay");
		Assert.True(World.RunUntil(() => Boot.Find("Item List/01/Label Name") != null, 20f));
		World.Tap("Item List/01");
		World.Tap("Character Info League/Contents/Btn Challenge");
		Assert.True(World.RunUntil(() => Boot.Find("Message Box UI(Clone)/Panel/No Item/Message Label") != null, 5f));
		Assert.Equal(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A309), World.Label("Message Box UI(Clone)/Panel/No Item/Message Label"));
		Assert.Single(Boot.Server.Received, r => r.Name == Protocol.LEAGUE_BATTLE_START.Key);
	}

	[Fact]
	public void TheDefenceUpgradeRaisesTheDefenceLevel()
	{
		enter();
		World.RunUntil(() => Boot.Find("UI Popup Shadow/League End/Label Rank") != null, 10f);
		World.Tap("UI Popup Shadow/Btn OK");
		World.Tap("UI Popup Shadow/Btn OK");
		World.Tap("UI Popup Shadow/Btn OK");
		World.RunUntil(() => Boot.Find("UI Popup Shadow") == null, 5f);
		World.Tap("UI League Title/Btn League Start");
		World.RunUntil(() => Boot.Server.Received.Any(r => r.Name == Protocol.LEAGUE_TABLE.Key), 5f);
		World.RunUntil(() => false, 1f);
		World.Tap("UI League Title/Btn League Start");
		Assert.True(World.RunUntil(() => World.Label("AtkDef/Label Def Level") == "Lv. 1", 10f));
		World.Tap("AtkDef/btnDef");
		World.Tap("Message Box UI(Clone)/Panel/Btn Yes");
		Assert.True(World.RunUntil(() => World.Label("AtkDef/Label Def Level") == "Lv. 2", 5f));
		Assert.Equal(0, Boot.Server.Received.Last(r => r.Name == Protocol.LEAGUE_CHAR_UPGRADE.Key).Params.GetByte("1"));
		Assert.Equal("Lv. 1", World.Label("AtkDef/Label Atk Level"));
		Assert.Equal(500, SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold);
	}
}
