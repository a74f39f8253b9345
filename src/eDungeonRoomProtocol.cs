/// <summary>
/// Dungeon room messages, the first byte after the sender's cid. They share the byte with
/// eChannel_SceneMoveProtocol, so the numbers must not overlap.
/// </summary>
public enum eDungeonRoomProtocol : byte
{
	PlayerBreakFall = 10,
	PlayerChainComboAttack = 11,
	PlayerSkillAttack_3 = 12,
	PlayerSkillAttack_Pet = 13,
	PlayerSkillAttack_Soul = 14,
	ChatMessage = 15,
}
