/*
 * Deals damage when a collider enters this object's trigger, choosing enemy, world-boss, player or
 * trap handling by the bits set in attackTarget. The range from AttackDamageCalc on the attacker's
 * PlayerAttack or EnemyAttack is raised by IncAtkPer, skill values or PVPATK, then scaled by
 * power[poundCnt]. FixedUpdate counts each off-to-on switch of the child collider, so repeated
 * swings use successive power entries, and status effects land only from the last entry on.
 * OnEnable resets that count and the list of enemies a skill has hit. During a multi dungeon, hits
 * are capped by damageMaxCount or sent as network messages.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class ColliderAttack : MonoBehaviour
{
    /// <summary>
    /// Bit flags, so one component can target several groups; OnTriggerEnter tests each bit in a
    /// separate if block, and a single contact can run more than one of them.
    /// </summary>
    [System.FlagsAttribute]
    public enum AttackTarget
    {
        NONE = 0,
        Enemy = 1 << 0,
        Player = 1 << 1,
        ByTrap = 1 << 2,

        /// <summary>
        /// Sets every non-sign bit, so every bit test in OnTriggerEnter passes.
        /// </summary>
        ALL = int.MaxValue,
    }
    /// <summary>
    /// Attacker data for the monster-to-player path, used only when AttackerTF is missing or not
    /// tagged as a player.
    /// </summary>
    EnemyAttack m_enemyAttack;
    /// <summary>
    /// Source of AttackDamageCalc and the OnAttack callback for enemy, world-boss and
    /// player-versus-player hits, and handed to DamageAbleObjectBase.Damage.
    /// </summary>
    PlayerAttack m_playerAttack;
    /// <summary>
    /// 기본 공격인지, 더블 탭으로 사용하는 스킬인지 (2,3,4타)
    /// </summary>
    public bool IsBlow;
    /// <summary>
    /// Down-attack argument for basic hits; skill hits pass the skill's DownAtk, and enemy skills
    /// pass their own IsDownAttack instead.
    /// </summary>
    public bool IsDownAttack;
    /// <summary>
    /// IsStun, IsFrozen, IsBurn, IsSlow and IsBlow are the status flags of basic hits and of
    /// monster hits without a skill; with a non-empty power list they apply only once poundCnt
    /// reaches its last index or goes past it.
    /// </summary>
    public bool IsStun;
    public bool IsFrozen;
    public bool IsBurn;
    public bool IsSlow;
    /// <summary>
    /// Null selects the basic-attack formulas; otherwise the skill's SkillAtk, SkillDam,
    /// MonsterLimit, DownAtk and status flags are used.
    /// </summary>
    SkillData.Active m_activeSkill;
    /// <summary>
    /// Null means a monster's plain attack; otherwise its SkillDamage, IsDownAttack and status
    /// flags drive the monster-to-player path.
    /// </summary>
    EnemySkillData m_enemySkill;
    /// <summary>
    /// 크로스 북이 던지기처럼 플레이어의 이동에 따라 값을 변화시킨다
    /// </summary>
    public float PlusSpeed;

    /// <summary>
    /// Per-swing damage multipliers indexed by poundCnt; past the end, or when the list is empty,
    /// damage is left unscaled and 1 is passed as the multiplier.
    /// </summary>
    public List<float> power;
    /// <summary>
    /// 기본공격 더블 타격시 마지막에 적용될 PlusSpeed
    /// </summary>
    public float FinalPlusSpeed = 0;
    /// <summary>
    /// Fraction of the range's midpoint added to both ends on basic hits; with 10..20 and 0.2 the
    /// midpoint 15 gives +3, so the range becomes 13..23.
    /// </summary>
    public float IncAtkPer;
    /// <summary>
    /// Passed unchanged to every Damage and TrapDamage call.
    /// </summary>
    public float StateRate;

    /// <summary>
    /// Extra fraction applied only when a player hits a player; 0 leaves PvP damage equal to the
    /// normal amount.
    /// </summary>
    public float PVPATK = 0;

    /// <summary>
    /// Transform of whoever owns the attack; compared with the struck collider to skip self-hits,
    /// and its tag decides whether a player or a monster is attacking. It must be set for
    /// DamageAbleObjectBase hits to count.
    /// </summary>
    public Transform AttackerTF;
    /// <summary>
    /// Status handed to TrapDamage when a trap hits a player outside a multi dungeon.
    /// </summary>
    public ObstacleData.E_State e_State;

    /// <summary>
    /// Sent with Damage during a multi dungeon; outside it, the player-target calls pass 0 instead.
    /// </summary>
    public int attackID;
    /// <summary>
    /// Cap on Damage calls made while a multi dungeon is playing; other modes ignore it.
    /// </summary>
    public int damageMaxCount = 3;
    /// <summary>
    /// Enemies already hit by the current skill. The list is cleared each time the object is
    /// enabled.
    /// </summary>
    private List<EnemyObjectData> attackEnemyList = new List<EnemyObjectData>(); // 중복 탐색 제거
    /// <summary>
    /// Counts hit attempts during a multi dungeon, including those over the cap; it is public and
    /// this class never resets it, not even in OnEnable.
    /// </summary>
    public int damageCount;

    public EnemyAttack m_EnemyAttack { get { return m_enemyAttack; } set { m_enemyAttack = value; } }
    public PlayerAttack m_PlayerAttack { get { return m_playerAttack; } set { m_playerAttack = value; } }
    public SkillData.Active m_ActiveSkill { get { return m_activeSkill; } set { m_activeSkill = value; } }
    public EnemySkillData m_EnemySkill { get { return m_enemySkill; } set { m_enemySkill = value; } }
    /// <summary>
    /// When true, OnTriggerEnter returns at once, so the trigger stays in place but deals no
    /// damage.
    /// </summary>
    private bool isNotUseCollider = false;
    public bool IsNotUseCollider { get { return isNotUseCollider; } set { isNotUseCollider = value; } }
    /// <summary>
    /// Defaults to enemies only; combine flags with | to hit several kinds of target.
    /// </summary>
    public AttackTarget attackTarget = AttackTarget.Enemy;

    /// <summary>
    /// Caches the first Collider on this object or its children and records its current enabled
    /// state, so FixedUpdate counts only switches that happen afterwards.
    /// </summary>
    void Start()
    {
        m_collider = GetComponentInChildren<Collider>();
        if (m_collider != null)
        {
            prevColState = m_collider.enabled;
        }
        else
        {
            // Outside a multi dungeon a missing collider is logged as an error; either way the
            // component is disabled, which stops FixedUpdate.
            if(!MultiDungeonManager.Instance.IsDungeonPlaying)
                Constants.LogError(this.name, ": Collider가 존재하지 않습니다");
            this.enabled = false;
        }
    }

    /// <summary>
    /// Number of off-to-on switches of the collider since the last OnEnable, used as the index into
    /// power; a collider that starts disabled and is switched on once gives 1, so the first hit
    /// already uses power[1].
    /// </summary>
    int poundCnt;
    /// <summary>
    /// Runs on every activation, including before Start the first time, so each reuse of the object
    /// starts a new swing sequence with no enemies remembered.
    /// </summary>
    private void OnEnable()
    {
        poundCnt = 0;
        attackEnemyList.Clear();
    }

    /// <summary>
    /// Last enabled state seen for m_collider, compared in FixedUpdate to detect switches.
    /// </summary>
    bool prevColState;
    Collider m_collider;
    /// <summary>
    /// Polls once per physics step, so a collider switched off and back on between two steps is not
    /// counted.
    /// </summary>
    void FixedUpdate()
    {
        if (m_collider != null && m_collider.enabled != prevColState)
        {
            prevColState = m_collider.enabled;
            // Only the rising edge counts; switching the collider off updates prevColState without
            // touching poundCnt.
            if (m_collider.enabled == true)
            {
                poundCnt++;
            }
        }
    }

    /// <summary>
    /// Unity calls this for each collider entering the trigger. The enemy, player and trap blocks
    /// are independent ifs, so one contact can pass through several of them.
    /// </summary>
    void OnTriggerEnter(Collider col)
    {
        if (isNotUseCollider)
            return;
        GameObject colliderObj = col.gameObject;
        Transform colliderTF = col.transform;
        //대미지 입음

        if ((attackTarget & AttackTarget.Enemy) != 0)
        {
            // An object with DamageAbleObjectBase takes precedence over the tag checks; it decides
            // from the attacker's tag whether it can be hit.
            DamageAbleObjectBase damageAbleObject = col.GetComponent<DamageAbleObjectBase>();

            if (damageAbleObject != null)
            {
                // Needs AttackerTF, both for the tag check and to look up the FriendData passed
                // along.
                if (AttackerTF && damageAbleObject.IsDamageAble(AttackerTF.tag))
                {
                    damageAbleObject.Damage(m_playerAttack, AttackerTF.GetComponent<FriendData>());
                }
            }
            else if (col.tag == "Enemy" && AttackerTF != colliderTF)
            {
                // Enemies are resolved through EnemyManager from the collider's GameObject; the
                // tag check and the AttackerTF comparison skip non-enemies and the attacker
                // itself.
                if(EnemyManager.Instance != null)
                {
                    EnemyObjectData data = EnemyManager.Instance.GetEnemy(colliderObj);
                    // A dead enemy ends the whole call, so the later target blocks do not run for
                    // this contact either.
                    if (data.m_AI.IsDie)
                        return;
                    float attackDamage;
                    float damageRDM;
                    int damageRangeMax;
                    int damageRangeMin;
                    // Fills the base damage, the random factor and the integer range that the
                    // steps below adjust in place.
                    m_PlayerAttack.AttackDamageCalc(out attackDamage, out damageRDM, out damageRangeMin, out damageRangeMax);

                    //데미지를 우선 입음
                    if (m_PlayerAttack.OnAttack != null)
                    {
                        // The attacker's OnAttack result sets one status on the enemy AI before
                        // any damage is dealt; Down maps to IsBlow, and other values do nothing.
                        ObstacleData.E_State returnValue = m_PlayerAttack.OnAttack();
                        switch (returnValue)
                        {
                            case ObstacleData.E_State.Stun:
                                data.m_AI.IsStun = true;
                                break;
                            case ObstacleData.E_State.Frozen:
                                data.m_AI.IsFrozen = true;
                                break;
                            case ObstacleData.E_State.Burn:
                                data.m_AI.IsBurn = true;
                                break;
                            case ObstacleData.E_State.Slow:
                                data.m_AI.IsSlow = true;
                                break;
                            case ObstacleData.E_State.Down:
                                data.m_AI.IsBlow = true;
                                break;
                            default:
                                break;
                        }
                    }

                    //더블탭인지 확인
                    if (m_ActiveSkill == null)
                    {
                        // Basic hit: adds IncAtkPer of the midpoint to both ends, keeping the
                        // range's width; 100..200 with 0.1 adds 15, giving 115..215.
                        float tempFloat = (damageRangeMax + damageRangeMin) / 2.0f;
                        int IncAtkPerInt = Mathf.RoundToInt(tempFloat * IncAtkPer);
                        damageRangeMin += IncAtkPerInt;
                        damageRangeMax += IncAtkPerInt;

                        bool isStun = false;
                        bool isFrozen = false;
                        bool isBurn = false;
                        bool isSlow = false;
                        bool isBlow = false;
                        // Scales by the current swing's multiplier; statuses stay off until the
                        // last entry, so with power {1, 1, 1.5} only the third swing can stun.
                        if (poundCnt < power.Count)
                        {
                            damageRangeMin = Mathf.RoundToInt(damageRangeMin * power[poundCnt]);
                            damageRangeMax = Mathf.RoundToInt(damageRangeMax * power[poundCnt]);
                            if (poundCnt == power.Count - 1)
                            {
                                isFrozen = IsFrozen;
                                isStun = IsStun;
                                isBurn = IsBurn;
                                isSlow = IsSlow;
                                isBlow = IsBlow;
                            }
                        }
                        else
                        {
                            // Past the list, or with an empty list, every hit carries the status
                            // flags and is left unscaled.
                            isFrozen = IsFrozen;
                            isStun = IsStun;
                            isBurn = IsBurn;
                            isSlow = IsSlow;
                            isBlow = IsBlow;
                        }

                        // During a multi dungeon only the first damageMaxCount hits are sent; the
                        // counter still rises on each hit beyond that.
                        if (MultiDungeonManager.Instance.IsDungeonPlaying)
                        {
                            Constants.Log("OnTriggerEnter.damageCount:", damageCount);
                            if (damageCount < damageMaxCount)
                            {
                                data.m_EnemyAttack.Damage(AttackerTF, attackDamage, damageRDM, damageRangeMin, damageRangeMax, m_PlayerAttack.transform.position,
                                        isBlow, IsDownAttack, isStun, isFrozen, isBurn, isSlow,
                                        StateRate, PlusSpeed, poundCnt >= 0 && poundCnt < power.Count ? power[poundCnt] : 1, true, 0, attackID, false);
                            }
                            damageCount++;
                        }
                        else
                        {
                            data.m_EnemyAttack.Damage(AttackerTF, attackDamage, damageRDM, damageRangeMin, damageRangeMax, m_PlayerAttack.transform.position,
                                    isBlow, IsDownAttack, isStun, isFrozen, isBurn, isSlow,
                                    StateRate, PlusSpeed, poundCnt >= 0 && poundCnt < power.Count ? power[poundCnt] : 1, true, 0, attackID, false);
                        }
                    }
                    else
                    {
                        // MonsterLimit 0 means no limit; otherwise an enemy already hit always
                        // passes, and new ones are admitted until the list holds MonsterLimit
                        // entries. With a limit of 2, the first two enemies touched can be hit on
                        // every swing and a third is ignored.
                        if (attackEnemyList.Contains(data) || m_ActiveSkill.MonsterLimit == 0 || m_ActiveSkill.MonsterLimit > attackEnemyList.Count)
                        {
                            if (!attackEnemyList.Contains(data))
                            {
                                // Recorded before the knockdown check, so a downed enemy that the
                                // skill cannot hit still takes one of the MonsterLimit slots.
                                attackEnemyList.Add(data);
                            }
                            // Downed enemies are hit only by skills with DownAtk.
                            if ((data.m_AI.IsDown && m_ActiveSkill.DownAtk) || !data.m_AI.IsDown)
                            {
                                // Skill hit: each end grows by SkillAtk of itself plus a flat
                                // SkillDam; 100 with SkillAtk 0.5 and SkillDam 20 becomes 100 + 50
                                // + 20 = 170, and a power entry of 1.2 then makes 204.
                                damageRangeMin += Mathf.RoundToInt(damageRangeMin * m_ActiveSkill.SkillAtk) + m_ActiveSkill.SkillDam;
                                damageRangeMax += Mathf.RoundToInt(damageRangeMax * m_ActiveSkill.SkillAtk) + m_ActiveSkill.SkillDam;

                                bool isStun = false;
                                bool isFrozen = false;
                                bool isBurn = false;
                                bool isSlow = false;
                                bool isBlow = false;
                                if (poundCnt < power.Count)
                                {
                                    damageRangeMin = Mathf.RoundToInt(damageRangeMin * power[poundCnt]);
                                    damageRangeMax = Mathf.RoundToInt(damageRangeMax * power[poundCnt]);
                                    if (poundCnt == power.Count - 1)
                                    {
                                        isFrozen = m_ActiveSkill.Frozen;
                                        isStun = m_ActiveSkill.Stun;
                                        isBurn = m_ActiveSkill.Burn;
                                        isSlow = m_ActiveSkill.Slow;
                                        isBlow = m_ActiveSkill.Blow;
                                    }
                                }
                                else
                                {
                                    isFrozen = m_ActiveSkill.Frozen;
                                    isStun = m_ActiveSkill.Stun;
                                    isBurn = m_ActiveSkill.Burn;
                                    isSlow = m_ActiveSkill.Slow;
                                    isBlow = m_ActiveSkill.Blow;
                                }
                                
                                // Same cap as the basic path; the skill call differs by passing
                                // SkillDam and true as the last argument.
                                if (MultiDungeonManager.Instance.IsDungeonPlaying)
                                {
                                    Constants.Log("OnTriggerEnter.damageCount:", damageCount);
                                    if (damageCount < damageMaxCount)
                                    {
                                        data.m_EnemyAttack.Damage(AttackerTF, attackDamage, damageRDM, damageRangeMin, damageRangeMax, m_PlayerAttack.transform.position,
                                                isBlow, m_ActiveSkill.DownAtk, isStun, isFrozen, isBurn, isSlow,
                                                StateRate, PlusSpeed, poundCnt >= 0 && poundCnt < power.Count ? power[poundCnt] : 1, true, m_ActiveSkill.SkillDam, attackID, true);
                                    }
                                    damageCount++;
                                }
                                else
                                {
                                    data.m_EnemyAttack.Damage(AttackerTF, attackDamage, damageRDM, damageRangeMin, damageRangeMax, m_PlayerAttack.transform.position,
                                        isBlow, m_ActiveSkill.DownAtk, isStun, isFrozen, isBurn, isSlow,
                                        StateRate, PlusSpeed, poundCnt >= 0 && poundCnt < power.Count ? power[poundCnt] : 1, true, m_ActiveSkill.SkillDam, attackID, true);
                                }
                            }
                        }
                    }
                }
            }
            else if (col.tag == "WorldBoss")
            {
                // World bosses get damage only: no death check, no OnAttack status, no
                // MonsterLimit and no multi-dungeon cap.
                WorldBossHealth m_WorldBossHealth = col.GetComponent<WorldBossHealth>();
                float attackDamage;
                float damageRDM;
                int damageRangeMax;
                int damageRangeMin;
                m_PlayerAttack.AttackDamageCalc(out attackDamage, out damageRDM, out damageRangeMin, out damageRangeMax);

                // Same range formulas as the enemy path, basic or skill, followed by the power
                // scaling.
                if (m_ActiveSkill == null)
                {

                    float tempFloat = (damageRangeMax + damageRangeMin) / 2.0f;
                    int IncAtkPerInt = Mathf.RoundToInt(tempFloat * IncAtkPer);
                    damageRangeMin += IncAtkPerInt;
                    damageRangeMax += IncAtkPerInt;

                    if (poundCnt < power.Count)
                    {
                        damageRangeMin = Mathf.RoundToInt(damageRangeMin * power[poundCnt]);
                        damageRangeMax = Mathf.RoundToInt(damageRangeMax * power[poundCnt]);
                    }
                }
                else
                {
                    damageRangeMin += Mathf.RoundToInt(damageRangeMin * m_ActiveSkill.SkillAtk) + m_ActiveSkill.SkillDam;
                    damageRangeMax += Mathf.RoundToInt(damageRangeMax * m_ActiveSkill.SkillAtk) + m_ActiveSkill.SkillDam;

                    if (poundCnt < power.Count)
                    {
                        damageRangeMin = Mathf.RoundToInt(damageRangeMin * power[poundCnt]);
                        damageRangeMax = Mathf.RoundToInt(damageRangeMax * power[poundCnt]);
                    }
                }
                // Unlike the enemy calls, this one receives no attacker position, status flags or
                // attack id.
                m_WorldBossHealth.Damage(AttackerTF, attackDamage, damageRDM, damageRangeMin, damageRangeMax, 
                    poundCnt >= 0 && poundCnt < power.Count ? power[poundCnt] : 1);
            }
        }
        // Player targets: DamageAbleObjectBase objects again come first, then tagged players hit
        // by either another player or a monster.
        if ((attackTarget & AttackTarget.Player) != 0)
        {
            // Checked afresh here, so with both Enemy and Player set, such an object is offered
            // damage once per block.
            DamageAbleObjectBase damageAbleObject = col.GetComponent<DamageAbleObjectBase>();

            if (damageAbleObject != null)
            {
                if (AttackerTF && damageAbleObject.IsDamageAble(AttackerTF.tag))
                {
                    damageAbleObject.Damage(m_playerAttack, AttackerTF.GetComponent<FriendData>());
                }
            }
            // 플레이어 일 때
            else if(col.tag == "Player" || col.tag == "AIPlayer" || col.tag == "MultiPlayer")
            {
                // Skips the attacker itself and dead players; the target is expected to carry
                // PlayerHealth, PlayerAttack and PlayerAnimation.
                if (AttackerTF != colliderTF && !col.GetComponent<PlayerHealth>().IsDie)
                {
                    PlayerAttack colliderPlayerAttack = col.GetComponent<PlayerAttack>();
                    PlayerAnimation colliderPlayerAnimation = col.GetComponent<PlayerAnimation>();
                    float attackDamage;
                    float damageRDM;
                    int damageRangeMax;
                    int damageRangeMin;
                    bool isPlayerAttacker = false;
                    if (AttackerTF != null)
                    {
                        // An attacker tagged as a player makes this a player-versus-player hit;
                        // any other attacker, or none, falls through to the monster path below.
                        if (AttackerTF.tag == "Player" || AttackerTF.tag == "AIPlayer" || AttackerTF.tag == "MultiPlayer")
                        {
                            // 공격자가 무기일 때
                            if (m_PlayerAttack.OnAttack != null)
                            {
                                // As on enemies, the weapon's OnAttack result sets one status,
                                // here on the target's PlayerAnimation, with Down mapping to
                                // IsKnockDown.
                                ObstacleData.E_State returnValue = m_PlayerAttack.OnAttack();
                                switch (returnValue)
                                {
                                    case ObstacleData.E_State.Stun:
                                        colliderPlayerAnimation.IsStun = true;
                                        break;
                                    case ObstacleData.E_State.Frozen:
                                        colliderPlayerAnimation.IsFrozen = true;
                                        break;
                                    case ObstacleData.E_State.Burn:
                                        colliderPlayerAnimation.IsBurn = true;
                                        break;
                                    case ObstacleData.E_State.Slow:
                                        colliderPlayerAnimation.IsSlow = true;
                                        break;
                                    case ObstacleData.E_State.Down:
                                        colliderPlayerAnimation.IsKnockDown = true;
                                        break;
                                    default:
                                        break;
                                }
                            }

                            m_PlayerAttack.AttackDamageCalc(out attackDamage, out damageRDM, out damageRangeMin, out damageRangeMax);
                            if (m_ActiveSkill == null)
                            {
                                float tempFloat = (damageRangeMax + damageRangeMin) / 2.0f;
                                // Logs the basic and PvP values unrounded; the lines after compute
                                // the rounded values that are actually used.
                                Constants.Log("기본 공격력: ", (damageRangeMin + tempFloat * IncAtkPer), ", PVP 적용 공격력: ", (damageRangeMin + (tempFloat * IncAtkPer) + ((damageRangeMin + (tempFloat * IncAtkPer)) * PVPATK)));
                                int IncAtkPerInt = Mathf.RoundToInt(tempFloat * IncAtkPer);
                                damageRangeMin += IncAtkPerInt;
                                // PVPATK is applied after IncAtkPer: 100..200 with IncAtkPer 0.1
                                // and PVPATK 0.2 goes to 115..215, then to 138..258.
                                damageRangeMin += Mathf.RoundToInt(damageRangeMin * PVPATK);
                                damageRangeMax += IncAtkPerInt;
                                damageRangeMax += Mathf.RoundToInt(damageRangeMax * PVPATK);

                                bool isStun = false;
                                bool isFrozen = false;
                                bool isBurn = false;
                                bool isSlow = false;
                                bool isBlow = false;
                                if (poundCnt < power.Count)
                                {
                                    damageRangeMin = Mathf.RoundToInt(damageRangeMin * power[poundCnt]);
                                    damageRangeMax = Mathf.RoundToInt(damageRangeMax * power[poundCnt]);
                                    if (poundCnt == power.Count - 1)
                                    {
                                        isFrozen = IsFrozen;
                                        isStun = IsStun;
                                        isBurn = IsBurn;
                                        isSlow = IsSlow;
                                        isBlow = IsBlow;
                                        if (FinalPlusSpeed != 0)
                                        {
                                            PlusSpeed = FinalPlusSpeed; // 갑자기 속도가 빨라지면 방패에 안 막히는 현상이 발생하니 마지막 타격에만 FinalPlusSpeed로 대체
                                        }
                                    }
                                }
                                else
                                {
                                    isStun = IsStun;
                                    isFrozen = IsFrozen;
                                    isBurn = IsBurn;
                                    isSlow = IsSlow;
                                    isBlow = IsBlow;
                                    if (FinalPlusSpeed != 0)
                                    {
                                        PlusSpeed = FinalPlusSpeed; // 갑자기 속도가 빨라지면 방패에 안 막히는 현상이 발생하니 마지막 타격에만 FinalPlusSpeed로 대체
                                    }
                                }

                                // Capped the same way as the enemy path.
                                if (MultiDungeonManager.Instance.IsDungeonPlaying)
                                {
                                    Constants.Log("OnTriggerEnter.damageCount:", damageCount);
                                    if (damageCount < damageMaxCount)
                                    {
                                        colliderPlayerAttack.Damage(AttackerTF, attackDamage, damageRDM, damageRangeMin, damageRangeMax, IsDownAttack, isStun, isFrozen, isBurn, isSlow, isBlow,
                                            StateRate, poundCnt >= 0 && poundCnt < power.Count ? power[poundCnt] : 1, true, false, false, false, 0, attackID);
                                    }
                                    damageCount++;
                                }
                                else
                                {
                                    // Outside a multi dungeon the attack id argument is 0.
                                    colliderPlayerAttack.Damage(AttackerTF, attackDamage, damageRDM, damageRangeMin, damageRangeMax, IsDownAttack, isStun, isFrozen, isBurn, isSlow, isBlow,
                                        StateRate, poundCnt >= 0 && poundCnt < power.Count ? power[poundCnt] : 1, true, false, false, false, 0, 0);
                                }
                            }
                            else
                            {
                                // A knocked-down player is hit by a skill only if the skill has
                                // DownAtk.
                                if (!colliderPlayerAnimation.IsKnockDown || (colliderPlayerAnimation.IsKnockDown && m_ActiveSkill.DownAtk))
                                {
                                    Constants.Log("기본 스킬 대미지: ", (damageRangeMin + (Mathf.RoundToInt(damageRangeMin * m_ActiveSkill.SkillAtk) + m_ActiveSkill.SkillDam)), 
                                        ", PVP 적용 스킬 대미지: ", (damageRangeMin + Mathf.RoundToInt((damageRangeMin * m_ActiveSkill.SkillAtk) + ((damageRangeMin * m_ActiveSkill.SkillAtk) * PVPATK)) + m_ActiveSkill.SkillDam));
                                    // PVPATK boosts only the SkillAtk share, not the base or
                                    // SkillDam: 100 with SkillAtk 0.5, PVPATK 0.2 and SkillDam 20
                                    // gives 100 + round(50 + 10) + 20 = 180.
                                    damageRangeMin += Mathf.RoundToInt(damageRangeMin * m_ActiveSkill.SkillAtk + damageRangeMin * m_ActiveSkill.SkillAtk * PVPATK) + m_ActiveSkill.SkillDam;
                                    damageRangeMax += Mathf.RoundToInt(damageRangeMax * m_ActiveSkill.SkillAtk + damageRangeMax * m_ActiveSkill.SkillAtk * PVPATK) + m_ActiveSkill.SkillDam;

                                    bool isStun = false;
                                    bool isFrozen = false;
                                    bool isBurn = false;
                                    bool isSlow = false;
                                    bool isBlow = false;
                                    if (poundCnt < power.Count)
                                    {
                                        damageRangeMin = Mathf.RoundToInt(damageRangeMin * power[poundCnt]);
                                        damageRangeMax = Mathf.RoundToInt(damageRangeMax * power[poundCnt]);
                                        if (poundCnt == power.Count - 1)
                                        {
                                            isFrozen = m_ActiveSkill.Frozen;
                                            isStun = m_ActiveSkill.Stun;
                                            isBurn = m_ActiveSkill.Burn;
                                            isSlow = m_ActiveSkill.Slow;
                                            isBlow = m_ActiveSkill.Blow;
                                        }
                                    }
                                    else
                                    {
                                        isFrozen = m_ActiveSkill.Frozen;
                                        isStun = m_ActiveSkill.Stun;
                                        isBurn = m_ActiveSkill.Burn;
                                        isSlow = m_ActiveSkill.Slow;
                                        isBlow = m_ActiveSkill.Blow;
                                    }
                                    if (MultiDungeonManager.Instance.IsDungeonPlaying)
                                    {
                                        Constants.Log("OnTriggerEnter.damageCount:", damageCount);
                                        if (damageCount < damageMaxCount)
                                        {
                                            colliderPlayerAttack.Damage(AttackerTF, attackDamage, damageRDM, damageRangeMin, damageRangeMax, m_ActiveSkill.DownAtk, isStun, isFrozen, isBurn, isSlow, isBlow,
                                            StateRate, poundCnt >= 0 && poundCnt < power.Count ? power[poundCnt] : 1, true, false, false, false, m_ActiveSkill.SkillDam, attackID);
                                        }
                                        damageCount++;
                                    }
                                    else
                                    {
                                        colliderPlayerAttack.Damage(AttackerTF, attackDamage, damageRDM, damageRangeMin, damageRangeMax, m_ActiveSkill.DownAtk, isStun, isFrozen, isBurn, isSlow, isBlow,
                                            StateRate, poundCnt >= 0 && poundCnt < power.Count ? power[poundCnt] : 1, true, false, false, false, m_ActiveSkill.SkillDam, 0);
                                    }
                                }
                            }
                            // Marks the hit as handled so the monster path is skipped, whether or
                            // not the knockdown check let damage through.
                            isPlayerAttacker = true;
                        }
                    }
                    // Monster-to-player damage needs m_EnemyAttack; with no player attacker and no
                    // EnemyAttack, nothing happens.
                    if (!isPlayerAttacker && m_EnemyAttack != null)
                    {
                        // 몬스터가 입힌 대미지
                        if (m_EnemySkill == null)
                        {
                            m_EnemyAttack.AttackDamageCalc(out attackDamage, out damageRDM, out damageRangeMin, out damageRangeMax);
                            // A plain monster hit uses this component's own flags, applies no
                            // power scaling and passes 0 as the multiplier.
                            colliderPlayerAttack.Damage(AttackerTF, attackDamage, damageRDM, damageRangeMin, damageRangeMax, IsDownAttack, IsStun, IsFrozen, IsBurn, IsSlow, IsBlow,
                                StateRate, 0, true, false, false, false, 0, 0);
                        }
                        else
                        {
                            m_EnemyAttack.AttackDamageCalc(out attackDamage, out damageRDM, out damageRangeMin, out damageRangeMax);
                            // Knocked-down players are hit by a monster skill only if it has
                            // IsDownAttack.
                            if (!colliderPlayerAnimation.IsKnockDown || (colliderPlayerAnimation.IsKnockDown && m_EnemySkill.IsDownAttack))
                            {
                                // The skill adds a flat SkillDamage to both ends before power
                                // scaling, with no multiplier term.
                                damageRangeMin += m_EnemySkill.SkillDamage;
                                damageRangeMax += m_EnemySkill.SkillDamage;

                                bool isStun = false;
                                bool isFrozen = false;
                                bool isBurn = false;
                                bool isSlow = false;
                                bool isBlow = false;
                                if (poundCnt < power.Count)
                                {
                                    damageRangeMin = Mathf.RoundToInt(damageRangeMin * power[poundCnt]);
                                    damageRangeMax = Mathf.RoundToInt(damageRangeMax * power[poundCnt]);
                                    if (poundCnt == power.Count - 1)
                                    {
                                        isFrozen = m_EnemySkill.IsFrozen;
                                        isStun = m_EnemySkill.IsStun;
                                        isBurn = m_EnemySkill.IsBurn;
                                        isSlow = m_EnemySkill.IsSlow;
                                        isBlow = m_EnemySkill.IsDown;
                                        if (FinalPlusSpeed != 0)
                                        {
                                            PlusSpeed = FinalPlusSpeed; // 갑자기 속도가 빨라지면 방패에 안 막히는 현상이 발생하니 마지막 타격에만 FinalPlusSpeed로 대체
                                        }
                                    }
                                }
                                else
                                {
                                    isStun = m_EnemySkill.IsStun;
                                    isFrozen = m_EnemySkill.IsFrozen;
                                    isBurn = m_EnemySkill.IsBurn;
                                    isSlow = m_EnemySkill.IsSlow;
                                    isBlow = m_EnemySkill.IsDown;
                                    if (FinalPlusSpeed != 0)
                                    {
                                        PlusSpeed = FinalPlusSpeed; // 갑자기 속도가 빨라지면 방패에 안 막히는 현상이 발생하니 마지막 타격에만 FinalPlusSpeed로 대체
                                    }
                                }

                                // In a multi dungeon, a target not tagged MultiPlayer is reported
                                // over the network with the monster, the target and the skill id
                                // instead of being damaged here; a MultiPlayer target, or any
                                // target outside a dungeon, takes the damage locally.
                                if (MultiDungeonManager.Instance.IsDungeonPlaying && col.tag != "MultiPlayer")
                                {
                                    // int.Parse throws FormatException on a non-numeric SkillId,
                                    // which ends this call.
                                    short skillId = (short)(int.Parse(m_enemySkill.SkillId));
                                    MultiDungeonManager.Instance.SendDungeonRoomMonsterSkill(m_EnemyAttack.transform, new List<Transform>() { colliderPlayerAttack.transform }, skillId);
                                }
                                else
                                {
                                    colliderPlayerAttack.Damage(AttackerTF, attackDamage, damageRDM, damageRangeMin, damageRangeMax, m_EnemySkill.IsDownAttack, isStun, isFrozen, isBurn, isSlow, isBlow,
                                    StateRate, poundCnt >= 0 && poundCnt < power.Count ? power[poundCnt] : 1, true, false, false, false, m_EnemySkill.SkillDamage, 0);
                                }
                            }
                        }
                        
                    }
                }
            }
        }
        // Trap hits affect only the Player and AIPlayer tags, not MultiPlayer, and skip dead
        // players.
        if((attackTarget & AttackTarget.ByTrap) != 0)
        {
            if(col.tag == "Player" || col.tag == "AIPlayer")
            {
                if(!col.GetComponent<PlayerHealth>().IsDie)
                {
                    PlayerAttack colliderPlayerAttack = col.GetComponent<PlayerAttack>();
                    if(MultiDungeonManager.Instance.IsDungeonPlaying)
                    {
                        // In a multi dungeon the trap hit is reported with this object's
                        // transform, and nothing is applied locally.
                        MultiDungeonManager.Instance.SendMissionNewtworkAttackTrap(this.transform);
                        return;
                    }
                    // Locally, the trap passes only StateRate and e_State; no damage range is
                    // computed here.
                    colliderPlayerAttack.TrapDamage(StateRate, e_State);
                }
            }
        }
    }
}
