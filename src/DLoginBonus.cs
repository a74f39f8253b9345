/// <summary>
/// Today's login bonus (character select reply): the league grade whose table applies and the
/// day of the bonus (1-based). Public fields are the wire order.
/// </summary>
public class DLoginBonus
{
	public byte grade;
	public byte bonus;

	private bool isLoginBonus;

	public DLoginBonus() {}

	/// <summary>
	/// True once after a bonus has been received: the town offers the bonus screen the first time
	/// it asks, not again on later town loads.
	/// </summary>
	public bool IsLoginBonus
	{
		get
		{
			bool result = isLoginBonus;
			isLoginBonus = false;
			return result;
		}
	}

	public void UpdateHelper()
	{
		isLoginBonus = bonus > 0;
	}

	public void SetNoData()
	{
		grade = 0;
		bonus = 0;
		isLoginBonus = false;
	}
}
