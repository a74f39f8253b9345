using System.Linq;
using UnityEngine;
using Xunit;

// The battle HUD's skill and item slots in chapter 1's first stage, from the town.
public class BattleHudTests
{
	static void touch(string path)
	{
		Assert.True(World.RunUntil(() => UICamera.IsReachable(Boot.Find(path)), 20f), path);
		World.Tap(path);
	}

	// From the dungeon hub with the sword equipped: chapter 1's first stage with Friend1 (who stays out).
	static void enterStage()
	{
		if (!UIManagerBase<InventoryUIManager>.IsVisible)
		{
			touch("BtnBag");
			touch("Inventory UI(Clone)/UI Item/Item_01");
			touch("UI Item Info/Btn Equip");
		}
		World.RunUntil(() => SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic.ContainsKey(Constants.InvenEnum.EquipTarget.Weapon), 10f);
		touch("Inventory UI(Clone)/UI Tab Bar/Exit");
		World.RunUntil(() => false, 2f);
		World.Stage("0000");
		World.RunUntil(() => UIManagerBase<BattleUIManager>.Instance.BattleUICamera, 10f);
		World.RunUntil(() => false, 1f);
	}

	[Fact]
	public void ASkillSlottedInTheTownCastsFromTheHudsSlotAndShowsItsCoolDown()
	{
		World.Town();
		touch("BtnSkill");
		touch("Skill Active/01");
		touch("UI Skill Info/Btn Learn");
		touch("UI Skill Confirm/Btn Okay");
		World.RunUntil(() => SaveDataManager.Instance.m_PlayerData.m_UserSkillData.LearnSkillList.Contains(11010101), 10f);
		Assert.True(UICamera.Drag(Boot.Find("Skill Active/01"), new Vector2(10f, 10f), Boot.Find("Skill Equip/01")));
		touch("UI Tab Bar/Exit");
		Assert.True(World.RunUntil(() => !UIManagerBase<SkillUIManager>.IsVisible, 10f));
		enterStage();

		Assert.True(UICamera.Press(Boot.Find("UI Skill/SkillBox/Skill 01/Skill"), true));
		UICamera.Press(Boot.Find("UI Skill/SkillBox/Skill 01/Skill"), false);
		World.RunUntil(() => false, 0.5f);
		// Its effect's hit volume (the view's) meets the goblin ahead as the player dashes: the skill fells it.
		Assert.Equal(1, StageManager.Instance.MonsterKillCount);
		Assert.True(SkillManager.Instance.GetSkillCooldown(1) > 0f);
		float fill = Boot.Find("UI Skill/SkillBox/Skill 01/Cooltime").GetComponentInChildren<UIFilledSprite>().fillAmount;
		Assert.True(fill > 0f && fill < 1f);
		Assert.True(World.RunUntil(() => SkillManager.Instance.GetSkillCooldown(1) == 0f, 10f));
		Assert.Equal(0f, Boot.Find("UI Skill/SkillBox/Skill 01/Cooltime").GetComponentInChildren<UIFilledSprite>().fillAmount);
	}

	[Fact]
	public void APotionLinkedInTheBagHealsFromTheHudsItemSlot()
	{
		World.Town();
		// The bag's HP potions (its second cell) into the HP potion slot (ITEM_LINK), then the stage.
		touch("BtnBag");
		touch("Inventory UI(Clone)/UI Item/Item_01");
		touch("UI Item Info/Btn Equip");
		Assert.True(World.RunUntil(() => SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic.ContainsKey(Constants.InvenEnum.EquipTarget.Weapon), 10f));
		touch("Inventory UI(Clone)/UI Item/Item_02");
		touch("UI Item Info/Btn Equip");
		Assert.True(World.RunUntil(() => SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic.ContainsKey(Constants.InvenEnum.EquipTarget.HPPotion), 10f));
		Assert.Contains(Boot.Server.Received, r => r.Name == Protocol.ITEM_LINK.Key && r.Params.GetLong("1") == 1003);
		enterStage();
		Assert.Equal("10", World.Label("UI Item/ItemBox/Item_02"));

		// The monster strikes; the potion gives back its 100 HP.
		PlayerHealth health = CharacterManager.Instance.Player.GetComponent<PlayerHealth>();
		Assert.True(World.RunUntil(() => health.CurHealth < health.MaxHealth, 60f));
		int before = health.CurHealth;
		World.Tap("UI Item/ItemBox/Item_02");
		Assert.Equal(System.Math.Min(before + 100, health.MaxHealth), health.CurHealth);
		Assert.True(World.RunUntil(() => Boot.Server.Received.Any(r => r.Name == Protocol.ITEM_USE_GAME.Key && r.Params.GetLong("1") == 1003), 5f));
		Assert.Equal("9", World.Label("UI Item/ItemBox/Item_02"));
	}

	[Fact]
	public void TheLastZonesBossShowsItsHealthOnTheHudsBossBarFallsToTheAutoBattleAndItsWallOpens()
	{
		QuestTests.EnterStage();
		World.RunUntil(() => UIManagerBase<BattleUIManager>.Instance.BattleUICamera, 10f);
		World.Tap("Anchor/btn Auto");
		Assert.True(World.RunUntil(() => LoadingManager.loadedLevelName == "Ch01_Q01_Z02" && Boot.Find("Boss/Boss") != null, 60f));
		GameObject boss = Boot.Find("Boss/Boss");
		EnemyHealth health = boss.GetComponent<EnemyHealth>();
		Assert.True(boss.GetComponent<AI>() is BossAI);

		// Its name and its one line of health on the boss bar, which shows from the first hit (an
		// empty top line is hidden) and shrinks with each hit.
		Assert.True(World.RunUntil(() => World.Label("BossPanel/Boss Name Label") == "Boss", 5f));
		Assert.True(World.RunUntil(() => health.CurrentHPPer < 1f && health.CurrentHPPer > 0f, 20f));
		Assert.True(World.RunUntil(() => Boot.Find("BossPanel/HPBar") != null, 5f));
		Transform bar = Boot.Find("BossPanel/HPBar").transform;
		Assert.True(World.RunUntil(() => Mathf.Abs(bar.localScale.x - health.CurrentHPPer) < 0.01f, 5f));

		// The wall across the way stands while it lives.
		Collider wall = Boot.Find("BlockManager/BlockRoot/Route 01/Wall_Root").GetComponent<Collider>();
		Assert.False(wall.isTrigger);
		Assert.NotNull(Boot.Find("Route 01/EF_Wall"));

		// It falls and its bar goes; the wall opens and, the player having passed it and its check,
		// closes again behind the player (its effect reappears), and the box clears the stage.
		Assert.True(World.RunUntil(() => boss == null || boss.GetComponent<AI>().IsDie, 30f));
		Assert.True(World.RunUntil(() => Boot.Find("BossPanel") == null, 5f));
		Animation wallEffect = Boot.Find("Route 01/EF_Wall").GetComponent<Animation>();
		Assert.True(World.RunUntil(() => wallEffect.IsPlaying("EF_BlockRoot Appear") || wallEffect.IsPlaying("EF_BlockRoot"), 10f));
		Assert.False(wall.isTrigger);
		Assert.True(wall.GetComponent<BlockEvent>().State && Boot.Find("Route 01/Wall_Check").GetComponent<BlockEvent>().State);
		Assert.True(World.RunUntil(() => Boot.Server.Received.Any(r => r.Name == Protocol.QUEST_END.Key), 30f));
	}
}
