using System;

/// <summary>
/// A buddy-point mail in the present box (MAIL_LIST tab 2): buddy is the points, etype the BuddyType key of the action that earned them.
/// Public fields are the wire order; the three present-box records share it. gtype is a
/// QuestEnum.E_GiftType.
/// </summary>
public class DMailBuddyInfo
{
	public int seq;
	public string name;
	public int buddy;
	public int gift;
	public byte gtype;
	public byte etype;
	public int count;
	public long update_dt;

	public DMailBuddyInfo() {}

	/// <summary>
	/// The text of the action that earned the points (name is the other player), or the name alone
	/// when the action is unknown.
	/// </summary>
	public string GetMessage()
	{
		BuddyType buddyType = BuddyType.GetByKey(etype);
		if (buddyType == null)
		{
			return name;
		}
		string message = buddyType.GetMessage();
		try
		{
			return string.Format(message, name, buddy);
		}
		catch (FormatException)
		{
			return message;
		}
	}
}
