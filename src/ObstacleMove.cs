/*
 * Implements an obstacle that charges at a detected player and then blows up. Decision picks the
 * first player or AI player within DecisionArea and starts isStartAniPlay, which plays Start, then
 * Move while iTween carries the obstacle to the target. Either move completion or a trigger
 * contact starts isBlowAniPlay. That coroutine damages players within AttackDistance, spawns the
 * obstacle's effect if one is set, and destroys the obstacle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ObstacleMove : ObstacleData {

	private bool isBlowCheck; 	//Block error avoidance - 溥貫 渦瞰 쐶凉
	
	public ObstacleMove(ObstacleData od)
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
	
	public override void Decision()
	{
		foreach(Collider col in Physics.OverlapSphere(MyTransform.position, DecisionArea))
		{
			if(col.tag == "Player" || col.tag == "AIPlayer")
			{
				this.target = col.transform;
				this.Obstacle.StopAllCoroutines();
				this.Obstacle.StartCoroutine(isStartAniPlay());				
				break;
			}
		}
	}
	
	public override void OnTriggerEnterAttack(Collider col = null,Transform obstacleTrans = null)
	{
		// Set first so that a later OnMoveComplete sees the blow has already begun and does not
		// start another.
		isBlowCheck = true;
		
		// Stops the tween by the name given in isStartAniPlay, so the obstacle halts where contact
		// happened.
		iTween.StopByName("move");
		
		this.Obstacle.StopAllCoroutines();
		this.Obstacle.StartCoroutine(isBlowAniPlay());
	}
	
	public override void OnMoveComplete ()
	{
		if(!isBlowCheck)
			OnTriggerEnterAttack();
	}
	
	/// <summary>
	/// Polls once per frame until Start stops playing, then switches to Move and starts the tween.
	/// The target position is read once, so the obstacle heads for where the player stood at that
	/// moment.
	/// </summary>
	IEnumerator isStartAniPlay()
	{
		this.MyGameObject.GetComponent<Animation>().CrossFadeQueued("Start",0.1f,QueueMode.PlayNow);
		while (true) 
		{
			if(!this.MyGameObject.GetComponent<Animation>().IsPlaying("Start"))
			{
				this.MyGameObject.GetComponent<Animation>().CrossFadeQueued("Move",0.3f,QueueMode.PlayNow);
				
				iTween.MoveTo(this.MyGameObject,iTween.Hash("name","move",
			        	                                    "position",target.position,
			            	                                "looktarget",target,
			                	                            "speed",MoveSpeed,
			                    	                        "easetype",iTween.EaseType.linear,
			                        	                    "oncomplete","onMoveComplete"));

				// Only the named obstacle plays an extra sound; any other name adds none.
				switch(this.MyGameObject.name)
				{
				case "Obstacle_BugBomb":
					SoundManager.Instance.PlayManagedEffect(this.MyGameObject, "Chapter/Ch_07/Obstacle/Ch07_Obs_BugBomb", false);
					break;
				}

				break;
			}
			yield return null;
		}
	}
	
	IEnumerator isBlowAniPlay()
	{
		this.MyGameObject.GetComponent<Animation>().CrossFadeQueued("Blow",0.3f,QueueMode.PlayNow);
		while (true) 
		{
			if(!this.MyGameObject.GetComponent<Animation>().IsPlaying("Blow"))
			{
				// The damage check runs after Blow finishes, so players who left AttackDistance
				// during the animation are not hit.
				foreach(Collider col in Physics.OverlapSphere(MyTransform.position, AttackDistance))
				{
					if(col.tag == "Player" || col.tag == "AIPlayer")
					{
						col.GetComponent<PlayerAttack>().TrapDamage(StateRate,this.e_State);
					}
				}
				if(this.Obstacle.Effect != null)
				{
					GameObject.Instantiate(this.Obstacle.Effect,MyTransform.position,Quaternion.identity);
				}
				GameObject.Destroy(this.MyGameObject);
				break;
			}
			yield return null;
		}
	}
}
