using System.Collections;
using UnityEngine;

/// <summary>
/// Base of the monster AIs (NormalAI, BossAI): the tuning values that the stage AI data fills in
/// (EnemyObjectData.SetMonsterAIData), the target the FSM chases, and the monster's conditions.
/// Setting a condition runs it: IsBlow launches the monster, lays it down and stands it up again;
/// IsStun, IsFrozen, IsBurn and IsSlow hold for a time and then clear themselves (the same times
/// and the same burn ticks as the player's in PlayerAnimation); IsDie plays the death.
/// Only its kinds are put on a monster.
/// </summary>
public abstract class AI : MonoBehaviour
{
	public enum AIMode
	{
		Melee,
		Range,
		Boss,
	}

	/// <summary> How far the monster turns its back before it counts as facing (the dot product). </summary>
	protected const float FORWARD_DAMP = 0.7f;

	/// <summary> The lying time after a launch, as the player's knock-down (StartKnockDown 2.0 s). </summary>
	private const float DOWN_TIME = 2.0f;
	private const float STUN_TIME = 2.0f;
	private const float FROZEN_TIME = 2.0f;
	private const float BURN_TIME = 2.5f;
	private const float SLOW_TIME = 2.5f;
	/// <summary> A burn hits every half second for a fifth of BurnDamage, as on the player. </summary>
	private const float BURN_TICK = 0.5f;
	private const float BURN_TICK_RATE = 0.2f;
	/// <summary> Slow divides the walk speed by this, as on the player. </summary>
	private const float SLOW_DIVIDER = 5.0f;

	public AIMode mode = AIMode.Melee;

	public bool IsBoss = false;

	[Tooltip("인지 범위", "이 거리 안의 플레이어를 찾습니다.")]
	public float Cognizance = 10f;
	[Tooltip("판정 범위1", "이 거리 안으로 들어온 대상을 쫓아갑니다.")]
	public float Area1Distance = 4f;
	[Tooltip("최소 공격 거리", "이보다 가까우면 물러섭니다.")]
	public float MinAttackDistance = 2f;
	[Tooltip("최대 공격 거리", "이 거리 안에서 공격합니다.")]
	public float MaxAttackDistance = 3f;
	[Tooltip("정지 시간", "맞은 뒤 움직이지 않는 시간입니다.")]
	public float StopTime = 0.5f;
	[Tooltip("공격 준비 시간", "공격 거리 안에 이만큼 머물면 공격합니다.")]
	public float AttackAbleTime = 1f;
	[Tooltip("공격 쿨타임", "공격 사이의 시간입니다.")]
	public float AttatkCoolTime = 3f;
	[Tooltip("공격 전 지연", "공격 동작 뒤 판정까지의 시간입니다.")]
	public float AttackBeforeDelayTime = 0.5f;
	[Tooltip("공격 후 지연", "판정 뒤 다음 행동까지의 시간입니다.")]
	public float AttackAfterDelayTime = 0.5f;
	[Tooltip("대기 시간", "원위치에서 이만큼 쉬면 Flee 상태가 됩니다.")]
	public float IdleTime = 3f;

	/// <summary> Set by a hit (EnemyAnimation.Dmg); Move then stands still for StopTime. </summary>
	[HideInInspector]
	public bool StopMove = false;

	/// <summary> While set, the FSM only stands (EnemyManager stops every enemy through it). </summary>
	public bool AIPause { get; set; }

	/// <summary> The whole damage that a burn spreads over its ticks. </summary>
	[HideInInspector]
	public int BurnDamage = 0;

	/// <summary> A target that the AI keeps coming back to (a defended object, the spawn target). </summary>
	public Transform FirstTarget { get; set; }

	protected Transform target;
	public Transform Target
	{
		get { return target; }
		set { target = value; }
	}

	/// <summary> The last target sent over the network, so only changes are sent. </summary>
	protected Transform _preTarget;

	/// <summary> Where the monster goes back to: its spawn parent. </summary>
	protected Transform home;

	protected bool Alive = false;

	protected EnemyAttack enemyAttack;
	protected AdvancedMovement advancedMovement;
	protected EnemyAnimation enemyAnimation;
	protected PlayerHealth playerHealth;

	protected Collider[] cols;
	protected float sqrDistance;
	protected Vector3 dir;
	protected Vector3 vec;
	protected float direction;
	protected Quaternion rot;
	protected bool m_backMove = false;

	protected float attackAbleDeltaTime = 0f;
	protected float stopDeltatime = 0f;
	protected float deltaIdleTime = 0f;

	private Transform m_Transform;

	protected Transform myTransform
	{
		get
		{
			if (m_Transform == null)
			{
				m_Transform = transform;
			}
			return m_Transform;
		}
	}

	protected Transform m_myTransform
	{
		get { return myTransform; }
	}

	/// <summary>
	/// The tags of the characters a monster goes for: the player, the other players and the
	/// companion (EnemyAttack strikes the same three).
	/// </summary>
	protected bool _IsCheckPlayerByTag(string tag)
	{
		return tag == "Player" || tag == "MultiPlayer" || tag == "AIPlayer";
	}

	/// <summary>
	/// Back to a fresh start: conditions and timers cleared, and the tuning values handed to
	/// EnemyAttack (whose own fields are what the attack reads). The attack range gets the same
	/// 0.1 that EnemyAttack.StartInit adds. The targets stay as they are; a monster with none yet
	/// starts with its home (BossAI's FSM looks at its target from its first frame).
	/// </summary>
	public virtual void Init()
	{
		clearConditions();
		if (target == null)
		{
			target = home;
		}

		StopMove = false;
		attackAbleDeltaTime = 0f;
		stopDeltatime = 0f;
		deltaIdleTime = 0f;
		m_backMove = false;

		EnemyAttack attack = enemyAttack != null ? enemyAttack : GetComponent<EnemyAttack>();
		if (attack != null)
		{
			attack.MinAttackDistance = MinAttackDistance;
			attack.MaxAttackDistance = MaxAttackDistance + 0.1f;
			attack.AttackCoolDown = AttatkCoolTime;
			attack.AttackBeforeDelayTime = AttackBeforeDelayTime;
			attack.AttackAfterDelayTime = AttackAfterDelayTime;
		}
	}

	#region Conditions
	private bool isDie = false;
	private bool isBlow = false;
	private bool isDown = false;
	private bool isStun = false;
	private bool isFrozen = false;
	private bool isBurn = false;
	private bool isSlow = false;

	private Coroutine m_BlowRoutine;
	private Coroutine m_StunRoutine;
	private Coroutine m_FrozenRoutine;
	private Coroutine m_BurnRoutine;
	private Coroutine m_SlowRoutine;

	private float m_SlowSavedSpeed;

	private EnemyAnimation m_EnemyAnimation
	{
		get
		{
			if (enemyAnimation == null)
			{
				enemyAnimation = GetComponent<EnemyAnimation>();
			}
			return enemyAnimation;
		}
	}

	private AdvancedMovement m_AdvancedMovement
	{
		get
		{
			if (advancedMovement == null)
			{
				advancedMovement = GetComponent<AdvancedMovement>();
			}
			return advancedMovement;
		}
	}

	private EnemyAttack m_EnemyAttack
	{
		get
		{
			if (enemyAttack == null)
			{
				enemyAttack = GetComponent<EnemyAttack>();
			}
			return enemyAttack;
		}
	}

	/// <summary>
	/// Setting it plays the death once (EnemyAnimation.Die, which also switches this AI off) and
	/// ends every other condition. Clearing it only clears the flag.
	/// </summary>
	public bool IsDie
	{
		get { return isDie; }
		set
		{
			if (value == isDie)
			{
				return;
			}
			isDie = value;
			if (isDie)
			{
				stopConditions();
				standStill();
				if (m_EnemyAnimation != null)
				{
					m_EnemyAnimation.Die();
				}
			}
		}
	}

	/// <summary>
	/// Launched into the air (BlowUp), then lying (Down) and standing up (StandUp). Refused while
	/// dead, already in the air or lying, stunned or frozen: one of these at a time, as the
	/// player's knock-down, stun and freeze.
	/// </summary>
	public bool IsBlow
	{
		get { return isBlow; }
		set
		{
			if (value == isBlow)
			{
				return;
			}
			if (value)
			{
				if (isDie || isDown || isStun || isFrozen)
				{
					return;
				}
				isBlow = true;
				standStill();
				m_BlowRoutine = StartCoroutine(blowRoutine());
			}
			else
			{
				isBlow = false;
			}
		}
	}

	/// <summary> Lying on the ground; only the launch lays a monster down. </summary>
	public bool IsDown
	{
		get { return isDown; }
		set
		{
			if (value == isDown)
			{
				return;
			}
			if (value)
			{
				if (isDie || isStun || isFrozen)
				{
					return;
				}
				isDown = true;
				standStill();
				if (!isBlow)
				{
					m_BlowRoutine = StartCoroutine(downRoutine());
				}
			}
			else
			{
				isDown = false;
				if (m_BlowRoutine != null && !isBlow)
				{
					StopCoroutine(m_BlowRoutine);
					m_BlowRoutine = null;
				}
			}
		}
	}

	public bool IsStun
	{
		get { return isStun; }
		set
		{
			if (value == isStun)
			{
				return;
			}
			if (value)
			{
				if (isDie || isBlow || isDown || isFrozen)
				{
					return;
				}
				isStun = true;
				standStill();
				m_StunRoutine = StartCoroutine(stunRoutine(STUN_TIME));
			}
			else
			{
				isStun = false;
				stopRoutine(ref m_StunRoutine);
				if (m_EnemyAnimation != null)
				{
					m_EnemyAnimation.Stun(false);
					m_EnemyAnimation.StunEffect(false);
				}
			}
		}
	}

	public bool IsFrozen
	{
		get { return isFrozen; }
		set
		{
			if (value == isFrozen)
			{
				return;
			}
			if (value)
			{
				if (isDie || isBlow || isDown || isStun)
				{
					return;
				}
				isFrozen = true;
				standStill();
				m_FrozenRoutine = StartCoroutine(frozenRoutine(FROZEN_TIME));
			}
			else
			{
				isFrozen = false;
				stopRoutine(ref m_FrozenRoutine);
				if (m_EnemyAnimation != null)
				{
					m_EnemyAnimation.IcedEffect(false);
				}
			}
		}
	}

	/// <summary> Burns for 2.5 s, taking a fifth of BurnDamage every half second. </summary>
	public bool IsBurn
	{
		get { return isBurn; }
		set
		{
			if (value == isBurn)
			{
				return;
			}
			if (value)
			{
				if (isDie)
				{
					return;
				}
				isBurn = true;
				m_BurnRoutine = StartCoroutine(burnRoutine(BURN_TIME));
			}
			else
			{
				isBurn = false;
				stopRoutine(ref m_BurnRoutine);
				if (m_EnemyAnimation != null)
				{
					m_EnemyAnimation.BurnEffect(false);
				}
			}
		}
	}

	/// <summary> Walks at a fifth of its speed for 2.5 s. </summary>
	public bool IsSlow
	{
		get { return isSlow; }
		set
		{
			if (value == isSlow)
			{
				return;
			}
			if (value)
			{
				if (isDie)
				{
					return;
				}
				isSlow = true;
				m_SlowRoutine = StartCoroutine(slowRoutine(SLOW_TIME));
			}
			else
			{
				isSlow = false;
				stopRoutine(ref m_SlowRoutine);
				restoreSpeed();
				if (m_EnemyAnimation != null)
				{
					m_EnemyAnimation.SlowEffect(false);
				}
			}
		}
	}

	private void standStill()
	{
		if (m_AdvancedMovement != null)
		{
			m_AdvancedMovement.MoveMeForward(AdvancedMovement.Forwad.none);
		}
	}

	private void stopRoutine(ref Coroutine routine)
	{
		if (routine != null)
		{
			StopCoroutine(routine);
			routine = null;
		}
	}

	private void restoreSpeed()
	{
		if (m_AdvancedMovement != null && m_SlowSavedSpeed > 0f)
		{
			m_AdvancedMovement.walkSpeed = m_SlowSavedSpeed;
		}
		m_SlowSavedSpeed = 0f;
	}

	/// <summary> Ends the timed conditions and takes their effects off (death, Init). </summary>
	private void stopConditions()
	{
		stopRoutine(ref m_BlowRoutine);
		stopRoutine(ref m_StunRoutine);
		stopRoutine(ref m_FrozenRoutine);
		stopRoutine(ref m_BurnRoutine);
		stopRoutine(ref m_SlowRoutine);

		bool wasStun = isStun;
		bool wasFrozen = isFrozen;
		bool wasBurn = isBurn;
		bool wasSlow = isSlow;

		isBlow = false;
		isDown = false;
		isStun = false;
		isFrozen = false;
		isBurn = false;
		isSlow = false;

		if (wasSlow)
		{
			restoreSpeed();
		}

		EnemyAnimation ani = m_EnemyAnimation;
		if (ani != null)
		{
			if (wasStun)
			{
				ani.Stun(false);
				ani.StunEffect(false);
			}
			if (wasFrozen)
			{
				ani.IcedEffect(false);
			}
			if (wasBurn)
			{
				ani.BurnEffect(false);
			}
			if (wasSlow)
			{
				ani.SlowEffect(false);
			}
		}
	}

	private void clearConditions()
	{
		stopConditions();
		isDie = false;
	}

	private Animation m_Animation
	{
		get { return GetComponent<Animation>(); }
	}

	private IEnumerator waitClip(string clipName)
	{
		// One frame at least, so the clip has begun; then until it has played out.
		yield return null;
		Animation ani = m_Animation;
		while (ani != null && ani.IsPlaying(clipName))
		{
			yield return null;
		}
	}

	private IEnumerator blowRoutine()
	{
		// The hit that launches also sets the knock-back direction (EnemyAnimation.Dmg) right
		// after this flag, so the launch waits a frame to take it.
		yield return null;

		if (m_EnemyAnimation != null)
		{
			m_EnemyAnimation.BlowUp();
		}
		yield return StartCoroutine(waitClip("BlowUp"));

		isBlow = false;
		isDown = true;
		yield return StartCoroutine(downRoutine());
	}

	private IEnumerator downRoutine()
	{
		if (m_EnemyAnimation != null)
		{
			m_EnemyAnimation.Down();
		}

		yield return new WaitForSeconds(DOWN_TIME);

		if (m_EnemyAnimation != null)
		{
			m_EnemyAnimation.StandUp();
		}
		yield return StartCoroutine(waitClip("StandUp"));

		isDown = false;
		m_BlowRoutine = null;

		if (m_EnemyAnimation != null)
		{
			m_EnemyAnimation.Idle();
		}
	}

	private IEnumerator stunRoutine(float time)
	{
		if (m_EnemyAnimation != null)
		{
			m_EnemyAnimation.Stun(true);
			m_EnemyAnimation.StunEffect(true);
		}

		float elapsedTime = 0f;
		while (isStun)
		{
			elapsedTime += Time.deltaTime;
			if (time <= elapsedTime)
			{
				m_StunRoutine = null;
				IsStun = false;
				if (m_EnemyAnimation != null)
				{
					m_EnemyAnimation.Idle();
				}
				break;
			}
			yield return null;
		}
	}

	private IEnumerator frozenRoutine(float time)
	{
		if (m_EnemyAnimation != null)
		{
			m_EnemyAnimation.IcedEffect(true);
		}

		float elapsedTime = 0f;
		while (isFrozen)
		{
			elapsedTime += Time.deltaTime;
			if (time <= elapsedTime)
			{
				m_FrozenRoutine = null;
				IsFrozen = false;
				break;
			}
			yield return null;
		}
	}

	private IEnumerator burnRoutine(float time)
	{
		if (m_EnemyAnimation != null)
		{
			m_EnemyAnimation.BurnEffect(true);
		}

		float elapsedTime = 0f;
		float elapsedDamageTime = 0f;
		while (isBurn)
		{
			elapsedTime += Time.deltaTime;
			elapsedDamageTime += Time.deltaTime;

			if (elapsedDamageTime >= BURN_TICK)
			{
				elapsedDamageTime -= BURN_TICK;

				// As on the player: the ticks are dealt here only outside the online dungeon, whose
				// server sends its own damage (RESULT_DOTDAMAGE).
				MultiDungeonManager dungeon = NonCreateSingleton<MultiDungeonManager>.Instance;
				bool online = dungeon != null && dungeon.IsDungeonPlaying;
				if (!online && m_EnemyAttack != null)
				{
					int tick = Mathf.RoundToInt(BurnDamage * BURN_TICK_RATE);
					Transform attacker = m_EnemyAttack.AttackerTF;
					Vector3 from = attacker != null ? attacker.position : myTransform.position;
					// burnDamage -1: the tick ignores defence and never counts as a skill kill
					// (EnemyAttack.Damage); no crit, no condition, no knock-back animation.
					m_EnemyAttack.Damage(attacker, 1f, 0f, tick, tick, from, false, true, false, false, false, false, 0f, 0f, 1f, false, -1);
				}
			}

			if (!isBurn)
			{
				break;
			}

			if (time <= elapsedTime)
			{
				m_BurnRoutine = null;
				IsBurn = false;
				break;
			}
			yield return null;
		}
	}

	private IEnumerator slowRoutine(float time)
	{
		if (m_AdvancedMovement != null)
		{
			m_SlowSavedSpeed = m_AdvancedMovement.walkSpeed;
			m_AdvancedMovement.walkSpeed = m_AdvancedMovement.walkSpeed / SLOW_DIVIDER;
		}
		if (m_EnemyAnimation != null)
		{
			m_EnemyAnimation.SlowEffect(true);
		}

		float elapsedTime = 0f;
		while (isSlow)
		{
			elapsedTime += Time.deltaTime;
			if (time <= elapsedTime)
			{
				m_SlowRoutine = null;
				IsSlow = false;
				break;
			}
			yield return null;
		}
	}
	#endregion
}
