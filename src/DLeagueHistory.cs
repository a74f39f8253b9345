/// <summary>
/// One league battle of my history. attack and win are the numbers of MatchListData's E_BattleMode
/// and E_RecordMode. Public fields are the wire order.
/// </summary>
public class DLeagueHistory
{
	public int fcid;
	public byte attack;
	public byte win;

	public DLeagueHistory() {}
}
