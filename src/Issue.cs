using System;
using System.Collections.ObjectModel;

/// <summary>
/// Test switches for work in progress. IsRun turns a switch's test path on; every switch is off in
/// a normal build.
/// </summary>
public class Issue : EnhancedEnum.EnumBaseType<Issue>
{
	/// <summary>Forces a fixed login bonus (grade 2, bonus 1) when a character is chosen.</summary>
	public static readonly Issue LOGIN_BONUS_TEST = new Issue(1, "로그인 보너스 테스트", false);
	/// <summary>Tag-match arena loaded from its bundle.</summary>
	public static readonly Issue PVP_TEST = new Issue(2, "PVP 테스트", false);
	/// <summary>PvP ranking information in the league screens.</summary>
	public static readonly Issue PVP_INFO = new Issue(3, "PVP 정보", false);

	public readonly bool IsRun;

	private Issue(int key, string value, bool isRun) : base(key, value)
	{
		IsRun = isRun;
	}

	public static ReadOnlyCollection<Issue> GetValues()
	{
		return GetBaseValues();
	}
}
