/// <summary>
/// One guild skill (guild skill list, character join reply). Public fields are the wire order.
/// guild_skill_value is in thousandths.
/// </summary>
public class DGuildSkill
{
	public int guild_id;
	public byte guild_skill_type;
	public int guild_skill_level;
	public int guild_skill_exppoint;
	public int guild_skill_value;

	public DGuildSkill() {}
}
