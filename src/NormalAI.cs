/*
 * Drives a monster with a coroutine state machine that keeps chasing its target instead of resting
 * between fights. OnEnable calls Init, which resets the state to Search and restarts the
 * TargetChange coroutine, and then starts FSM. Each FSM tick runs the handler for the current
 * state and then turns the monster toward its target. The handlers pass control around a loop:
 * Search and Look pick a target and check its range, Move steers through AdvancedMovement and
 * hands off to Attack, and Retreat and Flee lead back to Search. During multi-dungeon play,
 * SendChangeAIandState broadcasts target changes from the controlling client, and
 * OnNormalTargetChange applies target changes received from it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
/// <summary>
/// 일반적인 몬스터 중간중간에 쉬는 형태가 아닌 쉬지 않고 계속 플레이어를 추적
/// </summary>
public class NormalAI : AI
{
	/// <summary>
	/// The numeric order of these values matters, because SendChangeAIandState sends the state as a
	/// byte and OnNormalTargetChange converts it back to the enum.
	/// </summary>
	protected enum State
	{
		Search, Look, Move, Attack, Retreat, Flee
	}
	
	/// <summary>
	/// When true, TargetChange rolls from 1 up to 140 instead of 100. Only rolls above 100 reach
	/// its last branch, which goes back to FirstTarget.
	/// </summary>
	[Tooltip("구조물 타격", "최우선타겟을 공격")]
	public bool IsObjectRun = false;
	
	/// <summary>
	/// 타겟변경 시간
	/// </summary>
	[Tooltip("타겟변경 시간", "설정된 시간마다 인식범위 안에 적이 있는지 체크하고 공격합니다.")]
	public float TargetChangeTime = 4.0f;

	/// <summary>
	/// Cleared at the start of every active FSM tick and set again by Look, Move or Attack.
	/// LookTarget only rotates the monster when it is set.
	/// </summary>
	private bool isLook;

    /// <summary>
    /// Holds the state that was current before the last assignment through the state property.
    /// playerDieCheck uses it so Retreat is entered only once. The FSM's far-target check uses it
    /// to skip the tick right after a Retreat.
    /// </summary>
    protected State _preState = State.Search;
    /// <summary>
    /// AI state
    /// </summary>
    protected State state
    {
        get
        {
            return _state;
        }
        set
        {
            // The old value must be saved before the new one is written, or _preState would always
            // equal the current state.
            _preState = _state;
            _state = value;
        }
    }

	protected State _state = State.Search;

	private MonsterSound monsterSound;

    private EnemySpawnManager enemySpawnManager;

    private BlackPortalDefenceSystem blackDefence;

	/// <summary>
	/// 캐릭터가 계속 쫓아옴
	/// </summary>
	protected void Awake()
	{
		// These components must sit on the same GameObject, because later methods use them without
		// null checks.
		enemyAttack = GetComponent<EnemyAttack>();
		advancedMovement = GetComponent<AdvancedMovement>();
		enemyAnimation = GetComponent<EnemyAnimation>();
		monsterSound = GetComponent<MonsterSound>();
		
		// The parent transform serves as the home point that Retreat walks back to, so the monster
		// needs a parent.
		home = myTransform.parent.transform;
		
		// Copies the attack range band and cooldown into EnemyAttack so both components use the
		// same distances.
		enemyAttack.MinAttackDistance = MinAttackDistance;
		enemyAttack.MaxAttackDistance = MaxAttackDistance;
		enemyAttack.AttackCoolDown = AttatkCoolTime;
		IsBoss = false;

        // The singletons can be null. Search and FSM check enemySpawnManager and blackDefence
        // before using them.
        enemySpawnManager = EnemySpawnManager.Instance;
        blackDefence = BlackPortalDefenceSystem.Instance;
	}

    protected void OnEnable()
    {
        // Init must run before FSM starts, so the first tick begins in Search.
        Init();
        StartCoroutine("FSM");

    }

    protected void OnDisable()
    {
		// Both FSM and TargetChange exit their loops the next time they check Alive.
		Alive = false;
    }

	/// <summary>
	/// 초기화.
	/// </summary>
	public override void Init()
	{
		base.Init();
		
		// Assigns through the property, so _preState also keeps the state that came before.
		state = State.Search;
		
		// Stopping the coroutine first keeps a repeated Init from running two TargetChange loops
		// at once.
		StopCoroutine("TargetChange");
		StartCoroutine("TargetChange");
	}

	/// <summary>
	/// 업데이트.
	/// </summary>
	protected IEnumerator FSM()
	{
		Alive = true;
		
		while(Alive)
		{
            if (!AIPause)
            {
                //죽거나 다운되어 있을 시 행동 불가
                if (!IsDown && !IsBlow && !IsDie && !IsStun && !IsFrozen)
                {
                    isLook = false;

                    // In black portal defence mode, the defence system supplies the target
                    // whenever none has been set yet.
                    if (blackDefence != null && FirstTarget == null)
                    {
                        Target = FirstTarget = blackDefence.GetFirstTargetTF();
                    }
                    //가끔씩 인식이 안되서 한대도 안때리고 정지해 있는 경우 있어 1초 후 다시 체크하여 정지시 검색모드로 변경
                    if (target == null && MultiDungeonManager.Instance.IsDungeonPlaying)
                    {
                        // This yield pauses the whole tick for a second. The state drops to Search
                        // only if the target is still missing afterwards.
                        yield return new WaitForSeconds(1.0f);
                        if (target == null)
                            state = State.Search;
                    }
                    //AI FSM 함수
                    switch (state)
                    {
                        case State.Search:
                            // playerDieCheck comes first, so a dead local player outside dungeon
                            // play sends the monster into Retreat instead of searching.
                            if (!playerDieCheck())
                                Search();
                            break;
                        case State.Look:
                            Look();
                            break;
                        case State.Move:
                            Move();
                            break;
                        case State.Attack:
                            if (!playerDieCheck())
                                Attack();
                            break;
                        case State.Retreat:
                            Retreat();
                            break;
                        case State.Flee:
                            Flee();
                            break;
                    }

                    // Runs after the state handler, so the rotation uses the isLook and m_backMove
                    // values set during this tick.
                    LookTarget();
                }

                //움직이며 몬스터가 너무 멀리있을 경우 검색상태로 전환
                if (_preState != State.Retreat || state != State.Move)
                {
                    if (playerHealth != null)
                    {
						if (playerHealth.IsNotTarget || playerHealth.IsDie)
							Search();
                    }
                    else if (target != null && target.tag != "InfinityObject" && target.tag != "PlayerLifeObject")
                    {
                        Search();
                    }
                }
				
            }
            else
            {
                // While paused, the monster stays idle and stops moving forward.
                advancedMovement.SetState = AdvancedMovement.State.Idle;
                advancedMovement.MoveMeForward(AdvancedMovement.Forwad.none);
            }
			
			// The wait is shorter than a frame, so the loop effectively ticks about once per
			// frame.
			yield return new WaitForSeconds(0.002f);
		}
		
		Alive = false;
	}

	/// <summary>
    /// 던전이 아닌 멀티 중에 주인공이 죽었는지 확인
	/// </summary>
    /// <returns></returns>
    private bool playerDieCheck()
    {
        // During dungeon play this check always reports false, so the caller goes ahead.
        if (MultiDungeonManager.Instance.IsDungeonPlaying)
            return false;

		if (CharacterManager.Instance.m_PlayerHealth && CharacterManager.Instance.m_PlayerHealth.IsDie)
        {
            // Using _preState means Retreat is entered and sent only once, not on every tick while
            // the player stays dead.
            if (_preState != State.Retreat)
            {
                state = State.Retreat;
                SendChangeAIandState();
            }
            
							return true;
						}
    
						return false;
    }

	/// <summary>
	/// 몬스터가 타 캐릭터 검색.
	/// </summary>
	private void Search()
	{
        // A monster heading home is sent back to Move, but a target found later in this method
        // overwrites that state.
        if (target == home)
            state = State.Move;

        // FirstTarget is preferred first, but a player found in the overlap scan below still
        // replaces it.
        if (FirstTarget != null)
        {
			target = FirstTarget;
			playerHealth = target.GetComponent<PlayerHealth>();
            state = State.Look;
        }

		cols = Physics.OverlapSphere(myTransform.position, Cognizance);//몬스터의 인식 범위를 체크한다.

		foreach (Collider col in cols)
		{
			//체크해서 타겟이 누구인지 정한다.
			if (_IsCheckPlayerByTag(col.tag))
			{
				PlayerHealth tempPlayerHealth = col.GetComponent<PlayerHealth>();
				// Player-tagged colliders are expected to carry PlayerHealth, since it is used
				// here without a null check.
				if (!tempPlayerHealth.IsNotTarget && !tempPlayerHealth.IsDie)
				{
					target = col.transform;
					playerHealth = tempPlayerHealth;
					state = State.Look;

                    // In dungeon play, the first player found becomes FirstTarget. A dead
                    // FirstTarget is replaced by the newly found player.
                    if (MultiDungeonManager.Instance.IsDungeonPlaying)
                    {
                        if (FirstTarget == null)
                            FirstTarget = target;
                        else
                        {
                            PlayerHealth firstPhealth = null;
                            if (FirstTarget != null)
                                firstPhealth = FirstTarget.GetComponent<PlayerHealth>();

                            if (firstPhealth != null && firstPhealth.IsDie)
								FirstTarget = target;
						}
					}
					// Only the first suitable collider in OverlapSphere order is taken.
					break;
				}
			}
            else if (enemySpawnManager != null && !enemySpawnManager.IsOffence && col.tag == "InfinityObject"
                || blackDefence != null && col.tag == "PlayerLifeObject")
            {
                Target = col.transform;
                state = State.Look;
                break;
            }
		}

		// Unless the state is already Move, it falls to Retreat whenever playerHealth is null,
		// untargetable or dead, even right after an objective was picked.
		if (state != State.Move)
		{
			//타겟이 없으므로 원위치로 돌아감.
			if (playerHealth == null || playerHealth.IsNotTarget || playerHealth.IsDie)
				state = State.Retreat;
		}
		
		SendChangeAIandState();
	}

	/// <summary>
	/// 몬스터가 타 캐릭터 발견.
	/// </summary>
	protected void Look()
	{
		if (target != null)
        {
            // A monster on its way home switches back to FirstTarget when one exists.
            if (FirstTarget != null && target == home)
            {
                Target = FirstTarget;
				playerHealth = Target.GetComponent<PlayerHealth>();
            }

            if (_IsCheckPlayerByTag(target.tag))
            {
                if (playerHealth == null)
                    playerHealth = target.GetComponent<PlayerHealth>();

                if (!playerHealth.IsDie && !playerHealth.IsNotTarget)
                {
                    isLook = true;
                    sqrDistance = (target.position - myTransform.position).sqrMagnitude;

                    // Squared distances avoid a square root. For example, with Area1Distance 5 a
                    // target 4 away gives 16 < 25, so the state becomes Move. Targets between
                    // Area1Distance and Cognizance+FORWARD_DAMP leave the state at Look.
                    if (sqrDistance < Area1Distance * Area1Distance)
                    {
                        state = State.Move;
                    }
                    else if (sqrDistance > (Cognizance + FORWARD_DAMP) * (Cognizance + FORWARD_DAMP))
					{
						state = State.Retreat;
                    }
                }
            }
            else if (target.tag == "InfinityObject" || target.tag == "PlayerLifeObject")
            {
                isLook = true;
                state = State.Move;
            }
		}

		SendChangeAIandState();
	}

	/// <summary>
	/// 몬스터가 타 캐릭터를 추적.
	/// </summary>
	protected void Move()
	{
		isLook = true;
		// Reset on every tick, so only the too-close branch below can make LookTarget face away.
		m_backMove = false;

		if (!enemyAttack.IsSkillActive)
		{
			// StopMove freezes forward motion until the accumulated deltaTime reaches StopTime,
			// and then clears itself.
			if (StopMove)
			{
				advancedMovement.MoveMeForward(AdvancedMovement.Forwad.none);
				
				stopDeltatime += Time.deltaTime;
				if (StopTime <= stopDeltatime)
				{
					StopMove = false;
					stopDeltatime = 0.0f;
				}
			}
			
			else if (target && !IsDie && !IsDown && !IsStun && !IsBlow)
			{
				float sqrDist = (target.position - myTransform.position).sqrMagnitude;
				dir = (target.position - myTransform.position).normalized;
				// The dot product is 1 when the target is straight ahead and -1 when it is
				// directly behind. FORWARD_DAMP is the threshold for walking forward.
				direction = Vector3.Dot(dir, myTransform.forward);
				
				if(target == home)
				{
					// Going home, the monster stops once it is within sqrt(0.1), about 0.32 units.
					if (direction > FORWARD_DAMP && sqrDist > 0.1f)
						advancedMovement.MoveMeForward(AdvancedMovement.Forwad.forward);
					else
						advancedMovement.MoveMeForward(AdvancedMovement.Forwad.none);
				}
				else
				{
					if (direction > FORWARD_DAMP && sqrDist > MaxAttackDistance * MaxAttackDistance)
					{
                        advancedMovement.MoveMeForward(AdvancedMovement.Forwad.forward);
					}
					else if(sqrDist < MinAttackDistance * MinAttackDistance)
					{
						if(direction < -0.7f)
							advancedMovement.MoveMeForward(AdvancedMovement.Forwad.forward);
						else
							advancedMovement.MoveMeForward(AdvancedMovement.Forwad.none);
						
						m_backMove = true;
					}
					else
					{
						advancedMovement.MoveMeForward(AdvancedMovement.Forwad.none);
					}
					// Any target other than home always hands control to Attack on the next tick.
					state = State.Attack;
				}
				
				if (target == home)
				{
					// At home the state returns to Search on each tick. Once AdvancedMovement has
					// been idle for IdleTime in total, the state becomes Flee instead.
					state = State.Search;
					if (advancedMovement.GetState == AdvancedMovement.State.Idle)
					{
						deltaIdleTime += Time.deltaTime;
						if (IdleTime <= deltaIdleTime)
						{
							deltaIdleTime = 0.0f;
							state = State.Flee;
						}
					}
				}
				else
				{
					deltaIdleTime = 0.0f;
				}

				SendChangeAIandState();
			}
			else
			{
				advancedMovement.MoveMeForward(AdvancedMovement.Forwad.none);
			}
		}
		else
		{
			// While a skill is active, the monster stands still.
			advancedMovement.MoveMeForward(AdvancedMovement.Forwad.none);
		}
	}

	protected void LookTarget()
	{
		if (target == null)
		{
			return;
		}

		if (myTransform != null && isLook)
		{
			Vector3 diff = Vector3.zero;
			
			// Flipping the vector makes the monster face away while backing off in Move.
			if (m_backMove)
            {
                diff = -(target.position - myTransform.position);
            }
			else
            {
                diff = target.position - myTransform.position;
            }
			
			// Flattening y keeps the rotation on the horizontal plane. The zero check below skips
			// LookRotation for a zero vector.
			diff.y = 0.0f;
			
			if (diff != Vector3.zero)
			{
				rot = Quaternion.LookRotation(diff);
				// The rotation eases toward the target at a rate scaled by Time.deltaTime * 3.
				myTransform.rotation = Quaternion.Slerp(myTransform.rotation, rot, Time.deltaTime * 3.0f);
			}
		}

	}

	/// <summary>
	/// 몬스터가 타 캐릭터를 공격.
	/// </summary>
	protected void Attack()
	{
		if (target == null)
		{
			return;
		}

		// While an attack is flagged, AttackStart is called on every tick with the current target,
		// and the monster holds its position.
		if (enemyAttack.IsAttack)
		{
			enemyAttack.Target = target;
			enemyAttack.AttackStart();

			advancedMovement.MoveMeForward(AdvancedMovement.Forwad.none);
		}
		else
		{
			isLook = true;
			sqrDistance = (target.position - myTransform.position).sqrMagnitude;

			// Only targets between MinAttackDistance and MaxAttackDistance build up the attack
			// timer. Until it reaches AttackAbleTime, the state goes to Move, so Move and Attack
			// take turns while the timer fills.
			if (sqrDistance < MaxAttackDistance * MaxAttackDistance)
			{
                if (sqrDistance > MinAttackDistance * MinAttackDistance)
                {
                    attackAbleDeltaTime += Time.deltaTime;
                    if (attackAbleDeltaTime >= AttackAbleTime)
                    {
                        // In dungeon play, a dead target sends the monster to Search and returns
                        // before SendChangeAIandState is called.
                        if (MultiDungeonManager.Instance.IsDungeonPlaying)
                        {
							PlayerHealth targetPlayerH = target.GetComponent<PlayerHealth>();

                            if (targetPlayerH != null && targetPlayerH.IsDie)
                            {
                                state = State.Search;
                                return;
							}
						}
						
                        enemyAttack.IsAttack = true;
                        monsterSound.AtkReady();
                        attackAbleDeltaTime = 0.0f;
                    }
                    else
                    {
                        state = State.Move;
                    }
                }
                else
                {
                    state = State.Move;
                }
            }
            else
            {
                // FirstTarget is always chased. Any other target is dropped past Cognizance,
                // chased within Area1Distance, and re-evaluated through Look in between.
                if (target != FirstTarget)
                {
                    if (sqrDistance > Cognizance * Cognizance)
                    {
                        state = State.Retreat;
                        advancedMovement.MoveMeForward(AdvancedMovement.Forwad.none);
                    }
                    else if (sqrDistance <= Area1Distance * Area1Distance)
                    {
                        state = State.Move;
                    }
                    else
                    {
                        state = State.Look;
                        advancedMovement.MoveMeForward(AdvancedMovement.Forwad.none);
                    }
                }
                else
                {
                    state = State.Move;
                }
			}
		}
		
		SendChangeAIandState();
	}

	/// <summary>
	/// 몬스터가 자신의 원위치로 돌아감.
	/// </summary>
	protected void Retreat()//리트릿
	{
		// Resets EnemyAttack. Priming attackAbleDeltaTime to AttackAbleTime lets the next attack
		// that is in range start without waiting.
		enemyAttack.Init();
		//목표 원위치.
		//원상 위치로 돌아오면 정지상태.
		//대기 모션 적용.
		//대기한지 일정시간이 되면 은퇴 상태(Flee)로 변경.
		attackAbleDeltaTime = AttackAbleTime;
		
		target = home;

		// When FirstTarget exists, it replaces home, so the monster heads back to that target
		// instead of going home.
		if (FirstTarget != null)
		{
			Target = FirstTarget;
			playerHealth = Target.GetComponent<PlayerHealth>();
		}
		
		state = State.Move;
		
		SendChangeAIandState();
	}

	/// <summary>
	/// 타겟이 넓은 범위 안에 들어오지 않을 경우 설정된대기시간에 따 라 몬스터가 대기를 하지 않고 타켓 추적.
	/// </summary>
	protected void Flee()//플리
	{
		// Stops forward motion and returns to Search on the next tick.
		advancedMovement.MoveMeForward(AdvancedMovement.Forwad.none);
		state = State.Search;
		
		SendChangeAIandState();
	}
    
	/// <summary>
	/// 몬스터 타켓 변경.
	/// </summary>
	private IEnumerator TargetChange()
	{
		while (Alive)
		{
			yield return new WaitForSeconds(5.0f);

			// Only the client that controls this monster re-rolls its target, every five seconds.
			if (!MultiDungeonManager.Instance.IsMyPlayerAIMonsterControl(m_myTransform))
            {
                continue;
            }
			
			if (!MultiDungeonManager.Instance.IsDungeonPlaying && CharacterManager.Instance.m_PlayerHealth && CharacterManager.Instance.m_PlayerHealth.IsDie)
            {
                continue;
            }

            // Rolls 1–45 keep the current target, 46–70 switch to the last living attacker, 71–100
            // pick a random living player within Cognizance, and higher rolls switch to
            // FirstTarget.
            int nansu = NGUITools.RandomRange(1, IsObjectRun ? 140 : 100);

            if (nansu <= 45)
            {
                continue;
            }
            else if (nansu <= 70)
            {
                if(enemyAttack.AttackerTF)
                {
				    PlayerHealth tempPlayerHealth = enemyAttack.AttackerTF.GetComponent<PlayerHealth>();
					if (tempPlayerHealth != null && !tempPlayerHealth.IsDie)
					{
						Target = enemyAttack.AttackerTF;
						playerHealth = tempPlayerHealth;
                    }
                }
            }
            else if (nansu <= 100)
            {
                cols = Physics.OverlapSphere(myTransform.position, Cognizance);//몬스터의 인식 범위를 체크한다.
                List<Transform> searchTargetList = new List<Transform>();
                foreach (Collider col in cols)
                {
                    //체크해서 타겟이 누구인지 정한다.
                    if (_IsCheckPlayerByTag(col.tag))
                    {
                        PlayerHealth tempPlayerHealth = col.GetComponent<PlayerHealth>();
                        if (tempPlayerHealth != null && !tempPlayerHealth.IsDie)
                        {
                            searchTargetList.Add(col.transform);
                        }
                    }
                }
                if (searchTargetList.Count > 0)
                {
                    if (searchTargetList.Count == 1)
                    {
                        Target = searchTargetList[0];
                    }
                    else
                    {
                        // The integer Random.Range excludes its upper bound, so every index in the
                        // list can be picked.
                        Target = searchTargetList[Random.Range(0, searchTargetList.Count)];
                    }
                    playerHealth = Target.GetComponent<PlayerHealth>();
                }
            }
            else if (FirstTarget != null)
            {
                Target = FirstTarget;
            }

			SendChangeAIandState();
		}
	}

	public void SendChangeAIandState()
	{
		// Sends only during dungeon play, only from the controlling client, and only when the
		// target differs from _preTarget.
		if (MultiDungeonManager.Instance.IsDungeonPlaying)
		{
			if (!MultiDungeonManager.Instance.IsMyPlayerAIMonsterControl(m_myTransform))
				return;

            if (FirstTarget == null && target)
            {
                FirstTarget = target;
            }

			if (target != _preTarget)
			{
				var isInitTarget = _preTarget == null;
				
				_preTarget = target;
				
				MultiDungeonManager.Instance.SendDungeonMonsterTargetChange(m_myTransform, target, (byte)state, FirstTarget);
				
				// The very first target also triggers the overload with no arguments.
				if (isInitTarget)
					MultiDungeonManager.Instance.SendDungeonMonsterTargetChange();
			}
		}
	}

    public void OnNormalTargetChange(Transform targetTrans, byte state, Transform firstTarget)
    {
		// A null target from the network means home.
		target = targetTrans == null ? home : targetTrans;
			
			if (target != null)
				playerHealth = target.GetComponent<PlayerHealth>();
			else
				playerHealth = null;

		// Recording _preTarget here keeps SendChangeAIandState from broadcasting this received
		// change again.
		_preTarget = target;

		FirstTarget = firstTarget;
		
		// The parameter hides the property, so this.state is needed. The assignment also updates
		// _preState.
		this.state = Constants.ToEnum<State>(state);
	}
}
