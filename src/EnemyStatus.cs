using UnityEngine;

/// <summary>
/// A monster's status. Level and grade (e_Monster) come from the prefab and from the stage's AI
/// data and quest system (EnemyObjectData); Init then reads the grade and level's row of the
/// monster table (StatusDataManager.GetStatusMonster) and refills the monster's health from it.
/// EnemyAttack takes the defence off each hit and deals MinAttackDamage to MaxAttackDamage with
/// the critical chance and multiplier.
/// </summary>
public class EnemyStatus : MonoBehaviour
{
	/// <summary>Shown on the boss's health bar.</summary>
	public string EnemyName = string.Empty;

	public int Level = 1;

	public Constants.StatusEnum.E_Monster e_Monster;

	/// <summary>The table's row for the level and grade at the last Init.</summary>
	private EnemyStatusData statusData = new EnemyStatusData();

	public int HealthPoint
	{
		get { return statusData.Health; }
	}

	public int Defence
	{
		get { return statusData.Defence; }
	}

	public int MagicDefence
	{
		get { return statusData.MagicDefence; }
	}

	/// <summary>Chance of a critical hit, 0 to 1.</summary>
	public float Critical
	{
		get { return statusData.Critical; }
	}

	/// <summary>Damage multiplier of a critical hit.</summary>
	public float CriticalDamage
	{
		get { return statusData.CriticalDamage; }
	}

	public int MinAttackDamage
	{
		get { return statusData.MinDamage; }
	}

	public int MaxAttackDamage
	{
		get { return statusData.MaxDamage; }
	}

	/// <summary>
	/// Reads the status of Level and e_Monster (a level past the table's end uses its last row)
	/// and sets the monster's health to full. A missing row is logged and leaves every value 0
	/// (EnemyHealth then keeps at least 1 health).
	/// </summary>
	public void Init()
	{
		EnemyStatusData data = null;
		if (StatusDataManager.Instance != null && StatusDataManager.Instance.monsterStatusDataDic != null)
		{
			data = StatusDataManager.Instance.GetStatusMonster(Level, e_Monster);
		}

		if (data == null)
		{
			Constants.LogError("Monster status not found: ", name, " grade ", e_Monster, " level ", Level);
			data = new EnemyStatusData();
		}

		statusData = data;

		EnemyHealth health = GetComponent<EnemyHealth>();
		if (health != null)
		{
			health.Init();
		}
	}
}
