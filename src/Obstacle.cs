using System.Collections;
using UnityEngine;

/// <summary>
/// A trap of a stage (tagged "Trap"). Its kind (e_Type) picks the trap's behaviour, an ObstacleData
/// subclass made from the inspector's settings (m_ObstacleData) on Awake:
/// - Prop: hurts a player who touches it.
/// - Target: every DecisionTime it looks for a player in DecisionArea, turns toward him and, while
///   he stays, strikes (the Atk clip) every AttackSpeed seconds; its collider hurts while it
///   strikes.
/// - Move: a bomb that runs at the first player in DecisionArea and blows up on touch or arrival.
/// - Area: when a player comes in DecisionArea it plays Atk, then leaves its Effect, which hurts
///   for AttackSpeed seconds and fades, and both are removed.
/// </summary>
public class Obstacle : MonoBehaviour
{
	/// <summary>
	/// The trap's kind. 0 is no kind (a mission's unbreakable objects are listed with it).
	/// </summary>
	public enum E_Type
	{
		NONE = 0,
		Prop = 1,
		Target = 2,
		Move = 3,
		Area = 4,
	}

	public E_Type e_Type = E_Type.Prop;

	/// <summary>
	/// The trap's settings; replaced on Awake by the kind's own copy of them.
	/// </summary>
	public ObstacleData m_ObstacleData = new ObstacleData();

	/// <summary>
	/// The effect an Area trap leaves, or a Move trap's explosion.
	/// </summary>
	public GameObject Effect;

	/// <summary>True while a Target trap keeps striking.</summary>
	public bool IsAttack = false;

	/// <summary>True when no strike is running (a new one may start).</summary>
	public bool IsEndAttack = true;

	private Animation ani;

	void Awake()
	{
		ani = GetComponent<Animation>();

		if (m_ObstacleData == null)
		{
			m_ObstacleData = new ObstacleData();
		}

		m_ObstacleData.MyTransform = transform;
		m_ObstacleData.MyGameObject = gameObject;
		m_ObstacleData.Collider = GetComponent<BoxCollider>();
		m_ObstacleData.Obstacle = this;

		switch (e_Type)
		{
			case E_Type.Prop:
				m_ObstacleData = new ObstacleProp(m_ObstacleData);
				break;
			case E_Type.Target:
				if (m_ObstacleData.Collider == null)
				{
					m_ObstacleData.Collider = gameObject.AddComponent<BoxCollider>();
				}
				m_ObstacleData = new ObstacleTarget(m_ObstacleData);
				break;
			case E_Type.Move:
				m_ObstacleData = new ObstacleMove(m_ObstacleData);
				break;
			case E_Type.Area:
				m_ObstacleData = new ObstacleArea(m_ObstacleData);
				break;
		}
	}

	void OnEnable()
	{
		IsAttack = false;
		IsEndAttack = true;

		if (e_Type == E_Type.Target || e_Type == E_Type.Move || e_Type == E_Type.Area)
		{
			StartCoroutine("DecisionLoop");
		}
	}

	void Update()
	{
		m_ObstacleData.LookTarget();
	}

	void OnTriggerEnter(Collider col)
	{
		if (col.tag == "Player" || col.tag == "AIPlayer")
		{
			m_ObstacleData.OnTriggerEnterAttack(col, transform);
		}
	}

	/// <summary>
	/// The end of a Move trap's run (iTween's oncomplete message).
	/// </summary>
	void onMoveComplete()
	{
		m_ObstacleData.OnMoveComplete();
	}

	/// <summary>
	/// Every DecisionTime: a Target or Move trap looks for a player; an Area trap attacks when one
	/// is in range (which ends this loop).
	/// </summary>
	IEnumerator DecisionLoop()
	{
		while (true)
		{
			yield return new WaitForSeconds(m_ObstacleData.DecisionTime);

			if (e_Type == E_Type.Area)
			{
				if (m_ObstacleData.Attack())
				{
					yield break;
				}
			}
			else
			{
				m_ObstacleData.Decision();
			}
		}
	}

	/// <summary>
	/// A Target trap strikes while its target stays in range (Decision clears IsAttack when none
	/// is left): the Atk clip with the hurting collider on, then AttackSpeed seconds of rest.
	/// </summary>
	IEnumerator Attack()
	{
		IsEndAttack = false;
		IsAttack = true;

		while (IsAttack)
		{
			if (m_ObstacleData.Attack())
			{
				m_ObstacleData.EffectAttackStart(Effect);
				yield return null;
				while (ani != null && ani.IsPlaying("Atk"))
				{
					yield return null;
				}
				m_ObstacleData.EffectAttackEnd();
			}

			yield return new WaitForSeconds(m_ObstacleData.AttackSpeed);
		}

		IsEndAttack = true;
	}

	/// <summary>
	/// An Area trap's attack after its Atk clip: the effect hurts for AttackSpeed seconds, fades,
	/// and then the effect and the trap are removed.
	/// </summary>
	IEnumerator DelayAttack()
	{
		IsEndAttack = false;
		IsAttack = true;

		yield return null;
		while (ani != null && ani.IsPlaying("Atk"))
		{
			yield return null;
		}

		if (Effect == null)
		{
			Constants.LogError("Obstacle: no effect for the area trap ", name);
			IsAttack = false;
			IsEndAttack = true;
			yield break;
		}

		m_ObstacleData.EffectAttackStart(Effect);
		yield return new WaitForSeconds(m_ObstacleData.AttackSpeed);

		while (m_ObstacleData.EffectAttackLoop())
		{
			yield return null;
		}

		IsAttack = false;
		IsEndAttack = true;
		m_ObstacleData.EffectAttackEnd();
	}
}
