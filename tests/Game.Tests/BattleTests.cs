using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using AesEncrypterWindow;
using DataReadHelper;
using Sfs2X.Entities.Data;
using Sfs2X.Util;
using UnityEngine;
using Xunit;

// Battle through src's own classes as a stage joins them: the level and monster tables read by
// StatusDataManager's loader, a monster placed under its StageMonster (which registers it with
// EnemyManager and sets up its attack, status and health), a fighter companion whose status
// CharacterStatus works out from the level table, the player's hit volume (ColliderAttack) and
// the monster's NormalAI.
public class BattleTests
{
	// The tables: a level-1 fighter (str 10, dex 5, con 8: attack 67 and defence 5 by the status
	// rules) and a level-1 monster of grade 0.
	const int ATTACK = 67;
	const int MONSTER_HEALTH = 110;
	const int MONSTER_DEFENCE = 12;
	const int MONSTER_DAMAGE = 20;
	const string IV = "battle-test-iv";

	// ---- the stage ----

	/// <summary>
	/// One data file as the login downloads it: a row written by SFSObjectUtil into an SFSArray,
	/// encrypted with the resource iv.
	/// </summary>
	static void writeTable(Constants.Resource.E_DataType type, object row)
	{
		SFSArray root = SFSArray.NewInstance();
		root.AddByteArray(SFSObjectUtil.getObjectToByteArray(row, new ByteArray()));
		string path = Constants.Resource.GetEnumResPath(type);
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllBytes(path, new AesEncrypter(IV).encrypt(root.ToBinary().Bytes));
	}

	/// <summary>
	/// The boot scene's managers, the two tables read by StatusDataManager's loader, a fighter as
	/// the chosen character, the battle HUD, the camera and the stage run.
	/// </summary>
	static void stage(int monsterDefence)
	{
		World.Reset();
		GameObject boot = new GameObject("Boot");
		boot.AddComponent<NetworkManager>();
		boot.AddComponent<LogoManager>().LogoTime = 3600f;
		boot.AddComponent<SaveDataManager>();
		boot.AddComponent<OptionManager>();
		boot.AddComponent<SoundManager>();
		GameObject multi = new GameObject("Multi");
		multi.AddComponent<MultiDungeonManager>();
		multi.AddComponent<PetManager>();
		GameObject managers = new GameObject("Managers");
		managers.AddComponent<CharacterManager>();
		StatusDataManager status = managers.AddComponent<StatusDataManager>();
		Engine.Frame();

		writeTable(Constants.Resource.E_DataType.CharStatusData, new CharacterStatusDataHelper
		{
			job = (byte)Constants.ChainComboEnum.E_Class.Fighter, level = 1, str = 10, inte = 5, dex = 5, con = 8, action_point = 30
		});
		writeTable(Constants.Resource.E_DataType.MonsterData, new EnemyStatusDataHelper
		{
			monster_grade = 0, level = 1, health = MONSTER_HEALTH, min_damage = MONSTER_DAMAGE, max_damage = MONSTER_DAMAGE, defence = monsterDefence
		});
		// The loader that the manager hands to NetworkManager.LoadingEvent, called as the login's
		// file load calls each loader once the data files are down.
		typeof(StatusDataManager).GetMethod("readStatusData", BindingFlags.Instance | BindingFlags.NonPublic)
			.Invoke(status, new object[] { IV, new StringBuilder() });

		// As the map join's character info sets the chosen character.
		SaveDataManager.Instance.SaveData.SaveDataList.Add(new SaveDataNamespace.PlayerData());
		SaveDataManager.Instance.SaveIndex = 0;
		SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Class = Constants.ChainComboEnum.E_Class.Fighter;

		UIManagerBase<BattleUIManager>.ShowUI(true);
		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		new GameObject("StageManager").AddComponent<StageManager>();
		Engine.Frame();
	}

	/// <summary>
	/// A stage's monster: the StageMonster object holding the monster (tagged Enemy, with the
	/// parts that its scripts look up), made as a prefab and placed in the scene.
	/// </summary>
	static GameObject placeMonster(Vector3 position)
	{
		GameObject holder = Engine.CreateAsset("Goblin", null, false);
		holder.AddComponent<StageMonster>();
		GameObject monster = Engine.CreateAsset("Goblin_A", holder.transform, false);
		monster.tag = "Enemy";
		monster.AddComponent<Animation>();
		monster.AddComponent<CharacterController>();
		monster.AddComponent<AdvancedMovement>();
		monster.AddComponent(typeof(EnemyHealth).Assembly.GetType("MonsterSound"));
		monster.AddComponent<EnemySkill>();
		monster.AddComponent<EnemyStatus>();
		monster.AddComponent<EnemyAttack>();
		monster.AddComponent<NormalAI>();
		monster.AddComponent<EnemyHealth>();
		monster.AddComponent<EnemyAnimation>();
		foreach (string part in new string[] { "p_ef_heart", "p_ef_star", "p_ef_burn_01", "p_ef_burn_02", "p_ef_iced" })
		{
			Engine.CreateAsset(part, monster.transform, false);
		}
		Engine.CreateAsset("HP Bar", monster.transform, false).AddComponent<tk2dSlicedSprite>();

		GameObject placed = (GameObject)Object.Instantiate(holder, position, Quaternion.identity);
		Engine.Frame();
		return placed.transform.GetChild(0).gameObject;
	}

	/// <summary>
	/// A level-1 fighter companion: its status read from the level table and its body set up as
	/// CharacterManager.CreateAIPlayerNext and AnimationAndEffectSetting do.
	/// </summary>
	static GameObject companion(Vector3 position)
	{
		GameObject go = new GameObject("AI Player");
		go.tag = "AIPlayer";
		go.transform.position = position;
		go.AddComponent<CharacterController>();
		FriendData fd = go.AddComponent<FriendData>();
		fd.CharacterClass = Constants.ChainComboEnum.E_Class.Fighter;
		fd.CharacterLevel = 1;
		go.AddComponent<CharacterStatus>();
		go.AddComponent<PlayerEffect>();
		go.AddComponent<PlayerAnimation>();
		go.AddComponent<SkillAnimation>();
		go.AddComponent<PlayerHealth>();
		go.AddComponent<PlayerAttack>();
		go.GetComponent<CharacterStatus>().ReadStatusFriend(fd);

		GameObject armor = new GameObject("armor");
		armor.transform.parent = go.transform;
		foreach (string part in new string[] { "p_ef_heart", "p_ef_star", "p_ef_burn_01", "p_ef_burn_02", "p_ef_iced" })
		{
			new GameObject(part).transform.parent = armor.transform;
		}
		go.GetComponent<PlayerAnimation>().Init(armor.AddComponent<Animation>(), fd);
		fd.CharacterJob.MakeEffect(armor.transform);
		go.GetComponent<PlayerEffect>().Init(fd);
		go.GetComponent<PlayerAttack>().Init();
		go.GetComponent<PlayerHealth>().Init();
		Engine.Frame();
		return go;
	}

	/// <summary>
	/// One swing of the attacker: its hit volume set up as PlayerEffect.ColliderSetting sets a
	/// dash's (no power steps), and the trigger entry into the monster that physics reports.
	/// </summary>
	static void hit(GameObject attacker, GameObject monster)
	{
		GameObject effect = new GameObject("EF_Combo");
		effect.AddComponent<BoxCollider>().isTrigger = true;
		ColliderAttack attack = effect.AddComponent<ColliderAttack>();
		attack.power = new List<float>();
		attack.AttackerTF = attacker.transform;
		attack.m_PlayerAttack = attacker.GetComponent<PlayerAttack>();
		attack.attackTarget = ColliderAttack.AttackTarget.Enemy;
		effect.SendMessage("OnTriggerEnter", monster.GetComponent<Collider>(), SendMessageOptions.RequireReceiver);
	}

	static int health(GameObject monster)
	{
		return Mathf.RoundToInt(monster.GetComponent<EnemyHealth>().CurrentHPPer * MONSTER_HEALTH);
	}

	// ---- the jobs ----

	[Fact]
	public void APlayersHitTakesTheStatusDamageOffTheMonsterAndKillsItAtZero()
	{
		stage(MONSTER_DEFENCE);
		GameObject monster = placeMonster(new Vector3(0f, 1f, 0f));
		GameObject player = companion(new Vector3(0f, 1f, -20f));
		Assert.NotNull(EnemyManager.Instance.GetEnemy(monster));
		Assert.Equal(MONSTER_HEALTH, health(monster));
		Assert.Equal(ATTACK, player.GetComponent<CharacterStatus>().FinalStatus.MaxATK);

		// the attack less the monster's defence; a critical (5 %) multiplies it by 1.5
		hit(player, monster);
		int normal = ATTACK - MONSTER_DEFENCE;
		Assert.Contains(health(monster), new int[] { MONSTER_HEALTH - normal, MONSTER_HEALTH - Mathf.RoundToInt(normal * 1.5f) });
		Assert.False(monster.GetComponent<NormalAI>().IsDie);

		// two normal hits (2 x 55) take all 110
		Engine.Frame();
		hit(player, monster);
		Assert.Equal(0, health(monster));
		Assert.True(monster.GetComponent<NormalAI>().IsDie);
		Assert.True(monster.transform.parent.GetComponent<StageMonster>().IsDie);
		Assert.Equal(1, StageManager.Instance.MonsterKillCount);
		Assert.True(EnemyManager.Instance.IsAllEnemyDie);

		// the body goes once its death has played
		Engine.RunSeconds(2f);
		Assert.False(monster.activeSelf);
		Assert.Null(EnemyManager.Instance.GetEnemy(monster));
	}

	[Fact]
	public void AMonstersAIWalksUpToAPlayerInSightAndStrikesIt()
	{
		stage(MONSTER_DEFENCE);
		GameObject monster = placeMonster(new Vector3(0f, 1f, 0f));
		GameObject target = companion(new Vector3(0f, 1f, 3.9f));
		PlayerHealth targetHealth = target.GetComponent<PlayerHealth>();
		int full = targetHealth.CurHealth;

		// it walks into its attack ring (2 to 3 units) and stops there
		Engine.RunSeconds(1f);
		float distance = Vector3.Distance(monster.transform.position, target.transform.position);
		Assert.InRange(distance, 2f, 3f);

		// after standing there for its attack time it swings; a swing can be dodged (5 %)
		Assert.True(Engine.RunUntil(() => monster.GetComponent<Animation>().IsPlaying("Atk"), 60));
		Assert.True(Engine.RunUntil(() => targetHealth.CurHealth < full, 30 * 20));
	}

	// ---- the rules they rest on ----

	[Fact]
	public void AHitBelowTheMonstersDefenceStillTakesOne()
	{
		stage(100);
		GameObject monster = placeMonster(new Vector3(0f, 1f, 0f));
		GameObject player = companion(new Vector3(0f, 1f, -20f));

		hit(player, monster);

		Assert.Equal(MONSTER_HEALTH - 1, health(monster));
	}

	[Fact]
	public void ACriticalMultipliesTheHitAfterDefence()
	{
		stage(MONSTER_DEFENCE);
		GameObject monster = placeMonster(new Vector3(0f, 1f, 0f));
		GameObject player = companion(new Vector3(0f, 1f, -20f));

		// a certain critical (chance 1) at twice the damage: (50 - 12) x 2
		Assert.True(monster.GetComponent<EnemyAttack>().Damage(player.transform, 2f, 1f, 50, 50, player.transform.position));

		Assert.Equal(MONSTER_HEALTH - 76, health(monster));
	}

	[Fact]
	public void ADeadMonsterTakesNoMoreHits()
	{
		stage(MONSTER_DEFENCE);
		GameObject monster = placeMonster(new Vector3(0f, 1f, 0f));
		GameObject player = companion(new Vector3(0f, 1f, -20f));
		EnemyManager.Instance.EnemyAllDie();

		hit(player, monster);

		Assert.Equal(MONSTER_HEALTH, health(monster));
		Assert.False(monster.GetComponent<EnemyAttack>().Damage(player.transform, 1f, 0f, 50, 50, player.transform.position));
		Assert.Equal(MONSTER_HEALTH, health(monster));
	}

	[Fact]
	public void ASwingMissesATargetThatLeftItsRangeDuringTheWindUp()
	{
		stage(MONSTER_DEFENCE);
		GameObject monster = placeMonster(new Vector3(0f, 1f, 0f));
		GameObject target = companion(new Vector3(0f, 1f, 3.9f));
		PlayerHealth targetHealth = target.GetComponent<PlayerHealth>();
		int full = targetHealth.CurHealth;
		Assert.True(Engine.RunUntil(() => monster.GetComponent<Animation>().IsPlaying("Atk"), 30 * 5));

		// the strike lands half a second after the swing starts
		target.transform.position = new Vector3(0f, 1f, 8f);
		Engine.RunSeconds(3f);

		Assert.Equal(full, targetHealth.CurHealth);
		Assert.False(monster.GetComponent<EnemyAttack>().IsAttack);
	}
}
