using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's auto-targeting (the option, or the auto battle): an attack or skill pressed with
/// the stick let go looks for the nearest live monster or attackable object (TargetAbleBase)
/// within SearchDistance; TargetMove walks the player to it (holding PlayerInput's stick),
/// turns to it and then attacks or uses the skill. With the auto battle on
/// (OptionManager.IsAutoAttack) it also presses the attack on its own, and with nothing left to
/// fight walks to what can only be walked to (a portal, a lift, a black portal's trigger).
/// </summary>
public class AutoTargeting : MonoBehaviour
{
	/// <summary> What to do once the target is reached: a key, a skill, or only to get there. </summary>
	public class MoveCheckData
	{
		public Constants.ChainComboEnum.E_AttackKey Key = Constants.ChainComboEnum.E_AttackKey.None;
		public SkillData.Active Active;
		public int SkillIndex;
		public SkillManager.SkillSettingData SkillSettingData;

		public MoveCheckData()
		{
		}

		public MoveCheckData(Constants.ChainComboEnum.E_AttackKey key)
		{
			Key = key;
		}

		public MoveCheckData(SkillData.Active active, int skillIndex, SkillManager.SkillSettingData skillSettingData)
		{
			Active = active;
			SkillIndex = skillIndex;
			SkillSettingData = skillSettingData;
		}

		public bool IsSkill
		{
			get { return Active != null; }
		}

		public bool IsMoveOnly
		{
			get { return Active == null && Key == Constants.ChainComboEnum.E_AttackKey.None; }
		}
	}

	[Tooltip("탐색 거리", "이 거리 안의 대상을 찾습니다.")]
	public float SearchDistance = 10f;
	[Tooltip("공격 거리", "이 거리까지 다가가 공격합니다.")]
	public float AttackDistance = 2f;
	[Tooltip("이동 제한 시간", "이 시간 안에 닿지 못하면 그만둡니다.")]
	public float MoveTimeOut = 3f;

	/// <summary> Facing within this (the dot product) counts as facing the target. </summary>
	private const float FACE_DOT = 0.9f;

	private List<TargetAbleBase> targetObjectList = new List<TargetAbleBase>();

	private Transform target;
	private TargetAbleBase targetAble;
	private EnemyObjectData targetEnemy;
	private bool targetAttackAble;
	private bool isMoving = false;

	private Transform myTransform;
	private PlayerInput playerInput;
	private PlayerHealth playerHealth;
	private PlayerAnimation playerAnimation;
	private ChainComboAnimation comboAnimation;
	private SkillAnimation skillAnimation;

	private Vector3 forward = Vector3.forward;
	private Vector3 right = Vector3.right;

	public Transform Target
	{
		get { return target; }
	}

	public bool IsTargetMoving
	{
		get { return isMoving; }
	}

	/// <summary> The auto battle is on. </summary>
	public bool IsAutoAttack
	{
		get
		{
			OptionManager option = NonCreateSingleton<OptionManager>.Instance;
			return option != null && option.IsAutoAttack;
		}
	}

	void Awake()
	{
		myTransform = transform;
		playerInput = GetComponent<PlayerInput>();
		playerHealth = GetComponent<PlayerHealth>();
		playerAnimation = GetComponent<PlayerAnimation>();
		comboAnimation = GetComponent<ChainComboAnimation>();
		skillAnimation = GetComponent<SkillAnimation>();
		SetMoveDir();
	}

	void OnDisable()
	{
		StopTargeting();
	}

	void OnLevelWasLoaded(int level)
	{
		SetMoveDir();
	}

	/// <summary> The camera's ground axes, that the held stick is worked out on. </summary>
	public void SetMoveDir()
	{
		SetMoveDir(ref forward, ref right);
	}

	/// <summary> The camera's ground axes into forward and right (AutoTargeting's and ChainComboAnimation's); with no camera they stay. </summary>
	public static void SetMoveDir(ref Vector3 forward, ref Vector3 right)
	{
		Transform cam = null;
		if (Camera.main != null)
		{
			cam = Camera.main.transform;
		}
		else
		{
			GameObject go = GameObject.FindWithTag("MainCamera");
			if (go != null)
			{
				cam = go.transform;
			}
		}
		if (cam == null)
		{
			return;
		}

		forward = cam.TransformDirection(Vector3.forward);
		forward.y = 0f;
		forward = forward.normalized;

		right = cam.TransformDirection(Vector3.right);
		right.y = 0f;
		right = right.normalized;
	}

	/// <summary> A target that is not among the scene's own (the trial tower's opponent). </summary>
	public void AddTargetObject(TargetAbleBase targetObject)
	{
		if (targetObject != null && !targetObjectList.Contains(targetObject))
		{
			targetObjectList.Add(targetObject);
		}
	}

	public void RemoveTargetObject(TargetAbleBase targetObject)
	{
		targetObjectList.Remove(targetObject);
		if (targetAble == targetObject)
		{
			StopTargeting();
		}
	}

	/// <summary>
	/// Picks the nearest thing to attack within SearchDistance: a live monster or a TargetAbleBase
	/// that can be attacked; with includeMoveTargets, when there is none, the nearest one that can
	/// only be walked to. False when nothing is found.
	/// </summary>
	public bool TargetFind(bool includeMoveTargets)
	{
		target = null;
		targetAble = null;
		targetEnemy = null;
		targetAttackAble = false;

		Vector3 pos = myTransform.position;
		float searchSqr = SearchDistance * SearchDistance;
		float best = float.MaxValue;

		EnemyManager enemies = EnemyManager.Instance;
		if (enemies != null && enemies.EnableEnemyList != null)
		{
			foreach (EnemyObjectData data in enemies.EnableEnemyList)
			{
				if (data == null || data.m_Transform == null || data.m_AI == null || data.m_AI.IsDie)
				{
					continue;
				}
				if (!data.m_Transform.gameObject.activeInHierarchy)
				{
					continue;
				}
				float sqr = (data.m_Transform.position - pos).sqrMagnitude;
				if (sqr <= searchSqr && sqr < best)
				{
					best = sqr;
					target = data.m_Transform;
					targetEnemy = data;
					targetAttackAble = true;
				}
			}
		}

		List<TargetAbleBase> moveOnly = new List<TargetAbleBase>();
		foreach (TargetAbleBase t in allTargetObjects())
		{
			if (t == null || t.transform == myTransform || !t.gameObject.activeInHierarchy || !t.IsTargetAble())
			{
				continue;
			}
			if (!t.IsAttackAble())
			{
				moveOnly.Add(t);
				continue;
			}
			float sqr = (t.CachedTransform.position - pos).sqrMagnitude;
			if (sqr <= searchSqr && sqr < best)
			{
				best = sqr;
				target = t.CachedTransform;
				targetAble = t;
				targetEnemy = null;
				targetAttackAble = true;
			}
		}

		if (target == null && includeMoveTargets)
		{
			foreach (TargetAbleBase t in moveOnly)
			{
				float sqr = (t.CachedTransform.position - pos).sqrMagnitude;
				if (sqr <= searchSqr && sqr < best)
				{
					best = sqr;
					target = t.CachedTransform;
					targetAble = t;
				}
			}
		}

		return target != null;
	}

	private List<TargetAbleBase> allTargetObjects()
	{
		List<TargetAbleBase> list = new List<TargetAbleBase>(targetObjectList);
		foreach (TargetAbleBase t in Object.FindObjectsOfType<TargetAbleBase>())
		{
			if (!list.Contains(t))
			{
				list.Add(t);
			}
		}
		return list;
	}

	/// <summary> Walks to the target found by TargetFind and then does what data says. </summary>
	public void TargetMove(MoveCheckData data)
	{
		if (target == null || data == null)
		{
			return;
		}
		StopCoroutine("MoveToTarget");
		isMoving = true;
		StartCoroutine("MoveToTarget", data);
	}

	public void StopTargeting()
	{
		StopCoroutine("MoveToTarget");
		isMoving = false;
		target = null;
		targetAble = null;
		targetEnemy = null;
		targetAttackAble = false;
		if (playerInput != null)
		{
			playerInput.AutoPosition = Vector2.zero;
		}
	}

	private bool isTargetGone()
	{
		if (target == null || !target.gameObject.activeInHierarchy)
		{
			return true;
		}
		if (targetEnemy != null)
		{
			return targetEnemy.m_AI == null || targetEnemy.m_AI.IsDie;
		}
		if (targetAble != null)
		{
			return !targetAble.IsTargetAble();
		}
		return false;
	}

	private IEnumerator MoveToTarget(MoveCheckData data)
	{
		float elapsed = 0f;
		while (true)
		{
			if (isTargetGone() || (playerHealth != null && playerHealth.IsDie) || (playerInput != null && playerInput.IsPressed))
			{
				break;
			}

			Vector3 to = target.position - myTransform.position;
			to.y = 0f;
			bool reached = data.IsMoveOnly ? to.sqrMagnitude <= 0.25f : to.sqrMagnitude <= AttackDistance * AttackDistance;

			if (!reached)
			{
				elapsed += Time.deltaTime;
				if (elapsed > MoveTimeOut)
				{
					break;
				}
				holdStick(to);
				yield return null;
				continue;
			}

			if (playerInput != null)
			{
				playerInput.AutoPosition = Vector2.zero;
			}
			if (to != Vector3.zero)
			{
				myTransform.rotation = Quaternion.LookRotation(to);
			}

			if (data.IsSkill)
			{
				if (skillAnimation != null)
				{
					skillAnimation.skillAttack(data.Active, data.SkillIndex, data.SkillSettingData, false);
				}
			}
			else if (!data.IsMoveOnly && targetAttackAble && comboAnimation != null)
			{
				if (comboAnimation.Attack(data.Key) && playerHealth != null)
				{
					playerHealth.StopRegen();
					if (skillAnimation != null && skillAnimation.IsCasting)
					{
						skillAnimation.ResetCasting();
					}
				}
			}
			break;
		}

		isMoving = false;
		if (playerInput != null)
		{
			playerInput.AutoPosition = Vector2.zero;
		}
	}

	/// <summary> The stick that walks the player along the ground direction. </summary>
	private void holdStick(Vector3 dirWorld)
	{
		if (playerInput == null)
		{
			return;
		}
		dirWorld.Normalize();
		if (playerInput.IsWorldCoordMove)
		{
			playerInput.AutoPosition = new Vector2(-dirWorld.x, -dirWorld.z);
		}
		else
		{
			Vector2 stick = new Vector2(Vector3.Dot(dirWorld, right), Vector3.Dot(dirWorld, forward));
			playerInput.AutoPosition = stick.sqrMagnitude > 0f ? stick.normalized : Vector2.zero;
		}
	}

	/// <summary>
	/// The auto battle: while it is on and the player is free, it presses the attack (carrying a
	/// combo on while the target stays in reach and in front), and with nothing to fight walks to a portal.
	/// </summary>
	void Update()
	{
		if (!IsAutoAttack || LoadingManager.LevelIsTown)
		{
			return;
		}
		if (playerHealth != null && playerHealth.IsDie)
		{
			return;
		}
		if (playerInput != null && playerInput.IsPressed)
		{
			return;
		}
		if (isMoving || (skillAnimation != null && (skillAnimation.IsSkillActive || skillAnimation.IsCasting)))
		{
			return;
		}
		if (playerAnimation != null && (playerAnimation.IsKnockDown || playerAnimation.IsCantMoveStatus || playerAnimation.IsDash()))
		{
			return;
		}

		if (comboAnimation != null && comboAnimation.IsAttack)
		{
			return;
		}

		if (comboAnimation != null && comboAnimation.IsFinish)
		{
			if (!comboAnimation.combo && target != null && !isTargetGone() && targetAttackAble
				&& (target.position - myTransform.position).sqrMagnitude <= AttackDistance * AttackDistance
				&& Vector3.Dot(myTransform.forward, (target.position - myTransform.position).normalized) >= FACE_DOT)
			{
				comboAnimation.Attack(Constants.ChainComboEnum.E_AttackKey.A_ttack);
			}
			return;
		}

		if (TargetFind(false))
		{
			TargetMove(new MoveCheckData(Constants.ChainComboEnum.E_AttackKey.A_ttack));
		}
		else if (TargetFind(true))
		{
			TargetMove(new MoveCheckData());
		}
	}
}
