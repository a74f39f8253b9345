/// <summary>
/// The changes that a quest's system (QuestData.QuestSystem, the table's "system") makes to its
/// stage: the spawners' delay and cap (BlackPortal systems) and each monster's level, grade, walk
/// speed, attack wait, reach and the boss's recovery (EnemyObjectData.SetQuestSystemData). Each
/// Update replaces the stage's own value with the system's value when the system sets one (a
/// positive value; a grade of 0 or more) and leaves it otherwise. The boss recovery value is the
/// one exception the callers define: it is always used, and auto recovery is on only when it is
/// above 0. StageManager.m_QuestSystemData holds the run's system; it is null while no system
/// values are known.
/// </summary>
public class QuestSystemData
{
	/// <summary>The quest's system number.</summary>
	public int SystemID;

	/// <summary>Seconds between two spawns.</summary>
	public float RegenUp;
	/// <summary>Most monsters alive at once.</summary>
	public int MaxEnemy;
	/// <summary>Distance at which a monster starts to chase.</summary>
	public float AreaDistance;
	public int MonsterLevel;
	/// <summary>Monster grade (Constants.StatusEnum.E_Monster); -1 when not set.</summary>
	public int MonsterState = -1;
	public float WalkSpeed;
	/// <summary>Seconds a monster waits in reach before it attacks.</summary>
	public float AttackAbleTime;
	/// <summary>Seconds between two recoveries of the boss.</summary>
	public float BossRecoverySpeed;
	/// <summary>Health the boss gets back each time.</summary>
	public int BossRecoveryValue;

	public QuestSystemData(int systemID)
	{
		SystemID = systemID;
	}

	public void UpdateRegenUp(ref float spawnDelay)
	{
		if (RegenUp > 0f)
		{
			spawnDelay = RegenUp;
		}
	}

	public void UpdateMaxEnemy(ref int maxEnemy)
	{
		if (MaxEnemy > 0)
		{
			maxEnemy = MaxEnemy;
		}
	}

	public void UpdateAreaDistance(ref float areaDistance)
	{
		if (AreaDistance > 0f)
		{
			areaDistance = AreaDistance;
		}
	}

	public void UpdateMonsterLevel(ref int level)
	{
		if (MonsterLevel > 0)
		{
			level = MonsterLevel;
		}
	}

	public void UpdateMonsterState(ref Constants.StatusEnum.E_Monster grade)
	{
		if (MonsterState >= 0)
		{
			grade = (Constants.StatusEnum.E_Monster)MonsterState;
		}
	}

	public void UpdateWalkSpeed(ref float walkSpeed)
	{
		if (WalkSpeed > 0f)
		{
			walkSpeed = WalkSpeed;
		}
	}

	public void UpdateAttackAbleTime(ref float attackAbleTime)
	{
		if (AttackAbleTime > 0f)
		{
			attackAbleTime = AttackAbleTime;
		}
	}

	public void UpdateBossRecoverySpeed(ref float recoverySpeed)
	{
		if (BossRecoverySpeed > 0f)
		{
			recoverySpeed = BossRecoverySpeed;
		}
	}

	public int GetBossRecoveryValue()
	{
		return BossRecoveryValue;
	}
}
