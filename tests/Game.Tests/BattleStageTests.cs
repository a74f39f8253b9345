using System.Linq;
using UnityEngine;
using Xunit;

// The battle in chapter 1's first stage, entered from the town's dungeon NPC with the
// companion chosen there.
public class BattleStageTests
{
	// The first town tutorial's sword from the bag (a stage needs a weapon), then the dungeon hub's
	// chapter 1, its first stage's reward, the start and the companion (Friend1 "0000" stays out of
	// the fight, Friend2 "0001" comes along).
	public static void Enter(string companion = "0001", bool pet = false)
	{
		World.Town();
		World.RunUntil(() => false, 3f);
		World.Tap("BtnBag");
		World.Tap("UI Item/Item_01");
		World.Tap("UI Item Info/Btn Equip");
		World.RunUntil(() => false, 1f);
		if (pet)
		{
			// The bag's first pet into the first slot (sent on leaving the bag).
			World.Tap("tabPet");
			World.Tap("Inventory UI(Clone)/UI Item/Item_01");
			World.Tap("Inventory UI(Clone)/UI Pet Info/Btn Accompany");
			World.Tap("UI Pet Bottom/Equip Image/01");
		}
		World.Tap("UI Tab Bar/Exit");
		World.RunUntil(() => false, 2f);
		World.Stage(companion);
	}

	[Fact]
	public void TheChosenCompanionFightsBesideThePlayerAndBeatsTheMonster()
	{
		// With the first town tutorial's last line read (while it is open, a stage's portal holds).
		World.Town();
		World.EquipSword();
		World.Stage("0001", "Ch01_Q01_Z02");
		Assert.Contains(Boot.Server.Received, r => r.Name == Protocol.QUEST_START.Key && r.Params.GetInt("3") == 3);
		// Made on the map before the stage loaded, the companion came along into it (its AI's table: job code 11).
		GameObject companion = GameObject.FindWithTag("AIPlayer");
		Assert.NotNull(companion);
		Assert.Equal("Friend2", companion.GetComponent<FriendData>().CharacterName);
		// Its panel on the HUD (no town body's PlayerAI took it off as the town went).
		Assert.True(World.RunUntil(() => World.Label("UI Accompany/labelName") == "Friend2", 5f));
		// It walked up to zone 1's monster and struck it dead, the player standing still, and the portal took them on.
		Assert.Equal(1, StageManager.Instance.MonsterKillCount);

		// In zone 2 it goes through the wall (which holds only the player) at the boss, where the wall's trap stuns
		// and strikes it until it falls; its revive (100 gold) raises it.
		PlayerHealth health = companion.GetComponent<PlayerHealth>();
		Assert.True(World.RunUntil(() => health.IsDie, 20f));
		Assert.True(companion.transform.position.z > 0.5f);
		World.Tap("UI Accompany/btnRevive");
		Assert.True(World.RunUntil(() => !health.IsDie, 10f));
		Assert.Contains(Boot.Server.Received, r => r.Name == Protocol.ITEM_USE_FEATHERS.Key && r.Params.GetByte("1") == 3);
		Assert.Equal(600, SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold);
	}

	[Fact]
	public void TheStageCameraTakesItsPlaceAtThePlayerAndLooksAtIt()
	{
		Enter("0000");
		// The zone's camera stands at the scene's origin (its view); it follows the player.
		Transform camera = GameObject.FindWithTag("MainCamera").transform;
		Transform player = CharacterManager.Instance.Player.transform;
		Vector3 toPlayer = player.position - camera.position;
		Assert.True(toPlayer.magnitude > 2f);
		Assert.True(Vector3.Dot(camera.forward, toPlayer.normalized) > 0.9f);
		Assert.Equal(player, camera.GetComponent<PlayerFollowCamera>().Target);
	}

	[Fact]
	public void TheFallenPlayerBuysAFeatherWithCashToRise()
	{
		Enter("0000");
		PlayerHealth health = CharacterManager.Instance.Player.GetComponent<PlayerHealth>();
		Assert.True(World.RunUntil(() => health.IsDie, 120f));
		Assert.True(World.RunUntil(() => Boot.Find("UI Result Failed/Btn Use") != null, 10f));
		World.RunUntil(() => false, 1f);

		// No feather in the bag: it is bought with the guest's cash (its 10) and used at once.
		World.Tap("UI Result Failed/Btn Use");
		World.Tap("Message Box UI(Clone)/Panel/Btn Yes");
		Assert.True(World.RunUntil(() => Boot.Find("UI Result Failed/Btn Use") == null, 10f));
		Assert.Contains(Boot.Server.Received, r => r.Name == Protocol.ITEM_USE_FEATHERS.Key && r.Params.GetByte("1") == 1);
		Assert.Equal(90, SaveDataManager.Instance.SaveData.Cash);
		// The player rises (its revival clip plays) and the battle screen is back.
		Assert.True(CharacterManager.Instance.Player.transform.Find("armor").GetComponent<Animation>().IsPlaying("Resurrection"));
		Assert.True(UIManagerBase<BattleUIManager>.Instance.BattleCamera);
		// Once the clip has played, the player is alive again with its HP back.
		Assert.True(World.RunUntil(() => !health.IsDie, 5f));
		Assert.True(health.CurHealth > 0);
	}

	[Fact]
	public void TheSlottedPetComesIntoTheStageBesideThePlayerAndItsSkillHealsIt()
	{
		Enter("0000", true);
		Assert.Contains(Boot.Server.Received, r => r.Name == Protocol.PET_SLOT_CHANGE.Key);
		int cid = SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID;
		PetAI pet = NonCreateSingleton<PetManager>.Instance.GetPetAI(cid);
		Assert.NotNull(pet);
		Assert.True(pet.gameObject.activeInHierarchy);
		World.RunUntil(() => false, 2f);
		Assert.True((pet.transform.position - CharacterManager.Instance.Player.transform.position).magnitude < 3f);

		// Its skill (HEAL_HP, 5%) heals the player, whom the monster strikes, once its 30 s have passed.
		PlayerHealth health = CharacterManager.Instance.Player.GetComponent<PlayerHealth>();
		int heal = Mathf.RoundToInt(health.MaxHealth * 0.05f);
		float last = health.CurHealth;
		bool healed = false;
		World.RunUntil(() =>
		{
			healed |= health.CurHealth - last == heal;
			last = health.CurHealth;
			return healed || health.IsDie;
		}, 40f);
		Assert.True(healed);
	}
}
