/*
 * Runs a boss enemy through a coroutine state machine with Search, Attack, Retreat and Flee
 * states. It picks a close-range attack or a skill attack by how far the target is. FSM runs each
 * tick while Alive. TimeCheck periodically calls AreaCheck, which sorts the target into band 1 or
 * 2 and counts repeated results in DecisionCount; the m_AreaCheck setter then reconfigures
 * enemyAttack. Area1Attack and Area2Attack drive enemyAttack.AttackStart, and isEndAttack holds
 * off area rechecks and skill reselection until an attack finishes. During dungeon play,
 * TargetChange may retarget every five seconds, SendChangeAIandState broadcasts target changes
 * from the controlling client, and OnBossTargetChange applies received ones.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(EnemyEffect))]
[RequireComponent(typeof(EnemySkill))]
public class BossAI : AI
{
	/// <summary>
	/// Order matters: when the target is in band 2, FSM takes the first name in this list whose
	/// MinAreaDistance..MaxAreaDistance range contains the current distance.
	/// </summary>
	public List<string> SkillNameList;
	
    protected State	_preState;
    protected State	_state;
    /// <summary>
    /// The setter copies the old value into _preState on every assignment, including when the same
    /// state is assigned again.
    /// </summary>
    protected State state
    {
        get { return _state;}
        set { _preState = _state; _state = value; }
    }
    /// <summary>
    /// Seconds accumulated since the last AreaCheck. It only grows while the target is a player.
    /// </summary>
    [SerializeField][ReadOnly]
    private float deltaTimeCheck = 0;
    [ReadOnly]
    [SerializeField]
    private int DecisionCount;

	[Tooltip("스킬 준비 시간", "설정된 시간동안 스킬을 준비합니다.(바라보거나 움직임)")]
	public float SkillAbleTime = 1;
	[Tooltip("범위1 고정스킬", "범위1에 DecisionPoint만큼 상대방이 머물고 있을경우 고정스킬이 나갑니다.")]
	public string Area1DecisionSkill = "Skill_Atk_03";

	[Tooltip("판정 범위2", "판정하는 범위2입니다. (스킬공격)")]
	public float Area2Distance = 7;
	[Tooltip("범위2 고정스킬", "범위2에 DecisionPoint만큼 상대방이 머물고 있을경우 고정스킬이 나갑니다.")]
	public string Area2DecisionSkill = "Skill_Atk_03";
	
	[Tooltip("범위 체크 시간", "설정한 시간이 될때마다 범위1인지 범위2인지 체크합니다.")]	
	public float TimeCheckTime = 2;
	[Tooltip("범위 판정 포인트", "범위1 또는 2에 머물고 있을때 카운트됩니다.")]
	public int DecisionPoint = 2;
	
	/// <summary>
	/// 0 means no band, 1 means closer than Area1Distance, and 2 means between Area1Distance and
	/// Area2Distance.
	/// </summary>
	private int areaCheck = 0;
    public int m_AreaCheck
    {
    	get { return areaCheck;}
    	// Runs on every assignment. Band 1 restores the melee distances and cooldown on
    	// enemyAttack, band 2 removes the cooldown, and 0 leaves enemyAttack untouched.
    	set
    	{
    		areaCheck = value;
    		switch(areaCheck)
    		{
    		case 1:
                enemyAttack.MinAttackDistance = MinAttackDistance;
                enemyAttack.MaxAttackDistance = MaxAttackDistance;
                enemyAttack.AttackCoolDown = AttatkCoolTime;
    			Constants.Log("Area1");
    			break;
    		case 2:
                enemyAttack.AttackCoolDown = 0;
    			Constants.Log("Area2");
    			break;
    		}
    	}
    }
	/// <summary>
	/// Skill name handed to AttackStart. It is reset to null when an area-1 attack ends and before
	/// each area-2 selection.
	/// </summary>
	private string	AttackSkill	= string.Empty;
	private bool	isSkill		= false;
	/// <summary>
	/// True while no attack is in flight. TimeCheck only rechecks the area, and FSM only reselects
	/// an area-2 skill, while this is true.
	/// </summary>
	private bool	isEndAttack	= true;
    EnemySkill		enemySkill;
	/// <summary>
	/// Result of the area-2 skill selection. It is passed to Area2Attack by value, so the
	/// assignment inside that method only changes its parameter.
	/// </summary>
	bool Attack = false;
    /// <summary>
    /// Caches the sibling components and takes the parent transform as home, so the object needs a
    /// parent.
    /// </summary>
    private void Awake( )
    {
        enemyAttack 		= GetComponent<EnemyAttack>();
        advancedMovement	= GetComponent<AdvancedMovement>();
        enemyAnimation		= GetComponent<EnemyAnimation>();
        enemySkill			= GetComponent<EnemySkill>();
        home	 			= myTransform.parent.transform;
        enemyAttack.MinAttackDistance = MinAttackDistance;
        enemyAttack.MaxAttackDistance = MaxAttackDistance;
        IsBoss				= true;
    }

    private void OnEnable( )
    {
		// Init runs first so state and the TargetChange coroutine are reset before FSM starts
		// looping.
		Init( );
        StartCoroutine( "FSM" );
	}
    private void OnDisable( )
    {
        // Clearing Alive makes both the FSM and TargetChange loops exit at their next check.
        Alive = false;
        advancedMovement.MoveMeForward(AdvancedMovement.Forwad.none);
    }
    public override void Init( )
    {
        base.Init( );
        state = State.Search;
        // Stops any earlier TargetChange by name, so re-enabling does not leave two copies
        // running.
        StopCoroutine( "TargetChange" );
        if( NonCreateSingleton<MultiDungeonManager>.Instance.IsDungeonPlaying )
        {
			StartCoroutine( "TargetChange");
        }
    }

    protected IEnumerator FSM( )
    {
        // While AIPause is set the boss only idles. While it is down, blown back, dead, stunned or
        // frozen, it skips all decisions but still runs the checks after the switch.
        Alive = true;
        while( Alive )
        {
            if( !AIPause )
            {
                if( !IsDown && !IsBlow && !IsDie && !IsStun && !IsFrozen )
                {
                    TimeCheck( );
                    LookTarget( );
                    // During dungeon play a missing target gets one second of grace, in case a
                    // target arrives meanwhile, before the state falls back to Search.
                    if( target == null && NonCreateSingleton<MultiDungeonManager>.Instance.IsDungeonPlaying )
                    {
                        yield return new WaitForSeconds( 1.0f );
                        if( target == null )
                        {
                            state = State.Search;
                        }
                    }
                    switch( state )
                    {
                    case State.Search:
                        Search( );
                        break;
                    case State.Attack:
                        // A zero band means the target has not been classified yet, so AreaCheck
                        // runs first and the attack starts on a later tick.
                        switch(m_AreaCheck)
                        {
                        case 1:
                            Area1Attack();
                            break;
                        case 2:
                            // A new skill is only chosen after the previous attack ends. Until
                            // then Attack and AttackSkill keep their values, so the running attack
                            // continues. Distances are compared squared: a skill with min 3 and
                            // max 7 at distance 5 checks 25 against 9..49 and is chosen.
                            if(isEndAttack)
                            {
                            	Attack = false;
                            	AttackSkill = null;
								sqrDistance = (target.position - myTransform.position).sqrMagnitude;
								foreach(string skillName in SkillNameList)
								{
									float min, max;
									GetSkillArea(skillName, out min, out max);
									if(sqrDistance >= min*min && sqrDistance <= max*max)
									{
										AttackSkill = skillName;
										Attack = true;
										break;
									}
								}
                            }
                            Area2Attack(Attack);
                            break;
                        default:
                            AreaCheck();
                            break;
                        }
                        break;
                    case State.Retreat:
                        Retreat( );
                        break;
                    case State.Flee:
                        Flee( );
                        break;
                    }
                }
                // Any running attack or skill forces movement to idle, whatever the state.
                if( enemyAttack.IsSkillActive || enemyAttack.IsAttack )
                {
                    advancedMovement.SetState = AdvancedMovement.State.Idle;
                }
                // A lost, untargetable or dead player sends the boss back to Search every tick,
                // even while in Attack.
                if( playerHealth != null )
                {
                    if( playerHealth.IsNotTarget || playerHealth.IsDie )
                    {
                        Search( );
                    }
                }
                else
                {
                    Search( );
                }
            }
            else
            {
                advancedMovement.SetState = AdvancedMovement.State.Idle;
                advancedMovement.MoveMeForward( AdvancedMovement.Forwad.none );
            }
            yield return new WaitForSeconds( 0.002f );
        }
        Alive = false;
    }

    /// <summary>
    /// Keeps walking home while the target is home. It then takes the first in-range Player or
    /// MultiPlayer collider whose health allows targeting. An unusable player is still assigned
    /// before the loop moves on, so the last one seen remains if none qualifies.
    /// </summary>
    protected void Search( )
    {
        if( target == home )
        {
            Move( );
        }
        cols = Physics.OverlapSphere( myTransform.position, Cognizance );
        foreach( Collider col in cols )
        {
            if( col.tag == "Player" || col.tag == "MultiPlayer" )
            {
                target			= col.transform;
                playerHealth	= col.GetComponent<PlayerHealth>( );
                if( !playerHealth.IsNotTarget && !playerHealth.IsDie )
                {
                    sqrDistance		= (target.position - myTransform.position).sqrMagnitude;
                    state			= State.Attack;
                    break;
                }
            }
        }
        // With no player in range, playerHealth keeps its earlier value, so Retreat happens only
        // when that value is missing or unusable.
        if( playerHealth == null || playerHealth.IsNotTarget || playerHealth.IsDie )
        {
            Retreat( );
        }
		SendChangeAIandState();
    }
    /// <summary>
    /// The periodic area check only happens while chasing a player and no attack is running. Any
    /// other target, such as home, clears the band and the count.
    /// </summary>
    protected void TimeCheck( )
    {
        if( target != null )
        {
            switch(target.tag)
            {
            case "Player":
            case "MultiPlayer":
                deltaTimeCheck += Time.deltaTime;
                if( deltaTimeCheck >= TimeCheckTime && isEndAttack )
                {
                    deltaTimeCheck = 0;
                    AreaCheck();
                }		
                break;
            default:
				m_AreaCheck = 0;
				DecisionCount = 0;
                break;
            }
        }
    }
    /// <summary>
    /// Example with Area1Distance 3 and Area2Distance 7: distance 2 gives band 1 and distance 5
    /// gives band 2. A repeat of the same band increments DecisionCount, while a change restarts it
    /// at 1. Between Area2Distance and Cognizance, nothing changes.
    /// </summary>
    protected void AreaCheck()
    {   
        sqrDistance = (target.position - myTransform.position).sqrMagnitude;
        if(sqrDistance < Area2Distance * Area2Distance)
        {
            if(sqrDistance < Area1Distance * Area1Distance)
            {
                if( m_AreaCheck == 1 )
                {
                    DecisionCount++;
                }
                else
                {
                    m_AreaCheck = 1;
                    DecisionCount = 1;
                }
            }
            else
            {
                if( m_AreaCheck == 2 )
                {
                    DecisionCount++;
                }
                else
                {
                    m_AreaCheck = 2;
                    DecisionCount = 1;
                }
            }
        }
        else if(sqrDistance > Cognizance * Cognizance)
        {
            m_AreaCheck = 0;
            DecisionCount = 0;
            state = State.Retreat;
			SendChangeAIandState();
        }
    }
	
    protected void Move( )
    {
        // m_backMove is recomputed on every call. LookTarget reads it on the next tick to face
        // away from a target that is too close.
        m_backMove = false;
        if( !enemyAttack.IsSkillActive && !enemyAttack.IsAttack )
        {
            // A StopMove pause holds the boss still until StopTime seconds have accumulated.
            if( StopMove )
            {
                advancedMovement.MoveMeForward( AdvancedMovement.Forwad.none );
                stopDeltatime += Time.deltaTime;
                if( StopTime <= stopDeltatime )
                {
                    StopMove = false;
                    stopDeltatime = 0;
                }
            }
            else if( target && !IsDie && !IsDown && !IsStun && !IsBlow )
            {
                float distan	= (target.position - myTransform.position).sqrMagnitude;
                dir		= (target.position - myTransform.position).normalized;
                direction		= Vector3.Dot( dir, myTransform.forward );
                if( target == home )
                {
                    // Heading home, it walks only when roughly facing home and more than about
                    // 0.32 units away, since 0.1 is a squared distance.
                    if( direction > FORWARD_DAMP && distan > 0.1f )
                    {
                        advancedMovement.MoveMeForward( AdvancedMovement.Forwad.forward );
                    }
                    else
                    {
                        advancedMovement.MoveMeForward( AdvancedMovement.Forwad.none );
                    }
                }
                else if( direction > FORWARD_DAMP && distan > MaxAttackDistance * MaxAttackDistance )
                {
                    advancedMovement.MoveMeForward( AdvancedMovement.Forwad.forward );
                }
                else if( distan < MinAttackDistance * MinAttackDistance )
                {
                    if( direction < -0.7f )
                    {
                        advancedMovement.MoveMeForward( AdvancedMovement.Forwad.forward );					
                    }
                    else
                    {
                        advancedMovement.MoveMeForward( AdvancedMovement.Forwad.none );
                    }
                    m_backMove	= true;
                }
                else
                {
                    advancedMovement.MoveMeForward( AdvancedMovement.Forwad.none );
                }
                // Once at home the state returns to Search. After IdleTime seconds of standing
                // idle it switches to Flee.
                if( target == home )
                {
                    state			= State.Search;
                    if( advancedMovement.GetState == AdvancedMovement.State.Idle )
                    {
                        deltaIdleTime += Time.deltaTime;
                        if( IdleTime <= deltaIdleTime )
                        {
                            deltaIdleTime	= 0;
                            state			= State.Flee;
                        }
                    }
                }
                else
                {
                    deltaIdleTime = 0;
                }
				SendChangeAIandState();
            }
            else
            {
                advancedMovement.MoveMeForward( AdvancedMovement.Forwad.none );
            }
        }
        else
        {
            advancedMovement.MoveMeForward( AdvancedMovement.Forwad.none );
        }
    }
	
    /// <summary>
    /// Turns the boss horizontally toward the target, or away from it while backing off, at a Slerp
    /// factor of deltaTime * 3. Movement is forced to Run while the heading is more than 2 degrees
    /// from the goal; otherwise the movement lock is released.
    /// </summary>
    protected void LookTarget( )
    {
        if( myTransform != null && target != null && !enemyAttack.IsAttack && !enemyAttack.IsSkillActive )
        {
            if( m_backMove )
            {
                vec		= -(target.position - myTransform.position);
            }
            else
            {
                vec		= target.position - myTransform.position;
            }
            vec.y	= 0;
            if( vec != Vector3.zero )
            {
                rot = Quaternion.LookRotation( vec );
                myTransform.rotation = Quaternion.Slerp( myTransform.rotation, rot, Time.deltaTime * 3 );
				if(rangeCheck(rot.eulerAngles.y, myTransform.rotation.eulerAngles.y, 2f))
				{
					advancedMovement.SetState = AdvancedMovement.State.Run;
				}
				else
				{
					advancedMovement.LockState = false;
				}
            }
        }
    }
	/// <summary>
	/// Returns true when the two values differ by more than range.
	/// </summary>
	private bool rangeCheck(float val, float val2, float range)
	{
		if(Mathf.Abs(val - val2) > range)
			return true;
		return false;
	}

	
    /// <summary>
    /// While an attack is running it is advanced every tick, and a return of 1 or 2 ends it.
    /// Otherwise the fixed area-1 skill is used when DecisionCount is a multiple of DecisionPoint.
    /// Within MaxAttackDistance the boss waits AttackAbleTime before flagging the attack; beyond
    /// that range it chases.
    /// </summary>
    protected void Area1Attack()
    {   
        if( enemyAttack.IsAttack )
        {
            enemyAttack.Target = target;
            int isDone = enemyAttack.AttackStart( AttackSkill, isSkill, false );
            if(2 == isDone || 1 == isDone)
            {
                Constants.Log("공격 끝");
                AttackSkill = null;
                isEndAttack = true;
            }
        }
        else if( !enemyAttack.IsSkillActive )
        {
            if( Area1DecisionSkill != string.Empty && Area1DecisionSkill != null && DecisionCount % DecisionPoint == 0 )
            {
                AttackSkill = Area1DecisionSkill;
                Constants.Log("스킬사용: ",AttackSkill);
                isSkill = true;
            }
            else
            {
                isSkill = false;
            }

            sqrDistance = (target.position - myTransform.position).sqrMagnitude;
            if( sqrDistance < MaxAttackDistance * MaxAttackDistance )
            {
                attackAbleDeltaTime += Time.deltaTime;
                if( attackAbleDeltaTime >= AttackAbleTime )
                {
                    enemyAttack.IsAttack = true;
                    attackAbleDeltaTime = 0;
                    isEndAttack = false;
                }
                advancedMovement.MoveMeForward( AdvancedMovement.Forwad.none ); 
            }
            else
            {
                isEndAttack = true;
                Move();
            }
        }
        SendChangeAIandState();
    }
    /// <summary>
    /// Always starts attacks as skills. The fixed area-2 skill overrides the selection from FSM on
    /// a DecisionPoint multiple. With no skill selected, isEndAttack is set so FSM reselects next
    /// tick. When a skill is selected, the boss moves until SkillAbleTime has passed and then flags
    /// the attack.
    /// </summary>
    protected void Area2Attack(bool Attack)
    {   
        if( enemyAttack.IsAttack )
        {
            enemyAttack.Target = target;
            int isDone = enemyAttack.AttackStart( AttackSkill, true, false );
            if(2 == isDone || 1 == isDone)
            {
                Constants.Log("공격 끝");
                isEndAttack = true;
            }
        }
        else if( !enemyAttack.IsSkillActive )
        {
            if( Area2DecisionSkill != string.Empty && Area2DecisionSkill != null && DecisionCount % DecisionPoint == 0 )
            {
                AttackSkill = Area2DecisionSkill;
				Attack = true;
            }
            else if(AttackSkill == null)
            {
				Attack = false;
				isEndAttack = true;
            }
			
            if( Attack )
            {
                attackAbleDeltaTime += Time.deltaTime;
                if( attackAbleDeltaTime >= SkillAbleTime )
                {
                    enemyAttack.IsAttack = true;
                    attackAbleDeltaTime = 0;
                    advancedMovement.MoveMeForward( AdvancedMovement.Forwad.none ); 
                    isEndAttack = false;
                }
                else
                {
                    Move();			
                }
            }
        }
        SendChangeAIandState();
    }
	
    /// <summary>
    /// Presetting attackAbleDeltaTime to AttackAbleTime means the first area-1 attack after the
    /// boss returns needs no wind-up.
    /// </summary>
    protected void Retreat( )
    {
        enemyAttack.Init();
        attackAbleDeltaTime = AttackAbleTime;
        DecisionCount = 0;
        target = home;
        Move( );
        SendChangeAIandState();
    }
    protected void Flee( )
    {
        advancedMovement.MoveMeForward( AdvancedMovement.Forwad.none );
        // Flee only stops the boss and hands control back to Search.
        state = State.Search;
        SendChangeAIandState();
    }
    
    /// <summary>
    /// Returns 0 and 0 when no skill with this name exists, which only matches when the boss stands
    /// exactly on the target.
    /// </summary>
    private void GetSkillArea(string SkillName, out float min, out float max)
    {
    	min = 0;
    	max = 0;
    	EnemySkillData tempData = enemySkill.SkillList.Find((skillData) =>
    		{
    		if(skillData.SkillName == SkillName)
    			return true;
    		return false;
    		});
    	if(tempData != null)
    	{
    		min = tempData.MinAreaDistance;
    		max = tempData.MaxAreaDistance;
    	}
    }
    /// <summary>
    /// Runs only on the client that controls this monster, every five seconds. Rolls up to 45 keep
    /// the current target, rolls up to 70 switch to the last attacker if it is alive, and higher
    /// rolls pick a random living player within Cognizance.
    /// </summary>
    private IEnumerator TargetChange()
    {
        PlayerHealth tempPlayerHealth = null;
        while( Alive )
        {
            yield return new WaitForSeconds(5.0f); 
            if( !NonCreateSingleton<MultiDungeonManager>.Instance.IsMyPlayerAIMonsterControl(m_myTransform) )
            {
                continue;
            }
            // When the dungeon is not playing and the local player is dead, nothing changes on
            // that pass.
            if( !NonCreateSingleton<MultiDungeonManager>.Instance.IsDungeonPlaying && 
                CharacterManager.Instance.m_PlayerHealth && CharacterManager.Instance.m_PlayerHealth.IsDie )
            {
            }
            else
            {
                int probablily = NGUITools.RandomRange(1, 100);
                if( probablily <= 45 )
                {
                    continue;
                }
                else if( probablily <= 70 )
                {
                    if( enemyAttack.AttackerTF )
                    {
                        tempPlayerHealth = enemyAttack.AttackerTF.GetComponent<PlayerHealth>();
                        if( tempPlayerHealth != null && !tempPlayerHealth.IsDie )
                        {
                            Target               = enemyAttack.AttackerTF;
                            playerHealth        = tempPlayerHealth;
                        }
                    }
                }
                else if( probablily <= 100 )
                {
                    cols = Physics.OverlapSphere(myTransform.position, Cognizance);							
                    List<Transform> searchTargetList = new List<Transform>();
					
                    foreach( Collider col in cols )
                    {
                        if( _IsCheckPlayerByTag(col.tag) )
                        {
                            tempPlayerHealth = col.GetComponent<PlayerHealth>();
                            if( tempPlayerHealth != null && !tempPlayerHealth.IsDie )
                            {
                                searchTargetList.Add(col.transform);
                            }
                        }
                    }

                    if( searchTargetList.Count > 0 )
                    {
                        if( searchTargetList.Count == 1 )
                        {
                            Target               = searchTargetList[0];
                        }
                        else
                        {
                            Target               = searchTargetList[UnityEngine.Random.Range(0,searchTargetList.Count)];
                        }
                        playerHealth            = Target.GetComponent<PlayerHealth>();
                    }
                }
                else if( FirstTarget != null )
                {
                    Target = FirstTarget;
                }
				SendChangeAIandState();
            }
        }
    }
	/// <summary>
	/// Only the controlling client sends, and only when the target differs from the last one sent,
	/// so calling this every tick adds no traffic. The first target ever sent is remembered as
	/// FirstTarget, and that first send is followed by one extra parameterless call.
	/// </summary>
	public void SendChangeAIandState()
	{
		if( NonCreateSingleton<MultiDungeonManager>.Instance.IsDungeonPlaying )
		{
			if( !NonCreateSingleton<MultiDungeonManager>.Instance.IsMyPlayerAIMonsterControl(m_myTransform) )
			{
				return;
			}
			if (FirstTarget == null) {
				FirstTarget = target;
			}
			
			if (target != _preTarget) {
				bool isSetFirstTarget = _preTarget == null;
				_preTarget = target;
				
				NonCreateSingleton<MultiDungeonManager>.Instance.SendDungeonMonsterTargetChange( m_myTransform, target, (byte)state, FirstTarget );
				if (isSetFirstTarget) {
					NonCreateSingleton<MultiDungeonManager>.Instance.SendDungeonMonsterTargetChange ();
				}
			}
		}		

	}
	public void OnBossTargetChange(Transform targetTrans,byte state, Transform firstTarget)
	{
		// A null target means home. _preTarget is set so SendChangeAIandState does not broadcast
		// this received change back.
		target = targetTrans == null ? home : targetTrans;
		if( target != null )
		{
			playerHealth = target.GetComponent<PlayerHealth>();
		}
		else
		{
			playerHealth = null;
		}
		
		_preTarget = target;
		FirstTarget = firstTarget;
		this.state = Constants.ToEnum<State>(state);
	}

	/// <summary>
	/// The numeric values travel as a byte, so they must match on every client.
	/// </summary>
	[System.Serializable]
	protected enum State
	{
		Search = 0,
		Attack = 1,
		Retreat = 2,
		Flee = 3,
	}
}
