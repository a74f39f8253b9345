/// <summary>
/// How a skill hit that the dungeon room relays is applied (the byte that the skill attack message
/// carries).
/// </summary>
public class PlayerCombo
{
	public enum SKILL_DAMAGE_TYPE : byte
	{
		NORMAL,
		MULTI,
		BARRIER,
	}
}
