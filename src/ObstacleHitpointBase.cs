/// <summary>
/// Makes an obstacle damageable only by player, AI player or multiplayer attackers, and only while
/// it is alive and its GameObject is active in the hierarchy. It reports its type as Obstacle.
/// </summary>
public abstract class ObstacleHitpointBase : DamageAbleObjectBase
{
	protected UnityEngine.GameObject myGameObject				= null;

	protected bool isDie										= false;

	public override bool IsDamageAble (string attackerTag)
	{
		if (attackerTag == "Player" || attackerTag == "AIPlayer" || attackerTag == "MultiPlayer")
			return IsAttackAble ();
		
		return false;
	}

	public override bool IsTargetAble ()
	{
		return !isDie && myGameObject.activeInHierarchy;
	}
	
	public override bool IsAttackAble ()
	{
		return IsTargetAble ();
	}

	protected override E_TargetType GetMyType ()
	{
		return E_TargetType.Obstacle;
	}
}
