using UnityEngine;

/// <summary>
/// The spawner of a tower floor's monsters. On a defence floor (IsOffence false) the monsters go
/// for the floor's object to defend (tagged "InfinityObject"); on an offence floor they fight the
/// players only.
/// </summary>
public class EnemySpawnManager : MonoBehaviour
{
	private static EnemySpawnManager instance;

	/// <summary>
	/// The scene's spawner, or null when the scene has none.
	/// </summary>
	public static EnemySpawnManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(EnemySpawnManager)) as EnemySpawnManager;
			}
			return instance;
		}
	}

	public bool IsOffence;

	void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}
}
