/*
 * Holds one pet's state as received from the server, plus up to three skills. The DPetUpdate
 * constructor copies the network fields, looks up the pet's item by PetID, and adds a PetSkill for
 * each slot whose type byte is non-zero. Each PetSkill converts its type and raw value into a stat
 * field, scaling percent and permille values into fractions. Its + operator sums two skills so
 * several bonuses can be combined.
 */
using UnityEngine;
using System.Collections.Generic;
using static Constants;

public class PetData
{
	/// <summary>
	/// The pet item is copied into a new PetItem. The skill list, however, receives the same
	/// PetSkill objects as the source, so both pets share those instances.
	/// </summary>
	public PetData (PetData petData)
	{
		PetDBID = petData.PetDBID;
		PetID = petData.PetID;
		Level = petData.Level;
		Exp = petData.Exp;
		PetUpgrade = petData.PetUpgrade;
		PetUpgradePoint = petData.PetUpgradePoint;
		m_PetItem = new ItemData.PetItem (petData.m_PetItem);
		skillList.AddRange (petData.skillList);
	}
	
	public PetData (DPetUpdate helper)
	{
		PetDBID = helper.pet_no;
		PetID = helper.pet_id;
		Level = helper.pet_level;
		Exp = helper.pet_exppoint;
		PetUpgrade = helper.pet_upgrade;
		PetUpgradePoint = helper.upgrade_point;

		// The as cast yields null when the item found for PetID is not a PetItem.
		m_PetItem = ItemDataManager.Instance.GetItem (PetID) as ItemData.PetItem;

		// A type byte of 0 marks an empty slot, so a pet ends up with zero to three skills, kept
		// in slot order.
		if (helper.skill1 != (byte)0)
		{
			skillList.Add (new PetSkill (helper.skill1, helper.value1, helper.active_prob1));
		}
		if (helper.skill2 != (byte)0)
		{
			skillList.Add (new PetSkill (helper.skill2, helper.value2, helper.active_prob2));
		}
		if (helper.skill3 != (byte)0)
		{
			skillList.Add (new PetSkill (helper.skill3, helper.value3, helper.active_prob3));
		}
	}

	/// <summary>
	/// Database key of this particular pet, as distinct from PetID, which is the value used for the
	/// item lookup.
	/// </summary>
	public long PetDBID { get; private set; }

	public int PetID { get; private set; }
	//펫 고유번호 - 巍쥒 덓 썴快돕
	
	public int Level { get; private set; }
	//悼苞熬肋 - 巍쥒[등급] Lv
	
	public int Exp { get; private set; }
	//경험치 - 巍쥒웛쌰

	public int PetUpgrade { get; private set; }
	//진화횟수 - 巍쥒쮫뻜쎀

	public int PetUpgradePoint { get; private set; }
	//강화포인트 - 巍쥒썾倩쎀

	public ItemData.PetItem m_PetItem { get; private set; }
	//아이템 데이터 - 줦신흹 鸞쵔썁

	public List<PetSkill> m_SkillList
	{
		get { return skillList; }
	}
	//스킬 리스트 - 昔컠좭쟞

	List<PetSkill> skillList = new List<PetSkill> ();

	public class PetSkill
	{
		/// <summary>
		/// Produces a skill with every bonus at zero and IsAutoGold false.
		/// </summary>
		public PetSkill ()
		{
		}

		/// <summary>
		/// Copies every field, including SkillType, Value and ActiveProb. The + operator builds on
		/// this, so the result keeps e1's identity.
		/// </summary>
		public PetSkill (PetSkill petSkill)
		{
			SkillType = petSkill.SkillType;
			Value = petSkill.Value;
			ActiveProb = petSkill.ActiveProb;
			IncSTR = petSkill.IncSTR;
			IncINT = petSkill.IncINT;
			IncCON = petSkill.IncCON;
			HealHPPer = petSkill.HealHPPer;
			HealMPPer = petSkill.HealMPPer;
			IncHP = petSkill.IncHP;
			IncMP = petSkill.IncMP;
			IncATK = petSkill.IncATK;
			IncDEF = petSkill.IncDEF;
			IncDodge = petSkill.IncDodge;
			IncHPPer = petSkill.IncHPPer;
			IncMPPer = petSkill.IncMPPer;
			IncATKPer = petSkill.IncATKPer;
			IncDEFPer = petSkill.IncDEFPer;
			IncSTRPer = petSkill.IncSTRPer;
			IncINTPer = petSkill.IncINTPer;
			IncCONPer = petSkill.IncCONPer;
			IncPVPATK = petSkill.IncPVPATK;
			IncPVPDEF = petSkill.IncPVPDEF;
			IncCritical = petSkill.IncCritical;
			IncSkillATK = petSkill.IncSkillATK;
			IncMoveSpeed = petSkill.IncMoveSpeed;
			DecCoolDown = petSkill.DecCoolDown;
			DecObstacleDamage = petSkill.DecObstacleDamage;
			DecSkillNeedMP = petSkill.DecSkillNeedMP;
			CountPer = petSkill.CountPer;
			IsAutoGold = petSkill.IsAutoGold;
		}
		
		/// <summary>
		/// Resolves the skill type from its key and keeps the raw value and activation probability.
		/// The chain below then writes the value into at most one stat.
		/// </summary>
		public PetSkill (byte skillType, short skillValue, short skillActiveProb)
		{
			SkillType = PetTypeEnum.PetSkillType.GetByKey (skillType);
			Value = skillValue;
			ActiveProb = skillActiveProb;
			
			// Flat *_ADD types store the raw integer, and other bonus types go through getPercent.
			// Several types share a field: ATK_PER, CHARBLOW_MATK and CHAR_BEATK_MATK all write
			// IncATKPer, and MOVE_SPEED and CHAR_BEATK_MMOVE both write IncMoveSpeed. AUTO_GOLD
			// only sets IsAutoGold, and types not listed leave every stat at zero.
			if (SkillType == PetTypeEnum.PetSkillType.STR_ADD)
				IncSTR = skillValue;
			
			else if (SkillType == PetTypeEnum.PetSkillType.INC_ADD)
				IncINT = skillValue;
			
			else if (SkillType == PetTypeEnum.PetSkillType.CON_ADD)
				IncCON = skillValue;
			
			else if (SkillType == PetTypeEnum.PetSkillType.HP_ADD)
				IncHP = skillValue;
			
			else if (SkillType == PetTypeEnum.PetSkillType.MP_ADD)
				IncMP = skillValue;
			
			else if (SkillType == PetTypeEnum.PetSkillType.ATK_ADD)
				IncATK = skillValue;
			
			else if (SkillType == PetTypeEnum.PetSkillType.DEF_ADD)
				IncDEF = skillValue;

			else if (SkillType == PetTypeEnum.PetSkillType.HEAL_HP)
				HealHPPer = getPercent (skillValue);
			
			else if (SkillType == PetTypeEnum.PetSkillType.HEAL_MP)
				HealMPPer = getPercent (skillValue);
			
			else if (SkillType == PetTypeEnum.PetSkillType.STR_PER)
				IncSTRPer = getPercent (skillValue);
			
			else if (SkillType == PetTypeEnum.PetSkillType.INT_PER)
				IncINTPer = getPercent (skillValue);
			
			else if (SkillType == PetTypeEnum.PetSkillType.CON_PER)
				IncCONPer = getPercent (skillValue);
			
			else if (SkillType == PetTypeEnum.PetSkillType.HP_PER)
				IncHPPer = getPercent (skillValue);
			
			else if (SkillType == PetTypeEnum.PetSkillType.MP_PER)
				IncMPPer = getPercent (skillValue);
			
			else if (SkillType == PetTypeEnum.PetSkillType.ATK_PER)
				IncATKPer = getPercent (skillValue);
			
			else if (SkillType == PetTypeEnum.PetSkillType.DEF_PER)
				IncDEFPer = getPercent (skillValue);
			
			else if (SkillType == PetTypeEnum.PetSkillType.PVP_ATK)
				IncPVPATK = getPercent (skillValue);
			
			else if (SkillType == PetTypeEnum.PetSkillType.PVP_DEF)
				IncPVPDEF = getPercent (skillValue);
			
			else if (SkillType == PetTypeEnum.PetSkillType.CIRTICAL_PER)
				IncCritical = getPercent (skillValue);
			
			else if (SkillType == PetTypeEnum.PetSkillType.SKILL_ATK_PER)
				IncSkillATK = getPercent (skillValue);
			
			else if (SkillType == PetTypeEnum.PetSkillType.MOVE_SPEED)
				IncMoveSpeed = getPercent (skillValue);
			
			else if (SkillType == PetTypeEnum.PetSkillType.COOLDOWN_TIME_DEC)
				DecCoolDown = getPercent (skillValue);
			
			else if (SkillType == PetTypeEnum.PetSkillType.OBSTACLE_DAMAGE_DEC)
				DecObstacleDamage = getPercent (skillValue);
			
			else if (SkillType == PetTypeEnum.PetSkillType.NEED_MP_DEC_PER)
				DecSkillNeedMP = getPercent (skillValue);

			else if (SkillType == PetTypeEnum.PetSkillType.CHARBLOW_MATK)
				IncATKPer = getPercent (skillValue);

			else if (SkillType == PetTypeEnum.PetSkillType.CHARBLOW_MCRI)
				IncCritical = getPercent (skillValue);

			else if (SkillType == PetTypeEnum.PetSkillType.CHAR_BEATK_MATK)
				IncATKPer = getPercent (skillValue);
			
			else if (SkillType == PetTypeEnum.PetSkillType.CHAR_BEATK_MDODGE)
				IncDodge = getPercent (skillValue);
			
			else if (SkillType == PetTypeEnum.PetSkillType.CHAR_BEATK_MCOUNT)
				CountPer = getPercent (skillValue);
			else if (SkillType == PetTypeEnum.PetSkillType.CHAR_BEATK_MMOVE)
				IncMoveSpeed = getPercent (skillValue);

			else if (SkillType == PetTypeEnum.PetSkillType.AUTO_GOLD)
				IsAutoGold = true;
		}

		/// <summary>
		/// Private and unscaled. It only feeds Name and Description, while the scaled copy lives in
		/// the matching stat field.
		/// </summary>
		int Value { get; set; }
		//스킬능력치 - 昔컠昔컠

		public int ActiveProb { get; private set; }
		//발동확률(테스트)

		public DataUnit m_DataUnit
		{
			get{ return SkillType.mDataUnit; }
		}
		//데이터 유닛

		public string Name
		{
			// Name and Description are both built by the skill type from ActiveProb and the
			// unscaled Value.
			get { return SkillType.GetName (ActiveProb, Value); }
		}
		//스킬 이름

		public string Description
		{
			get { return SkillType.GetDescription (ActiveProb, Value); }
		}
		//스킬 설명

		public int CoolTime
		{
			get { return SkillType.CoolTime; }
		}
		//스킬 쿨타임

		public int Duration
		{
			get { return SkillType.Duration; }
		}
		//스킬 지속 시간

		public string Icon
		{
			// The icon comes from the skill type's Value string, not from this skill's numeric
			// Value.
			get { return SkillType.Value; }
		}
		//스킬 아이콘

		public bool ActiveProbCheck (PetTypeEnum.PetSkillType.E_ActiveType activeType)
		{
			// Delegates the roll to the skill type, passing this skill's ActiveProb and the kind
			// of trigger being checked.
			return SkillType.CheckProbability (ActiveProb, activeType);
		}
		//발동한계 체크
		
		public PetTypeEnum.PetSkillType.E_ActiveType ActiveType
		{
			get { return SkillType.ActiveType; }
		}
		
		/// <summary>
		/// Set by the byte and copy constructors. Every derived property above reads through it.
		/// </summary>
		public PetTypeEnum.PetSkillType SkillType { get; private set; }
		//스킬 고유번호 - 昔컠 썴快돕

		public int IncSTR { get; private set; }
		//힘 증가 - 얶昔컠

		public int IncINT { get; private set; }
		//지능 증가 - 嬴昔컠

		public int IncCON { get; private set; }
		//민첩 증가 - 柰昔컠

		public int IncHP { get; private set; }
		//HP 증가 - HP昔컠

		public int IncMP { get; private set; }
		//MP 증가 - MP昔컠

		public int IncATK { get; private set; }
		//공격력 증가 - 썕鸚昔컠

		public int IncDEF { get; private set; }
		//방어력 증가 - 렊昔컠

		public float IncDodge { get; private set; }
		//회피율 증가 - 貢昔컠

		public float IncHPPer { get; private set; }
		//HP 증가 - HP昔컠

		public float IncMPPer { get; private set; }
		//MP 증가 - MP昔컠

		public float HealHPPer { get; private set; }
		//HP 회복 - HP턖첊

		public float HealMPPer { get; private set; }
		//MP 회복 - MP턖첊

		public float IncATKPer { get; private set; }
		//공격력 증가 - 썕鸚昔컠

		public float IncDEFPer { get; private set; }
		//방어력 증가 - 렊昔컠

		public float IncSTRPer { get; private set; }
		//힘 증가 - 얶昔컠

		public float IncINTPer { get; private set; }
		//지능 증가 - 嬴昔컠

		public float IncCONPer { get; private set; }
		//민첩 증가 - 柰昔컠

		public float IncPVPATK { get; private set; }
		//PVP에서의 공격력 증가

		public float IncPVPDEF { get; private set; }
		//PVP에서의 방어력 증가

		public float IncCritical { get; private set; }
		//치명타율 - 昔컠徽쵔

		public float IncSkillATK { get; private set; }
		//스킬 데미지 - 蛇閭昔컠

		public float IncMoveSpeed { get; private set; }
		//이동속도 - 첱昔컠

		public float DecCoolDown { get; private set; }
		// 쿨타임 감소 - 茶썂昔컠

		public float DecObstacleDamage { get; private set; }
		//장애물 피해 감소

		public float DecSkillNeedMP { get; private set; }
		//스킬 사용에 필요한 MP 감소 - 昔컠썖頓MP昔컠

		public float CountPer { get; private set; }
		// 전투에서 횟수 증가

		public bool IsAutoGold { get; private set; }
		// 회오리코인 강제 자동흡수


		private float getPercent (float value)
		{
			// Scales by the type's data unit. With PERCENT a raw 15 becomes 0.15, with PERMILLE it
			// becomes 0.015, and any other unit returns the value unchanged.
			if (SkillType.mDataUnit == DataUnit.PERCENT)
				value *= 0.01f;
			else if (SkillType.mDataUnit == DataUnit.PERMILLE)
				value *= 0.001f;
			
			return value;
		}

		/// <summary>
		/// Adds the stats field by field but keeps e1's SkillType, Value and ActiveProb, so the
		/// result's name, description and probability come from e1 alone. IsAutoGold combines with
		/// OR. For example, IncATKPer 0.1 plus 0.05 gives 0.15.
		/// </summary>
		public static PetSkill operator + (PetSkill e1, PetSkill e2)
		{

			return new PetSkill (e1) {
				IncSTR = e1.IncSTR + e2.IncSTR,
				IncINT = e1.IncINT + e2.IncINT,
				IncCON = e1.IncCON + e2.IncCON,
				HealHPPer = e1.HealHPPer + e2.HealHPPer,
				HealMPPer = e1.HealMPPer + e2.HealMPPer,
				IncHP = e1.IncHP + e2.IncHP,
				IncMP = e1.IncMP + e2.IncMP,
				IncATK = e1.IncATK + e2.IncATK,
				IncDEF = e1.IncDEF + e2.IncDEF,
				IncDodge = e1.IncDodge + e2.IncDodge,
				IncHPPer = e1.IncHPPer + e2.IncHPPer,
				IncMPPer = e1.IncMPPer + e2.IncMPPer,
				IncATKPer = e1.IncATKPer + e2.IncATKPer,
				IncDEFPer = e1.IncDEFPer + e2.IncDEFPer,
				IncSTRPer = e1.IncSTRPer + e2.IncSTRPer,
				IncINTPer = e1.IncINTPer + e2.IncINTPer,
				IncCONPer = e1.IncCONPer + e2.IncCONPer,
				IncPVPATK = e1.IncPVPATK + e2.IncPVPATK,
				IncPVPDEF = e1.IncPVPDEF + e2.IncPVPDEF,
				IncCritical = e1.IncCritical + e2.IncCritical,
				IncSkillATK = e1.IncSkillATK + e2.IncSkillATK,
				IncMoveSpeed = e1.IncMoveSpeed + e2.IncMoveSpeed,
				DecCoolDown = e1.DecCoolDown + e2.DecCoolDown,
				DecObstacleDamage = e1.DecObstacleDamage + e2.DecObstacleDamage,
				DecSkillNeedMP = e1.DecSkillNeedMP + e2.DecSkillNeedMP,
				CountPer = e1.CountPer + e2.CountPer,
				IsAutoGold = e1.IsAutoGold || e2.IsAutoGold
			};
		}
	}
}
