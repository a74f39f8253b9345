/// <summary>
/// A league character's daily ranking for the last seven days (d1 the latest); 0 is no ranking.
/// Public fields are the wire order.
/// </summary>
public class DLeagueRanking
{
	public int cid;
	public byte d1_ranking;
	public byte d2_ranking;
	public byte d3_ranking;
	public byte d4_ranking;
	public byte d5_ranking;
	public byte d6_ranking;
	public byte d7_ranking;

	public DLeagueRanking() {}
}
