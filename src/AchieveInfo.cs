/// <summary>
/// The state of an achievement for the player: in progress, completed with its reward waiting,
/// or finished (rewarded).
/// </summary>
public class AchieveInfo
{
	public enum E_Mode
	{
		InProgress,
		Completed,
		Finished,
	}
}
