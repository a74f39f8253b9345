/*
 * Runs a companion that follows a target character, plays sounds and fires skills for it.
 * SetPetData picks the target from the character id, writes the pet data into the target's status,
 * and starts a coroutine for each auto-active skill. It also subscribes onHit and onAttack to the
 * target's attack events; ModifyPetData repeats this for new data with the same PetDBID.
 * FixedUpdate turns and moves the pet through NavMeshMovement and CharacterMovement, and teleports
 * it when it falls too far behind. Update asks PetManager to destroy the pet once its target is
 * gone. UI mode stops following and sound events and turns gravity off.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

[RequireComponent(
	typeof(Animator),
	typeof(CharacterController),
	typeof(CharacterMovement)
	)]
[RequireComponent(
	typeof(NavMeshMovement),
	typeof(AudioSource)
	)]
public class PetAI : MonoBehaviour
{

	/// <summary>
	/// Set once in Awake; every caller checks for null and skips it while isUI is set.
	/// </summary>
	public Action<SoundEvnetType> OnSoundEvent;

    [ReadOnlyAttribute]
    [SerializeField]
    private Transform target;

	private float emotionTime = 5.0f;
	private float idleSoundTime = 3.0f;

	/// <summary>
	/// Follow bands by distance from the target: under 1 the pet stops, 1 to 3 it walks, 3 to 10 it
	/// runs, and at 10 or more it teleports.
	/// </summary>
	private float distance = 1.0f;
	private float runDistance = 3.0f;
	private float maxDistance = 10.0f;

	private float walkSpeed = 3.0f;
	private float runSpeed = 5.0f;

	private float acceleration = 5.0f;
	private float rotSpeed = 8.0f;

    private Animator animator;
	private CharacterController controller;

	private CharacterMovement movement;
	private NavMeshMovement navMovement;

	private Transform myTransform;

	private GameObject myGameObject;

	/// <summary>
	/// idleDeltaTime counts toward the emotion animation; idleDeltaTime2 counts toward the idle
	/// sound.
	/// </summary>
	private float idleDeltaTime = 0.0f;
	private float idleDeltaTime2 = 0.0f;

	/// <summary>
	/// Set while running so RunToIdle plays once, on the step the pet stops.
	/// </summary>
	private bool isRun = false;

	private bool isUI = false;

	private PlayerAttack targetAttack = null;
	private PlayerHealth targetHealth = null;
	private CharacterStatus targetStatus = null;
	private PlayerAnimation targetAnimation = null;
	private FriendData targetFriendData = null;

	/// <summary>
	/// Maps a skill index to the realtimeSinceStartup of its last use. A starting value of 0 lets a
	/// skill fire as soon as the elapsed time exceeds its CoolTime.
	/// </summary>
	private Dictionary<int, float> skillCoolTimeList = new Dictionary<int, float>(3);

	/// <summary>
	/// Nullable so the first SetPetData passes its m_cid == cid check, since null never equals an
	/// int. Reading CID before SetPetData throws InvalidOperationException.
	/// </summary>
	private int? m_cid = null;
	public int CID { get { return (int)m_cid; } }

	private PetData petData = null;

	private bool isSetData = false;

	private string petName;

	private bool isApplicationQuit = false;

	private void Awake()
	{
		myGameObject = gameObject;
		// The pet survives scene loads; OnLevelWasLoaded then moves it back onto its target.
		DontDestroyOnLoad(myGameObject);

		myTransform = transform;

		animator = GetComponent<Animator>();
		controller = GetComponent<CharacterController>();
		movement = GetComponent<CharacterMovement>();
		movement.Forward = CharacterMovement.E_Forwad.none;

		movement.walkSpeed = walkSpeed;

		navMovement = GetComponent<NavMeshMovement>();

		//스킬 쿨타임을 관리하기 위한 딕셔너리
		skillCoolTimeList.Add(0, 0f);
		skillCoolTimeList.Add(1, 0f);
		skillCoolTimeList.Add(2, 0f);

        char[] charSpliter = { '_' };
        // The object name must have at least two '_'-separated parts; the second becomes petName,
        // so "A_B_C" gives "B".
        string[] petAINames = gameObject.name.Split(charSpliter, StringSplitOptions.RemoveEmptyEntries);
        petName = petAINames[1];

        //펫의 사운드 관리 컨테이너를 생성
        String[] SoundEvnetStrings =
        {
            SoundEvnetType.IdleWait.ToString(),
            SoundEvnetType.RunToIdle.ToString(),
            SoundEvnetType.Emotion.ToString(),
        };

        foreach (string str in SoundEvnetStrings)
        {
            // Registers one clip per event, for example "Pet/B/B_IdleWait" for petName "B".
            SoundManager.Instance.AddManagedEffect(myGameObject, "Pet/" + petName + "/" + petName + "_" + str);
        }

        SoundManager.Instance.AddManagedEffect(myGameObject, "Pet/Common/Pet_Buff");

        // Skill plays the shared buff clip; the other three play the pet's own clip named after
        // the enum value.
        OnSoundEvent = (type =>
        {
            switch (type)
            {
                case SoundEvnetType.IdleWait:
                case SoundEvnetType.RunToIdle:
                case SoundEvnetType.Emotion:
                    SoundManager.Instance.PlayManagedEffect(myGameObject, "Pet/" + petName + "/" + petName + "_" + type.ToString());
                    break;

                case SoundEvnetType.Skill:
                    SoundManager.Instance.PlayManagedEffect(myGameObject, "Pet/Common/Pet_Buff");
                    break;
            }
        });
	}

	private void OnLevelWasLoaded(int level)
	{
		// Snaps to the target after a 0.2 second delay instead of inside the load callback.
		StartCoroutine(waitForApproach());
	}

	IEnumerator waitForApproach()
	{
		yield return new WaitForSeconds(0.2f);

		approachTarget();
	}

	private void approachTarget()
    {
        if (target == null)
        {
            return;
        }

        Vector3 targetPosition = target.position;
        // Teleports straight onto the target, with no path or animation.
        myTransform.position = targetPosition;
    }

    void Update()
    {
		if (!isUI)
		{
			setAnimatorVelocity();
			// isSetData stops destruction before SetPetData has run, when target is still null.
			if (isSetData && target==null)
			{
				Constants.Log("TargetNULL Pet Destroy!!!");
				NonCreateSingleton<PetManager>.Instance.DestroyPet(CID);
			}
		}
	}

	private void FixedUpdate()
    {
		emotionTimer();

		if (target != null && isUI != true)
        {
			lookTarget();
			move();
        }
    }

	private void setAnimatorVelocity()
	{
		// Uses squared speed, so the animator parameter rises faster than speed itself.
		animator.SetFloat("velocity", controller.velocity.sqrMagnitude);
	}

	private void emotionTimer()
	{
		// Timers run only in layer 0's Idle state, and leaving it resets both. Rare or better pets
		// play an emotion every 5 seconds; every pet plays the idle sound every 3 seconds.
		if (animator.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
		{
			if (petData != null && petData.m_PetItem != null)
			{
				if (petData.m_PetItem.E_Grade >= Constants.ItemEnum.E_ITEM_GRADE.Rare)
				{
					idleDeltaTime += Time.fixedDeltaTime;
					if (idleDeltaTime >= emotionTime)
					{
						animator.SetTrigger("emotionTrigger");
                        if (OnSoundEvent != null && !isUI)
                        {
                            OnSoundEvent(SoundEvnetType.Emotion);
                        }
                        idleDeltaTime = 0f;
					}
				}
			}
			idleDeltaTime2 += Time.fixedDeltaTime;
			if (idleDeltaTime2 >= idleSoundTime)
			{
                if (OnSoundEvent != null && !isUI)
                {
                    OnSoundEvent(SoundEvnetType.IdleWait);
                }
				idleDeltaTime2 = 0f;
			}
		}
		else
		{
			idleDeltaTime = 0f;
			idleDeltaTime2 = 0f;
		}
	}

    private void lookTarget()
    {
		// Faces along the first NavMesh leg rather than straight at the target. Zeroing y keeps
		// the pet upright, and the zero check keeps LookRotation off a zero vector.
		Vector3 distance = navMovement.GetTargetDistance(target.position);
		distance.y = 0f;

		if (distance != Vector3.zero)
		{
			// At the default 0.02 s fixed step the blend factor is 8 × 0.02 = 0.16, so each step
			// turns about a sixth of the remaining angle.
			myTransform.localRotation = Quaternion.Slerp(myTransform.localRotation, Quaternion.LookRotation(distance), rotSpeed * Time.fixedDeltaTime);
		}
    }

    private void move()
    {
		// Squared lengths are compared against squared limits. At 2.5 units apart, 6.25 is at
		// least 1 and below 9, so the pet walks.
		Vector3 distance = myTransform.position - target.position;

		if (distance.sqrMagnitude >= maxDistance * maxDistance)
		{
			approachTarget();
		}
		else if (distance.sqrMagnitude >= this.distance * this.distance)
		{
			// Only the direction sign is set here; the heading itself comes from lookTarget, which
			// runs first.
			movement.Forward = CharacterMovement.E_Forwad.forward;

			if (distance.sqrMagnitude >= runDistance * runDistance)
			{
				// At a 0.02 s step each call closes 5 × 0.02 = 0.1 of the gap, easing animator
				// speed toward 2 and walkSpeed toward runSpeed.
				animator.speed = Mathf.Lerp(animator.speed, 2.0f, acceleration * Time.fixedDeltaTime);
				movement.walkSpeed = Mathf.Lerp(movement.walkSpeed, runSpeed, acceleration * Time.fixedDeltaTime);
				isRun = true;
			}
			else
			{
				animator.speed = Mathf.Lerp(animator.speed, 1.0f, acceleration * Time.fixedDeltaTime);
				movement.walkSpeed = Mathf.Lerp(movement.walkSpeed, walkSpeed, acceleration * Time.fixedDeltaTime);
			}

		}
		else
		{
			// Inside 1 unit the pet stops at once, and speeds snap back rather than easing.
			movement.Forward = CharacterMovement.E_Forwad.none;

			animator.speed = 1f;
			movement.walkSpeed = walkSpeed;

			if (isRun)
			{
				isRun = false;
				if (OnSoundEvent != null && !isUI)
				{
					OnSoundEvent(SoundEvnetType.RunToIdle);
				}
			}
		}
		
    }

	public enum SoundEvnetType
	{
		IdleWait,
		RunToIdle,
		Emotion,
		Skill,
	}

	/// <summary>
	/// Hooks the pet's skill handlers onto the target's PlayerAttack hit and attack events.
	/// </summary>
	private void addEvent()
	{
		if (targetAttack)
		{
			targetAttack.OnHit += onHit;
			targetAttack.OnAttack += onAttack;
		}
	}

	/// <summary>
	/// SetPetData calls this before addEvent, so repeated setup never subscribes the handlers
	/// twice.
	/// </summary>
	private void removeEvent()
	{
		if (targetAttack)
		{
			targetAttack.OnHit -= onHit;
			targetAttack.OnAttack -= onAttack;
		}
	}

	private void onHit(Transform attackerTF, int damage)
	{
		// Hit skills are off during a multi dungeon, and a hit with no attacker transform does
		// nothing.
		if (attackerTF == null || NonCreateSingleton<MultiDungeonManager>.Instance.IsDungeonPlaying)
		{
			return;
		}
		// Each skill index needs its own entry in skillCoolTimeList, which is filled only for
		// indexes 0 to 2.
		for (int i = 0; i < petData.m_SkillList.Count; i++)
		{
			PetData.PetSkill petSkill = petData.m_SkillList[i];

			// A skill off cooldown must still pass its OnHit probability check. Firing stamps the
			// current time, restarting its cooldown.
			if (Time.realtimeSinceStartup - skillCoolTimeList[i] > petSkill.CoolTime)
			{
				if (petSkill.ActiveProbCheck(Constants.PetTypeEnum.PetSkillType.E_ActiveType.OnHit))
				{
					if (OnSoundEvent != null && !isUI)
					{
						OnSoundEvent(SoundEvnetType.Skill);
					}

					skillCoolTimeList[i] = Time.realtimeSinceStartup;

					EnemyAttack myEnemy = attackerTF.GetComponent<EnemyAttack>();
					PlayerAttack myPlayerAttack = attackerTF.GetComponent<PlayerAttack>();

					AI myAI = attackerTF.GetComponent<AI>();
					PlayerAnimation myPlayer = attackerTF.GetComponent<PlayerAnimation>();



					Constants.LogWarning("스킬 발동: ", petSkill.Name);

					EffectPoolManager.Instance.ShowEffect("EF_Pet_Skill", myTransform);

					if (petSkill.SkillType == Constants.PetTypeEnum.PetSkillType.CHAR_BEATK_MATK
						|| petSkill.SkillType == Constants.PetTypeEnum.PetSkillType.CHAR_BEATK_MDODGE
						|| petSkill.SkillType == Constants.PetTypeEnum.PetSkillType.CHAR_BEATK_MMOVE)
					{
						// Buff types are passed to the target's status with their index.
						targetStatus.SetActivePetSkill(i, petSkill);
					}
					else if (petSkill.SkillType == Constants.PetTypeEnum.PetSkillType.CHAR_BEATK_MSUPERARMOR)
					{
						if (targetAnimation != null)
						{
							targetAnimation.SetSuperArmor(petSkill.Duration);
						}
					}
					else if (petSkill.SkillType == Constants.PetTypeEnum.PetSkillType.CHAR_BEATK_MCOUNT)
					{
						if (myEnemy != null)
						{
							// Reflect damage is the hit damage times CountPer, rounded: 37 × 0.3 =
							// 11.1 gives 11, dealt with the target as its source.
							myEnemy.Damage(target, 1.0f, 0f, Mathf.RoundToInt(damage * petSkill.CountPer), Mathf.RoundToInt(damage * petSkill.CountPer), target.position);	// 반사 데미지는 직접 입힌다.
						}
						if (myPlayerAttack != null)
						{
							myPlayerAttack.Damage(target, 1f, 0f, Mathf.RoundToInt(damage * petSkill.CountPer), Mathf.RoundToInt(damage * petSkill.CountPer), true);	// 반사 데미지는 직접 입힌다.
						}
					}
					else if (petSkill.SkillType == Constants.PetTypeEnum.PetSkillType.CHAR_BEATK_MSTUN)
					{
						if (myAI != null)
						{
							// Stuns whichever attacker kind the attacker transform has: monster
							// AI, player animation or both.
							myAI.IsStun = true;
						}
						if (myPlayer != null)
						{
							myPlayer.IsStun = true;
						}
					}
					else
					{
						Constants.LogWarning("잘못 들어왔다.");
					}

				}
			}
			else
			{
				// Logs the seconds left on this skill's cooldown.
				Constants.LogWarning("쿨타임: ", petSkill.CoolTime - (Time.realtimeSinceStartup - skillCoolTimeList[i]));
			}
		}
	}

	/// <summary>
	/// Returns a status effect for the target's attack to apply, or NONE. Buff types do not end the
	/// loop, but the first effect type that fires returns at once, so later skills are not checked
	/// that time.
	/// </summary>
	private ObstacleData.E_State onAttack()
	{
		if (NonCreateSingleton<MultiDungeonManager>.Instance.IsDungeonPlaying)
		{
			return ObstacleData.E_State.NONE;
		}

		ObstacleData.E_State result = ObstacleData.E_State.NONE;
		for (int i = 0; i < petData.m_SkillList.Count; i++)
		{
			PetData.PetSkill petSkill = petData.m_SkillList[i];


			if (Time.realtimeSinceStartup - skillCoolTimeList[i] > petSkill.CoolTime)
			{

				if (petSkill.ActiveProbCheck(Constants.PetTypeEnum.PetSkillType.E_ActiveType.OnAttack))
				{
					if (OnSoundEvent != null && !isUI)
					{
						OnSoundEvent(SoundEvnetType.Skill);
					}

					skillCoolTimeList[i] = Time.realtimeSinceStartup;

					Constants.LogWarning("스킬 발동: ", petSkill.Name);

					EffectPoolManager.Instance.ShowEffect("EF_Pet_Skill", myTransform);


					if (petSkill.SkillType == Constants.PetTypeEnum.PetSkillType.CHARBLOW_MATK || petSkill.SkillType == Constants.PetTypeEnum.PetSkillType.CHARBLOW_MCRI)
					{
						targetStatus.SetActivePetSkill(i, petSkill);
					}
					else if (petSkill.SkillType == Constants.PetTypeEnum.PetSkillType.CHARBLOW_MBURN)
					{
						return ObstacleData.E_State.Burn;
					}
					else if (petSkill.SkillType == Constants.PetTypeEnum.PetSkillType.CHARBLOW_MSTUN)
					{
						return ObstacleData.E_State.Stun;
					}
					else if (petSkill.SkillType == Constants.PetTypeEnum.PetSkillType.CHARBLOW_MSLOW)
					{
						return ObstacleData.E_State.Slow;
					}
					else if (petSkill.SkillType == Constants.PetTypeEnum.PetSkillType.CHARBLOW_MFROZEN)
					{
						return ObstacleData.E_State.Frozen;
					}
					else
					{
						Constants.LogWarning("잘못 들어왔다.");
					}

				}
			}
			else
			{
				Constants.LogWarning("쿨타임: ", petSkill.CoolTime - (Time.realtimeSinceStartup - skillCoolTimeList[i]));
			}
		}
		return result;

	}

	/// <summary>
	/// Repeats until stopped. In town or a multi dungeon it polls each frame; otherwise it waits
	/// CoolTime and then heals. The town and dungeon check runs only before the wait.
	/// </summary>
	private IEnumerator autoActive(PetData.PetSkill petSkill)
	{
		while (true)
		{
			if (LoadingManager.LevelIsTown || NonCreateSingleton<MultiDungeonManager>.Instance.IsDungeonPlaying)
			{
				yield return null;
				continue;
			}

			yield return new WaitForSeconds(petSkill.CoolTime);

			// A dead target skips this cycle, and the loop starts again the next frame.
			if (targetHealth.IsDie)
			{
				yield return null;
				continue;
			}

			if (OnSoundEvent != null && !isUI)
			{
				OnSoundEvent(SoundEvnetType.Skill);
			}

			Constants.LogWarning("자동 발동: ", petSkill.Name);
			EffectPoolManager.Instance.ShowEffect("EF_Pet_Skill", myTransform);


			if (petSkill.HealHPPer > 0)
			{
				Constants.LogWarning(petSkill.HealHPPer, ", ", targetHealth.MaxHealth * petSkill.HealHPPer);
				// Heals by a share of the maximum: MaxHealth 1000 with HealHPPer 0.05 restores 50.
				targetHealth.AdjustCurrentHealth(Mathf.RoundToInt(targetHealth.MaxHealth * petSkill.HealHPPer), null, true, false, true);

			}

			if (petSkill.HealMPPer > 0)
			{
				Constants.LogWarning(petSkill.HealMPPer, ", ", targetHealth.MaxMana * petSkill.HealMPPer);
				targetHealth.AdjustCurrentMana(Mathf.RoundToInt(targetHealth.MaxMana * petSkill.HealMPPer));
			}
		}

	}

	/// <summary>
	/// Called through DestroyPet, not by Unity. It detaches the pet data from a Player or AIPlayer
	/// target and, outside a multi dungeon and PvP, has the status re-read before it unsubscribes.
	/// </summary>
	private void onDestroy()
	{
		// Skipped during quit, when other objects may already be torn down.
		if (isApplicationQuit)
		{
			return;
		}

		if (NonCreateSingleton<NetworkManager>.Instance.mLoginState != NetworkManager.LoginState.AuthError && target != null)
		{
			if (target.tag != "MultiPlayer")
			{
				if (target.tag == "Player")
				{
					if (targetStatus != null)
					{
						targetStatus.m_PetData = null;
						if (!NonCreateSingleton<MultiDungeonManager>.Instance.IsDungeonPlaying
							&& NonCreateSingleton<MultiDungeonManager>.Instance.DGType != MultiDungeonManager.DungeonType.PvP)
						{
							targetStatus.ReadStatus(false, false);
						}
					}
				}
				else if (target.tag == "AIPlayer")
				{
					if (targetStatus != null && targetFriendData != null)
					{
						targetStatus.m_PetData = null;
						if (!NonCreateSingleton<MultiDungeonManager>.Instance.IsDungeonPlaying
							&& NonCreateSingleton<MultiDungeonManager>.Instance.DGType != MultiDungeonManager.DungeonType.PvP)
						{
							targetStatus.ReadStatusFriend(targetFriendData, false);
						}
					}
				}
			}
		}

		removeEvent();
	}

	/// <summary>
	/// Unity's own teardown; it only unsubscribes from the target's events.
	/// </summary>
	private void OnDestroy()
	{
		if (isApplicationQuit)
		{
			return;
		}

		removeEvent();
	}

	private void OnApplicationQuit()
	{
		isApplicationQuit = true;
	}

	public void DestroyPet()
	{
		onDestroy();
	}

	/// <summary>
	/// Turns gravity off and blocks following, target checks and sound events while the pet is
	/// shown in UI.
	/// </summary>
	public void SetUI(bool isUI)
	{
		movement.IgnoreGravity = isUI;
		this.isUI = isUI;
	}

	public void SetPetData(int cid, PetData petData)
	{
        // Ignores a repeat call for the same character, or any call once a target has been found.
        if (m_cid == cid || target != null)
		{
			return;
		}
        m_cid = cid;

		this.petData = petData;

        // In PvP the tagged PvP character counts as the local player.
        int PlayerChar = SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID;

        if (NonCreateSingleton<MultiDungeonManager>.Instance.IsDungeonPlaying
			&& NonCreateSingleton<MultiDungeonManager>.Instance.DGType == MultiDungeonManager.DungeonType.PvP)
        {
            PlayerChar = NonCreateSingleton<MultiDungeonManager>.Instance.PlayerPvPTagCharInfo.CharIndex;
        }

        // Target choice, in order: the Player-tagged object for the local character, then the town
        // and dungeon multiplayer records for this CID, then the first AIPlayer-tagged object.
        // With none found the pet asks PetManager to destroy it.
        if (m_cid == PlayerChar)
		{
			target = GameObject.FindWithTag("Player").transform;
		}
		else if (NonCreateSingleton<MultiTownManager>.Instance.IsPlayerBeTown
			&& NonCreateSingleton<MultiTownManager>.Instance.MultiCharDatas.ContainsKey(CID))
		{
			target = NonCreateSingleton<MultiTownManager>.Instance.MultiCharDatas[CID].FriendData.transform;
		}
		else if (NonCreateSingleton<MultiDungeonManager>.Instance.IsDungeonPlaying
			&& NonCreateSingleton<MultiDungeonManager>.Instance.MultiCharDatas.ContainsKey(CID))
		{
			target = NonCreateSingleton<MultiDungeonManager>.Instance.MultiCharDatas[CID].FriendData.transform;
		}
		else
		{
			GameObject levelUpFX = GameObject.FindWithTag("AIPlayer");
			if (levelUpFX != null)
			{
				target = levelUpFX.transform;
			}
			else
			{
				NonCreateSingleton<PetManager>.Instance.DestroyPet(CID);
			}
		}

		NonCreateSingleton<PetManager>.Instance.PetDataChangeEvent(CID, petData);

		if (target != null)
		{
			// MultiPlayer targets are only followed; they get no status changes, skills or event
			// hooks.
			if (target.tag != "MultiPlayer")
			{

				targetAttack = target.GetComponent<PlayerAttack>();
				targetStatus = target.GetComponent<CharacterStatus>();
				targetHealth = target.GetComponent<PlayerHealth>();
				targetAnimation = target.GetComponent<PlayerAnimation>();

				if (target.tag == "Player")
				{
					if (targetStatus != null)
					{
						targetStatus.m_PetData = petData;
						if (!NonCreateSingleton<MultiDungeonManager>.Instance.IsDungeonPlaying
							&& NonCreateSingleton<MultiDungeonManager>.Instance.DGType != MultiDungeonManager.DungeonType.PvP)
                        {
                            targetStatus.ReadStatus(false, false);
                        }
					}

				}
				else if (target.tag == "AIPlayer")
				{
					targetFriendData = target.GetComponent<FriendData>();

					if (targetStatus != null && targetFriendData != null)
					{
						targetStatus.m_PetData = petData;
						if (!NonCreateSingleton<MultiDungeonManager>.Instance.IsDungeonPlaying
							&& NonCreateSingleton<MultiDungeonManager>.Instance.DGType != MultiDungeonManager.DungeonType.PvP)
						{
                            targetStatus.ReadStatusFriend(targetFriendData, false);
						}
					}
				}

				foreach (PetData.PetSkill petSkill in petData.m_SkillList)
				{
					if (petSkill.ActiveType == Constants.PetTypeEnum.PetSkillType.E_ActiveType.AutoActive)
					{
						// Started by name so ModifyPetData can stop every autoActive coroutine
						// with one StopCoroutine("autoActive") call.
						StartCoroutine("autoActive", petSkill);
					}
				}

				removeEvent();
				addEvent();

			}
		}
		
		// Marks setup done, so Update can now destroy the pet if the target disappears, then snaps
		// onto the target.
		isSetData = true;
		approachTarget();
	}

	public void ModifyPetData(PetData petData)
	{
		if (this.petData == null || target == null)
		{
			return;
		}

		// Only a new data set for the same pet, matched by PetDBID, is accepted.
		if (this.petData.PetDBID != petData.PetDBID)
		{
			return;
		}

		this.petData = petData;

		NonCreateSingleton<PetManager>.Instance.PetDataChangeEvent(CID, petData);

		if (target != null)
		{
			if (target.tag != "MultiPlayer")
			{
				if (myGameObject != null)
				{
					// Stops all running auto skills before restarting them from the new skill
					// list.
					StopCoroutine("autoActive");
				}

				if (target.tag == "Player")
				{
					if (targetStatus != null)
					{
						targetStatus.m_PetData = petData;
						if (!NonCreateSingleton<MultiDungeonManager>.Instance.IsDungeonPlaying
							&& NonCreateSingleton<MultiDungeonManager>.Instance.DGType != MultiDungeonManager.DungeonType.PvP)
                        {
                            targetStatus.ReadStatus(false, false);
                        }
					}

				}
				else if (target.tag == "AIPlayer")
				{
					if (targetStatus != null && targetFriendData != null)
					{
						targetStatus.m_PetData = petData;
						if (!NonCreateSingleton<MultiDungeonManager>.Instance.IsDungeonPlaying
							&& NonCreateSingleton<MultiDungeonManager>.Instance.DGType != MultiDungeonManager.DungeonType.PvP)
						{
                            targetStatus.ReadStatusFriend(targetFriendData, false);
						}
					}
				}

				foreach (PetData.PetSkill petSkill in petData.m_SkillList)
				{
					if (petSkill.ActiveType == Constants.PetTypeEnum.PetSkillType.E_ActiveType.AutoActive)
					{
						if (myGameObject != null)
						{
							StartCoroutine("autoActive", petSkill);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Sends the current data to PetManager again without changing anything here.
	/// </summary>
	public void UpdatePetData()
    {
		NonCreateSingleton<PetManager>.Instance.PetDataChangeEvent(CID, petData);
    }
}
