using System;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Text;

/// <summary>
/// The game's shared constants: the enums that travel over the wire and through the data files,
/// the localisation keys, the data file paths and the small logging and time helpers.
/// </summary>
public static partial class Constants
{
	/// <summary>
	/// Application.persistentDataPath, set by NetworkManager.Awake; the data files live under
	/// PersistentDataPath + "/Data/".
	/// </summary>
	public static string PersistentDataPath;

	#region Log
	public static void Log(params object[] args)
	{
		UnityEngine.Debug.Log(join(args));
	}

	public static void LogWarning(params object[] args)
	{
		UnityEngine.Debug.LogWarning(join(args));
	}

	public static void LogError(params object[] args)
	{
		UnityEngine.Debug.LogError(join(args));
	}

	/// <summary>
	/// The pieces are written one after another; callers put their own separators in, e.g.
	/// Log("atkCID : ", id).
	/// </summary>
	private static string join(object[] args)
	{
		if (args == null)
		{
			return "Null";
		}
		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < args.Length; i++)
		{
			sb.Append(args[i] == null ? "Null" : args[i].ToString());
		}
		return sb.ToString();
	}
	#endregion

	#region Enum
	/// <summary>
	/// A string is read as a member name or a number ("Fighter", "3", "07"); any integer value
	/// (byte, short, int ...) is taken as the member's number.
	/// </summary>
	public static T ToEnum<T>(object value) where T : struct
	{
		string text = value as string;
		if (text != null)
		{
			return (T)Enum.Parse(typeof(T), text);
		}
		return (T)Enum.ToObject(typeof(T), value);
	}
	#endregion

	#region Time
	/// <summary> Server time stamps count from this moment. </summary>
	private static readonly DateTime TIME_STAMP_BASE = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	/// <summary>
	/// unit is the number of ticks in one step of the stamp; the default reads milliseconds.
	/// </summary>
	public static DateTime TimeStampToDateTimeUtc(long timeStamp, long unit = TimeSpan.TicksPerMillisecond)
	{
		return TIME_STAMP_BASE.AddTicks(timeStamp * unit);
	}

	/// <summary>
	/// The time from now (the server's clock: UtcNow + delayTime) to the stamp. Returns whether the
	/// stamp still lies ahead. With isAbsolute the span is given without its sign, so a stamp in
	/// the past gives the time passed since.
	/// </summary>
	public static bool TimeStampLeftUtc(long timeStamp, long delayTime, out TimeSpan timeLeft, bool isAbsolute = true, long unit = TimeSpan.TicksPerMillisecond, int addDays = 0)
	{
		long nowTicks = DateTime.UtcNow.Ticks + delayTime;
		timeLeft = new TimeSpan(TimeStampToDateTimeUtc(timeStamp, unit).AddDays(addDays).Ticks - nowTicks);
		bool isLeft = timeLeft.Ticks > 0;
		if (isAbsolute)
		{
			timeLeft = timeLeft.Duration();
		}
		else if (!isLeft)
		{
			timeLeft = TimeSpan.Zero;
		}
		return isLeft;
	}

	/// <summary>
	/// Writes the time left into format, which names its parts {dd} or {d} (days), {hh} (hours of the
	/// day), {mm} and {ss}, e.g. "( {hh} : {mm} : {ss} )"; without a format only the days are
	/// written. addDays lengthens the stamp, e.g. a mail kept 14 days after update_dt.
	/// </summary>
	public static bool TimeStampLeftUtcToString(long timeStamp, long delayTime, out string result, bool isAbsolute, string format = null, long unit = TimeSpan.TicksPerMillisecond, int addDays = 0)
	{
		TimeSpan timeLeft;
		bool isLeft = TimeStampLeftUtc(timeStamp, delayTime, out timeLeft, isAbsolute, unit, addDays);
		if (format == null)
		{
			format = "{dd}";
		}
		result = format.Replace("{dd}", timeLeft.Days.ToString()).Replace("{d}", timeLeft.Days.ToString())
			.Replace("{hh}", timeLeft.Hours.ToString("00"))
			.Replace("{mm}", timeLeft.Minutes.ToString("00"))
			.Replace("{ss}", timeLeft.Seconds.ToString("00"));
		return isLeft;
	}

	/// <summary>
	/// Same as above, but format is a composite string whose arguments are the parts the mode
	/// names, in its order: DAY_HOUR_TOTAL_HOUR_MINUTE gives {0} days, {1} hours of the day, {2}
	/// total hours and {3} minutes.
	/// </summary>
	public static bool TimeStampLeftUtcToString(long timeStamp, long delayTime, out string result, bool isAbsolute, string format, TimeUtil.ETimeStampLocalize localize, long unit = TimeSpan.TicksPerMillisecond)
	{
		TimeSpan timeLeft;
		bool isLeft = TimeStampLeftUtc(timeStamp, delayTime, out timeLeft, isAbsolute, unit);
		switch (localize)
		{
			case TimeUtil.ETimeStampLocalize.DAY_HOUR_TOTAL_HOUR_MINUTE:
			default:
				result = string.Format(format, timeLeft.Days, timeLeft.Hours, (int)timeLeft.TotalHours, timeLeft.Minutes);
				break;
		}
		return isLeft;
	}

	/// <summary>
	/// The stamp (moved by delayTime ticks) in local time: "yyyy-MM-dd" alone, or as {0} of format
	/// written with the hour, "yyyy-MM-dd HH:mm".
	/// </summary>
	public static void TimeStampUtcToString(long timeStamp, long delayTime, out string result, string format = null, long unit = TimeSpan.TicksPerMillisecond)
	{
		DateTime time = TimeStampToDateTimeUtc(timeStamp, unit).AddTicks(delayTime).ToLocalTime();
		if (string.IsNullOrEmpty(format))
		{
			result = time.ToString("yyyy-MM-dd");
		}
		else
		{
			result = string.Format(format, time.ToString("yyyy-MM-dd HH:mm"));
		}
	}
	#endregion

	/// <summary>
	/// Debug trace of the server's replies: lines are gathered with AddDebug and written out with
	/// ShowLog once a reply has been handled.
	/// </summary>
	public static class DSLog
	{
		private static readonly StringBuilder m_Lines = new StringBuilder();

		public static void AddDebug(string key, object value)
		{
			m_Lines.Append(key).Append(": ").Append(value == null ? "Null" : value.ToString()).Append('\n');
		}

		/// <summary> A record is written with its public fields, "Type { a=1, b=2 }". </summary>
		public static void AddDebug(object data)
		{
			if (data == null)
			{
				m_Lines.Append("Null\n");
				return;
			}
			Type type = data.GetType();
			if (data is string || type.IsPrimitive || type.IsEnum)
			{
				m_Lines.Append(data.ToString()).Append('\n');
				return;
			}
			m_Lines.Append(type.Name).Append(" {");
			FieldInfo[] fields = type.GetFields(BindingFlags.Public | BindingFlags.Instance);
			for (int i = 0; i < fields.Length; i++)
			{
				object value = fields[i].GetValue(data);
				m_Lines.Append(i == 0 ? " " : ", ").Append(fields[i].Name).Append('=').Append(value == null ? "Null" : value.ToString());
			}
			m_Lines.Append(" }\n");
		}

		public static void ShowLog()
		{
			if (m_Lines.Length == 0)
			{
				return;
			}
			Log(m_Lines.ToString().TrimEnd('\n'));
			m_Lines.Length = 0;
		}
	}

	/// <summary> Cash prices of one more slot row. </summary>
	public static class OPTION
	{
		/// <summary> The cash price of the inventory expansion item (311600004), the item a cash purchase sends. </summary>
		public static int InventoryCost
		{
			get { return cashCost(311600004); }
		}

		/// <summary> The cash price of the storage expansion item (311600005). </summary>
		public static int StorageCost
		{
			get { return cashCost(311600005); }
		}

		private static int cashCost(int itemCode)
		{
			ItemData.Item item = ItemDataManager.Instance == null ? null : ItemDataManager.Instance.GetItem(itemCode);
			return item == null ? 0 : item.CashBuyCost;
		}
	}

	/// <summary> Tutorial steps kept as bits of the server's tutorial_finish value. </summary>
	[Flags]
	public enum TutorialEnum
	{
		Intro = 1 << 0,
		FirstTown = 1 << 1,
		SecondTown = 1 << 2,
		RecipeMake = 1 << 3,
		SkillLearn = 1 << 4,
		TutorialAchievement = 1 << 5,
		TutorialFriend = 1 << 6,
		TutorialLeague = 1 << 7,
		TutorialEnchant = 1 << 8,
		TutorialCostume = 1 << 9,
		TutorialDismantle = 1 << 10,
		TutorialAutoBattle = 1 << 11,
		TutorialGuild = 1 << 12,
		TutorialKakao = 1 << 13,
		/// <summary> Set by the server when the player skips the tutorials: every step counts as done. </summary>
		Skip = 1 << 14,
		ALL = Intro | FirstTown | SecondTown | RecipeMake | SkillLearn | TutorialAchievement | TutorialFriend | TutorialLeague
			| TutorialEnchant | TutorialCostume | TutorialDismantle | TutorialAutoBattle | TutorialGuild | TutorialKakao,
	}

	public static partial class Localize
	{
		/// <summary> The text the loaded language data holds for the key, in the current language. </summary>
		public static string GetText(E_LocalizeKey key)
		{
			return getText((int)key);
		}

		public static string OK { get { return GetText(E_LocalizeKey.A23); } }
		public static string CANCEL { get { return GetText(E_LocalizeKey.A51); } }
		public static string YES { get { return GetText(E_LocalizeKey.A225); } }
		public static string NO { get { return GetText(E_LocalizeKey.A174); } }
	}

	/// <summary>
	/// The text of record number key of the language data; "ERROR: key" as LanguageDataManager
	/// gives for a missing record when there is no language data at all.
	/// </summary>
	private static string getText(int key)
	{
		LanguageDataManager manager = LanguageDataManager.Instance;
		if (manager == null)
		{
			return "ERROR: " + key;
		}
		return manager.GetText(key);
	}

	public static class ItemEnum
	{
		/// <summary>
		/// Digits 1-2 of an item code. Potions 309100004 (HP) and 315100004 (MP), the useable
		/// tickets 3111xxxxx/3116xxxxx, the stones 3166xxxxx and the souls 326x00600 fix 9, 15,
		/// 11, 16 and 26; the weapons share their numbers with SkillEnum.E_WEAPON_TYPE.
		/// </summary>
		public enum E_ITEM_TYPE
		{
			NONE = 0,
			OneHand = 1,
			TwoHand = 2,
			Staff = 3,
			Spear = 4,
			Claw = 5,
			Katar = 6,
			Armor = 7,
			Earring = 8,
			HPPotion = 9,
			Ring = 10,
			Useable = 11,
			RandomBox = 12,
			Shield = 13,
			Food = 14,
			MPPotion = 15,
			Enhance = 16,
			VIP = 17,
			Helmet = 18,
			Backpack = 19,
			CoustumeWeapon = 20,
			CostumeArmor = 21,
			HairMale = 22,
			HairFemale = 23,
			FaceMale = 24,
			FaceFemale = 25,
			RecipeStuff = 26,
			Dye = 27,
		}

		/// <summary>
		/// Digit 3 of an item code; also the two-digit number of the "GradeNN" frame sprites and
		/// the enchant glow.
		/// </summary>
		public enum E_ITEM_GRADE
		{
			NONE = 0,
			Common = 1,
			Rare = 2,
			Special = 3,
			Unique = 4,
			Legend = 5,
			Paid = 6,
			Event = 7,
			SuperLegend = 8,
			Magic = 9,
			C = 10,
		}

		/// <summary> Digit 0 of an item code; the player classes share ChainComboEnum.E_Class's numbers. </summary>
		public enum E_ITEM_CLASS
		{
			Fighter = 1,
			Magician = 2,
			Common = 3,
			Thief = 4,
		}

		/// <summary> The currencies an item can be bought with, as bits. </summary>
		[Flags]
		public enum E_ITEM_PRICE_TYPE
		{
			NONE = 0,
			Cash = 1 << 0,
			Buddy = 1 << 1,
			Gold = 1 << 2,
			Honor = 1 << 3,
			Recipe = 1 << 4,
		}

		/// <summary> The status a costume option raises; the option data names it by number. </summary>
		public enum E_COSTUME_STATUS_TYPE
		{
			NONE = 0,
			STR,
			INT,
			CON,
			HP,
			MP,
			HPRegen,
			MPRegen,
			Critical,
			SkillAtk,
			MoveSpeed,
			NeedMPDecPer,
			PvPATK,
			PvPDEF,
		}

		/// <summary> The n-th "/" part of a costume option string has grade n. </summary>
		public enum E_COSTUME_OPTION_GRADE
		{
			Normal = 0,
			Rare = 1,
			NORMAL = Normal,
		}

		public enum E_ItemUpdateType
		{
			Add,
			Buy,
		}

		public static string GetItemClassToString(E_ITEM_CLASS itemClass)
		{
			return itemClass.ToString();
		}

		public static string GetItemTypeToString(E_ITEM_TYPE itemType)
		{
			return itemType.ToString();
		}

		public static string GetItemGradeToString(E_ITEM_GRADE itemGrade)
		{
			return itemGrade.ToString();
		}

		/// <summary>
		/// The grade's NGUI colour tag, "[rrggbb]"; the caller closes it with "[-]". The default
		/// shades are the darker ones for the light message box, isMessageBox false gives the
		/// brighter ones for the dark item panels.
		/// </summary>
		public static string GetGradeColorToString(E_ITEM_GRADE itemGrade, bool isMessageBox = true)
		{
			return "[" + (isMessageBox ? GRADE_COLOR_DARK : GRADE_COLOR_BRIGHT)[gradeIndex(itemGrade)] + "]";
		}

		public static UnityEngine.Color GetGradeColor(E_ITEM_GRADE itemGrade)
		{
			string hex = GRADE_COLOR_BRIGHT[gradeIndex(itemGrade)];
			return new UnityEngine.Color(Convert.ToInt32(hex.Substring(0, 2), 16) / 255f, Convert.ToInt32(hex.Substring(2, 2), 16) / 255f, Convert.ToInt32(hex.Substring(4, 2), 16) / 255f, 1f);
		}

		private static int gradeIndex(E_ITEM_GRADE itemGrade)
		{
			int index = (int)itemGrade;
			return index < 0 || index >= GRADE_COLOR_BRIGHT.Length ? 0 : index;
		}

		// NONE, Common, Rare, Special, Unique, Legend, Paid, Event, SuperLegend, Magic, C
		private static readonly string[] GRADE_COLOR_BRIGHT = { "FFFFFF", "FFFFFF", "3FA9F5", "7AC943", "C45CFF", "FF9A1E", "FFD400", "FF6EC7", "FF3B3B", "5CC8FF", "FFFFFF" };
		private static readonly string[] GRADE_COLOR_DARK = { "3C3C3C", "3C3C3C", "0B5CAD", "2E7D12", "7A1FB0", "B85C00", "9A7A00", "B0307A", "B00000", "1A7AB0", "3C3C3C" };
	}

	public static class InvenEnum
	{
		public enum EquipTarget
		{
			NONE = 0,
			Weapon,
			Shield,
			Armor,
			Ring1,
			Ring2,
			Earring1,
			Earring2,
			HPPotion,
			MPPotion,
			Food,
			CostumeWeapon,
			CostumeHelmet,
			CostumeArmor,
			CostumeBackpack,
			BeautyHair,
			BeautyFace,
			BeautyDye,
			None = NONE,
		}

		public enum E_InvenItemMode
		{
			Common,
			Inven,
			Equip,
			Storage,
			Costume,
			Keep,
		}

		/// <summary> Where an updated item lies (DItemUpdate.position). </summary>
		public enum ItemPosition
		{
			Item,
			Costume,
		}
	}

	public static class QuestEnum
	{
		public enum E_CompletionCategory
		{
			NONE = 0,
			Percent,
			HitCount,
			NoSkill,
			NoObstacle,
			NoItem,
			NoDash,
			NoAuto,
			TimeAttack,
			Monster,
			MonsterPrefab,
			ComboCount,
			ComboSum,
			Enchant,
			Friend,
			Inven,
			Level,
			MailSend,
			NPC,
			PvE,
			SceneEnter,
			Sell,
			Item,
			Partner,
			PartnerHelp,
			PartnerEnter,
			NoPartner,
			Making,
			Disassemble,
			Pet,
			PetUpgrade,
			PetChange,
			DownAtk,
			SkillKill,
			NoPartnerDie,
			Solo,
			Collect,
		}

		/// <summary>
		/// The kind of a reward. 0 is no gift (a letter's gtype 0 has no attachment); 1 is an item
		/// code, then gold, gems and experience, in the order the data table lists them.
		/// </summary>
		public enum E_GiftType
		{
			NONE = 0,
			Item = 1,
			Gold = 2,
			Cash = 3,
			Exp = 4,
			JobItem,
			Costume,
			Pets,
			SkillPoint,
			BuddyPoint,
			HornorPoint,
			ActionPoint,
			none = NONE,
			Default = NONE,
		}
	}

	public static class AchievementEnum
	{
		/// <summary> Digit 0 of an achievement id. </summary>
		public enum E_Category
		{
			NONE = 0,
		}

		/// <summary> Digits 1-2 of an achievement id. </summary>
		public enum E_CompletionCategory
		{
			Level,
			StageClear,
			ItemUP,
			LeagueGrade,
			LeagueLevel,
			PET_LEVEL,
			PET_UPGRADE,
			Monster,
			Cinema,
			LeagueWin,
			LeagueLose,
			PVP_WIN,
			PVP_LOSE,
			PvE_WIN,
			PvE_LOSE,
			GUILD,
			Skill,
			TOWER,
		}

		/// <summary> Digits 3-4 of a Cinema achievement id. </summary>
		public enum E_Cinema_Category
		{
			Thanks,
		}
	}

	public static class ChainComboEnum
	{
		/// <summary> The player class (job); 3 is no player class (item class Common). </summary>
		public enum E_Class
		{
			NONE = 0,
			Fighter = 1,
			Magician = 2,
			Null = 3,
			Thief = 4,
		}

		/// <summary> A combo key; sent as a byte with a chain combo attack. </summary>
		public enum E_AttackKey
		{
			None,
			A_ttack,
			M_agic,
			D_ash,
		}

		public enum E_ComboWeaponType
		{
			OneHand,
			TwoHand,
			Staff,
			Claw,
		}

		/// <summary> The combo animations, in the order PlayerEffect lists them. </summary>
		public enum E_COMBO
		{
			DashAttack,
			OHS_Combo01_A,
			OHS_Combo01_B,
			OHS_Combo01_C,
			OHS_Combo01_D,
			OHS_Combo00_A,
			OHS_Combo01_E,
			OHS_Combo02_E,
			OHS_Combo03_D,
			OHS_Combo03_E,
			OHS_Combo03_F,
			OHS_Combo04_E,
			OHS_Combo04_F,
			OHS_Combo05_C,
			OHS_Combo05_D,
			OHS_Combo05_E,
			THS_Combo01_A,
			THS_Combo01_B,
			THS_Combo01_C,
			THS_Combo03_C,
			THS_Combo00_A,
			THS_Combo01_D,
			THS_Combo01_E,
			THS_Combo04_C,
			THS_Combo04_D,
			THS_Combo04_E,
			THS_Combo02_D,
			THS_Combo02_E,
			THS_Combo03_D,
			THS_Combo03_E,
			THS_Combo04_B,
			THS_Combo05_D,
			THS_Combo05_E,
			CL_Combo01_A,
			CL_Combo01_B,
			CL_Combo01_C,
			CL_Combo01_D,
			CL_Combo01_E,
			CL_Combo02_E,
			CL_Combo02_F,
			CL_Combo03_D,
			CL_Combo03_E,
			CL_Combo03_F,
			CL_Combo04_C,
			CL_Combo04_D,
			CL_Combo04_E,
			CL_Combo04_F,
			CL_Combo05_C,
			CL_Combo05_D,
			CL_Combo05_E,
			CL_Combo05_F,
			CL_Combo06_F,
			ST_Combo01_A,
			ST_Combo02_A,
			ST_Combo02_C,
			ST_Combo02_B,
			ST_Combo02_D,
			ST_Combo03_D,
			ST_Combo04_C,
			ST_Combo04_D,
			ST_Combo05_D,
		}
	}

	public static class SkillEnum
	{
		/// <summary> Digit 1 of a skill number: 1 builds an Active, 2 a Passive. </summary>
		public enum E_SKILL_TYPE
		{
			Active = 1,
			Passive = 2,
		}

		/// <summary>
		/// The weapon a skill needs, numbered as ItemEnum.E_ITEM_TYPE's weapons; NONE (0) is any
		/// weapon.
		/// </summary>
		public enum E_WEAPON_TYPE
		{
			NONE = 0,
			OneHand = 1,
			TwoHand = 2,
			Staff = 3,
			Spear = 4,
			Claw = 5,
			Katar = 6,
		}

		public static E_WEAPON_TYPE IntToWeaponType(int weapon)
		{
			return (E_WEAPON_TYPE)weapon;
		}

		public static string GetSkillTypeToString(E_SKILL_TYPE skillType)
		{
			return skillType.ToString();
		}

		/// <summary> The weapon's name, the same text as the item type of that number. </summary>
		public static string GetSkillWeaponType(E_WEAPON_TYPE weaponType)
		{
			return ItemEnum.GetItemTypeToString((ItemEnum.E_ITEM_TYPE)(int)weaponType);
		}

	}

	public static class StatusEnum
	{
		/// <summary> A monster's grade (monster_grade); the boss is the last of the three. </summary>
		public enum E_Monster
		{
			Boss = 2,
		}
	}

	public static class GuildEnum
	{
		public enum E_GuildPosition
		{
			None = 0,
			Member,
			PartMaster,
			Master,
		}
	}

	public static class LeagueEnum
	{
		/// <summary> league_grade; FriendInfoWindow's list is indexed by it. </summary>
		public enum LeagueGradeType
		{
			None = 0,
			Beginner = 1,
			Rookie = 2,
			Bronze = 3,
			Silver = 4,
			Gold = 5,
		}

		public static string GetGradeName(LeagueGradeType grade)
		{
			return grade.ToString();
		}

		/// <summary> The coloured grade name, followed by text when there is one: "[rrggbb]Gold League[-]". </summary>
		public static string GetLeagueGradeNameColor(LeagueGradeType grade, string text)
		{
			return colorName(LEAGUE_COLOR, grade, text);
		}

		/// <summary> As GetLeagueGradeNameColor, in the darker shades of the loading screen's light title. </summary>
		public static string GetLoadingLeagueGradeNameColor(LeagueGradeType grade, string text)
		{
			return colorName(LOADING_LEAGUE_COLOR, grade, text);
		}

		private static string colorName(string[] colors, LeagueGradeType grade, string text)
		{
			int index = (int)grade;
			string color = index < 0 || index >= colors.Length ? colors[0] : colors[index];
			return "[" + color + "]" + GetGradeName(grade) + (string.IsNullOrEmpty(text) ? string.Empty : " " + text) + "[-]";
		}

		// None, Beginner, Rookie, Bronze, Silver, Gold
		private static readonly string[] LEAGUE_COLOR = { "FFFFFF", "8CE65A", "5CC8FF", "E0955A", "D8D8D8", "FFD400" };
		private static readonly string[] LOADING_LEAGUE_COLOR = { "051F6B", "2E7D12", "0B5CAD", "8A4A1C", "5A5A5A", "9A7A00" };
	}

	public static class PetEnum
	{
		/// <summary> The same values as PetTypeEnum.PetSkillType.E_ActiveType, under the name CharacterStatus uses. </summary>
		public static class PetSkillActiveType
		{
			public const PetTypeEnum.PetSkillType.E_ActiveType Passive = PetTypeEnum.PetSkillType.E_ActiveType.Passive;
		}
	}

	public static class BattleEnum
	{
		/// <summary> The first AI sector of a battle character, its weapon (DCharBattleInfo.ai_sector1). </summary>
		public enum E_AISector1
		{
			OneHand,
			TwoHand,
			Staff,
			Spear,
			Claw,
			Katar,
		}
	}

	public static class Effect
	{
		public enum E_Type
		{
		}
	}

	public static class Resource
	{
		/// <summary> The data files the server hands out, each kept under PersistentDataPath + "/Data/". </summary>
		public enum E_DataType
		{
			AchieveData,
			PetSkillGrantData,
			PetStatusData,
			PetBookData,
			BasisData,
			CharAttackInfoData,
			CharStatusData,
			MonsterData,
			LanguageData,
			ObjectInfoData,
			ItemData,
			PetInfoData,
			ItemShopData,
			LoginBonusData,
			SkillData,
			QuestData,
			DailyQuestData,
			MonsterInfoData,
			MonsterManageData,
			MonsterSkillData,
			MonsterAIData,
			RecipeData,
		}

		/// <summary> PersistentDataPath + "/Data/" + the type's name, e.g. ".../Data/ItemData". </summary>
		public static string GetEnumResPath(E_DataType dataType)
		{
			return PersistentDataPath + "/Data/" + dataType.ToString();
		}

		/// <summary> The PlayerPrefs key of the file's version. </summary>
		public static string GetEnumResKey(E_DataType dataType)
		{
			return "res_ver_" + dataType.ToString();
		}

		/// <summary> The PlayerPrefs key of the file's MD5 hash. </summary>
		public static string GetEnumResHashKey(E_DataType dataType)
		{
			return "res_hash_" + dataType.ToString();
		}
	}

	public static class AssetBundle
	{
		/// <summary>
		/// Stands for "@" in a bundle name: the name becomes "@" again for a local file and "%40"
		/// in a URL.
		/// </summary>
		public const string ChText2 = "(at)";

		/// <summary> The bundles, each named by the resource folder it holds. </summary>
		public class AssetBundleNames : EnhancedEnum.EnumBaseType<AssetBundleNames>
		{
			public static readonly AssetBundleNames PublicAnimation0_Common = new AssetBundleNames(0, "Public/Animation/0_Common");
			public static readonly AssetBundleNames PublicAnimation1_FighterCommon = new AssetBundleNames(1, "Public/Animation/1_Fighter/Common");
			public static readonly AssetBundleNames PublicAnimation1_FighterHand = new AssetBundleNames(2, "Public/Animation/1_Fighter/Hand");
			public static readonly AssetBundleNames PublicAnimation1_FighterOneHand = new AssetBundleNames(3, "Public/Animation/1_Fighter/OneHand");
			public static readonly AssetBundleNames PublicAnimation1_FighterTwoHand = new AssetBundleNames(4, "Public/Animation/1_Fighter/TwoHand");
			public static readonly AssetBundleNames PublicAnimation2_MagicianCommon = new AssetBundleNames(5, "Public/Animation/2_Magician/Common");
			public static readonly AssetBundleNames PublicAnimation2_MagicianHand = new AssetBundleNames(6, "Public/Animation/2_Magician/Hand");
			public static readonly AssetBundleNames PublicAnimation2_MagicianStaff = new AssetBundleNames(7, "Public/Animation/2_Magician/Staff");
			public static readonly AssetBundleNames PublicAnimation3_ThiefCommon = new AssetBundleNames(8, "Public/Animation/3_Thief/Common");
			public static readonly AssetBundleNames PublicAnimation3_ThiefHand = new AssetBundleNames(9, "Public/Animation/3_Thief/Hand");
			public static readonly AssetBundleNames PublicAnimation3_ThiefClaw = new AssetBundleNames(10, "Public/Animation/3_Thief/Claw");
			public static readonly AssetBundleNames ScenesTown = new AssetBundleNames(11, "Scenes/Town");
			public static readonly AssetBundleNames ScenesDirection = new AssetBundleNames(12, "Scenes/Direction");
			public static readonly AssetBundleNames Scenes100Tower = new AssetBundleNames(13, "Scenes/100Tower");
			public static readonly AssetBundleNames ScenesPvPTag = new AssetBundleNames(14, "Scenes/PvPTag");

			private AssetBundleNames(int key, string value) : base(key, value)
			{
			}

			public static ReadOnlyCollection<AssetBundleNames> GetValues()
			{
				return GetBaseValues();
			}
		}
	}
}
