using System.Linq;
using UnityEngine;
using Xunit;

// The battle in chapter 1's first stage (jobs 37 to 45), entered from the town's dungeon NPC.
public class BattleStageTests
{
	// The first town tutorial's sword from the bag (the player's weapon), then chapter 1's first
	// stage from the dungeon hub, with a companion.
	public static void Enter()
	{
		World.Town();
		World.RunUntil(() => false, 3f);
		World.Tap("BtnBag");
		World.Tap("UI Item/Item_01");
		World.Tap("UI Item Info/Btn Equip");
		World.RunUntil(() => false, 1f);
		World.Tap("UI Tab Bar/Exit");
		World.RunUntil(() => false, 2f);
		World.Tap("NPC/Dungeon");
		World.Tap("dungeonList/01");
		World.Tap("Message Box UI(Clone)/Panel/Btn Yes");
		World.RunUntil(() => MissionUIManager.Instance != null && !MissionUIManager.Instance.GetComponent<Collider>().enabled, 20f);
		World.Tap("Stage 01/Mission");
		World.Tap("UI Start Popup/Btn Start");
		World.Tap("Offset(Friend)/0000/Btn Select");
		World.Tap("UI Accompany Popup/Btn Enter");
		if (!World.RunUntil(() => LoadingManager.loadedLevelName == "Ch01_Q01_Z01" && StageManager.Instance != null && StageManager.Instance.IsPlaye, 60f))
		{
			throw new System.Exception("the stage did not start");
		}
	}

	public static void Press(int times)
	{
		for (int i = 0; i < times; i++)
		{
			GameObject x = Boot.Find("UI Battle/btn X");
			UICamera.Press(x, true);
			UICamera.Press(x, false);
			World.RunUntil(() => false, 0.4f);
		}
	}

	[Fact]
	public void TheAttackButtonsChainStrikesTheStagesMonsterDead()
	{
		Enter();
		GameObject goblin = Boot.Find("Goblin/Goblin");
		EnemyHealth health = goblin.GetComponent<EnemyHealth>();
		ChainComboAnimation combo = CharacterManager.Instance.Player.GetComponent<ChainComboAnimation>();

		Press(2);
		Assert.True(combo.AttackCheck());
		Assert.True(health.CurrentHPPer < 1f);
		Press(2);
		Assert.True(World.RunUntil(() => EnemyManager.Instance.IsAllEnemyDie, 5f));
		Assert.Equal(1, StageManager.Instance.MonsterKillCount);
	}

	[Fact]
	public void TheCleanedZonesPortalLeadsOnAndTheResultBoxClearsTheStage()
	{
		Enter();
		Press(4);
		Assert.True(World.RunUntil(() => EnemyManager.Instance.IsAllEnemyDie, 5f));
		World.RunUntil(() => false, 1f);
		// The stage's first dialog ends, then the auto battle walks the player into the opened portal.
		World.Tap("Dialog UI/Btn Next");
		World.Tap("Anchor/btn Auto");
		Assert.True(World.RunUntil(() => LoadingManager.loadedLevelName == "Ch01_Q01_Z02", 20f));
		// In the last zone it strikes the result box open (the zone has no monster left).
		Assert.True(World.RunUntil(() => Boot.Find("UI Result Clear/BtnGet") != null, 20f));
		Assert.True(Object.FindObjectOfType<ResultBox>().IsOpen);
		Assert.Contains(Boot.Server.Received, r => r.Name == Protocol.QUEST_END.Key && r.Params.GetShort("1") == 1010 && r.Params.GetByte("2") == 1);
		Assert.Equal("50", Boot.Find("UI Result Clear/ExpLabel").GetComponent<UILabel>().text);
		Assert.Equal(600, SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold);

		// The reward's reveal (once the window's opening has played), the map with the stage marked
		// cleared, and its exit to the town.
		World.RunUntil(() => false, 5f);
		World.Tap("UI Result Clear/BtnGet");
		World.Tap("UI Result Clear/BtnCancel");
		Assert.True(World.RunUntil(() => Boot.Find("UI Start Popup/Tab/01/Clear") != null, 20f));
		World.Tap("UI Start Popup/Btn Cancel");
		World.Tap("UI Exit/Mission Exit");
		Assert.True(World.RunUntil(() => LoadingManager.LevelIsTown && Boot.Find("NPC") != null, 60f));
		Assert.Null(StageManager.Instance);
	}
}
