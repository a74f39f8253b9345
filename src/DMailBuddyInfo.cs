using System;

/// <summary>
/// A buddy-point mail in the present box (MAIL_LIST tab 2): buddy is the points, etype the BuddyType key of the action that earned them.
/// Its fields are DMailInfo's (the wire order the three present-box records share).
/// </summary>
public class DMailBuddyInfo : DMailInfo
{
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
