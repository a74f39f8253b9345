/// <summary>
/// One winner in the world boss hall of fame (WORLDBOSS_LEGEND). Public fields are the wire
/// order.
/// </summary>
public class DWorldBossLegend
{
	public int rank;
	public byte my_rank;
	public string name;
	public int score;
	public string img;
	public string img_url;
	public long insert_dt;

	public DWorldBossLegend() {}
}
