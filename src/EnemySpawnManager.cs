using UnityEngine;

/// <summary>
/// The spawner of a tower floor's monsters. On a defence floor (IsOffence false) the monsters go
/// for the floor's object to defend (tagged "InfinityObject"); on an offence floor they fight the
/// players only.
/// </summary>
public class EnemySpawnManager : NonCreateSingleton<EnemySpawnManager>
{
	public bool IsOffence;
}
