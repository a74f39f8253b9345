using UnityEngine;

/// <summary>
/// The world boss's side of a hit (the boss is tagged "WorldBoss"). The boss does not fall: its bar
/// runs out with the fight's time (WorldBossManager), and every hit's damage adds to the run's
/// score. A hit's damage follows the rule of a hit on a monster (EnemyAttack.Damage): a roll in the
/// attack's range, less the boss's defence (its EnemyStatus, if it has one) times the attack's
/// power, times the critical multiplier when the critical roll lands, and at least 1.
/// </summary>
public class WorldBossHealth : MonoBehaviour
{
	private Transform myTransform;
	private EnemyStatus status;

	/// <summary>Damage taken in this fight.</summary>
	public int TotalDamage { get; private set; }

	void Awake()
	{
		myTransform = transform;
		status = GetComponent<EnemyStatus>();
	}

	/// <summary>
	/// A hit from attackerTF with the attack's critical multiplier and chance (0 to 1), its damage
	/// range and its power (0 to 1; 0 counts as 1).
	/// </summary>
	public void Damage(Transform attackerTF, float criticalDamage, float criticalPer, int minATK, int maxATK, float power = 1f)
	{
		WorldBossManager manager = NonCreateSingleton<WorldBossManager>.Instance;
		if (manager != null && manager.IsEnded)
		{
			return;
		}

		int damage = NGUITools.RandomRange(minATK, maxATK);

		power = Mathf.Clamp01(power);
		if (power == 0f)
		{
			power = 1f;
		}

		if (status != null)
		{
			damage -= Mathf.RoundToInt(status.Defence * power);
		}

		if (NGUITools.RandomRange(1, 100) > (int)(criticalPer * 100f))
		{
			criticalDamage = 1f;
		}

		damage = Mathf.RoundToInt((float)damage * criticalDamage);
		if (damage <= 0)
		{
			damage = 1;
		}

		EffectPoolManager.Instance.ShowEffect(criticalDamage == 1f ? "Damage Font" : "Critical Font", myTransform, damage.ToString());

		TotalDamage += damage;
		if (manager != null)
		{
			manager.AddScore(damage);
		}
	}
}
