/*
 * Serializable base for obstacle behaviours. It holds the scene references, the status effect with
 * its rate, and the timing and distance tuning. It also declares virtual hooks whose defaults do
 * nothing or return false. ObstacleArea, ObstacleMove, ObstacleProp and ObstacleTarget copy these
 * values in their constructors and override the hooks they need.
 */
using UnityEngine;

[System.Serializable]
public class ObstacleData {
	
	public enum E_State
	{
		NONE = 0,
		Stun = 1,
		Frozen = 2,
		Burn = 3,
		Slow = 4,
		Down = 5	
	}
	
	private Transform myTransform;
	private GameObject myGameObject;
	
	private BoxCollider m_Collider;
	private Obstacle m_Obstacle;
	
	/// <summary>
	/// e_State and StateRate travel together into hit handling, such as TrapDamage calls and the
	/// ColliderAttack settings.
	/// </summary>
	public E_State e_State 					= E_State.NONE;
	public float StateRate 					= 0.0f;
	public float AttackSpeed 				= 0.0f;
	public float AttackDistance 			= 0.0f;
	public float DecisionTime 				= 0.0f;
	public float DecisionArea 				= 0.0f;
	public float MoveSpeed 					= 0.0f;

    public Transform MyTransform
    {
        get { return myTransform; }
        set { myTransform = value; }
    }
    public GameObject MyGameObject
    {
        get { return myGameObject; }
        set { myGameObject = value; }
    }

    public BoxCollider Collider
    {
        get { return m_Collider; }
        set { m_Collider = value; }
    }

    public Obstacle Obstacle
    {
        get { return m_Obstacle; }
        set { m_Obstacle = value; }
    }

	/// <summary>
	/// Working state shared with subclasses: the current target, plus scratch vector and rotation
	/// values used to face it.
	/// </summary>
	protected Transform target;
	protected Vector3 vec;
	protected Quaternion rot;
	
	public virtual bool Attack()
	{
		return false;
	}
	public virtual void OnMoveComplete()
	{
		
	}
	public virtual void Decision()
	{
		
	}
	public virtual void LookTarget()
	{
		
	}
	public virtual bool EffectAttackStart(GameObject Effect)
	{
		return false;
	}
	public virtual bool EffectAttackLoop()
	{
		return false;
	}
	public virtual void EffectAttackEnd()
	{
		
	}
	public virtual void OnTriggerEnterAttack(Collider col = null,Transform obstacleTrans = null)
	{
		
	}
}
