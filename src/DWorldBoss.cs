/// <summary>
/// A world boss run (WORLDBOSS_INFO): its sequence number, WorldBossType key, the free entries
/// left and the UTC start and end stamps. Public fields are the wire order.
/// </summary>
public class DWorldBoss
{
	public int boss_seq;
	public byte boss_type;
	public byte free_join;
	public long start_dt;
	public long end_dt;

	public DWorldBoss() {}
}
