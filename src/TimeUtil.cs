/// <summary>
/// Time display helpers. ETimeStampLocalize names the parts that Constants.TimeStampLeftUtcToString
/// gives a localised format string.
/// </summary>
public static class TimeUtil
{
	public enum ETimeStampLocalize
	{
		/// <summary>{0} days, {1} hours of the day, {2} total hours, {3} minutes.</summary>
		DAY_HOUR_TOTAL_HOUR_MINUTE,
	}
}
