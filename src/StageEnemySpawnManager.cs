using UnityEngine;

/// <summary>
/// The monster spawns of a multiplayer dungeon's scene: the monster prefabs the server names by
/// number (SpawnEnemyPrefabs: one child per monster, holding the monster's object) and the places
/// it names by number (the children of EnemyPositions).
/// </summary>
public class StageEnemySpawnManager : NonCreateSingleton<StageEnemySpawnManager>
{
	public Transform SpawnEnemyPrefabs;

	/// <summary>
	/// The spawn places, in order.
	/// </summary>
	public Transform EnemyPositions;

	/// <summary>
	/// The spawn place of that number, counted from 0 (a number past the last place wraps around).
	/// Without places, this object's own transform.
	/// </summary>
	public Transform GetEnemyPosition(int index)
	{
		if (EnemyPositions == null || EnemyPositions.childCount == 0)
		{
			Constants.LogError("StageEnemySpawnManager: no spawn places");
			return transform;
		}

		if (index < 0)
		{
			index = 0;
		}
		return EnemyPositions.GetChild(index % EnemyPositions.childCount);
	}
}
