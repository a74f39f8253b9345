/// <summary>
/// An item dropped as a quest reward (QUEST_END). Public fields are the wire order.
/// </summary>
public class DQuestDropReward
{
	public int quest_drop_id;

	public DQuestDropReward() {}
}
