/// <summary>
/// One row of the world boss ranking (WORLDBOSS_RANK); my_rank is 1 on the player's own row.
/// Public fields are the wire order.
/// </summary>
public class DWorldBossRank
{
	public int rank;
	public byte my_rank;
	public string name;
	public int score;
	public string img;
	public string img_url;
	public long insert_dt;

	public DWorldBossRank() {}
}
