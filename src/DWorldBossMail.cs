/// <summary>
/// A world boss reward waiting in the reward box (WORLDBOSS_MAIL_LIST). gift_type is a
/// QuestEnum.E_GiftType. Public fields are the wire order.
/// </summary>
public class DWorldBossMail
{
	public int seq;
	public byte boss_type;
	public int gift;
	public byte gift_type;
	public short item_count;
	public string contents;
	public long end_dt;

	public DWorldBossMail() {}
}
