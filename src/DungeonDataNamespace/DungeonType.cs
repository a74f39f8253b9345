/*
 * Dungeon kinds with explicit values; TrialTower jumps to 12, leaving 2 through 11 unassigned.
 */
namespace DungeonDataNamespace
{
	public enum DungeonType
	{
		Stage = 0,
		Hashina01 = 1,
		TrialTower = 12
	}
}
