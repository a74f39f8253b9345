/*
 * Implements a static obstacle that damages the collider touching it, using the obstacle's status
 * effect and rate.
 */
using UnityEngine;

public class ObstacleProp : ObstacleData {
	
	public ObstacleProp(ObstacleData od)
	{
		this.Collider = od.Collider;
		this.MyTransform = od.MyTransform;
		this.MyGameObject = od.MyGameObject;
		this.Obstacle = od.Obstacle;
		this.e_State = od.e_State;
		this.StateRate = od.StateRate;
		this.AttackSpeed = od.AttackSpeed;
		this.AttackDistance = od.AttackDistance;
		this.DecisionTime = od.DecisionTime;
		this.DecisionArea = od.DecisionArea;
		this.MoveSpeed = od.MoveSpeed;
	}
	
	public override void OnTriggerEnterAttack(Collider col = null, Transform obstacleTrans = null)
	{
		// Does nothing without a collider. During a multi dungeon the hit is sent over the network
		// with the obstacle's transform instead of applying TrapDamage locally.
		if(col != null)
		{
			if (NonCreateSingleton<MultiDungeonManager>.Instance.IsDungeonPlaying)
			{
				NonCreateSingleton<MultiDungeonManager>.Instance.SendMissionNewtworkAttackTrap (obstacleTrans);
			}
			else
			{
				col.GetComponent<PlayerAttack>().TrapDamage(StateRate, e_State);
			}
		}
	}
}
