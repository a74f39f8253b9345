using System;

/// <summary>
/// An action mail in the present box (MAIL_LIST tab 0).
/// Public fields are the wire order; the three present-box records share it. gtype is a
/// QuestEnum.E_GiftType.
/// </summary>
public class DMailCheerInfo
{
	public int seq;
	public string name;
	public int buddy;
	public int gift;
	public byte gtype;
	public byte etype;
	public int count;
	public long update_dt;

	public DMailCheerInfo() {}
}
