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
	/// True from a received bonus until SetNoData (the bonus popup's close), so the join, the town
	/// and the bonus screen all read the same answer.
	/// </summary>
	public bool IsLoginBonus
	{
		get { return isLoginBonus; }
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
