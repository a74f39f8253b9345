/// <summary>
/// A friend that a letter can be sent to. Public fields are the wire order.
/// </summary>
public class DLetterFriend
{
	public int fuid;
	public int fcid;
	public string name;

	public DLetterFriend() {}
}
