using System.Linq;
using UnityEngine;
using Xunit;

// The battle in chapter 1's first stage, entered from the town's dungeon NPC.
public class StageTests
{
	[Fact]
	public void TheStagesMonsterWalksUpAndStrikesTheFallenPlayerGivesUpToTheTown()
	{
		QuestTests.EnterStage();
		GameObject goblin = Boot.Find("Goblin/Goblin");
		PlayerHealth player = CharacterManager.Instance.Player.GetComponent<PlayerHealth>();

		Assert.True(World.RunUntil(() => player.IsDie, 120f));
		// It stood 3.8 ahead of the player (its view) and came within its reach of 3.
		Assert.True(goblin.transform.position.z <= 3.1f);
		Assert.True(World.RunUntil(() => Boot.Find("UI Result Failed/Btn Retire") != null, 10f));

		World.Tap("UI Result Failed/Btn Retire");
		World.Tap("Message Box UI(Clone)/Panel/Btn Yes");
		Assert.True(World.RunUntil(() => LoadingManager.LevelIsTown && Boot.Find("NPC") != null, 60f));
		Assert.Contains(Boot.Server.Received, r => r.Name == Protocol.ITEM_USE_FEATHERS.Key && r.Params.GetByte("1") == 2);
		Assert.Null(StageManager.Instance);
	}

	[Fact]
	public void AGiveUpThatTheServerRefusesLeavesTheFailedResultAndItsButtons()
	{
		// the give-up's reply ("1" 2) refused, ahead of the default file's others
		string guest = System.IO.Path.Combine(Engine.ResourcesRoot, "..", "stubs", "GameServer", "guest.json");
		World.Replies = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "give-up-" + System.Guid.NewGuid().ToString("N") + ".json");
		System.IO.File.WriteAllText(World.Replies, System.IO.File.ReadAllText(guest).Replace("\"25\": [", "\"25\": [ { \"when\": { \"1\": 2 }, \"params\": { \"0\": { \"byte\": 2 } } },"));
		try
		{
			QuestTests.EnterStage();
		}
		finally
		{
			World.Replies = null;
		}
		Assert.True(World.RunUntil(() => CharacterManager.Instance.Player.GetComponent<PlayerHealth>().IsDie && Boot.Find("UI Result Failed/Btn Retire") != null, 130f));

		World.Tap("UI Result Failed/Btn Retire");
		World.Tap("Message Box UI(Clone)/Panel/Btn Yes");
		Assert.True(World.RunUntil(() => World.Label("Message Box UI(Clone)/Panel/No Item/Message Label") == ResultCode.ALREADY_EXISTS.Message, 10f));
		World.RunUntil(() => Boot.Find("UI Result Failed/Btn Retire") == null, 3f);
		Assert.NotNull(Boot.Find("UI Result Failed/Btn Retire"));
		Assert.NotNull(StageManager.Instance);
	}

	[Fact]
	public void TheAttackKeyBeatsTheMonsterThePortalLeadsOnTheBoxClearsTheStageAndTheResultLeadsBackToTheTown()
	{
		QuestTests.EnterStage(true);
		World.RunUntil(() => UIManagerBase<BattleUIManager>.Instance.BattleUICamera, 10f);
		GameObject goblin = Boot.Find("Goblin/Goblin");
		Assert.True(UICamera.Press(Boot.Find("btn X"), true));
		UICamera.Press(Boot.Find("btn X"), false);
		Assert.True(World.RunUntil(() => goblin == null || goblin.GetComponent<AI>().IsDie, 10f));

		// The portal at the start opens once the zone's monster is dead and takes the player on; there
		// the wall holds the player while the boss lives, and the boss falls to the attack key.
		Assert.True(World.RunUntil(() => LoadingManager.loadedLevelName == "Ch01_Q01_Z02" && Boot.Find("Boss/Boss") != null, 30f));
		Transform player = CharacterManager.Instance.Player.transform;
		GameObject boss = Boot.Find("Boss/Boss");
		Collider wall = Boot.Find("Route 01/Wall_Root").GetComponent<Collider>();
		World.RunUntil(() => UICamera.IsReachable(Boot.Find("Joystick")), 10f);
		// The boss's first strike: its zoom has the camera set the player's move directions, which the
		// zone's load took from the camera before it stood in place.
		World.RunUntil(() => !player.GetComponent<PlayerHealth>().IsFullHP, 10f);
		Program.Command("drag Joystick 35 -49 1");
		Assert.True(player.position.z < 0.6f);
		// A step back from the wall, behind the start spot, and up to the wall again over it.
		Program.Command("drag Joystick -35 49 0.5");
		Assert.True(player.position.z < -1.2f);
		Program.Command("drag Joystick 35 -49 1");
		Assert.True(player.position.z > -0.5f && player.position.z < 0.6f);
		Assert.True(World.RunUntil(() =>
		{
			UICamera.Press(Boot.Find("btn X"), true);
			UICamera.Press(Boot.Find("btn X"), false);
			return World.RunUntil(() => boss == null || boss.GetComponent<AI>().IsDie, 0.5f);
		}, 60f));
		// The wall opens: the player walks through it to the box, which opens to the sword and clears the stage.
		Assert.True(World.RunUntil(() => wall.isTrigger, 5f));
		World.RunUntil(() => false, 1f);
		Program.Command("drag Joystick 35 -49 1");
		Assert.True(player.position.z > 3f);
		Assert.True(World.RunUntil(() =>
		{
			UICamera.Press(Boot.Find("btn X"), true);
			UICamera.Press(Boot.Find("btn X"), false);
			return World.RunUntil(() => Boot.Find("UI Result Clear/BtnGet") != null, 0.5f);
		}, 30f));
		Assert.Contains(Boot.Server.Received, r => r.Name == Protocol.QUEST_END.Key && r.Params.GetShort("1") == 1011 && r.Params.GetByte("2") == 1);
		Assert.Equal(920, SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold);
		Assert.True(StageDataManager.Instance.StageClearCheck(1, 1));
		// The kills count for the daily quest taken on the board (quest 1, monsters: the goblin and the boss).
		Assert.Contains(Boot.Server.Received, r => r.Name == Protocol.DAILY_QUEST_UPDATE.Key && r.Params.GetShort("1") == 1 && r.Params.GetShort("2") == 2);

		// The get button takes touches once the rewards have been laid out.
		World.RunUntil(() => UICamera.IsReachable(Boot.Find("UI Result Clear/BtnGet")), 10f);
		World.Tap("UI Result Clear/BtnGet");
		Assert.True(World.RunUntil(() => MissionUIManager.IsVisible && Boot.Find("UI Exit/Mission Exit") != null, 30f));
		World.RunUntil(() => UICamera.IsReachable(Boot.Find("UI Exit/Mission Exit")), 20f);
		World.Tap("UI Exit/Mission Exit");
		Assert.True(World.RunUntil(() => LoadingManager.LevelIsTown && Boot.Find("NPC") != null, 60f));
	}

	[Fact]
	public void TheAutoToggleLetsThePlayerFightAndClearTheStage()
	{
		QuestTests.EnterStage();
		World.RunUntil(() => UIManagerBase<BattleUIManager>.Instance.BattleUICamera, 10f);
		World.Tap("Anchor/btn Auto");
		Assert.True(OptionManager.Instance.IsAutoAttack);
		Assert.True(World.RunUntil(() => Boot.Server.Received.Any(r => r.Name == Protocol.QUEST_END.Key), 60f));
		Assert.Equal("Ch01_Q01_Z02", LoadingManager.loadedLevelName);
	}
}
