using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Who a body other than the player's own is: a companion, an opponent, another player in town or
/// in a dungeon, or a character shown on an info screen. Filled from what the server sends about
/// that character (a battle info, a friend's costume info, a league row or a simple info); Parse
/// turns the item and skill numbers into the items and skills that CharacterManager,
/// CharacterStatus and SkillAnimation read.
/// </summary>
public class FriendData : MonoBehaviour
{
	public int CharacterID;
	public string CharacterName = string.Empty;
	public int CharacterLevel = 1;
	public Constants.ChainComboEnum.E_Class CharacterClass = Constants.ChainComboEnum.E_Class.NONE;
	public int Face;
	public int Hair;
	public byte HairColor;
	/// <summary> The costume options string (ItemDataManager.GetTotalCostumeStatus reads it). </summary>
	public string Options = string.Empty;

	/// <summary> A companion at the player's side (rather than an opponent). </summary>
	public bool IsSupport { get; set; }

	/// <summary> The AI codes of the three sectors (DCharBattleInfo.ai_sector1..3), for PlayerAI. </summary>
	public int[] AICode = new int[3];

	public byte AttackLevel;
	public byte DefenseLevel;
	public bool IsTrialTowerChar;

	public DCharBattleInfo CharBattleInfo { get; private set; }

	public PetData m_petData;

	public JobSystem.BaseJob CharacterJob
	{
		get { return JobSystem.BaseJob.GetJob(CharacterClass); }
	}

	private Dictionary<Constants.InvenEnum.EquipTarget, ItemData.EquipItem> equipItemDic = new Dictionary<Constants.InvenEnum.EquipTarget, ItemData.EquipItem>();
	public Dictionary<Constants.InvenEnum.EquipTarget, ItemData.EquipItem> EquipItemDic
	{
		get { return equipItemDic; }
	}

	private List<SkillData.Active> equipActiveSkillList = new List<SkillData.Active>();
	/// <summary> The equipped active skills, slot 1 first. </summary>
	public List<SkillData.Active> EquipActiveSkillList
	{
		get { return equipActiveSkillList; }
	}

	private SkillData.Passive passiveSkill = new SkillData.Passive();
	/// <summary> All the character's passive skills added together. </summary>
	public SkillData.Passive PassiveSkill
	{
		get { return passiveSkill; }
	}

	private SkillData.Passive partyPassiveSkill = new SkillData.Passive();
	/// <summary> Its party passives added together (an empty passive when it has none). </summary>
	public SkillData.Passive PartyPassiveSkill
	{
		get { return partyPassiveSkill; }
	}

	/// <summary> The item numbers, by slot, that Parse turns into EquipItemDic. </summary>
	private Dictionary<Constants.InvenEnum.EquipTarget, int> equipItemIDs = new Dictionary<Constants.InvenEnum.EquipTarget, int>();
	private List<int> activeSkillIDs = new List<int>();
	private List<int> passiveSkillIDs = new List<int>();

	private bool isDisplayHUD = true;
	public bool IsDisplayHUD
	{
		get { return isDisplayHUD; }
	}

	#region Setting
	/// <summary> Everything: looks, equipment, skills, pet and AI codes. </summary>
	public void SettingBattleInfo(DCharBattleInfo info)
	{
		if (info == null)
		{
			return;
		}
		CharBattleInfo = info;

		clearAll();
		CharacterID = info.cid;
		CharacterName = info.name ?? string.Empty;
		CharacterClass = Constants.ToEnum<Constants.ChainComboEnum.E_Class>(info.job);
		CharacterLevel = info.level;
		Face = info.face;
		Hair = info.hair;
		HairColor = info.hair_color;
		Options = info.options ?? string.Empty;
		AttackLevel = info.attack_level;
		DefenseLevel = info.defense_level;
		IsTrialTowerChar = info.trial_tower_char == 1;

		setEquip(Constants.InvenEnum.EquipTarget.Weapon, info.weapon);
		setEquip(Constants.InvenEnum.EquipTarget.Shield, info.shield);
		setEquip(Constants.InvenEnum.EquipTarget.Armor, info.armor);
		setEquip(Constants.InvenEnum.EquipTarget.Earring1, info.earring_0);
		setEquip(Constants.InvenEnum.EquipTarget.Earring2, info.earring_1);
		setEquip(Constants.InvenEnum.EquipTarget.Ring1, info.ring_0);
		setEquip(Constants.InvenEnum.EquipTarget.Ring2, info.ring_1);
		setEquip(Constants.InvenEnum.EquipTarget.CostumeWeapon, info.c_weapon);
		setEquip(Constants.InvenEnum.EquipTarget.CostumeArmor, info.c_armor);
		setEquip(Constants.InvenEnum.EquipTarget.CostumeHelmet, info.c_helmet);
		setEquip(Constants.InvenEnum.EquipTarget.CostumeBackpack, info.c_cape);

		addID(activeSkillIDs, info.sid1);
		addID(activeSkillIDs, info.sid2);
		addID(activeSkillIDs, info.sid3);
		addID(activeSkillIDs, info.sid4);

		addID(passiveSkillIDs, info.passive_id1);
		addID(passiveSkillIDs, info.passive_id2);
		addID(passiveSkillIDs, info.passive_id3);
		addID(passiveSkillIDs, info.passive_id4);
		addID(passiveSkillIDs, info.passive_id5);

		m_petData = info.GetMainPetData();

		AICode = new int[] { info.ai_sector1, info.ai_sector2, info.ai_sector3 };
		PlayerAI playerAI = GetComponent<PlayerAI>();
		if (playerAI != null)
		{
			playerAI.AICode = AICode;
		}

		Parse();
	}

	/// <summary> Looks only: a friend shown on the friend screens. </summary>
	public void SettingFriendCoustumeInfo(DFriendCostumeInfo info)
	{
		if (info == null)
		{
			return;
		}
		clearAll();
		CharacterID = info.fcid;
		CharacterName = info.name ?? string.Empty;
		IsTrialTowerChar = info.trial_tower_char == 1;
		setLooks(info.job, info.face, info.hair, info.hair_color, info.weapon, info.shield, info.c_weapon, info.c_helmet, info.c_cape, info.c_armor);
	}

	/// <summary> A league opponent's row: who it is and its AI levels, no looks. </summary>
	public void SettingLeagueChar(DLeagueChar info)
	{
		if (info == null)
		{
			return;
		}
		clearAll();
		CharacterID = info.cid;
		CharacterName = info.name ?? string.Empty;
		AttackLevel = info.attack_level;
		DefenseLevel = info.defense_level;
		IsTrialTowerChar = info.trial_tower_char == 1;

		Parse();
	}

	/// <summary> Looks and level: a character shown on the other user's info screen. </summary>
	public void SettingFriendSimpleInfo(DCharSimpleInfo info)
	{
		if (info == null)
		{
			return;
		}
		clearAll();
		CharacterID = info.cid;
		CharacterName = info.name ?? string.Empty;
		CharacterLevel = info.level;
		setLooks(info.job, info.face, info.hair, info.hair_color, info.weapon, info.shield, info.c_weapon, info.c_helmet, info.c_cape, info.c_armor);
	}

	/// <summary> The class, face, hair and the weapon, shield and costume a friend is shown in; then Parse. </summary>
	private void setLooks(byte job, int face, int hair, byte hairColor, int weapon, int shield, int cWeapon, int cHelmet, int cCape, int cArmor)
	{
		CharacterClass = Constants.ToEnum<Constants.ChainComboEnum.E_Class>(job);
		Face = face;
		Hair = hair;
		HairColor = hairColor;

		setEquip(Constants.InvenEnum.EquipTarget.Weapon, weapon);
		setEquip(Constants.InvenEnum.EquipTarget.Shield, shield);
		setEquip(Constants.InvenEnum.EquipTarget.CostumeWeapon, cWeapon);
		setEquip(Constants.InvenEnum.EquipTarget.CostumeHelmet, cHelmet);
		setEquip(Constants.InvenEnum.EquipTarget.CostumeBackpack, cCape);
		setEquip(Constants.InvenEnum.EquipTarget.CostumeArmor, cArmor);

		Parse();
	}

	/// <summary> Drops the equipment (before a changed battle info is set again). </summary>
	public void ClearEquipItem()
	{
		equipItemIDs.Clear();
		equipItemDic.Clear();
	}

	private void clearAll()
	{
		ClearEquipItem();
		activeSkillIDs.Clear();
		passiveSkillIDs.Clear();
		equipActiveSkillList.Clear();
		passiveSkill = new SkillData.Passive();
		partyPassiveSkill = new SkillData.Passive();
		m_petData = null;
		CharacterLevel = 1;
		Options = string.Empty;
	}

	private void setEquip(Constants.InvenEnum.EquipTarget target, int itemID)
	{
		if (itemID != 0)
		{
			equipItemIDs[target] = itemID;
		}
	}

	private static void addID(List<int> list, int id)
	{
		if (id != 0)
		{
			list.Add(id);
		}
	}
	#endregion

	/// <summary>
	/// Turns the item and skill numbers into items and skills from the item and skill tables; a
	/// number the tables do not know is left out.
	/// </summary>
	public void Parse()
	{
		equipItemDic.Clear();
		ItemDataManager items = ItemDataManager.Instance;
		if (items != null)
		{
			foreach (KeyValuePair<Constants.InvenEnum.EquipTarget, int> kv in equipItemIDs)
			{
				ItemData.EquipItem item = items.GetItem(kv.Value) as ItemData.EquipItem;
				if (item != null)
				{
					equipItemDic[kv.Key] = item;
				}
			}
		}

		equipActiveSkillList.Clear();
		passiveSkill = new SkillData.Passive();
		partyPassiveSkill = new SkillData.Passive();
		SkillDataManager skills = SkillDataManager.Instance;
		if (skills != null)
		{
			foreach (int id in activeSkillIDs)
			{
				SkillData.Active active = skills.GetSkill(id) as SkillData.Active;
				if (active != null)
				{
					equipActiveSkillList.Add(active);
				}
			}
			bool hasParty = false;
			foreach (int id in passiveSkillIDs)
			{
				SkillData.Passive passive = skills.GetSkill(id) as SkillData.Passive;
				if (passive != null)
				{
					passiveSkill += passive;
					if (passive.IsParty)
					{
						partyPassiveSkill = hasParty ? partyPassiveSkill + passive : new SkillData.Passive(passive);
						hasParty = true;
					}
				}
			}
		}
	}

	/// <summary>
	/// Hides (or lets show again) the marks hung over the body: the emoticon, the status emoticon
	/// and the chat bubble. Their owners show them again when they have something to show.
	/// </summary>
	public void DisplayHUD(bool isShow)
	{
		isDisplayHUD = isShow;
		if (isShow)
		{
			return;
		}
		foreach (Transform child in transform)
		{
			if (child.name == "Emoticon" || child.name == "Emoticon Status" || child.name == "Chat Box")
			{
				child.gameObject.SetActive(false);
			}
		}
	}
}
