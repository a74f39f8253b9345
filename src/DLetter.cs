/// <summary>
/// One letter in the letter box. Public fields are the wire order. gtype is a QuestEnum.E_GiftType
/// (Default: no gift); read is 1 once opened.
/// </summary>
public class DLetter
{
	public int seq;
	public int fuid;
	public int fcid;
	public string name;
	public string content;
	public int gift;
	public byte gtype;
	public short count;
	public byte read;
	public long update_dt;

	public DLetter() {}
}
