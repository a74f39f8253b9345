/*
 * Computes and stores a character's final stats after bonuses from equipment, costume, usable
 * items, passive skills, pet skills and guild skills, keeping most values encrypted like its base
 * class. SetFinalStatus works in a fixed order. It sets the primary stats first, then attack,
 * defence, health and mana from those totals, then regeneration from the final health and mana,
 * and last the stats that are plain sums. Along the way it writes intermediate base values into
 * the CharacterStatusData passed in, so that object changes. getTotalStatus applies flat and
 * percentage bonuses, and getCostumeStat reads one costume bonus, giving 0 for a missing type.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable()]
public class FinalCharacterStatusData : BaseCharacterStatusData
{
	byte[] minATK;
	byte[] minMATK;
	byte[] maxATK;
	byte[] maxMATK;
	byte[] needMPDecreasePer;
	byte[] moveSpeed;
	byte[] skillAtk;
	byte[] pvpATK;
	byte[] pvpDEF;
	byte[] decCoolDown;
	byte[] decObstacleDamage;		// 장애물 HP 감소량

	#region get set

	public int MinATK
	{
		get 
		{
			if (minATK == null)
			{
				return 0;	
			}
			else
			{
				try {
					return EncryptDecrypt.DecryptToInt32(minATK);
				} catch { 
					SaveDataNamespace.PlayerData.showError();
					return 0;
				}
			}
		}
		set
		{
			minATK = EncryptDecrypt.Encrypt(value);
		}
	}
	
	public int MinMATK
	{
		get 
		{
			if (minMATK == null)
			{
				return 0;	
			}
			else
			{
				try {
					return EncryptDecrypt.DecryptToInt32(minMATK);
				} catch {
					SaveDataNamespace.PlayerData.showError();
					return 0;
				}
			}
		}
		set
		{
			minMATK = EncryptDecrypt.Encrypt(value);
		}
	}
	
	public int MaxATK
	{
		get 
		{
			if (maxATK == null)
			{
				return 0;	
			}
			else
			{
				try {
					return EncryptDecrypt.DecryptToInt32(maxATK);
				} catch {
					SaveDataNamespace.PlayerData.showError();
					return 0;
				}
			}
		}
		set
		{
			maxATK = EncryptDecrypt.Encrypt(value);
		}
	}
	
	public int MaxMATK
	{
		get 
		{
			if (maxMATK == null)
			{
				return 0;	
			}
			else
			{
				try {
					return EncryptDecrypt.DecryptToInt32(maxMATK);
				} catch {
					SaveDataNamespace.PlayerData.showError();
					return 0;
				}
			}
		}
		set
		{
			maxMATK = EncryptDecrypt.Encrypt(value);
		}
	}
	
	public float NeedMPDecreasePer
	{
		get 
		{
			if (needMPDecreasePer == null)
			{
				return 0f;	
			}
			else
			{
				try {
					return EncryptDecrypt.DecryptToSingle(needMPDecreasePer);
				} catch {
					SaveDataNamespace.PlayerData.showError();
					return 0;
				}
			}
		}
		set
		{
			needMPDecreasePer = EncryptDecrypt.Encrypt(value);
		}
	}
	
	public float MoveSpeed
	{
		get 
		{
			if (moveSpeed == null)
			{
				return 0f;	
			}
			else
			{
				try {
					return EncryptDecrypt.DecryptToSingle(moveSpeed);
				} catch {
					SaveDataNamespace.PlayerData.showError();
					return 0;
				}
			}
		}
		set
		{
			moveSpeed = EncryptDecrypt.Encrypt(value);
		}
	}
	
	public float SkillAtk
	{
		get 
		{
			if (skillAtk == null)
			{
				return 0f;	
			}
			else
			{
				try {
					return EncryptDecrypt.DecryptToSingle(skillAtk);
				} catch {
					SaveDataNamespace.PlayerData.showError();
					return 0;
				}
			}
		}
		set
		{
			skillAtk = EncryptDecrypt.Encrypt(value);
		}
	}
	
	public float PVPATK
	{
		get 
		{
			if (pvpATK == null)
			{
				return 0f;	
			}
			else
			{
				try {
					return EncryptDecrypt.DecryptToSingle(pvpATK);
				} catch {
					SaveDataNamespace.PlayerData.showError();
					return 0;
				}
			}
		}
		set
		{
			pvpATK = EncryptDecrypt.Encrypt(value);
		}
	}
	
	public float PVPDEF
	{
		get 
		{
			if (pvpDEF == null)
			{
				return 0f;	
			}
			else
			{
				try {
					return EncryptDecrypt.DecryptToSingle(pvpDEF);
				} catch {
					SaveDataNamespace.PlayerData.showError();
					return 0;
				}
			}
		}
		set
		{
			pvpDEF = EncryptDecrypt.Encrypt(value);
		}
	}
	
	public float DecCoolDown
	{
		get 
		{
			if (decCoolDown == null)
			{
				return 0f;	
			}
			else
			{
				try {
					return EncryptDecrypt.DecryptToSingle(decCoolDown);
				} catch {
					SaveDataNamespace.PlayerData.showError();
					return 0;
				}
			}
		}
		set
		{
			decCoolDown = EncryptDecrypt.Encrypt(value);
		}
	}
	
	public float DecObstacleDamage
	{
		get 
		{
			if (decObstacleDamage == null)
			{
				return 0f;	
			}
			else
			{
				try {
					return EncryptDecrypt.DecryptToSingle(decObstacleDamage);
				} catch {
					SaveDataNamespace.PlayerData.showError();
					return 0;
				}
			}
		}
		set
		{
			decObstacleDamage = EncryptDecrypt.Encrypt(value);
		}
	}

	/// <summary>
	/// These two are plain auto-properties, not encrypted and not backed by byte arrays.
	/// </summary>
	public bool IsAutoGold { get; set; }
	public int DisplayDefence { get; set; }

	#endregion

	public FinalCharacterStatusData(){}

	/// <summary>
	/// Copies through the properties, so each encrypted value is decrypted from the source and
	/// encrypted again. A failed read in the source is written here as 0. An unset float stat is
	/// written as its default, so in the copy it is no longer unset.
	/// </summary>
	public FinalCharacterStatusData(FinalCharacterStatusData fcsd)
	{
		ActionPoint = fcsd.ActionPoint;
		Strength = fcsd.Strength;
		Intelligence = fcsd.Intelligence;
		Constitution = fcsd.Constitution;
		Dexterity = fcsd.Dexterity;
		MinATK = fcsd.MinATK;
		MaxATK = fcsd.MaxATK;
		MinMATK = fcsd.MinMATK;
		MaxMATK = fcsd.MaxMATK;
		Defence = fcsd.Defence;
        DisplayDefence = fcsd.DisplayDefence;
		HealthPoint = fcsd.HealthPoint;
		ManaPoint = fcsd.ManaPoint;
		HPRegen = fcsd.HPRegen;
		MPRegen = fcsd.MPRegen;
		Critical = fcsd.Critical;
		CriticalDamage = fcsd.CriticalDamage;
		Accuracy = fcsd.Accuracy;
		Dodge = fcsd.Dodge;
		Block = fcsd.Block;
		BlockDamage = fcsd.BlockDamage;
		NeedMPDecreasePer = fcsd.NeedMPDecreasePer;
		MoveSpeed = fcsd.MoveSpeed;
		SkillAtk = fcsd.SkillAtk;
		PVPATK = fcsd.PVPATK;
		PVPDEF = fcsd.PVPDEF;
		DecCoolDown = fcsd.DecCoolDown;
		DecObstacleDamage = fcsd.DecObstacleDamage;
        IsAutoGold = fcsd.IsAutoGold;
	}

	public void SetFinalStatus(CharacterStatusData charStatus, int level, ItemData.EquipItem eitem, System.Collections.Generic.Dictionary<Constants.ItemEnum.E_COSTUME_STATUS_TYPE, float> cosStatusDic, ItemData.UsableItem uitem, SkillData.Passive passive,
        PetData.PetSkill petSkill, GuildSkill guildSkill)
	{
		// A null costume dictionary is replaced by an empty one, so every costume lookup yields 0.
		// The other bonus sources are read without any null check.
		if (cosStatusDic == null)
			cosStatusDic = new System.Collections.Generic.Dictionary<Constants.ItemEnum.E_COSTUME_STATUS_TYPE, float>();

		ActionPoint = charStatus.ActionPoint;

		// Each primary stat adds the equipment's flat bonus to the base, adds the pet's flat
		// bonus, and scales the base by the costume and pet percentages. Dexterity gets no
		// bonuses. These totals must be set first because every value derived below reads them.
		Strength = getTotalStatus(charStatus.Strength + eitem.STR, petSkill.IncSTR, getCostumeStat(cosStatusDic, Constants.ItemEnum.E_COSTUME_STATUS_TYPE.STR) + petSkill.IncSTRPer);
		Intelligence = getTotalStatus(charStatus.Intelligence + eitem.INT, petSkill.IncINT, getCostumeStat(cosStatusDic, Constants.ItemEnum.E_COSTUME_STATUS_TYPE.INT) + petSkill.IncINTPer);   
		Dexterity = charStatus.Dexterity;
		Constitution = getTotalStatus(charStatus.Constitution + eitem.CON, petSkill.IncCON, getCostumeStat(cosStatusDic, Constants.ItemEnum.E_COSTUME_STATUS_TYPE.CON) + petSkill.IncCONPer);

		// Base physical damage uses the final Strength and Constitution. For example, Strength 10
		// and Constitution 8 give 60 + 2.67 + 4.5 = 67.17, which rounds to 67. The result is
		// stored in charStatus, replacing its previous value.
		charStatus.BasicPhysicalDamage = Mathf.RoundToInt(Strength * 6 + Constitution / 3f + ((Strength + Constitution) /4f));


		// Min and max attack get the same flat and percentage bonuses and differ only in the
		// equipment's min or max value added to the base.
		MinATK = getTotalStatus(charStatus.BasicPhysicalDamage + eitem.MinATK, uitem.IncATK + passive.IncAtk + petSkill.IncATK, uitem.IncATKPer + passive.IncAtkPer + petSkill.IncATKPer + guildSkill.IncATKPer);
		MaxATK = getTotalStatus(charStatus.BasicPhysicalDamage + eitem.MaxATK, uitem.IncATK + passive.IncAtk + petSkill.IncATK, uitem.IncATKPer + passive.IncAtkPer + petSkill.IncATKPer + guildSkill.IncATKPer);

		// Like physical damage, this overwrites the value stored in charStatus, so calling it
		// again on the same object gives the same magic damage.
		charStatus.BasicMagicDamage = Mathf.RoundToInt(Intelligence * 6 + Dexterity / 2f + ((Intelligence + Dexterity) /5f));
		// Magic attack takes the same item, passive and pet flat bonuses and the same percentage
		// bonuses as physical attack.
		MinMATK = getTotalStatus(charStatus.BasicMagicDamage + eitem.MinMATK, uitem.IncATK + passive.IncAtk + petSkill.IncATK, uitem.IncATKPer + passive.IncAtkPer + petSkill.IncATKPer + guildSkill.IncATKPer);
		MaxMATK = getTotalStatus(charStatus.BasicMagicDamage + eitem.MaxMATK, uitem.IncATK + passive.IncAtk + petSkill.IncATK, uitem.IncATKPer + passive.IncAtkPer + petSkill.IncATKPer + guildSkill.IncATKPer);

		// Defence is computed twice. DisplayDefence keeps the full total with bonuses, and Defence
		// stores 40% of it, so a DisplayDefence of 50 gives 20.
		charStatus.Defence = Mathf.RoundToInt(Strength * 0.8f + Dexterity * 0.2f + Constitution * 0.4f);
		DisplayDefence = getTotalStatus(charStatus.Defence + eitem.DEF, uitem.IncDEF + passive.IncDef + petSkill.IncDEF, uitem.IncDEFPer + passive.IncDefPer + petSkill.IncDEFPer + guildSkill.IncDEFPer);
		Defence = Mathf.RoundToInt(DisplayDefence * 0.4f);

		// Health grows by 1% of its base per level: Constitution 8 at level 20 gives 200 × 1.2 =
		// 240 before bonuses. The division is by 100f, so it is float division and levels below
		// 100 still count.
		charStatus.HealthPoint = Mathf.RoundToInt((Constitution * 25) * (1 + level / 100f));
		HealthPoint = getTotalStatus(charStatus.HealthPoint + eitem.HP, uitem.IncHP + passive.IncHP + petSkill.IncHP, getCostumeStat(cosStatusDic, Constants.ItemEnum.E_COSTUME_STATUS_TYPE.HP) + passive.IncHPPer + petSkill.IncHPPer + guildSkill.IncHPPer);

		charStatus.ManaPoint = Mathf.RoundToInt((Intelligence * 25) * (1 + level / 100f));
		// Unlike health, mana's percentage bonus has no guild skill term.
		ManaPoint = getTotalStatus(charStatus.ManaPoint + eitem.MP, uitem.IncMP + passive.IncMP + petSkill.IncMP, getCostumeStat(cosStatusDic, Constants.ItemEnum.E_COSTUME_STATUS_TYPE.MP) + passive.IncMPPer + petSkill.IncMPPer);

		// Regeneration comes from the final HealthPoint and ManaPoint, so those must be set first.
		// With 300 health the base regen is 10. An equipment HPRegen of 0.2 adds 2, giving 12,
		// which the costume percentage then scales.
		charStatus.HPRegen = Mathf.RoundToInt(HealthPoint / 30f);
		HPRegen = getTotalStatus(charStatus.HPRegen + Mathf.RoundToInt(charStatus.HPRegen * eitem.HPRegen), 0, getCostumeStat(cosStatusDic, Constants.ItemEnum.E_COSTUME_STATUS_TYPE.HPRegen));
		charStatus.MPRegen = Mathf.RoundToInt(ManaPoint / 30f);
		MPRegen = getTotalStatus(charStatus.MPRegen + Mathf.RoundToInt(charStatus.MPRegen * eitem.MPRegen), 0, getCostumeStat(cosStatusDic, Constants.ItemEnum.E_COSTUME_STATUS_TYPE.MPRegen));

		// Critical is a plain sum of fractions from the base, equipment, passive, pet and costume;
		// no percentage multiplies it.
		Critical = charStatus.Critical + eitem.Critical + passive.IncCri + petSkill.IncCritical + getCostumeStat(cosStatusDic, Constants.ItemEnum.E_COSTUME_STATUS_TYPE.Critical);
		// Critical damage, accuracy and block damage are copied from charStatus with no bonuses.
		// If those arrays were never set, they read as 1.5, 0.9 and 0.6.
		CriticalDamage = charStatus.CriticalDamage;

		Accuracy = charStatus.Accuracy;
		BlockDamage = charStatus.BlockDamage;
		Dodge = charStatus.Dodge + passive.IncDodge + petSkill.IncDodge;
		Block = charStatus.Block + passive.IncBlock;
		// The remaining stats have no base value. Each is the sum of the costume, passive and pet
		// contributions it lists, or a value taken from one source.
		NeedMPDecreasePer = getCostumeStat(cosStatusDic, Constants.ItemEnum.E_COSTUME_STATUS_TYPE.NeedMPDecPer) + passive.NeedMPDecPer + petSkill.DecSkillNeedMP;
		MoveSpeed = getCostumeStat(cosStatusDic, Constants.ItemEnum.E_COSTUME_STATUS_TYPE.MoveSpeed) + petSkill.IncMoveSpeed + passive.IncMoveSpeedPer;
		SkillAtk = getCostumeStat(cosStatusDic, Constants.ItemEnum.E_COSTUME_STATUS_TYPE.SkillAtk) + petSkill.IncSkillATK + passive.IncSkillAtk;
		PVPATK = getCostumeStat(cosStatusDic, Constants.ItemEnum.E_COSTUME_STATUS_TYPE.PvPATK) + petSkill.IncPVPATK;
		PVPDEF = getCostumeStat(cosStatusDic, Constants.ItemEnum.E_COSTUME_STATUS_TYPE.PvPDEF) + petSkill.IncPVPDEF;
        // Cooldown reduction, obstacle damage reduction and the auto-gold flag come only from the
        // pet skill.
        DecCoolDown = petSkill.DecCoolDown;
        DecObstacleDamage = petSkill.DecObstacleDamage;
        IsAutoGold = petSkill.IsAutoGold;
	}

	/// <summary>
	/// 단순 스탯을 퍼센트나 추가 값에따라 계산해줍니다.
	/// </summary>
	/// <param name="baseStat">Base stat.</param>
	/// <param name="plusStat">Plus stat.</param>
	/// <param name="plusStatPer">Plus stat per.</param>
	int getTotalStatus(int baseStat, int plusStat, float plusStatPer)
	{
		// The percentage applies only to baseStat, not to plusStat: base 100, flat 20 and 0.15
		// give 100 + 20 + 15 = 135. Mathf.RoundToInt sends a .5 to the even integer, so 2.5
		// becomes 2.
		return baseStat + plusStat + Mathf.RoundToInt(baseStat * plusStatPer);
	}

	float getCostumeStat(System.Collections.Generic.Dictionary<Constants.ItemEnum.E_COSTUME_STATUS_TYPE, float> costumeStatDic, Constants.ItemEnum.E_COSTUME_STATUS_TYPE type)
	{
		// A missing type counts as 0, so callers can add costume bonuses without checking the
		// dictionary. The dictionary must not be null, which SetFinalStatus ensures.
		return (costumeStatDic.ContainsKey(type)? costumeStatDic[type] : 0f);
	}
}
