using System;
using System.Collections.ObjectModel;
using GooglePlayGames;

/// <summary>
/// The achievements reported to Google Play Games. Each value is either a one-step achievement
/// (UpdateAchieve unlocks it) or an incremental one whose steps add up to TotalSteps (a kill, a
/// win or a tower clear adds the steps given). The achievement id is the value's name: the
/// console's ids are not in the scripts. Nothing is reported while the player is not signed in to
/// Google Play.
/// </summary>
public class GoogleAchieveType : EnhancedEnum.EnumBaseType<GoogleAchieveType>
{
	#region Values
	public static readonly GoogleAchieveType Chapter01AllClear = new GoogleAchieveType(1, "Chapter01AllClear", 0);
	public static readonly GoogleAchieveType Chapter02AllClear = new GoogleAchieveType(2, "Chapter02AllClear", 0);
	public static readonly GoogleAchieveType Chapter03AllClear = new GoogleAchieveType(3, "Chapter03AllClear", 0);
	public static readonly GoogleAchieveType Chapter04AllClear = new GoogleAchieveType(4, "Chapter04AllClear", 0);
	public static readonly GoogleAchieveType Chapter05AllClear = new GoogleAchieveType(5, "Chapter05AllClear", 0);
	public static readonly GoogleAchieveType Chapter06AllClear = new GoogleAchieveType(6, "Chapter06AllClear", 0);
	public static readonly GoogleAchieveType Chapter07AllClear = new GoogleAchieveType(7, "Chapter07AllClear", 0);
	public static readonly GoogleAchieveType Chapter08AllClear = new GoogleAchieveType(8, "Chapter08AllClear", 0);
	public static readonly GoogleAchieveType Chapter09AllClear = new GoogleAchieveType(9, "Chapter09AllClear", 0);
	public static readonly GoogleAchieveType Chapter10AllClear = new GoogleAchieveType(10, "Chapter10AllClear", 0);

	// 몬스터 처치 수 (누적)
	public static readonly GoogleAchieveType MonsterKill100 = new GoogleAchieveType(20, "MonsterKill100", 100);
	public static readonly GoogleAchieveType MonsterKill500 = new GoogleAchieveType(21, "MonsterKill500", 500);
	public static readonly GoogleAchieveType MonsterKill1000 = new GoogleAchieveType(22, "MonsterKill1000", 1000);
	public static readonly GoogleAchieveType MonsterKill10000 = new GoogleAchieveType(23, "MonsterKill10000", 10000);

	// 아이템 강화 단계
	public static readonly GoogleAchieveType ItemUpgrade1 = new GoogleAchieveType(30, "ItemUpgrade1", 0);
	public static readonly GoogleAchieveType ItemUpgrade5 = new GoogleAchieveType(31, "ItemUpgrade5", 0);
	public static readonly GoogleAchieveType ItemUpgrade10 = new GoogleAchieveType(32, "ItemUpgrade10", 0);

	// 펫 강화 단계
	public static readonly GoogleAchieveType PetUpgrade1 = new GoogleAchieveType(40, "PetUpgrade1", 0);
	public static readonly GoogleAchieveType PetUpgrade3 = new GoogleAchieveType(41, "PetUpgrade3", 0);
	public static readonly GoogleAchieveType PetUpgrade5 = new GoogleAchieveType(42, "PetUpgrade5", 0);

	// 5레벨 스킬 수
	public static readonly GoogleAchieveType SkillMaster1 = new GoogleAchieveType(50, "SkillMaster1", 0);
	public static readonly GoogleAchieveType SkillMaster3 = new GoogleAchieveType(51, "SkillMaster3", 0);
	public static readonly GoogleAchieveType SkillMaster5 = new GoogleAchieveType(52, "SkillMaster5", 0);

	// 리그 등급
	public static readonly GoogleAchieveType LeagueRookie = new GoogleAchieveType(60, "LeagueRookie", 0);
	public static readonly GoogleAchieveType LeagueBronze = new GoogleAchieveType(61, "LeagueBronze", 0);
	public static readonly GoogleAchieveType LeagueSilver = new GoogleAchieveType(62, "LeagueSilver", 0);
	public static readonly GoogleAchieveType LeagueGold = new GoogleAchieveType(63, "LeagueGold", 0);

	// 리그 승리 수 (누적)
	public static readonly GoogleAchieveType LeagueWin1 = new GoogleAchieveType(70, "LeagueWin1", 1);
	public static readonly GoogleAchieveType LeagueWin5 = new GoogleAchieveType(71, "LeagueWin5", 5);
	public static readonly GoogleAchieveType LeagueWin10 = new GoogleAchieveType(72, "LeagueWin10", 10);
	public static readonly GoogleAchieveType LeagueWin50 = new GoogleAchieveType(73, "LeagueWin50", 50);
	public static readonly GoogleAchieveType LeagueWin100 = new GoogleAchieveType(74, "LeagueWin100", 100);
	public static readonly GoogleAchieveType LeagueWin500 = new GoogleAchieveType(75, "LeagueWin500", 500);

	// 시련의 탑 도전 수 (누적)
	public static readonly GoogleAchieveType Tower1 = new GoogleAchieveType(80, "Tower1", 1);
	public static readonly GoogleAchieveType Tower10 = new GoogleAchieveType(81, "Tower10", 10);
	public static readonly GoogleAchieveType Tower100 = new GoogleAchieveType(82, "Tower100", 100);

	// 길드 가입
	public static readonly GoogleAchieveType JoinGuild = new GoogleAchieveType(90, "JoinGuild", 0);
	#endregion

	/// <summary>
	/// Steps an incremental achievement needs; 0 for a one-step achievement.
	/// </summary>
	public readonly int TotalSteps;

	private GoogleAchieveType(int key, string achieveID, int totalSteps)
		: base(key, achieveID)
	{
		TotalSteps = totalSteps;
	}

	/// <summary>The Google Play achievement id.</summary>
	public string AchieveID
	{
		get { return Value; }
	}

	public bool IsIncremental
	{
		get { return TotalSteps > 0; }
	}

	public static ReadOnlyCollection<GoogleAchieveType> GetValues()
	{
		return GetBaseValues();
	}

	public static GoogleAchieveType GetByKey(int key)
	{
		return GetBaseByKey(key);
	}

	/// <summary>
	/// An incremental achievement gains the given steps (nothing for 0 or less); a one-step
	/// achievement is unlocked whatever the count.
	/// </summary>
	public void UpdateAchieve(int steps = 1)
	{
		if (!PlayGamesPlatform.Instance.IsAuthenticated())
			return;

		if (IsIncremental)
		{
			if (steps <= 0)
				return;

			PlayGamesPlatform.Instance.IncrementAchievement(AchieveID, steps, onReported);
		}
		else
		{
			PlayGamesPlatform.Instance.ReportProgress(AchieveID, 100.0, onReported);
		}
	}

	private void onReported(bool isSuccess)
	{
		if (!isSuccess)
			Constants.LogWarning("GoogleAchieve report failed: ", AchieveID);
	}
}
