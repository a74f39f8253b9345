/*
 * Runs one enemy's attack cycle and takes the hits dealt to it. AttackStart counts attackTimer
 * down and, once allowed, starts either AttackDelay (which plays the attack animation, then checks
 * range and facing in AttackProcess or launches a thrown object) or SkillDelay for a named skill.
 * attackCoroutineCheck keeps a second attack from starting while one of these runs. Damage and
 * ProcessMultiDamage, the latter fed hit by hit from MultiDamage, roll or take the damage, set AI
 * status flags, play hit animations and pass the loss to EnemyHealth, and hits can restart
 * attackTimer and damageTimer, delaying the next attack. StartInit must run before use, Init
 * resets the attack state, and during a multi dungeon the local player's hits and the monster's
 * melee hits are handed to MultiDungeonManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SaveDataNamespace;
using UnityEngine;

public class EnemyAttack : MonoBehaviour
{
    private Transform target;

    /// <summary>
    /// Shared by every enemy; Damage raises it with DownAtk when a downed enemy is hit and with
    /// SkillKill when a skill hit kills, in both cases with a null string and only when a listener
    /// is attached.
    /// </summary>
    public static Action<Constants.QuestEnum.E_CompletionCategory, string> onQuestUpdate;

    /// <summary>
    /// 공격잠금 시간
    /// 몬스터의 공격 이펙트가 공격하자마자 재생되는 것을 막기 위해 쿨 시간을 설정.
    /// </summary>
    [ReadOnly]
    public float attackTimer = 0f;
    /// <summary>
    /// Value attackTimer is reset to after an attack or skill finishes, when the enemy is hit, or
    /// when attacking becomes impossible.
    /// </summary>
    [ReadOnly]
    public float AttackCoolDown = 3f;
    /// <summary>
    /// Copied into damageTimer by hits; while damageTimer is above zero, AttackStart refuses
    /// attacks that are neither skills nor direct.
    /// </summary>
    [TooltipAttribute("공격 불가 시간", "공격을 당했을때 설정된 시간동안 공격을 하지 않습니다.")]
    public float DamageCoolDown = 1f;
    /// <summary>
    /// 최소공격 거리
    /// 이 거리 이내면 불릿타임 발동
    /// </summary>
    [ReadOnly]
    public float MinAttackDistance = 2f;
    /// <summary>
    /// 최대공격 거리
    /// 이 거리 이내면 몬스터가 공격.
    /// </summary>
    [ReadOnly]
    public float MaxAttackDistance = 3f;

    /// <summary>
    /// Wait between starting the attack animation and checking whether the hit lands; the attack is
    /// dropped if the AI is blown, dead, down or stunned by then.
    /// </summary>
    [ReadOnly]
    public float AttackBeforeDelayTime = .5f;
    /// <summary>
    /// Wait after the hit check before IsAttack is cleared and the cooldown restarts.
    /// </summary>
    [ReadOnly]
    public float AttackAfterDelayTime = .5f;

    /// <summary>
    /// Looked up through CharacterManager.GetEffects when a Range-mode enemy attacks; the prefab
    /// needs a first child carrying ColliderAttack.
    /// </summary>
    [TooltipAttribute("던지는 오브젝트", "원거리 몬스터가 던지는 오브젝트 이름입니다.")]
    public string throwObject = "Throw_Skeleton";
    /// <summary>
    /// Counts down in Update and is clamped to 0 there, so AttackStart can compare it with exactly
    /// 0.
    /// </summary>
    private float damageTimer = 0f;

    private Transform myTransform;
    /// <summary>
    /// Child named p_ef_star, found in StartInit; the skill idle effect is parented to it.
    /// </summary>
    private Transform skillIdleTF;

    private EnemyHealth enemyHealth;
    private EnemySkill enemySkill;

    /// <summary>
    /// Holds the current skill effect instance; SkillDelay replaces it, and StopEffect or the end
    /// of a skill destroys it.
    /// </summary>
    private GameObject effect;

    /// <summary>
    /// True from the start of SkillDelay until it finishes or bails out; it blocks IsAttackAble and
    /// makes the last argument to Dmg false.
    /// </summary>
    private bool isSkillActive = false;

    public Transform Target
    {
        get { return target; }
        set { target = value; }
    }

    public bool IsSkillActive
    {
        get { return isSkillActive; }
    }
    /// <summary>
    /// Unit vector from this enemy to the last target that AttackProcess found in range.
    /// </summary>
    Vector3 dir;

    private float sqrDistance;

    /// <summary>
    /// This class only ever sets it to false, when an attack or skill ends or is refused.
    /// </summary>
    private bool isAttack = false;
    public bool IsAttack { get { return isAttack; } set { isAttack = value; } }

    private bool isAttackAble = true;

    /// <summary>
    /// Reading combines the stored flag with a live check of target and AI state; writing stores
    /// only the flag, and writing false also restarts the cooldown at AttackCoolDown.
    /// </summary>
    public bool IsAttackAble
    {
        get
        {
            if (isAttackAble && target && !IsSkillActive && !ai.IsBlow && !ai.IsDie && !ai.IsDown && !ai.IsStun)
            {
                return true;
            }
            return false;
        }
        set
        {
            isAttackAble = value;
            if (!isAttackAble)
            {
                attackTimer = AttackCoolDown;
            }
        }
    }

    private EnemyAnimation enemyAnimation;
    private AI ai;
    private EnemyStatus status;
    private EnemyEffect enemyEffect;
    private PlayerEffect playerEffect;
    //몬스터가 공격할 상대
    private Transform attackerTF;
    /// <summary>
    /// Last non-null attacker passed to Damage or ProcessMultiDamage.
    /// </summary>
    public Transform AttackerTF
    {
        get { return attackerTF; }
    }

    /// <summary>
    /// Looks up the player's PlayerEffect on first use and caches it for the boss skill alert in
    /// SkillDelay.
    /// </summary>
    private PlayerEffect m_playerEffect
    {
        get
        {
            if (playerEffect == null)
            {
                playerEffect = CharacterManager.Instance.Player.GetComponent<PlayerEffect>();
            }
            return playerEffect;
        }
    }
    /// <summary>
    /// 코루틴 함수가 실행 중인지 확인
    /// True : 이미 실행중인 코루틴 함수가 있음
    /// False : 실행중인 코루틴 함수가 없음
    /// </summary>
    private bool attackCoroutineCheck = false;
    /// <summary>
    /// Caches components and copies attack ranges from the AI; AttackStart and Damage read these
    /// fields. Init can run first because it only writes fields and uses the IsAttackAble setter,
    /// not the getter that reads ai.
    /// </summary>
    public void StartInit()
    {
        Init();

        enemyAnimation = GetComponent<EnemyAnimation>();
        enemyHealth = GetComponent<EnemyHealth>();
        enemySkill = GetComponent<EnemySkill>();
        enemyEffect = GetComponent<EnemyEffect>();
        myTransform = transform;
        ai = GetComponent<AI>();

        // If the child is missing, the enemy name is logged as an error.
        if (!CustomizeManager.FindChildWithName(transform, "p_ef_star", out skillIdleTF))
        {
            Constants.LogError(name);
        }

        // Melee and Range modes must be a NormalAI and Boss a BossAI, or the cast throws; other
        // modes keep the inspector values. The 0.1 padding means an AI maximum of 3 admits targets
        // up to 3.1 away.
        switch (ai.mode)
        {
            case AI.AIMode.Melee:
            case AI.AIMode.Range:
                MinAttackDistance = ((NormalAI)ai).MinAttackDistance;
                MaxAttackDistance = ((NormalAI)ai).MaxAttackDistance + 0.1f;
                break;
            case AI.AIMode.Boss:
                MinAttackDistance = ((BossAI)ai).MinAttackDistance;
                MaxAttackDistance = ((BossAI)ai).MaxAttackDistance + 0.1f;
                break;
        }

        status = GetComponent<EnemyStatus>();
    }

    /// <summary>
    /// Resets attack state for reuse; clearing attackCoroutineCheck here lets AttackStart run again
    /// even if an earlier attack coroutine never reached its end.
    /// </summary>
    public void Init()
    {
        IsAttack = false;
        IsAttackAble = true;
        isSkillActive = false;
        attackCoroutineCheck = false;
        damageTimer = 0f;
        attackTimer = 0f;
    }

    /// <summary>
    /// Only damageTimer ticks here; attackTimer ticks only inside AttackStart and SkillDelay.
    /// </summary>
    void Update()
    {
        if (damageTimer > 0)
            damageTimer -= Time.deltaTime;
        if (damageTimer < 0)
            damageTimer = 0f;
    }

    /// <summary>
    /// 몬스터 공격을 실행하는 함수. 필히 IEnumarator를 있는 함수는 따로 실행해줘야 함.(딜레이가 발생하므로)
    /// </summary>
    /// <param name="AttackSkill"></param>
    /// <param name="isSkill"></param>
    /// <returns></returns>
    public int AttackStart(string AttackSkill = null, bool isSkill = false, bool direct = false)
    {
        // Returns 1 when an attack starts, 2 when the enemy cannot attack, and 0 when an attack is
        // already running, the cooldown is not done or a recent hit blocks it. direct skips every
        // check, including the running-attack guard.
        if (!attackCoroutineCheck || direct)
        {
            if (IsAttackAble || direct)
            {
                // The cooldown drops by one frame's deltaTime per call, so it only runs down while
                // this method is called each frame.
                if (attackTimer > 0)
                    attackTimer -= Time.deltaTime;
                if (attackTimer < 0)
                    attackTimer = 0f;
                if (attackTimer == 0f || direct) //공격 쿨다운이 끝나면 공격한다.
                {
                    if (damageTimer == 0f || isSkill || direct)
                    {
                        Attack(AttackSkill);
                        // Parks the counter high so it cannot reach zero soon on its own (6 in a
                        // multi dungeon); AttackDelay and SkillDelay set it to AttackCoolDown when
                        // they finish.
                        attackTimer = 9999;
                        if (MultiDungeonManager.Instance.IsDungeonPlaying)
                            attackTimer = 6;

                        return 1;
                    }
                }
            }
            else
            {
                // The attack flag is cleared and the full cooldown restarts, so a later attack
                // waits AttackCoolDown after the enemy becomes able again.
                Constants.Log("공격불가");
                IsAttack = false;
                attackTimer = AttackCoolDown;
                return 2;
            }
        }

        return 0;
    }

    /// <summary>
    /// Picks a skill by name from EnemySkill.SkillList; a null or unknown name falls back to a
    /// normal attack.
    /// </summary>
    private void Attack(string AttackSkill)
    {
        EnemySkillData temp = enemySkill.SkillList.Find(skillData =>
        {
            if (skillData.SkillName == AttackSkill)
            {
                return true;
            }
            return false;
        });

        if (AttackSkill != null && temp != null) //Skill인지 확인
        {
            // Started by name so that StopEffect can stop it with StopCoroutine("SkillDelay"),
            // which only matches coroutines started through the string overload.
            StartCoroutine("SkillDelay", temp);
        }
        else //일반공격
        {
            StartCoroutine(AttackDelay(false,false));
        }
    }

    /// <summary>
    /// 몬스터가 플레이어에게 데미지를 입히는 함수.
    /// </summary>
    /// <param name="attackerTF">공격자</param>
    /// <param name="criticalDamage">크리티컬 데미지</param>
    /// <param name="criticalPer">크리티컬 확률</param>
    /// <param name="minATK">최소 공격력</param>
    /// <param name="maxATK">최대 공격력</param>
    /// <param name="dir">맞은 위치</param>
    /// <param name="isBlow">날라가는 상태?</param>
    /// <param name="isDownAttack">다운가능?</param>
    /// <param name="isStun">스턴?</param>
    /// <param name="isFrozen">빙결?</param>
    /// <param name="isBurn">화염?</param>
    /// <param name="isSlow">둔화?</param>
    /// <param name="stateRate">맞을 확률. 75 넣으면 75프로</param>
    /// <param name="plusSpeed">앞으로 날라가는 속도</param>
    /// <param name="power"> 공격력을 감소시킬 비율. 0 ~ 1</param>
    /// <param name="aniPlay">넉백 에니메이션 재생 여부</param>
    /// <param name="burnDamage">화염데미지 값</param>
    /// <param name="attackID">Player SkillID</param>
    /// <returns></returns>
    public bool Damage(Transform attackerTF, float criticalDamage, float criticalPer, int minATK, int maxATK, Vector3 dir, bool isBlow = false, bool isDownAttack = false, bool isStun = false, bool isFrozen = false, bool isBurn = false, bool isSlow = false, float stateRate = 0, float plusSpeed = 0, float power = 1, bool aniPlay = true, int burnDamage = 0, int attackID = 0, bool isSkill = false)
    {
        // In a multi dungeon a hit by the local player is not applied here. Its attack ID is sent
        // negated to MultiDungeonManager, as a chain combo below 10000 and as a skill attack
        // otherwise, and false is returned.
        if (MultiDungeonManager.Instance.IsDungeonPlaying && MultiDungeonManager.Instance.playerTransfrom == attackerTF)
        {
            Constants.Log("EnemyAttack.Damage(attackID):", attackID);
            if (attackID < 10000)
                MultiDungeonManager.Instance.SendChainComboAttack(-attackID, 0, 0, myTransform);
            else
                MultiDungeonManager.Instance.SendSkillAttack(-attackID, 0, 0, myTransform);
            return false;
        }

        // Base damage is drawn between minATK and maxATK, before defence and critical scaling.
        int Damage = NGUITools.RandomRange(minATK, maxATK);

        // Dead enemies take nothing; a downed enemy only takes hits flagged isDownAttack.
        if (!ai.IsDie)
        {
            //내려친 공격이거나 다운되지 않은 경우만 공격 받음
            if (isDownAttack || !ai.IsDown)
            {
                if (attackerTF != null)
                {
                    if (attackerTF.tag == "Player")
                    {
                        CameraEffect.ShakeCamera(0.1f, 0.05f, 0f);
                    }
                }

                // power scales the defence subtracted below; it is clamped to 0..1 and 0 is read
                // as 1. Example: Defence 10 with power 0.5 subtracts 5.
                power = Mathf.Clamp01(power);
                if (power == 0)
                {
                    power = 1;
                }

                FriendData friendData = null;
                if (attackerTF != null)
                {
                    this.attackerTF = attackerTF;
                    friendData = attackerTF.GetComponent<FriendData>();
                }
                // A burnDamage of -1 skips defence; the same value also suppresses the SkillKill
                // quest update.
                if (burnDamage != -1)
                    Damage -= Mathf.RoundToInt(status.Defence * power);

                // Bosses, and a roll of 30 or less, take no knockback speed, restart no timers and
                // get no status effects; otherwise both cooldowns restart, delaying this enemy's
                // next attack.
                if (enemyHealth.IsBoss || NGUITools.RandomRange(1, 100) <= 30)
                {
                    plusSpeed = 0f;
                }
                else
                {
                    attackTimer = AttackCoolDown;
                    damageTimer = DamageCoolDown;

                    //상태 이상
                    if (NGUITools.RandomRange(1, 100) <= (int)(stateRate * 100f))
                    {
                        if (isBlow)
                        {
                            ai.IsBlow = true;
                        }

                        if (isStun)
                        {
                            ai.IsStun = true;
                        }

                        if (isSlow)
                        {
                            ai.IsSlow = true;
                        }

                        if (isBurn)
                        {
                            // Burn uses burnDamage, or this hit's damage after defence when
                            // burnDamage is 0.
                            ai.BurnDamage = burnDamage == 0 ? Damage : burnDamage;
                            ai.IsBurn = true;
                        }

                        if (isFrozen)
                        {
                            ai.IsFrozen = true;
                        }
                    }
                }

                // The hit is not critical when the roll exceeds criticalPer * 100, and
                // criticalDamage then becomes 1. Example: criticalPer 0.2 with a roll of 35 gives
                // a normal hit.
                if (NGUITools.RandomRange(1, 100) > (int)(criticalPer * 100f))
                {
                    criticalDamage = 1;
                }

                // Example: 15 rolled, 5 defence and critical 1.5 give RoundToInt(10 * 1.5) = 15.
                // Results of 0 or less become 1, so every landed hit costs at least 1 HP.
                Damage = Mathf.RoundToInt((float)Damage * criticalDamage);
                if (Damage <= 0)
                {
                    Damage = 1;
                }

                // The font follows the final multiplier, so a critical with a multiplier of
                // exactly 1 shows the normal font.
                if (criticalDamage == 1)
                {
                    EffectPoolManager.Instance.ShowEffect("Damage Font", myTransform, Damage.ToString());
                }
                else
                {
                    EffectPoolManager.Instance.ShowEffect("Critical Font", myTransform, Damage.ToString());
                }

                // dir arrives as the hit position, and the push runs from it toward this enemy. It
                // snaps to left or right when GetSwipeDirection classifies it so with tolerance
                // 0.5, and otherwise keeps only its x component.
                Vector3 dirNormal = myTransform.position - dir;
                dirNormal.Normalize();
                FingerGestures.SwipeDirection swipeDir = FingerGestures.GetSwipeDirection(dirNormal, 0.5f);
                switch (swipeDir)
                {
                    case FingerGestures.SwipeDirection.Left:
                        dir = Vector3.left;
                        break;
                    case FingerGestures.SwipeDirection.Right:
                        dir = Vector3.right;
                        break;
                    default:
                        dir = new Vector3(dirNormal.x, 0f, 0f);
                        break;
                }

                if (aniPlay)
                {
                    if (ai.IsDown)
                    {
                        enemyAnimation.DownDmg(friendData);
                    }
                    else
                    {
                        enemyAnimation.Dmg(dir, plusSpeed, friendData, !IsSkillActive);
                    }
                }
                
                // Fires before health is lowered, so it reports every hit on a downed enemy,
                // whether or not it kills.
                if (onQuestUpdate !=null && ai.IsDown)
                    onQuestUpdate(Constants.QuestEnum.E_CompletionCategory.DownAtk, null);

                enemyHealth.AdjustCurrentHealth(-Damage, true);

                // Checked after AdjustCurrentHealth, which sets ai.IsDie when HP reaches 0 outside
                // a multi dungeon, so it reports the skill hit that killed.
                if (onQuestUpdate !=null && isSkill && burnDamage != -1 && ai.IsDie)
                    onQuestUpdate(Constants.QuestEnum.E_CompletionCategory.SkillKill, null);
                return true;
            }
        }

        return false;
    }
    #region MultiDamage
    /// <summary>
    /// Null or empty lists do nothing; the list is copied to an array so later changes to it do not
    /// affect hits already scheduled.
    /// </summary>
    public void MultiDamage(Transform attackerTF, int actCID, List<int> damageList, float damageDelay, bool isCritical, Vector3 dir, bool isBlow, bool isDownAttack, bool isStun, bool isFrozen, bool isBurn, bool isSlow, bool isDead, bool isDeaded, float plusSpeed = 0, float power = 1, bool aniPlay = true, int burnDamage = 0, float totalTime = 0)
    {
        if (damageList == null || damageList.Count <= 0)
            return;
        StartCoroutine(damageConsecutively(attackerTF, actCID, damageList.ToArray(), damageDelay, isCritical, dir, isBlow, isDownAttack, isStun, isFrozen, isBurn, isSlow, isDead, isDeaded, plusSpeed, power, aniPlay, burnDamage, totalTime));
    }

    IEnumerator damageConsecutively(Transform attackerTF, int atkCID, int[] damageList, float damageDelay, bool isCritical, Vector3 dir, bool isBlow, bool isDownAttack, bool isStun, bool isFrozen, bool isBurn, bool isSlow, bool isDead, bool isDeaded, float plusSpeed = 0, float power = 1, bool aniPlay = true, int burnDamage = 0, float totalTime = 0)
    {
        int count = 0;
        int maxCount = 0;
        if(damageList != null)
            maxCount = damageList.Length;
        int damage = 0;
        // Spreads the hits over what remains of totalTime after the first delay. Example:
        // totalTime 1.3, damageDelay 0.3 and 4 hits give 0.25 s between hits; a totalTime of 0
        // uses 0.3 s.
        float waitTime = totalTime == 0 || maxCount == 0? 0.3f : (totalTime - damageDelay)/maxCount;

        while (count != maxCount)
        {
            // Only the first hit waits damageDelay.
            if (count == 0 && damageDelay != 0)
            {
                yield return new WaitForSeconds(damageDelay);
            }
            damage = damageList[count++];
            // Only the last hit carries the critical font, status effects and death flags; earlier
            // hits are sent with all of them false.
            if (count == maxCount)
            {
                ProcessMultiDamage(attackerTF, atkCID, damage, isCritical, dir, isBlow, isDownAttack, isStun, isFrozen, isBurn, isSlow, isDead, isDeaded, plusSpeed, power, aniPlay, burnDamage);
                break;
            }
            else
            {
                ProcessMultiDamage(attackerTF, atkCID, damage, false, dir, false, false, false, false, false, false, false, false, plusSpeed, power, aniPlay, burnDamage);
            }
            yield return new WaitForSeconds(waitTime);
        }
    }
    /// <summary>
    /// Applies one precomputed hit with no random roll, defence or critical math. Whenever the AI
    /// is alive, cooldowns restart and flagged status effects apply without a roll.
    /// </summary>
    public bool ProcessMultiDamage(Transform attackerTF,int atkCID, int damage, bool isCritical, Vector3 dir, bool isBlow, bool isDownAttack, bool isStun, bool isFrozen, bool isBurn, bool isSlow, bool isDead, bool isDeaded, float plusSpeed = 0, float power = 1, bool aniPlay = true, int burnDamage = 0)
    {
        int Damage = damage;

        // isDeaded marks the AI dead before anything else, so the hit is skipped and false is
        // returned.
        if (isDeaded)
            ai.IsDie = true;

        if (!ai.IsDie)
        {
            if (attackerTF != null)
            {
                if (attackerTF.tag == "Player")
                {
                    CameraEffect.ShakeCamera(0.1f, 0.05f, 0f);
                }
            }

            power = Mathf.Clamp01(power);
            if (power == 0)
            {
                power = 1;
            }

            FriendData friendData = null;
            if (attackerTF != null)
            {
                this.attackerTF = attackerTF;
                friendData = attackerTF.GetComponent<FriendData>();
            }

            attackTimer = AttackCoolDown;
            damageTimer = DamageCoolDown;

            #region Status Skill
            // A killing hit (isDead) applies no status effects; the AI is marked dead only after
            // health is lowered.
            if (!isDead)
            {
                if (isBlow)
                {
                    ai.IsBlow = true;
                }

                if (isStun)
                {
                    ai.IsStun = true;
                }

                if (isSlow)
                {
                    ai.IsSlow = true;
                }

                if (isBurn)
                {
                    ai.BurnDamage = burnDamage == 0 ? Damage : burnDamage;
                    ai.IsBurn = true;
                }

                if (isFrozen)
                {
                    ai.IsFrozen = true;
                }
            }
            #endregion
            // Damage numbers go through ShowEffectMulti as a coroutine on this component, with
            // atkCID passed along.
            if (!isCritical)
            {
                StartCoroutine(EffectPoolManager.Instance.ShowEffectMulti("Damage Font", myTransform, Damage.ToString(), atkCID));
            }
            else
            {
                StartCoroutine(EffectPoolManager.Instance.ShowEffectMulti("Critical Font", myTransform, Damage.ToString(), atkCID));
            }

            Vector3 dirNormal = myTransform.position - dir;
            dirNormal.Normalize();
            FingerGestures.SwipeDirection swipeDir = FingerGestures.GetSwipeDirection(dirNormal, 0.5f);
            switch (swipeDir)
            {
                case FingerGestures.SwipeDirection.Left:
                    dir = Vector3.left;
                    break;
                case FingerGestures.SwipeDirection.Right:
                    dir = Vector3.right;
                    break;
                default:
                    dir = new Vector3(dirNormal.x, 0f, 0f);
                    break;
            }

            if (aniPlay)
            {
                if (ai.IsDown)
                {
                    enemyAnimation.DownDmg(friendData);
                }
                else
                {
                    enemyAnimation.Dmg(dir, plusSpeed, friendData, !IsSkillActive);
                }
            }

            enemyHealth.AdjustCurrentHealth(-Damage, true);

            if (isDead)
                ai.IsDie = true;
            return true;
        }
        return false;
    }
    #endregion

    /// <summary>
    /// 실제 몬스터의 애니매이션에 따른 공격 판정.
    /// </summary>
    /// <returns></returns>
    private IEnumerator AttackDelay(bool blow, bool downAttack)
    {
        // Set first so that AttackStart ignores further calls until this coroutine clears the flag
        // on its way out.
        attackCoroutineCheck = true;
        // Range enemies play the throw animation; Melee and Boss play the normal attack.
        if (ai.mode == AI.AIMode.Melee || ai.mode == AI.AIMode.Boss)
        {
            enemyAnimation.Atk();
        }
        else
        {
            enemyAnimation.AtkThrown();
        }

        yield return new WaitForSeconds(AttackBeforeDelayTime);
       
        // An AI that was blown, killed, downed or stunned during the wind-up drops the attack and
        // restarts the cooldown.
        if (ai.IsBlow || ai.IsDie || ai.IsDown || ai.IsStun)
        {
            IsAttack = false;
            attackTimer = AttackCoolDown;
            attackCoroutineCheck = false;
            yield break;
        }

        if (IsAttackAble)
        {
            /// <summary>
            /// 여러명 동시 공격이 있을때 활성화 시켜줄 것.
            /// </summary>
            bool isMultipleAttack = false;
            if (isMultipleAttack)
            {
                List<GameObject> list = new List<GameObject>();
                list.AddRange(GameObject.FindGameObjectsWithTag("Player"));
                list.AddRange(GameObject.FindGameObjectsWithTag("AIPlayer"));
                list.AddRange(GameObject.FindGameObjectsWithTag("InfinityObject"));

                int attackCount = 0;

                foreach (GameObject go in list)
                {
                    if (AttackProcess(go.transform))
                    {
                        attackCount++;
                    }
                }
            }
            else //싱글(플레이어 타겟일때)
            {
                // IsAttackAble has just passed, so target is non-null here; for Range mode this
                // returns false, and the damage comes from the thrown object instead.
                AttackProcess(target);
            }

     
            /// <summary>
            /// 원거리공격(가시덤불),유도형 미사일 공격
            /// (가시덤불은 손->아쿠아렐라 직진하면서 충돌되면 데미지 <- 타격 에니메이션에 넣어도 될듯..)
            /// </summary>
            if (ai.mode == AI.AIMode.Range)
            {
                // Nothing is thrown if GetEffects gives null.
                GameObject go = CharacterManager.Instance.GetEffects(throwObject);

                if (go != null)
                {
                    StartCoroutine(DelayCreateGameobject(0f, go));
                }
            }

            /// <summary>
            /// 일정시간 공격후 딜레이
            /// </summary>
            yield return new WaitForSeconds(AttackAfterDelayTime);
            IsAttack = false;

            // The cooldown restarts only after the after-delay, so the next attack comes at least
            // AttackAfterDelayTime plus AttackCoolDown after the hit check.
            attackTimer = AttackCoolDown;
        }

        attackCoroutineCheck = false;
    }

    /// <summary>
    /// 공격 실행.
    /// </summary>
    /// <param name="target"></param>
    /// <returns>
    /// True : 공격 성공
    /// False : 공격 실패
    /// </returns>
    private bool AttackProcess(Transform target)
    {
        // Compares squared distances to avoid a square root. Example: Min 2 and Max 3.1 accept
        // squared distances from 4 to 9.61.
        sqrDistance = (target.position - myTransform.position).sqrMagnitude;
        if (sqrDistance <= MaxAttackDistance * MaxAttackDistance && sqrDistance >= MinAttackDistance * MinAttackDistance)
        {
            dir = (target.position - myTransform.position).normalized;

            // A dot product above 0.5 means the target lies within 60 degrees of this enemy's
            // forward direction.
            float dot = Vector3.Dot(dir, myTransform.forward);
            if (dot > 0.5f)
            {
                // Only Melee and Boss deal damage here; other modes fall through and return false.
                switch (ai.mode)
                {
                    case AI.AIMode.Melee:
                    case AI.AIMode.Boss:
                        if (target.tag == "Player" || target.tag == "AIPlayer" || target.tag == "MultiPlayer") //타겟이 Player, MultiPlayer일 경우?
                        {
                            // In a multi dungeon, damage to players is queued on
                            // MultiDungeonManager only for monsters it lists as this client's, and
                            // only while the local player is not invincible; false is returned
                            // either way.
                            if (MultiDungeonManager.Instance.IsDungeonPlaying)
                            {
                                if (MultiDungeonManager.Instance.IsMyMonsterAIList(myTransform) && !MultiDungeonManager.Instance.playerTransfrom.GetComponent<PlayerAnimation>().IsInvincible)
                                {
                                    MultiDungeonManager.Instance.AddPlayerNormalDamage(myTransform, target);
                                }
                                return false;
                            }
                            else
                            {
                                // Uses this enemy's status stats, with every flag false and 0 as
                                // the last argument.
                                target.GetComponent<PlayerAttack>().
                                    Damage(myTransform, status.CriticalDamage, status.Critical, status.MinAttackDamage, status.MaxAttackDamage,
                                    false, false, false, false, false, false, 0f);
                            }
                            return true;
                        }
                        else if (target.tag == "InfinityObject" || target.tag == "PlayerLifeObject") //타겟이 제단 오브젝트인 경우
                        {

                            // Altar objects decide through IsDamageAble whether this enemy's tag
                            // may hurt them; true is returned even when they refuse.
                            DamageAbleObjectBase temp = target.GetComponent<DamageAbleObjectBase>();
                            if (temp != null && temp.IsDamageAble(this.tag))
                            {
                                temp.Damage(this);
                            }
                            return true;
                        }
                        break;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Runs a named skill in two stages: the idle animation and effects for IdleDuration, then the
    /// skill effect, movement and animation for SkillDuration.
    /// </summary>
    IEnumerator SkillDelay(EnemySkillData data)
    {
        attackCoroutineCheck = true;

        this.isSkillActive = true;
        GameObject idleEffect = null;

        // Both clips must exist on the Animation component; otherwise the skill is abandoned and
        // both flags are cleared.
        if (GetComponent<Animation>()[data.SkillName] == null || GetComponent<Animation>()[data.SkillIdleName] == null)
        {
            Constants.LogError("스킬 이름 혹은 스킬 아이들 이름의 애니메이션이 존재하는지 확인하세요.\n", data.SkillName, "\n", GetComponent<Animation>()[data.SkillIdleName]);

            attackCoroutineCheck = false;
            this.isSkillActive = false;

            yield break;
        }

        // Both clips go to layer -1, below the default layer 0.
        GetComponent<Animation>()[data.SkillName].layer = -1;
        GetComponent<Animation>()[data.SkillIdleName].layer = -1;
        GetComponent<Animation>().Play(data.SkillIdleName);

        var go = CharacterManager.Instance.GetEffects("EF_B_Skill_Idle");
        if (go != null)
        {
            idleEffect = Instantiate(go) as GameObject;
            var tf = idleEffect.transform;

            tf.parent = skillIdleTF;
            tf.localPosition = Vector3.zero;
            tf.localScale = Vector3.one;
            tf.localRotation = Quaternion.identity;
        }

        // SkillId must be a numeric string, because int.Parse throws on anything else.
        int skillID = int.Parse(data.SkillId);
        if(MultiDungeonManager.Instance.IsDungeonPlaying)
            MultiDungeonManager.Instance.SendDungeonRoomCastMonsterSkill(skillID);

        m_playerEffect.BossSkillAlertEffect();

        go = CharacterManager.Instance.GetEffects(data.SkillIdleEffectName);

        if (go != null)
        {
            effect = Instantiate(go) as GameObject;
            var tf = effect.transform;

            tf.parent = myTransform;
            tf.localPosition = Vector3.zero;
            tf.localRotation = Quaternion.identity;
        }

        float eTime = 0f;
        // Idle stage; if the enemy dies during it, the current effect is destroyed and the
        // coroutine ends, leaving isSkillActive and attackCoroutineCheck for Init to clear.
        while (eTime < data.IdleDuration)
        {
            eTime += Time.deltaTime;
            if (ai.IsDie)
            {
                if (effect)
                    Destroy(effect);
                yield break;
            }
            yield return null;
        }

        if (effect)
        {
            Destroy(effect);
        }
        if (idleEffect)
        {
            Destroy(idleEffect);
        }

        // SKillEffect writes its effect into the shared effect field, replacing the idle effect
        // destroyed just above.
        enemyEffect.SKillEffect(data.SkillEffectName, out effect, data,false);

        // Movement runs as a coroutine on EnemyAnimation, so stopping SkillDelay does not stop it.
        enemyAnimation.StartCoroutine(enemyAnimation.MoveDirection(data.MoveDuration, myTransform.forward, data.MoveSpeed, data.MoveDelay)); //실제로 유닛을 이동.

        float timer = 0f;

        GetComponent<Animation>().Play(data.SkillName);

        // Skill stage: attackTimer ticks down during it but is set to AttackCoolDown once
        // SkillDuration is reached.
        while (true)
        {
            if (timer >= data.SkillDuration)
            {
                attackTimer = AttackCoolDown;
                IsAttack = false;
                break;
            }
            timer += Time.deltaTime; //스킬에니메이션 발동기간
            attackTimer -= Time.deltaTime;

            if (attackTimer < 0f)
                attackTimer = 0f;
            yield return null;
        }

        isSkillActive = false;

        GetComponent<Animation>().Stop(data.SkillName);

        if (effect)
        {
            Destroy(effect);
            effect = null;
        }

        attackCoroutineCheck = false;
    }

    /// <summary>
    /// Stops any SkillDelay started by name and destroys the current effect; isSkillActive and
    /// attackCoroutineCheck keep their values until Init.
    /// </summary>
    public void StopEffect()
    {
        StopCoroutine("SkillDelay");
        if (effect)
        {
            Destroy(effect);
            effect = null;
        }
    }

    IEnumerator DelayCreateGameobject(float time, GameObject gameObject)
    {
        yield return new WaitForSeconds(time);

        // Parenting with zero local position and rotation copies this enemy's pose, and
        // unparenting keeps that world pose while letting the object move on its own.
        GameObject go = Instantiate(gameObject) as GameObject;
        go.transform.parent = myTransform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;

        go.transform.parent = null;
        go.SetActive(true);

        // The prefab's first child must carry ColliderAttack; it is pointed at this enemy and set
        // to hit the Player.
        ColliderAttack colliderAttack = go.transform.GetChild(0).GetComponent<ColliderAttack>();
        colliderAttack.m_EnemyAttack = this;
        colliderAttack.attackTarget = ColliderAttack.AttackTarget.Player;
        colliderAttack.AttackerTF = transform;
    }

    /// <summary>
    /// UI상 보여지는 공격력 계산.
    /// </summary>
    /// <param name="criticalDamage">치명타 데미지</param>
    /// <param name="criticalPer">치명타 확률</param>
    /// <param name="minATK">최소 공격력</param>
    /// <param name="maxATK">최대 공격력</param>
    public void AttackDamageCalc(out float criticalDamage, out float criticalPer, out int minATK, out int maxATK)
    {
        // Copies the raw status values; no defence or random roll is applied.
        minATK = status.MinAttackDamage;
        maxATK = status.MaxAttackDamage;
        criticalDamage = status.CriticalDamage;
        criticalPer = status.Critical;
    }
}
