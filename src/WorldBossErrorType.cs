using System.Collections.ObjectModel;

/// <summary>
/// Outcome of the world boss checks; Value is the text shown for it (the matching result code's
/// message).
/// </summary>
public class WorldBossErrorType : EnhancedEnum.EnumBaseType<WorldBossErrorType, int, Constants.Localize.E_LocalizeKey>
{
	public static readonly WorldBossErrorType SUCCESS = new WorldBossErrorType(0, ResultCode.SUCCESS);
	/// <summary>No world boss is running: the last run has ended.</summary>
	public static readonly WorldBossErrorType DOES_NOT_EXSITED_WORLDBOSS_INFO = new WorldBossErrorType(1, ResultCode.WORLD_BOSS_FINISH);

	private WorldBossErrorType(int key, ResultCode resultCode) : base(key, resultCode.Value)
	{
	}

	/// <summary>The text in the current language.</summary>
	public new string Value
	{
		get { return LanguageUtil.ToText(base.Value); }
	}

	public static ReadOnlyCollection<WorldBossErrorType> GetValues()
	{
		return GetBaseValues();
	}

	public static WorldBossErrorType GetByKey(int key)
	{
		return GetBaseByKey(key);
	}
}
