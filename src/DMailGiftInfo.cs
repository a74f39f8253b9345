using System;

/// <summary>
/// A gift in the present box (MAIL_LIST tab 1): name is "title:description"; etype 1 has no due date.
/// Public fields are the wire order; the three present-box records share it. gtype is a
/// QuestEnum.E_GiftType.
/// </summary>
public class DMailGiftInfo
{
	public int seq;
	public string name;
	public int buddy;
	public int gift;
	public byte gtype;
	public byte etype;
	public int count;
	public long update_dt;

	public DMailGiftInfo() {}
}
