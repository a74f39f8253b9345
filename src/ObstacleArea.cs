/*
 * Implements an area trap obstacle. When a player or AI player is within DecisionArea, it plays
 * Atk and restarts the obstacle's DelayAttack coroutine. The effect methods must run in order:
 * EffectAttackStart spawns the effect and fills the sprite list and collider fields that
 * EffectAttackLoop reads, and EffectAttackEnd destroys both the effect and the obstacle.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObstacleArea : ObstacleData {
	private GameObject m_Effect;
	
	private ColliderAttack ca;
	private SphereCollider col;
	
	private List<tk2dSprite> list;
	
	/// <summary>
	/// Copies the scene references and tuning values from od so they drive this area behaviour.
	/// </summary>
	public ObstacleArea(ObstacleData od)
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
	public override bool Attack()
	{
		// Returns at the first matching collider, so several players in range still cause a single
		// attack.
		foreach(Collider col in Physics.OverlapSphere(MyTransform.position, DecisionArea))
		{
			if(col.tag == "Player" || col.tag == "AIPlayer")
			{
				this.MyTransform.GetComponent<Animation>().Play("Atk");
				// Stopping all coroutines first keeps an earlier DelayAttack from running
				// alongside the new one.
				this.Obstacle.StopAllCoroutines();
				this.Obstacle.StartCoroutine("DelayAttack");
				return true;
			}
		}
		return false;
	}
	
	public override bool EffectAttackStart(GameObject effect)
	{
		bool hasLoop = false;
		
		// Hides the obstacle's own renderer while the spawned effect stands in for it.
		this.MyGameObject.GetComponentInChildren<Renderer>().enabled = false;
		
		effect = GameObject.Instantiate(effect,MyTransform.position,Quaternion.identity) as GameObject;
		
		// The return value reports whether a Loop clip was queued on the effect.
		if(effect.GetComponent<Animation>()["Loop"] != null)
		{
			effect.GetComponent<Animation>().PlayQueued("Loop");
			hasLoop = true;
		}
		
		list = new List<tk2dSprite>();
		
		foreach(tk2dSprite sp in effect.GetComponentsInChildren<tk2dSprite>())
		{
			list.Add(sp);
		}
		
		this.ca 						= effect.AddComponent<ColliderAttack>() as ColliderAttack;
		this.ca.attackTarget 			= ColliderAttack.AttackTarget.ByTrap;
		this.ca.e_State 				= e_State;
		this.ca.StateRate				= StateRate;
		
		effect.GetComponent<Rigidbody>().isKinematic = true;
		this.col = effect.GetComponent<SphereCollider>();
		this.col.center = Vector3.zero;
		// The hit radius is AttackDistance, which is separate from the DecisionArea used to detect
		// players.
		this.col.radius = AttackDistance;
		
		m_Effect = effect;
		
		iTween.MoveAdd(effect,iTween.Hash("y",0.01,"easetype",iTween.EaseType.linear,"time",50));
		
		return hasLoop;
	}
	
	public override bool EffectAttackLoop ()
	{
		// The hit collider is switched off on every loop step, so hits can only land before fading
		// begins.
		this.ca.GetComponent<Collider>().enabled = false;
		
		foreach(tk2dSprite sp in list)
		{
			// Alpha drops by 0.01 per call, so a fully opaque sprite takes about 100 calls to
			// reach zero.
			sp.color = new Color(sp.color.r,sp.color.g,sp.color.b,sp.color.a - 0.01f);
		}
		
		// Only the first sprite's alpha decides when fading ends. True means the caller should
		// keep looping.
		if(list[0].color.a > 0.0f)
			return true;
		
		return false;
	}
	
	public override void EffectAttackEnd ()
	{
		GameObject.Destroy(this.m_Effect);
		GameObject.Destroy(this.MyGameObject);
	}
}
