/// <summary>
/// Movement messages of a channel room, the first byte after the sender's cid. They share the byte
/// with eDungeonRoomProtocol, so the numbers must not overlap.
/// </summary>
public enum eChannel_SceneMoveProtocol : byte
{
	ChannelRoom_DASH = 1,
}
