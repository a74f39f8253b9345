/*
 * Drives the Hashina gates, the trial tower and the infinity tower through their town NPCs with
 * World taps. It then checks the scene loaded, the UI labels, the save data and the requests
 * logged in Boot.Server.Received. Each test starts from World.Town, usually arms the player with
 * World.EquipSword, and walks a fixed order of taps. Before any step that needs a screen, scene or
 * reply, it waits with World.RunUntil under a time limit. The sent helper reads that shared
 * request log, so the assertions on request parameters see the latest matching request.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Hashina, the trial tower and the infinity tower, from their town NPCs.
public class TowerTests
{
	/// <summary>
	/// Returns the most recent extension request whose name is the protocol's key, or null when
	/// none has been sent. LastOrDefault means a repeated request reports its latest parameters,
	/// and the Kind filter leaves login requests out.
	/// </summary>
	static GameServer.ServerRequest sent(Protocol protocol)
	{
		return Boot.Server.Received.LastOrDefault(r => r.Kind == "extension" && r.Name == protocol.Key);
	}

	/// <summary>
	/// Runs once per InlineData row, e.g. gate CH21ST01 must load scene Ch21_Q01_Z01 with quest
	/// code 21010.
	/// </summary>
	[Theory]
	[InlineData("CH21ST01", "Ch21_Q01_Z01", 21010)]
	[InlineData("CH21ST02", "Ch21_Q02_Z01", 21020)]
	public void AHashinaGateStartsItsStage(string gate, string scene, int quest)
	{
		World.Town();
		World.Tap("NPC/Hashina");
		World.Tap("UI Map/CH/Gate 01/" + gate);
		Assert.True(World.RunUntil(() => Boot.Find("Message Box UI(Clone)/Panel/No Item/Message Label") != null, 10f));
		// The expected text is the gate name with "A231" appended, e.g. "CH21ST01A231" for the
		// first row.
		Assert.Equal(gate + "A231", World.Label("Message Box UI(Clone)/Panel/No Item/Message Label"));
		World.Tap("Message Box UI(Clone)/Panel/Btn Yes");
		// Waits up to 60 seconds for all three at once: the named scene, a StageManager instance
		// and its IsPlaye flag.
		Assert.True(World.RunUntil(() => LoadingManager.loadedLevelName == scene && StageManager.Instance != null && StageManager.Instance.IsPlaye, 60f));
		Assert.Equal(quest, StageManager.Instance.m_QuestData.QuestCode);
		// the scene's roots: the gate's goblin to fell (none where the host builds the scene empty)
		Assert.NotNull(Boot.Find("Goblin/Goblin"));
		// Once the stage plays, the Hashina dungeon screen must no longer be shown.
		Assert.False(UIManagerBase<HashinaDungeonUIManager>.IsVisible);
	}

	[Fact]
	public void AHashinaGatesStageClearedSendsItsEndShowsTheResultAndLeadsBackToTheMap()
	{
		World.Town();
		World.EquipSword();
		World.Tap("NPC/Daily Quest Board");
		World.Tap("Back Button/Btn Back");
		World.Tap("NPC/Hashina");
		World.Tap("UI Map/CH/Gate 01/CH21ST01");
		World.Tap("Message Box UI(Clone)/Panel/Btn Yes");
		Assert.True(World.RunUntil(() => LoadingManager.loadedLevelName == "Ch21_Q01_Z01" && StageManager.Instance != null && StageManager.Instance.IsPlaye, 60f));

		// The gate's monster falls to the attack key, the box to the next swing; the quest's end is sent.
		World.RunUntil(() => UIManagerBase<BattleUIManager>.Instance.BattleUICamera && UICamera.IsReachable(Boot.Find("btn X")), 20f);
		// The goblin is captured before the swing so the wait below can see it destroyed; Unity
		// compares a destroyed object equal to null.
		GameObject goblin = Boot.Find("Goblin/Goblin");
		// Only the press's result is asserted; the release that follows completes the tap of the
		// attack key.
		Assert.True(UICamera.Press(Boot.Find("btn X"), true));
		UICamera.Press(Boot.Find("btn X"), false);
		Assert.True(World.RunUntil(() => goblin == null || goblin.GetComponent<AI>().IsDie, 10f));
		// The predicate never holds, so this just lets one second of frames run before the second
		// swing.
		World.RunUntil(() => false, 1f);
		UICamera.Press(Boot.Find("btn X"), true);
		UICamera.Press(Boot.Find("btn X"), false);
		Assert.True(World.RunUntil(() => sent(Protocol.QUEST_END) != null, 30f));
		Assert.True(World.RunUntil(() => Boot.Find("UI Result Clear/BtnGet") != null, 30f));
		// The QUEST_END request carries the gate's quest code as a short under key "1".
		Assert.Equal((short)21010, sent(Protocol.QUEST_END).Params.GetShort("1"));
		Assert.Equal(710, SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold);
		// The wait's result is not checked; the tap follows once the clear screen's button can be
		// reached or the 10 seconds pass.
		World.RunUntil(() => UICamera.IsReachable(Boot.Find("UI Result Clear/BtnGet")), 10f);
		World.Tap("UI Result Clear/BtnGet");
		Assert.True(World.RunUntil(() => MissionUIManager.IsVisible && Boot.Find("UI Exit/Mission Exit") != null, 30f));
		Assert.Equal(DungeonDataNamespace.DungeonType.Hashina01, MissionUIManager.Instance.mDungeonType);
		World.RunUntil(() => UICamera.IsReachable(Boot.Find("UI Exit/Mission Exit")), 20f);
		World.Tap("UI Exit/Mission Exit");
		Assert.True(World.RunUntil(() => LoadingManager.LevelIsTown && Boot.Find("NPC") != null, 60f));
	}

	[Fact]
	public void TheTrialTowersFirstFloorShowsItsOwnerStartsTheFightAgainstHimAndAGiveUpLeadsBack()
	{
		World.Town();
		World.EquipSword();

		World.Tap("NPC/Hashina");
		World.Tap("UI Map/Ch32");
		// Floor labels appear only after the tower info reply, so TRIALTOWER_INFO must already be
		// in the log here.
		Assert.True(World.RunUntil(() => Boot.Find("Floor UI/Floor 01/btn/label/Label (OwnerName)") != null, 10f));
		Assert.NotNull(sent(Protocol.TRIALTOWER_INFO));
		Assert.Equal("Owner1", World.Label("Floor UI/Floor 01/btn/label/Label (OwnerName)"));
		Assert.Equal("Owner2", World.Label("Floor UI/Floor 02/btn/label/Label (OwnerName)"));

		World.Tap("Floor UI/Floor 01");
		// The popup is ready once its rank-2 name reads "Guest9", the name the stub's stage reply
		// fills in.
		Assert.True(World.RunUntil(() => World.Label("FloorInfo Popup/base/description Label/Right/Label (Rank2Name)") == "Guest9", 10f));
		// TRIALTOWER_STAGE names the floor's quest code, 32010, as a short under key "2".
		Assert.Equal((short)32010, sent(Protocol.TRIALTOWER_STAGE).Params.GetShort("2"));
		Assert.Equal("Owner1", World.Label("FloorInfo Popup/base/description Label/Left/Label (OwnerName)"));

		World.Tap("FloorInfo Popup/base/Btn Challenge");
		// "Btn Yes2" takes the plain challenge; the cash test below takes "Btn Retry" instead and
		// gets a confirmation first.
		World.Tap("Message Box UI(Clone)/Panel/Btn Yes2");
		Assert.True(World.RunUntil(() => LoadingManager.loadedLevelName == "Ch32_Q01_Z01" && StageManager.Instance != null && StageManager.Instance.IsPlaye, 60f));
		Assert.Equal((short)32010, sent(Protocol.TRIALTOWER_START).Params.GetShort("2"));
		// After the start, ActionPoint reads 5.
		Assert.Equal(5, ActionPointManager.Instance.ActionPoint);
		Assert.Equal("Owner1", StageManager.Instance.TrialTowerBattleInfo.name);
		// The floor's owner is spawned as a FriendData carrying the name Owner1, matching
		// TrialTowerBattleInfo.
		Assert.NotNull(Object.FindObjectsOfType<FriendData>().FirstOrDefault(f => f.CharacterName == "Owner1"));

		// Giving up takes the player back to the tower, whose exit leads to the town.
		World.RunUntil(() => UICamera.IsReachable(Boot.Find("BtnOption")), 30f);
		World.Tap("BtnOption");
		World.Tap("Option Battle/Btn GiveUp");
		World.Tap("Option GiveUp/BtnGiveUp");
		// Giving up returns to the tower screen with the stage torn down, so StageManager.Instance
		// must be null.
		Assert.True(World.RunUntil(() => UIManagerBase<TrialTowerUIManager>.IsVisible && StageManager.Instance == null, 10f));
		World.Tap("Exit UI/Mission Exit");
		Assert.True(World.RunUntil(() => LoadingManager.LevelIsTown && Boot.Find("NPC") != null, 60f));
	}

	// A new guest, armed, at the trial tower's first floor (Hashina's map, Ch32).
	static void trialTowerFloor1()
	{
		World.Town();
		World.EquipSword();
		World.Tap("NPC/Hashina");
		World.Tap("UI Map/Ch32");
		// The wait's result is not asserted here; each caller waits for the floor popup's rank-2
		// name after this tap.
		World.RunUntil(() => Boot.Find("Floor UI/Floor 01/btn/label/Label (OwnerName)") != null, 10f);
		World.Tap("Floor UI/Floor 01");
	}

	[Fact]
	public void InTheTrialTowerTheAutoBattleBeatsTheOwnerAndTheEndShowsTheResult()
	{
		trialTowerFloor1();
		// Checks that the label exists before comparing its text, and ignores the wait's result.
		World.RunUntil(() => Boot.Find("FloorInfo Popup/base/description Label/Right/Label (Rank2Name)") != null && World.Label("FloorInfo Popup/base/description Label/Right/Label (Rank2Name)") == "Guest9", 10f);
		World.Tap("FloorInfo Popup/base/Btn Challenge");
		World.Tap("Message Box UI(Clone)/Panel/Btn Yes2");
		Assert.True(World.RunUntil(() => LoadingManager.loadedLevelName == "Ch32_Q01_Z01" && StageManager.Instance != null && StageManager.Instance.IsPlaye, 60f));
		World.RunUntil(() => UIManagerBase<BattleUIManager>.Instance.BattleUICamera, 10f);
		PlayerHealth player = CharacterManager.Instance.Player.GetComponent<PlayerHealth>();
		// Single requires exactly one PlayerAI whose FriendData name is Owner1, or the test throws
		// here.
		PlayerHealth owner = Object.FindObjectsOfType<PlayerAI>().Single(a => a.GetComponent<FriendData>().CharacterName == "Owner1").GetComponent<PlayerHealth>();

		// The auto battle walks the player up to the floor's owner and turns to him; their swings
		// (a player's, in the tower) land on each other until one falls, within seconds. Two fighters
		// of one level: the fixed seed picks a run that the player wins (most runs are). The owner's
		// fall clears the floor: TRIALTOWER_END goes and its reply shows the result's scores.
		Random.seed = 1;
		World.Tap("Anchor/btn Auto");
		// Waits only for either fighter to fall within 10 seconds; the next line tells which one
		// did.
		Assert.True(World.RunUntil(() => owner.IsDie || player.IsDie, 10f));
		// Fails on a loss and also when both fighters fall.
		Assert.True(owner.IsDie && !player.IsDie);
		Assert.True(World.RunUntil(() => sent(Protocol.TRIALTOWER_END) != null, 10f));
		Assert.Equal((short)32010, sent(Protocol.TRIALTOWER_END).Params.GetShort("2"));
		Assert.True(World.RunUntil(() => Boot.Find("UI Result Clear/BtnGet") != null, 30f));
		World.RunUntil(() => UICamera.IsReachable(Boot.Find("UI Result Clear/BtnGet")), 10f);
		World.Tap("UI Result Clear/BtnGet");
		Assert.True(World.RunUntil(() => UIManagerBase<TrialTowerResultUIManager>.IsVisible && Boot.Find("UI Result Popup/description Label/Label (TotalScore)") != null, 30f));
		// The result popup shows a total of "900" and a clear bonus of "+900".
		Assert.Equal("900", World.Label("UI Result Popup/description Label/Label (TotalScore)"));
		Assert.Equal("+900", World.Label("UI Result Popup/description Label/Label (ClearBonus)"));
		// The end reply leaves the player at 700 gold and 50 experience.
		Assert.Equal(700, SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold);
		Assert.Equal(50, SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Exp);
	}

	[Fact]
	public void TheTrialTowersCashChallengeSpendsThreeCashAndStartsTheFloorsDirectZone()
	{
		trialTowerFloor1();
		World.RunUntil(() => World.Label("FloorInfo Popup/base/description Label/Right/Label (Rank2Name)") == "Guest9", 10f);
		World.Tap("FloorInfo Popup/base/Btn Challenge");
		World.Tap("Message Box UI(Clone)/Panel/Btn Retry");
		// The cash path shows a confirmation whose label is the raw key "A1285" before the zone
		// starts.
		Assert.True(World.RunUntil(() => World.Label("Message Box UI(Clone)/Panel/No Item/Message Label") == "A1285", 5f));
		World.Tap("Message Box UI(Clone)/Panel/Btn Yes");
		// The cash challenge loads Ch32_Q01_Z10 rather than Ch32_Q01_Z01.
		Assert.True(World.RunUntil(() => LoadingManager.loadedLevelName == "Ch32_Q01_Z10" && StageManager.Instance != null && StageManager.Instance.IsPlaye, 60f));
		// The start request for the cash challenge carries byte 1 under key "4".
		Assert.Equal((byte)1, sent(Protocol.TRIALTOWER_START).Params.GetByte("4"));
		// Three cash spent leaves 97.
		Assert.Equal(97, SaveDataManager.Instance.SaveData.Cash);
	}

	[Fact]
	public void AnInfinityTowerFloorRunsItsClockAndEndsInItsResult()
	{
		World.Town();
		World.Tap("NPC/Infinity Tower");
		Assert.True(World.RunUntil(() => Boot.Find("UI Acquired Stars/Current Star Label") != null, 10f));
		// A new guest has none of the 30 stars.
		Assert.Equal("0 / 30", World.Label("UI Acquired Stars/Current Star Label"));
		World.Tap("UI Map/Floor/10");
		Assert.Equal("FLOOR 10", World.Label("UI Start Popup/Floor Label"));
		World.Tap("UI Start Popup/Btn Start");
		Assert.True(World.RunUntil(() => LoadingManager.loadedLevelName == "Ch60_Q01_Z01" && UIManagerBase<InfinityTowerBattleUIManager>.IsVisible, 60f));
		// Tapping floor 10 titles the popup "FLOOR 10", yet the run's CurrentFloor counts from 1.
		Assert.Equal(1, InfinityTowerManager.Instance.CurrentFloor);

		// The floor's monster fells the player: the run ends failed.
		Assert.True(World.RunUntil(() => Boot.Find("UI Result/Sprite (ResultTxt)") != null, 120f));
		Assert.Equal("Txt_Failed", Boot.Find("UI Result/Sprite (ResultTxt)").GetComponent<UISprite>().spriteName);
		// The failed run still reports 5 acquired stars.
		Assert.Equal("5", World.Label("UI Result/Acquired Stars Label"));
		World.Tap("UI Result/BtnCancel");
		Assert.True(World.RunUntil(() => LoadingManager.LevelIsTown && Boot.Find("NPC") != null, 60f));
	}

	[Fact]
	public void AnInfinityTowerFloorsMonsterBeatenItsPortalLeadsToTheNextFloorAndTheLastsEndsTheRunCleared()
	{
		World.Town();
		World.EquipSword();
		// Opens and closes the daily quest board before the tower, as the Hashina clear test does.
		World.Tap("NPC/Daily Quest Board");
		World.Tap("Back Button/Btn Back");
		World.Tap("NPC/Infinity Tower");
		World.Tap("UI Map/Floor/10");
		World.Tap("UI Start Popup/Btn Start");
		Assert.True(World.RunUntil(() => LoadingManager.loadedLevelName == "Ch60_Q01_Z01" && UIManagerBase<InfinityTowerBattleUIManager>.IsVisible, 60f));

		// The floor's monster falls to the attack key; the portal at the start opens and takes the
		// player to the next floor's scene, whose HUD counts the second floor.
		World.RunUntil(() => UICamera.IsReachable(Boot.Find("btn X")), 20f);
		GameObject goblin = Boot.Find("Goblin/Goblin");
		Assert.True(UICamera.Press(Boot.Find("btn X"), true));
		UICamera.Press(Boot.Find("btn X"), false);
		// The goblin is captured before the swing, so a destroyed object compares null.
		Assert.True(World.RunUntil(() => goblin == null || goblin.GetComponent<AI>().IsDie, 10f));
		Assert.True(World.RunUntil(() => LoadingManager.loadedLevelName == "Ch60_Q01_Z02" && UIManagerBase<InfinityTowerBattleUIManager>.IsVisible, 60f));
		// The second floor's scene, Ch60_Q01_Z02, counts as floor 2, and the save records floor 1
		// as cleared.
		Assert.Equal(2, InfinityTowerManager.Instance.CurrentFloor);
		Assert.Equal(1, SaveDataManager.Instance.m_PlayerData.m_UserStageData.FinalClearInfinityTowerFloor);

		// The last built floor's monster falls: its portal names no next floor and ends the run cleared,
		// each floor's kill counted.
		World.RunUntil(() => UICamera.IsReachable(Boot.Find("btn X")), 20f);
		// The second press is not asserted; the checks below on the result screen cover it.
		UICamera.Press(Boot.Find("btn X"), true);
		UICamera.Press(Boot.Find("btn X"), false);
		Assert.True(World.RunUntil(() => Boot.Find("UI Result/Sprite (ResultTxt)") != null, 30f));
		Assert.Equal("Txt_Clear", Boot.Find("UI Result/Sprite (ResultTxt)").GetComponent<UISprite>().spriteName);
		// One kill per floor gives 2, which the result label repeats before its slash.
		Assert.Equal(2, InfinityTowerManager.Instance.MonsterKillCount);
		Assert.StartsWith("2 / ", World.Label("UI Result/Monster Time Label"));
		// Clearing the last floor raises the saved final clear floor to 2.
		Assert.Equal(2, SaveDataManager.Instance.m_PlayerData.m_UserStageData.FinalClearInfinityTowerFloor);
	}
}
