/// <summary>
/// Kind of a player action relayed to the other players of a town or dungeon room (key "2").
/// </summary>
public enum ANIM_SEND_TYPE : byte
{
	DUNGEON_DASH = 1,
	DUNGEON_SKILL_ATTACK = 2,
	DUNGEON_CHAIN_COMBO_ATTACK = 3,
	CHARACTER_ENTERTYPE_INFO = 4,
}
