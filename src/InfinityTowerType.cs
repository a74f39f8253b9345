using UnityEngine;

/// <summary>
/// The floor of the infinity tower that a tower scene holds: its type, set on the scene's object,
/// the monsters killed on it, and whether its portal may open.
/// </summary>
public class InfinityTowerType : NonCreateSingleton<InfinityTowerType>
{
	public enum E_TowerType
	{
		Defence,
		Offence,
		Rest,
		Trap,
	}

	public E_TowerType e_TowerType;

	public int DeathCount;

	public bool IsClear;
}
