/*
 * Wraps one spawned enemy or trap GameObject, caches its renderers and the gameplay components
 * found by its tag, and then pushes stage table data into them. The constructor gathers everything
 * once. SetMonsterAIData copies AI, attack, recovery and skill settings, resolving skill ids
 * through StageDataManager. SetQuestSystemData then lets quest data adjust some of those same
 * fields in place, and StartInit runs the attack and status initialisers. SetMonsterAIData
 * overwrites the monster type and AI fields and is the only place bossAI is assigned, so it must
 * run before SetQuestSystemData for the quest adjustments to stick and for the boss recovery part
 * to run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Monster Object class
/// </summary>
[Serializable]
public class EnemyObjectData
{
    [SerializeField]
    private Transform myTransform;
    [SerializeField]
    private GameObject myGameObject;
    [SerializeField]
    private List<SkinnedMeshRenderer> skinnedMeshRendererList = new List<SkinnedMeshRenderer>();
    [SerializeField]
    private List<MeshRenderer> meshRendererList = new List<MeshRenderer>();
    private string objName;

    /// <summary>
    /// Expects the object to have a parent: ObjName comes from the parent's name, and for "Enemy"
    /// objects the StageMonster is also read from the parent. GetComponentsInChildren includes the
    /// object itself, so its own renderers are added to the lists as well.
    /// </summary>
    public EnemyObjectData(GameObject enemy)
    {
        myGameObject = enemy;
        myTransform = enemy.transform;
        ObjName = myTransform.parent.name;
        
        // The Contains guard keeps each renderer at most once in the list.
        foreach(var mr in enemy.GetComponentsInChildren<MeshRenderer>())
        {
            if(!this.m_MeshRendererList.Contains(mr))
            {
                this.m_MeshRendererList.Add(mr);
            }
        }

        foreach(var smr in enemy.GetComponentsInChildren<SkinnedMeshRenderer>())
        {
            if(!this.m_SkinnedMeshRendererList.Contains(smr))
            {
                this.m_SkinnedMeshRendererList.Add(smr);
            }
        }

        // Only the "Enemy" and "Trap" tags fill component fields. Any other tag leaves them all
        // null, so the Set methods do nothing and StartInit only logs.
        switch(enemy.tag)
        {
            case "Enemy":
                m_ai = enemy.GetComponent<AI>();
                enemyAttack = enemy.GetComponent<EnemyAttack>();
                advancedMovement = enemy.GetComponent<AdvancedMovement>();
                enemyHealth = enemy.GetComponent<EnemyHealth>();
                enemyStatus = enemy.GetComponent<EnemyStatus>();
                enemySkill = enemy.GetComponent<EnemySkill>();
                this.m_StageMonster = enemy.transform.parent.GetComponent<StageMonster>();
                break;

            // Traps get no AI, attack, health, status or skill components, so those fields stay
            // null for them.
            case "Trap":
                obstacle = enemy.GetComponent<Obstacle>();
                obstacleDoor = enemy.GetComponent<ObstacleDoor>();
                break;
        }
    }

    public Transform m_Transform { get { return this.myTransform; } }
    public GameObject m_GameObject { get { return this.myGameObject; } }

    public List<SkinnedMeshRenderer> m_SkinnedMeshRendererList { get { return this.skinnedMeshRendererList; } }
    public List<MeshRenderer> m_MeshRendererList { get { return this.meshRendererList; } }

    /// <summary>
    /// Assigned only for "Enemy" objects in the constructor; it stays null for traps.
    /// </summary>
    public StageMonster m_StageMonster { get; private set; }

    public string ObjName
    {
        get
        {
            return objName;
        }
        // Strips every "(Clone)" occurrence, so instantiated copies keep the plain name: for
        // example, "Goblin(Clone)" becomes "Goblin".
        private set
        {
            if(value.Contains("(Clone)"))
            {
                objName = value.Replace("(Clone)", string.Empty);
                return;
            }

            objName = value;
        }
    }

    public AI m_AI { get { return this.m_ai; } }
    public AdvancedMovement m_AdvancedMovement { get { return this.advancedMovement; } }
    public EnemyAttack m_EnemyAttack { get { return this.enemyAttack; } }
    public Obstacle m_Obstacle { get { return this.obstacle; } }
    public ObstacleDoor m_ObstacleDoor { get { return this.obstacleDoor; } }

    [SerializeField]
    private AI m_ai;

    [SerializeField]
    private AdvancedMovement advancedMovement;

    [SerializeField]
    private EnemyAttack enemyAttack;

    [SerializeField]
    private Obstacle obstacle;

    [SerializeField]
    private ObstacleDoor obstacleDoor;

    private EnemyHealth enemyHealth;
    private EnemyStatus enemyStatus;
    private EnemySkill enemySkill;

    private PhaseChange phaseChange;
    private NormalAI normalAI;
    private BossAI bossAI;
    
    #region public
    /// <summary>
    /// Silently ignored when the object has no EnemyStatus, as with traps.
    /// </summary>
    public void SetLevel(int level)
    {
        if (enemyStatus != null)
            enemyStatus.Level = level;
    }

    public void SetEnemyName(string name)
    {
        if(enemyStatus != null)
        {
            enemyStatus.EnemyName = name;
        }
    }

    /// <summary>
    /// Copies one AI table row into whichever components exist. Calling it again overwrites the
    /// same fields and rebuilds the enemy skill list rather than appending to it.
    /// </summary>
    public void SetMonsterAIData(Stage.MonsterAIData aiData)
    {
        if(null != enemyStatus)
        {
            enemyStatus.e_Monster = aiData.MonsterType;
        }

        if (null != m_ai)
        {
            // A boss row on a non-boss AI is logged, and IsBoss is forced true only when the AI
            // really is a BossAI. Otherwise the AI stays non-boss and takes the NormalAI path
            // below. For a non-boss row, this call does not assign bossAI.
            if(Constants.StatusEnum.E_Monster.Boss == aiData.MonsterType)
            {
                if(null == this.bossAI)
                {
                    this.bossAI = this.m_ai as BossAI;
                }

                if(false == this.m_ai.IsBoss)
                {
                    Constants.LogError(ObjName, "는 보스가 아니지만 스텟은 보스로 설정되었습니다.");
                    if(null != this.bossAI)
                    {
                        this.m_ai.IsBoss = true;
                    }
                }
            }

            // These timing and range values are copied before Init runs at the end of this block,
            // so Init sees the configured values.
            m_ai.mode = aiData.e_AIMode;
            m_ai.Cognizance = aiData.Cognizance;
            m_ai.Area1Distance = aiData.Area1Distance;
            m_ai.MinAttackDistance = aiData.MinAttackDistance;
            m_ai.MaxAttackDistance = aiData.MaxAttackDistance;
            m_ai.StopTime = aiData.StopTime; 
            m_ai.AttackAbleTime = aiData.AttackAbleTime;
            m_ai.AttatkCoolTime = aiData.AttackCoolTime;
            m_ai.AttackBeforeDelayTime = aiData.AttackBeforeDelay;
            m_ai.AttackAfterDelayTime = aiData.AttackAfterDelay;

            if (m_ai.IsBoss)
            {
                if (null != bossAI)
                {
                    // Decision skills are stored by name. An id the skill table does not know
                    // yields an empty string.
                    Stage.MonsterSkillData skill = StageDataManager.Instance.GetManageSkillData(aiData.Area1DecisionSkill);

                    if (null == skill)
                        bossAI.Area1DecisionSkill = string.Empty;
                    else
                        bossAI.Area1DecisionSkill = skill.SkillName;

                    skill = StageDataManager.Instance.GetManageSkillData(aiData.Area2DecisionSkill);

                    if (null == skill)
                        bossAI.Area2DecisionSkill = string.Empty;
                    else
                        bossAI.Area2DecisionSkill = skill.SkillName;

                    bossAI.SkillAbleTime = aiData.SkillAbleTime; 
                    bossAI.Area2Distance = aiData.Area2Distance;
                    // Rebuilt on every call. The capacity counts every entry, even though "0"
                    // entries and unknown ids are dropped.
                    bossAI.SkillNameList = new List<string>(aiData.SkillList.Count);

                    foreach (string name in aiData.SkillList)
                    {
                        // As in the enemy skill loop below, "0" entries and unknown ids are
                        // skipped.
                        if (name == "0")
                            continue;

                        skill = StageDataManager.Instance.GetManageSkillData(name);
                        if (null == skill)
                            continue;

                        bossAI.SkillNameList.Add(skill.SkillName);
                    }

                    bossAI.TimeCheckTime = aiData.TimeCheckTime;
                    bossAI.DecisionPoint = aiData.DecisionPoint;

                    // "0" marks that there is no next-phase AI. The PhaseChange component is added
                    // once and reused on later calls, with only its phase data replaced.
                    if (aiData.PhaseNextAI != "0")
                    {
                        if (null == phaseChange)
                        {
                            phaseChange = myGameObject.AddComponent<PhaseChange>();
                        }

                        phaseChange.SetPhase(aiData.PhaseChange, aiData.PhaseNextAI);
                    }
                }
            }
            else
            {
                // The non-boss path expects the AI component to be a NormalAI, because
                // TargetChangeTime is written through the cast result.
                if (null == normalAI)
                {
                    normalAI = m_ai as NormalAI;
                }

                normalAI.TargetChangeTime = aiData.TargetChangeTime;
            }

            // Runs after the boss or normal fields are set, so initialisation works from this
            // row's data.
            m_ai.Init();
        }

        if(null != enemyAttack)
        {
            enemyAttack.DamageCoolDown = aiData.DamageCoolDown;
            enemyAttack.throwObject = aiData.ThrowObject;
        }

        if(null != enemyHealth)
        {
            enemyHealth.IsAutoRecovery = aiData.RecoveryUse;
            enemyHealth.RecoverySpeed = aiData.RecoverySpeed;
            enemyHealth.RecoveryValue = aiData.RecoveryValue;
        }

        if(null != enemySkill)
        {
            if(null == enemySkill.SkillList)
            {
                enemySkill.SkillList = new List<EnemySkillData>();
            }

            // Cleared so that a repeated call replaces the previous skills instead of adding to
            // them.
            enemySkill.SkillList.Clear();

            foreach(var skill in aiData.SkillList)
            {
                if(skill == "0")
                {
                    continue;
                }

                Stage.MonsterSkillData stageSkillData = StageDataManager.Instance.GetManageSkillData(skill);

                // Unknown ids, unlike the "0" placeholders above, are logged before being skipped.
                if(null == stageSkillData)
                {
                    Constants.LogError("잘못된 스킬 번호입니다: ", skill);
                    continue;
                }

                // Each table entry becomes a fresh EnemySkillData with its fields copied one by
                // one, so the stage table object itself is not kept in the list.
                var newSkillData = new EnemySkillData();
                newSkillData.SkillId = stageSkillData.SkillId;
                newSkillData.SkillName = stageSkillData.SkillName;
                newSkillData.SkillDamage = stageSkillData.SkillDamage;
                newSkillData.Power = stageSkillData.Power;
                newSkillData.SkillEffectName = stageSkillData.SkillEffectName;
                newSkillData.SkillIdleName = stageSkillData.SkillIdleName;
                newSkillData.SkillIdleEffectName = stageSkillData.SkillIdleEffectName;
                newSkillData.IdleDuration = stageSkillData.IdleDuration;
                newSkillData.SkillDuration = stageSkillData.SkillDuration;
                newSkillData.MinAreaDistance = stageSkillData.MinAreaDistance;
                newSkillData.MaxAreaDistance = stageSkillData.MaxAreaDistance;
                newSkillData.StateRate = stageSkillData.StateRate;
                newSkillData.IsDownAttack = stageSkillData.DownAttack;
                newSkillData.IsBurn = stageSkillData.Burn;
                newSkillData.IsFrozen = stageSkillData.Fronzen;
                newSkillData.IsSlow = stageSkillData.Slow;
                newSkillData.IsStun = stageSkillData.Stun;
                newSkillData.IsDown = stageSkillData.Down;
                newSkillData.IsEffectExit = stageSkillData.EffectExit;
                newSkillData.EffectExitTime = stageSkillData.EffectExitTime;
                newSkillData.MoveDuration = stageSkillData.MoveDuration;
                newSkillData.MoveSpeed = stageSkillData.MoveSpeed;
                newSkillData.MoveDelay = stageSkillData.MoveDelay;

                enemySkill.SkillList.Add(newSkillData);
            }
        }
    }

    /// <summary>
    /// Fields are passed by ref so the quest data can rewrite the stored values in place.
    /// </summary>
    public void SetQuestSystemData(QuestSystemData systemData)
    {
        if(null != enemyStatus)
        {
            systemData.UpdateMonsterLevel(ref enemyStatus.Level);
            systemData.UpdateMonsterState(ref enemyStatus.e_Monster);
        }

        if(null != this.advancedMovement)
        {
            systemData.UpdateWalkSpeed(ref this.advancedMovement.walkSpeed);
        }

        if (null != m_ai)
        {
            // Attack-able time is adjusted only for non-boss AIs, while Area1 distance is adjusted
            // for both.
            if (!m_ai.IsBoss)
            {
                systemData.UpdateAttackAbleTime(ref m_ai.AttackAbleTime);
            }
            
            systemData.UpdateAreaDistance(ref m_ai.Area1Distance);
        }

        // Does nothing until SetMonsterAIData has assigned bossAI, and it expects enemyHealth to
        // be present. Auto recovery is on exactly when the boss recovery value is positive, and
        // that value replaces RecoveryValue; for example, 0 turns recovery off and sets the value
        // to 0.
        if (null != bossAI)
        {
            systemData.UpdateAreaDistance(ref bossAI.Area2Distance);
            
            this.enemyHealth.IsAutoRecovery = systemData.GetBossRecoveryValue() > 0;
            systemData.UpdateBossRecoverySpeed(ref enemyHealth.RecoverySpeed);
            this.enemyHealth.RecoveryValue = systemData.GetBossRecoveryValue();
        }
    }

    /// <summary>
    /// Each component is initialised independently. A missing one is only logged, so the other one
    /// still initialises.
    /// </summary>
    public void StartInit()
    {
        if(null == enemyAttack)
        {
            Constants.Log("Init 불가 : EnemyAttack 존재하지 않습니다. 객체 : ", ObjName);
        }
        else
        {
            enemyAttack.StartInit();
        }

        if(null == enemyStatus)
        {
            Constants.Log("Init 불가 : EnemyStatus 존재하지 않습니다. 객체 : ", ObjName);
        }
        else
        {
            enemyStatus.Init();
        }
    }

    #endregion

    private static Dictionary<string, int> agu;

}
