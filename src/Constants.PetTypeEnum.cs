using System.Collections.ObjectModel;

public static partial class Constants
{
	public static class PetTypeEnum
	{
		/// <summary>
		/// A pet skill, found by the byte that the server and the pet data send for it (0 is an
		/// empty slot). Value is the skill's icon name, which also stands for its name and
		/// description: no text for them is known.
		/// </summary>
		public class PetSkillType : EnhancedEnum.EnumBaseType<PetSkillType, byte, string>
		{
			/// <summary> When a skill acts: always (its bonus is summed), on being hit, on attacking, or by itself every CoolTime seconds. </summary>
			public enum E_ActiveType
			{
				Passive,
				OnHit,
				OnAttack,
				AutoActive,
			}

			public static readonly PetSkillType STR_ADD = new PetSkillType(1, "STR_ADD", DataUnit.INTEGER, E_ActiveType.Passive, 0, 0);
			public static readonly PetSkillType INC_ADD = new PetSkillType(2, "INC_ADD", DataUnit.INTEGER, E_ActiveType.Passive, 0, 0);
			public static readonly PetSkillType CON_ADD = new PetSkillType(3, "CON_ADD", DataUnit.INTEGER, E_ActiveType.Passive, 0, 0);
			public static readonly PetSkillType HP_ADD = new PetSkillType(4, "HP_ADD", DataUnit.INTEGER, E_ActiveType.Passive, 0, 0);
			public static readonly PetSkillType MP_ADD = new PetSkillType(5, "MP_ADD", DataUnit.INTEGER, E_ActiveType.Passive, 0, 0);
			public static readonly PetSkillType ATK_ADD = new PetSkillType(6, "ATK_ADD", DataUnit.INTEGER, E_ActiveType.Passive, 0, 0);
			public static readonly PetSkillType DEF_ADD = new PetSkillType(7, "DEF_ADD", DataUnit.INTEGER, E_ActiveType.Passive, 0, 0);
			public static readonly PetSkillType HEAL_HP = new PetSkillType(8, "HEAL_HP", DataUnit.PERCENT, E_ActiveType.AutoActive, AUTO_COOL_TIME, 0);
			public static readonly PetSkillType HEAL_MP = new PetSkillType(9, "HEAL_MP", DataUnit.PERCENT, E_ActiveType.AutoActive, AUTO_COOL_TIME, 0);
			public static readonly PetSkillType STR_PER = new PetSkillType(10, "STR_PER", DataUnit.PERCENT, E_ActiveType.Passive, 0, 0);
			public static readonly PetSkillType INT_PER = new PetSkillType(11, "INT_PER", DataUnit.PERCENT, E_ActiveType.Passive, 0, 0);
			public static readonly PetSkillType CON_PER = new PetSkillType(12, "CON_PER", DataUnit.PERCENT, E_ActiveType.Passive, 0, 0);
			public static readonly PetSkillType HP_PER = new PetSkillType(13, "HP_PER", DataUnit.PERCENT, E_ActiveType.Passive, 0, 0);
			public static readonly PetSkillType MP_PER = new PetSkillType(14, "MP_PER", DataUnit.PERCENT, E_ActiveType.Passive, 0, 0);
			public static readonly PetSkillType ATK_PER = new PetSkillType(15, "ATK_PER", DataUnit.PERCENT, E_ActiveType.Passive, 0, 0);
			public static readonly PetSkillType DEF_PER = new PetSkillType(16, "DEF_PER", DataUnit.PERCENT, E_ActiveType.Passive, 0, 0);
			public static readonly PetSkillType PVP_ATK = new PetSkillType(17, "PVP_ATK", DataUnit.PERCENT, E_ActiveType.Passive, 0, 0);
			public static readonly PetSkillType PVP_DEF = new PetSkillType(18, "PVP_DEF", DataUnit.PERCENT, E_ActiveType.Passive, 0, 0);
			public static readonly PetSkillType CIRTICAL_PER = new PetSkillType(19, "CIRTICAL_PER", DataUnit.PERCENT, E_ActiveType.Passive, 0, 0);
			public static readonly PetSkillType SKILL_ATK_PER = new PetSkillType(20, "SKILL_ATK_PER", DataUnit.PERCENT, E_ActiveType.Passive, 0, 0);
			public static readonly PetSkillType MOVE_SPEED = new PetSkillType(21, "MOVE_SPEED", DataUnit.PERCENT, E_ActiveType.Passive, 0, BUFF_DURATION);
			public static readonly PetSkillType COOLDOWN_TIME_DEC = new PetSkillType(22, "COOLDOWN_TIME_DEC", DataUnit.PERCENT, E_ActiveType.Passive, 0, 0);
			public static readonly PetSkillType OBSTACLE_DAMAGE_DEC = new PetSkillType(23, "OBSTACLE_DAMAGE_DEC", DataUnit.PERCENT, E_ActiveType.Passive, 0, 0);
			public static readonly PetSkillType NEED_MP_DEC_PER = new PetSkillType(24, "NEED_MP_DEC_PER", DataUnit.PERCENT, E_ActiveType.Passive, 0, 0);
			public static readonly PetSkillType CHARBLOW_MATK = new PetSkillType(25, "CHARBLOW_MATK", DataUnit.PERCENT, E_ActiveType.OnAttack, EVENT_COOL_TIME, BUFF_DURATION);
			public static readonly PetSkillType CHARBLOW_MCRI = new PetSkillType(26, "CHARBLOW_MCRI", DataUnit.PERCENT, E_ActiveType.OnAttack, EVENT_COOL_TIME, BUFF_DURATION);
			public static readonly PetSkillType CHAR_BEATK_MATK = new PetSkillType(27, "CHAR_BEATK_MATK", DataUnit.PERCENT, E_ActiveType.OnHit, EVENT_COOL_TIME, BUFF_DURATION);
			public static readonly PetSkillType CHAR_BEATK_MDODGE = new PetSkillType(28, "CHAR_BEATK_MDODGE", DataUnit.PERCENT, E_ActiveType.OnHit, EVENT_COOL_TIME, BUFF_DURATION);
			public static readonly PetSkillType CHAR_BEATK_MCOUNT = new PetSkillType(29, "CHAR_BEATK_MCOUNT", DataUnit.PERCENT, E_ActiveType.OnHit, EVENT_COOL_TIME, 0);
			public static readonly PetSkillType CHAR_BEATK_MMOVE = new PetSkillType(30, "CHAR_BEATK_MMOVE", DataUnit.PERCENT, E_ActiveType.OnHit, EVENT_COOL_TIME, BUFF_DURATION);
			public static readonly PetSkillType AUTO_GOLD = new PetSkillType(31, "AUTO_GOLD", DataUnit.BOOLEAN, E_ActiveType.Passive, 0, 0);
			public static readonly PetSkillType CHAR_BEATK_MSUPERARMOR = new PetSkillType(32, "CHAR_BEATK_MSUPERARMOR", DataUnit.PERCENT, E_ActiveType.OnHit, EVENT_COOL_TIME, SUPER_ARMOR_DURATION);
			public static readonly PetSkillType CHAR_BEATK_MSTUN = new PetSkillType(33, "CHAR_BEATK_MSTUN", DataUnit.PERCENT, E_ActiveType.OnHit, EVENT_COOL_TIME, 0);
			public static readonly PetSkillType CHARBLOW_MBURN = new PetSkillType(34, "CHARBLOW_MBURN", DataUnit.PERCENT, E_ActiveType.OnAttack, EVENT_COOL_TIME, 0);
			public static readonly PetSkillType CHARBLOW_MSTUN = new PetSkillType(35, "CHARBLOW_MSTUN", DataUnit.PERCENT, E_ActiveType.OnAttack, EVENT_COOL_TIME, 0);
			public static readonly PetSkillType CHARBLOW_MSLOW = new PetSkillType(36, "CHARBLOW_MSLOW", DataUnit.PERCENT, E_ActiveType.OnAttack, EVENT_COOL_TIME, 0);
			public static readonly PetSkillType CHARBLOW_MFROZEN = new PetSkillType(37, "CHARBLOW_MFROZEN", DataUnit.PERCENT, E_ActiveType.OnAttack, EVENT_COOL_TIME, 0);

			/// <summary> How the raw skill value reads: a flat number, a percent or a flag. </summary>
			public readonly DataUnit mDataUnit;

			public readonly E_ActiveType ActiveType;

			/// <summary> Seconds before the skill can act again (AutoActive: between two acts). </summary>
			public readonly int CoolTime;

			/// <summary> Seconds a buff or super armor from the skill lasts. </summary>
			public readonly int Duration;

			private PetSkillType(byte key, string icon, DataUnit dataUnit, E_ActiveType activeType, int coolTime, int duration) : base(key, icon)
			{
				mDataUnit = dataUnit;
				ActiveType = activeType;
				CoolTime = coolTime;
				Duration = duration;
			}

			public static PetSkillType GetByKey(byte key)
			{
				return GetBaseByKey(key);
			}

			public static ReadOnlyCollection<PetSkillType> GetValues()
			{
				return GetBaseValues();
			}

			public string GetName(int activeProb, int value)
			{
				return Value;
			}

			public string GetDescription(int activeProb, int value)
			{
				return Value;
			}

			/// <summary> True when the skill acts on this kind of event and wins its roll; activeProb is in percent. </summary>
			public bool CheckProbability(int activeProb, E_ActiveType activeType)
			{
				if (ActiveType != activeType)
				{
					return false;
				}
				return UnityEngine.Random.Range(0, 100) < activeProb;
			}

			private const int AUTO_COOL_TIME = 30;
			private const int EVENT_COOL_TIME = 10;
			private const int BUFF_DURATION = 5;
			private const int SUPER_ARMOR_DURATION = 3;
		}

		/// <summary>
		/// A pet's kind, found by the pet data's PetType byte; Value is the key of its name. src names
		/// no kind, so none is declared here.
		/// </summary>
		public class PetType : EnhancedEnum.EnumBaseType<PetType, byte, Localize.E_LocalizeKey>
		{
			private PetType(byte key, Localize.E_LocalizeKey value) : base(key, value)
			{
			}

			public static PetType GetByKey(byte key)
			{
				return GetBaseByKey(key);
			}
		}
	}
}
