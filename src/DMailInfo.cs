/// <summary>
/// A present-box record (DMailCheerInfo, DMailBuddyInfo, DMailGiftInfo): public fields are the
/// wire order the three share. gtype is a QuestEnum.E_GiftType.
/// </summary>
public class DMailInfo
{
	public int seq;
	public string name;
	public int buddy;
	public int gift;
	public byte gtype;
	public byte etype;
	public int count;
	public long update_dt;
}
