/*
 * Implements an obstacle that turns toward a player and attacks when that player is in front of
 * it. Decision takes the first player or AI player within DecisionArea as the target. It starts
 * the Attack coroutine once the previous attack has ended, and clears IsAttack when no one is
 * found. LookTarget eases the facing toward the target, and the box collider is enabled only
 * between EffectAttackStart and EffectAttackEnd.
 */
using UnityEngine;

public class ObstacleTarget : ObstacleData {
	
	Vector3 dir;//Target direction - 鸚橡썂text 트 
	
	public ObstacleTarget(ObstacleData od)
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
		
		// The collider starts disabled so the obstacle can only hit inside its effect window.
		this.Collider.enabled = false;
	}
	public override bool Attack()
	{
		foreach(Collider col in Physics.OverlapSphere(MyTransform.position, AttackDistance))
		{
			if(col.tag == "Player" || col.tag == "AIPlayer")
			{
				this.dir = (this.target.position - this.MyTransform.position).normalized;
				// The direction is taken to the stored target. A dot product above 0.5 means
				// within 60 degrees of forward, so a player straight to the side (dot 0) does not
				// trigger Atk.
				if(Vector3.Dot(this.dir, this.MyTransform.forward) > 0.5f)
				{
					this.MyTransform.GetComponent<Animation>().CrossFadeQueued("Atk",0.3f,QueueMode.PlayNow);
					return true;
				}
			}
		}
		return false;
	}
	
	public override void OnTriggerEnterAttack (Collider col = null, Transform obstacleTrans = null)
	{
		// Damages the stored target rather than the colliding object, and only when the target has
		// a PlayerAttack.
		if(this.target != null && this.target.GetComponent<PlayerAttack>()!=null)
		{
			this.target.GetComponent<PlayerAttack>().TrapDamage(StateRate,this.e_State);
		}
	}
	
	public override void Decision()
	{
		this.target = null;
		foreach(Collider col in Physics.OverlapSphere(MyTransform.position, DecisionArea))
		{
			if(col.tag == "Player" || col.tag == "AIPlayer")
			{
				this.target = col.transform;
				if(this.Obstacle.IsEndAttack)
					this.Obstacle.StartCoroutine("Attack");
				break;
			}
		}
		if(this.target == null)
			this.Obstacle.IsAttack = false;
	}
	
	public override void LookTarget()
	{
		if(this.target != null)
		{
			vec = this.target.position - this.MyTransform.position;
			// Flattening y limits the turn to yaw. The zero check skips LookRotation when the
			// target is directly above or at the same spot.
			vec.y = 0;
			if(vec != Vector3.zero)
			{
				rot = Quaternion.LookRotation(vec);
				// A Slerp factor of deltaTime*3 turns a fraction of the remaining angle each frame
				// instead of snapping to face the target.
				this.MyTransform.rotation = Quaternion.Slerp(this.MyTransform.rotation, rot, Time.deltaTime * 3f);
			}
		}
	}
	
	public override bool EffectAttackStart(GameObject effect)
	{
		this.Collider.enabled = true;
		this.MyGameObject.GetComponent<Rigidbody>().MovePosition(this.MyTransform.position);
		return false;
	}
	
	public override void EffectAttackEnd()
	{
		this.Collider.enabled = false;
	}
	
}
