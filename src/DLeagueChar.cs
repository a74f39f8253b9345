/// <summary>
/// One character of a league table (LEAGUE_TABLE). Public fields are the wire order.
/// </summary>
public class DLeagueChar
{
	public int cid;
	public string name;
	public byte league_level;
	public int score;
	/// <summary>Best score.</summary>
	public int bscore;
	public short game;
	public short win;
	public short lose;
	public byte attack_level;
	public byte defense_level;
	public byte trial_tower_char;
	public long unlock_dt;

	public DLeagueChar() {}
}
