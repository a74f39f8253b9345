/// <summary>
/// A monster's attack on a player, queued for the next damage message: the monster, its attack id
/// and where it stood.
/// </summary>
public class MonsterAttackData
{
	public short monsterIndex;
	public short monsterAttackID;
	public float positionX;
	public float positionY;
	public float positionZ;
	public float rotateY;
}
