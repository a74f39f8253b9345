/// <summary>
/// A monster's current target, kept until the next target-change message: the target's cid, the
/// monster's state and the cid it first targeted.
/// </summary>
public class MonsterTargetData
{
	public int cid;
	public byte state;
	public int firstCid;

	public MonsterTargetData(int cid, byte state, int firstCid)
	{
		this.cid = cid;
		this.state = state;
		this.firstCid = firstCid;
	}
}
