/*
 * Each screen is one static readonly UIType built by the private constructor from a numeric key,
 * the manager class, the prefab path and its load flags. The key and path go to
 * EnhancedEnum.EnumBaseType<UIType>, and GetBaseValues returns the values that both lookups read.
 * GetValues hands that collection out unchanged, and GetByType walks it to map a manager class
 * back to its entry. Every field is readonly, so an entry never changes after the class is
 * initialised. Keys fall in groups of tens (1–5, 10s, 20s–30s, 40s–50s, 60s, 70s), with gaps left
 * between the groups.
 */
using System;
using System.Collections.ObjectModel;

/// <summary>
/// Registry of the screens that UIManagerBase opens: one value per screen manager class. Value is
/// the prefab path loaded through BundlePatchManager (prefabs under "Inside/" are built into the
/// player and loaded with Resources.Load). IsAsyncLoad loads the prefab asynchronously; with
/// IsWhiteScreen as well the screen opens and closes behind the white-screen fade. DestroyTime is
/// the delay in seconds before a hidden screen's object is destroyed.
/// </summary>
public class UIType : EnhancedEnum.EnumBaseType<UIType>
{
	#region 스태틱 생성자
	// Title, login and popups that can show before the asset bundles are ready.
	public static readonly UIType TITLE = new UIType(1, typeof(TitleUIManager), "Public/UI/Title/Title UI", false, false);
	/// <summary>
	/// The "Inside/" paths on this and the next three entries put these popups in the player build,
	/// so they can open before any bundle is patched.
	/// </summary>
	public static readonly UIType MESSAGE_BOX = new UIType(2, typeof(GlobalMessageBox), "Inside/Message Box UI", false, false);
	public static readonly UIType INPUT_BOX = new UIType(3, typeof(InputBoxUIManager), "Inside/Input Box UI", false, false);
	public static readonly UIType EXIT = new UIType(4, typeof(ExitUIManager), "Inside/Exit UI", false, false);
	public static readonly UIType WEB_VIEW = new UIType(5, typeof(WebViewUIManager), "Inside/WebView UI", false, false);

	// Character select and the battle HUD.
	public static readonly UIType CHARACTER = new UIType(10, typeof(CharacterUIManager), "Public/UI/Character/Character UI", false, false);
	/// <summary>
	/// BATTLE and LEAGUE_BATTLE are the only entries that pass isMultiTouch as true; every other
	/// entry keeps the false default.
	/// </summary>
	public static readonly UIType BATTLE = new UIType(11, typeof(BattleUIManager), "Public/UI/Battle/Battle UI", false, false, true);
	public static readonly UIType CHAT = new UIType(12, typeof(ChatUIManager), "Public/UI/Chat/Chat UI", false, false);
	public static readonly UIType LEVEL_UP_INFO = new UIType(13, typeof(LevelUpInfoManager), "Public/UI/Etc/Level Up Info UI", false, false);

	// Town menus: full screens behind the white-screen fade.
	public static readonly UIType INVENTORY = new UIType(20, typeof(InventoryUIManager), "Public/UI/Inventory/Inventory UI", true, true);
	/// <summary>
	/// Like every town menu here, STORAGE passes true for both flags, so it loads asynchronously
	/// and opens behind the white-screen fade.
	/// </summary>
	public static readonly UIType STORAGE = new UIType(21, typeof(StorageUIManager), "Public/UI/Inventory/Storage UI", true, true);
	public static readonly UIType SKILL = new UIType(22, typeof(SkillUIManager), "Public/UI/Skill/Skill UI", true, true);
	public static readonly UIType COSTUME_SHOP = new UIType(23, typeof(CostumeShopUIManager), "Public/UI/Shop/Costume Shop UI", true, true);
	public static readonly UIType WEAPON_SHOP = new UIType(24, typeof(WeaponShopUIManager), "Public/UI/Shop/Weapon Shop UI", true, true);
	public static readonly UIType ARMOR_SHOP = new UIType(25, typeof(ArmorShopUIManager), "Public/UI/Shop/Armor Shop UI", true, true);
	public static readonly UIType ACCESSORY_SHOP = new UIType(26, typeof(AccessoryShopUIManager), "Public/UI/Shop/Accessory Shop UI", true, true);
	public static readonly UIType USABLE_SHOP = new UIType(27, typeof(UsableShopUIManager), "Public/UI/Shop/Usable Shop UI", true, true);
	public static readonly UIType CASH_SHOP = new UIType(28, typeof(CashShopUIManager), "Public/UI/Shop/Cash Shop UI", true, true);
	public static readonly UIType PET_SHOP = new UIType(29, typeof(PetShopUIManager), "Public/UI/Pet/Pet Shop UI", true, true);
	public static readonly UIType FRIEND = new UIType(30, typeof(FriendUIManager), "Public/UI/Friend/Friend UI", true, true);
	public static readonly UIType GUILD = new UIType(31, typeof(GuildUIManager), "Public/UI/Guild/Guild UI", true, true);
	public static readonly UIType LETTER = new UIType(32, typeof(LetterUIManager), "Public/UI/Letter/Letter UI", true, true);
	public static readonly UIType OPTION = new UIType(33, typeof(OptionUIManager), "Public/UI/Option/Option UI", true, true);
	public static readonly UIType DAILY_QUEST_BOARD = new UIType(34, typeof(DailyQuestBoardUIManager), "Public/UI/DailyQuest/Daily Quest Board UI", true, true);
	public static readonly UIType PARTY = new UIType(35, typeof(PartyUIManager), "Public/UI/Party/Party UI", true, true);
	public static readonly UIType ACHIEVEMENT = new UIType(36, typeof(AchievementUIManager), "Public/UI/Achievement/Achievement UI", true, true);
	public static readonly UIType WORLD_BOSS = new UIType(37, typeof(WorldBossUIManager), "Public/UI/WorldBoss/World Boss UI", true, true);

	// Dungeon entrances and their screens.
	public static readonly UIType MISSION = new UIType(40, typeof(MissionUIManager), "Public/UI/Mission/Mission UI", true, true);
	/// <summary>
	/// MISSION_WAIT sits between async entries but passes false twice, so it loads synchronously
	/// and opens without the fade.
	/// </summary>
	public static readonly UIType MISSION_WAIT = new UIType(41, typeof(MissionWaitUIManager), "Public/UI/Mission/Mission Wait UI", false, false);
	// The result clip plays after ShowUI(false), so the object is kept for the clip's length.
	public static readonly UIType MISSION_RESULT_POPUP = new UIType(42, typeof(MissionResultPopupManager), "Public/UI/Mission/Mission Result Popup UI", false, false, false, 3f);
	/// <summary>
	/// Every result and popup entry in the dungeon group passes false for both flags, while the
	/// entrance screens pass true.
	/// </summary>
	public static readonly UIType RESULT = new UIType(43, typeof(ResultUIManager), "Public/UI/Result/Result UI", false, false);
	public static readonly UIType DUNGEON = new UIType(44, typeof(DungeonUIManager), "Public/UI/Dungeon/Dungeon UI", true, true);
	public static readonly UIType EVENT_DUNGEON = new UIType(45, typeof(EventDungeonUIManager), "Public/UI/EventDungeon/Event Dungeon UI", true, true);
	public static readonly UIType MULTI_EVENT_DUNGEON = new UIType(46, typeof(MultiEventDungeonUIManager), "Public/UI/EventDungeon/Multi Event Dungeon UI", true, true);
	public static readonly UIType PARTY_SCORE = new UIType(47, typeof(PartyScoreUIManager), "Public/UI/Party/Party Score UI", false, false);
	/// <summary>
	/// HASHINA_DUNGEON differs from the other dungeon entrances in that it passes false for both
	/// flags.
	/// </summary>
	public static readonly UIType HASHINA_DUNGEON = new UIType(48, typeof(HashinaDungeonUIManager), "Public/UI/Hashina/Hashina Dungeon UI", false, false);
	public static readonly UIType INFINITY_TOWER = new UIType(50, typeof(InfinityTowerUIManager), "Public/UI/InfinityTower/Infinity Tower UI", true, true);
	public static readonly UIType INFINITY_TOWER_BATTLE = new UIType(51, typeof(InfinityTowerBattleUIManager), "Public/UI/InfinityTower/Infinity Tower Battle UI", false, false);
	public static readonly UIType INFINITY_TOWER_RESULT = new UIType(52, typeof(InfinityTowerResultUIManager), "Public/UI/InfinityTower/Infinity Tower Result UI", false, false);
	public static readonly UIType TRIAL_TOWER = new UIType(53, typeof(TrialTowerUIManager), "Public/UI/TrialTower/Trial Tower UI", true, true);
	public static readonly UIType TRIAL_TOWER_RESULT = new UIType(54, typeof(TrialTowerResultUIManager), "Public/UI/TrialTower/Trial Tower Result UI", false, false);

	// League, tag match and PvP.
	public static readonly UIType LEAGUE = new UIType(60, typeof(LeagueUIManager), "Public/UI/League/League UI", true, true);
	public static readonly UIType LEAGUE_LOADING = new UIType(61, typeof(LeagueLoadingUIManager), "Public/UI/League/League Loading UI", false, false);
	/// <summary>
	/// LEAGUE_BATTLE sets isMultiTouch but leaves destroyTime at its 0 default.
	/// </summary>
	public static readonly UIType LEAGUE_BATTLE = new UIType(62, typeof(LeagueBattleUIManager), "Public/UI/League/League Battle UI", false, false, true);
	public static readonly UIType TAG_MATCH = new UIType(63, typeof(TagMatchUIManager), "Public/UI/League/TagMatch UI", true, true);
	public static readonly UIType TAG_MATCH_LOADING = new UIType(64, typeof(TagMatchLoadingUIManager), "Public/UI/League/TagMatch Loading UI", false, false);
	public static readonly UIType PVP = new UIType(65, typeof(PvPUIManager), "Public/UI/League/PvP UI", true, true);

	// Popups over any screen.
	public static readonly UIType FRIEND_INFO = new UIType(70, typeof(FriendInfoUIManager), "Public/UI/Friend/Friend Info UI", false, false);
	public static readonly UIType VIP_MESSAGE_BOX = new UIType(71, typeof(GlobalVIPMessageBox), "Public/UI/Etc/VIP Message Box UI", false, false);
	public static readonly UIType GLOBAL_AP_POPUP = new UIType(72, typeof(GlobalAPPopupUIManager), "Public/UI/GlobalPurchase/AP Popup UI", false, false);
	public static readonly UIType GLOBAL_PURCHASE = new UIType(73, typeof(GlobalPurchaseUIManager), "Public/UI/GlobalPurchase/Global Purchase UI", false, false);
	public static readonly UIType LOGIN_CHECK = new UIType(74, typeof(LoginCheckUIManager), "Public/UI/LoginBonus/Login Check UI", false, false);
	public static readonly UIType LOGIN_BONUS = new UIType(75, typeof(LoginBonusUIManager), "Public/UI/LoginBonus/Login Bonus UI", false, false);
	public static readonly UIType DAILY_REWARD_POPUP = new UIType(76, typeof(DailyRewardPopupUIManager), "Public/UI/DailyQuest/Daily Reward Popup UI", false, false);
	public static readonly UIType EVENT_PACKAGE = new UIType(77, typeof(EventPackageUIManager), "Public/UI/EventPackage/Event Package UI", false, false);
	/// <summary>
	/// SAMPLE takes key 99, apart from the grouped ranges. Its manager class is the sample one.
	/// </summary>
	public static readonly UIType SAMPLE = new UIType(99, typeof(UIManagerSample), "Public/UI/Etc/Sample UI", false, false);
	#endregion

	/// <summary>The screen manager class that this entry opens.</summary>
	public readonly Type CType;

	/// <summary>
	/// Each entry in this registry passes the same value for isAsyncLoad and isWhiteScreen. So in
	/// practice the fade never appears without an asynchronous load.
	/// </summary>
	public readonly bool IsAsyncLoad;

	public readonly bool IsWhiteScreen;

	/// <summary>Given to the screen's UI cameras as allowMultiTouch when it starts.</summary>
	public readonly bool IsMultiTouch;

	/// <summary>
	/// This stays 0 unless given. MISSION_RESULT_POPUP is the only entry that sets it, to 3
	/// seconds.
	/// </summary>
	public readonly float DestroyTime;

	/// <summary>
	/// The constructor is private, so the static fields above are the only UIType values. The last
	/// two parameters are optional, and an entry with five arguments gets isMultiTouch false and
	/// destroyTime 0.
	/// </summary>
	private UIType(int key, Type cType, string prefabPath, bool isAsyncLoad, bool isWhiteScreen, bool isMultiTouch = false, float destroyTime = 0f)
		: base(key, prefabPath)
	{
		// The class is stored as given, and GetByType later compares it with == against the asked
		// type. Only an exact class match finds the entry, never a subclass.
		CType = cType;
		IsAsyncLoad = isAsyncLoad;
		IsWhiteScreen = isWhiteScreen;
		IsMultiTouch = isMultiTouch;
		DestroyTime = destroyTime;
	}

	/// <summary>
	/// This returns the base collection unchanged. It is read-only, so callers cannot add or remove
	/// screens through it.
	/// </summary>
	public static ReadOnlyCollection<UIType> GetValues()
	{
		return GetBaseValues();
	}

	/// <summary>
	/// The entry for a screen manager class, or null when the class has none.
	/// </summary>
	public static UIType GetByType(Type type)
	{
		// This is a linear scan in the order GetBaseValues returns, run on every call, with
		// nothing cached.
		foreach (UIType uiType in GetBaseValues())
		{
			// Among the entries listed here, no manager class appears twice. The first match is
			// therefore the only match.
			if (uiType.CType == type)
			{
				return uiType;
			}
		}
		// A null type, or a class with no entry, ends the scan here. The caller must check for
		// null.
		return null;
	}
}
