/// <summary>
/// One spawn wave of a multiplayer dungeon round: how many monsters at most, the three monster
/// kinds with their AI, grade and level, the HP rate and the spawn area's start and end.
/// </summary>
public class SpawnConfigData
{
	public short index;
	public short maxSpawn;
	public float[] startLocationSpawns;
	public float[] endLocationSpawns;
	public float monsterHPper;
	public int[] monsterIDs;
	public int[] monsterAIs;
	public int[] monsterGrades;
	public int[] monsterLevels;
}
