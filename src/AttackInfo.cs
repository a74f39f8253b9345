/// <summary>
/// The reach of a character attack (from the attack table): the distance band and angle in front
/// of the attacker that it hits, how many targets and after what delay.
/// </summary>
public class AttackInfo
{
	public int attackId;
	public float minDistance;
	public float maxDistance;
	public float forwardAngle;
	public int damageCount;
	public float damageDelay;

	public AttackInfo(float minDistance, float maxDistance, float forwardAngle, int damageCount, float damageDelay)
	{
		this.minDistance = minDistance;
		this.maxDistance = maxDistance;
		this.forwardAngle = forwardAngle;
		this.damageCount = damageCount;
		this.damageDelay = damageDelay;
	}

	public AttackInfo(CharAttackInfoDataHelper data)
		: this(data.min_distance, data.max_distance, data.angle, data.damage_count, data.damage_delay_time)
	{
		attackId = data.attack_id;
	}

	public AttackInfo(AttackInfo info)
		: this(info.minDistance, info.maxDistance, info.forwardAngle, info.damageCount, info.damageDelay)
	{
		attackId = info.attackId;
	}
}
