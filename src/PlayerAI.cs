/*
 * Drives an AI character either as a companion that follows and helps the real player
 * (PlayerSupport) or as an opponent that fights the player (PlayerFight). Init loads tuning data
 * and starts the FSM, skill point, counter skill and retargeting coroutines by name; StopAI stops
 * those four by the same names. FSM runs once per frame and picks the Escape, Search or Attack
 * handler from a private state. These handlers share the target, home and state fields and steer
 * through Move, LookTarget and the animation components. Scene loads destroy the object in town
 * and reposition it elsewhere, and support mode shows short emoticon reactions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using AIActionData;
using SkillData;

public class PlayerAI : TargetAbleBase
{
    /// <summary>
    /// Dot-product threshold between the facing and the direction to the target, about 46 degrees.
    /// Move walks forward only when the dot is above it, or below its negative while backing off.
    /// </summary>
    private const float FORWARD_DAMP = 0.7f;
    public const float DashEscapeDistance = 5f;
    /// <summary>
    /// Seconds that home must stay exactly in place before checkStay turns isStay on and the
    /// yawning emoticon plays.
    /// </summary>
    private const float TIME_FOR_PLAYER_STAY = 10f;
    /// <summary>
    /// Minimum gap in seconds between two Sad emoticons while the real player is dead.
    /// </summary>
    private const float TIME_FOR_PLAYER_DEAD = 10f;
    /// <summary>
    /// Compared squared in checkPortal, so home must be within 6 units of the portal.
    /// </summary>
    private const float DISTANCE_BETWEEN_PLAYER_AND_PORTAL = 6f;
    /// <summary>
    /// Cooldown in seconds between trap warning emoticons in checkTrap.
    /// </summary>
    private const float TIME_FOR_TRAP = 8f;

    /// <summary>
    /// Static, so it is shared by every instance. Init raises it once, on a first init in support
    /// mode, with PartnerEnter and the accompanying friend's class name as text.
    /// </summary>
    public static Action<Constants.QuestEnum.E_CompletionCategory, string> onQuestUpdate;

    /// <summary>
    /// AI의 움직임 계산에 사용 될 타겟입니다.
    /// </summary>
    private Transform target;
    /// <summary>
    /// Writes the same field the state machine drives. In support mode Search reassigns target on
    /// every call, so a value set from outside can be replaced on the next frame spent in a search
    /// state.
    /// </summary>
    public Transform Target { get { return target; } set { target = value; } }

    public enum E_AIMode
    {
        PlayerSupport,
        PlayerFight,
    }
    
    private E_AIMode e_aiMode = E_AIMode.PlayerFight;
    /// <summary>
    /// The setter keeps PlayerAttack.IsPVP in step with the mode, true only for PlayerFight.
    /// playerAttack is fetched in Awake, so assign this afterwards. The field's default value never
    /// runs the setter, so IsPVP is left alone until the mode is first assigned.
    /// </summary>
    public E_AIMode e_AIMode
    {
        get { return e_aiMode; }
        set
        {
            e_aiMode = value;

            if (e_aiMode == E_AIMode.PlayerFight)
            {
                playerAttack.IsPVP = true;
            }
            else
            {
                playerAttack.IsPVP = false;
            }
        }
    }

    private AdvancedMovement advancedMovement;

    /// <summary>
    /// Anchor for leashing and idle movement. Search fills it lazily: the Player-tagged transform
    /// in support mode, this object's own transform in fight mode.
    /// </summary>
    private Transform home;

    /// <summary>
    /// rot, vec and dir are scratch values shared by LookTarget, Escape, dashToPlayer, Move and
    /// ATK. None of them carries meaning from one frame to the next.
    /// </summary>
    private Quaternion rot;
	private Vector3 vec;
    private Vector3 dir;
    //캐릭터의 전방 방위
    private float direction;

    //게임 오브젝트
    private GameObject myGameObject;

    private PlayerAttack playerAttack;

    private PlayerHealth playerHealth;
    private PlayerHealth targetHealth;

    private PlayerAnimation playerAnimation;
    private PlayerAnimation targetAnimation;

    private SkillAnimation skillAnimation;
    private ChainComboAnimation comboAnimation;

    private CharacterStatus characterStatus;

    //이모티콘
    private tk2dAnimatedSprite emoticonAniSprite;

    public PlayerHealth mPlayerHealth { get { return playerHealth; } }

    /// <summary>
    /// Falls back to 1 when no CharacterStatus component is present.
    /// </summary>
    public int Level { get { return (characterStatus != null) ? characterStatus.Level : 1; } }

    /// <summary>
    /// These properties read mAIPlayerData, which Init loads, so they only work after Init has
    /// found data for this character.
    /// </summary>
    public float AttackDistance { get { return mAIPlayerData.AttackDistance; } }
    public float SearchDistance { get { return mAIPlayerData.SearchDistance; } }
    public float EscapeDistance { get { return mAIPlayerData.EscapeDistance; } }
    public float AIPlayerMinDistance { get { return mAIPlayerData.AIPlayerMinDistance; } }
    public float PlayerDistance { get { return mAIPlayerData.PlayerDistance; } }
    public float ResetPositionDistance { get { return mAIPlayerData.ResetPositionDistance; } }
    public float SkillPointIncreaseTime { get { return mAIPlayerData.SkillPointIncreaseTime; } }
    public int SkillPointIncreaseValue { get { return mAIPlayerData.SkillPointIncreaseValue; } }
    /// <summary>
    /// Example: a PlayerDistance of 4 gives 6. FSM then dashes back once home is farther than 6,
    /// and IsNearRange treats 6 - 1.5 = 4.5 as near.
    /// </summary>
    public float DashToPlayerDistance { get { return mAIPlayerData.PlayerDistance + 2f; } }
    public int Initiative { get { return mAIPlayerData.Initiative; } }

    /// <summary>
    /// Squared distance written by findMonster, Attack and ATK. Each one recomputes it before
    /// reading it.
    /// </summary>
    private float sqrDistance;

    private CharacterController controller;
        
    [HideInInspector]
    public int[] AICode;

    /// <summary>
    /// True while the atk or Idle coroutine runs. While it is set, Attack returns early, so no new
    /// action overlaps the current one.
    /// </summary>
    private bool isPlayAction = false;

    private AIData.AIPlayerData mAIPlayerData;

    /// <summary>
    /// Time the target has stayed both in range and in front. ATK attacks when this reaches
    /// AttackAbleTime. Leaving range or turning away resets it to zero.
    /// </summary>
    private float attackAbleDeltaTime;
    public float AttackAbleTime { get { return mAIPlayerData.AttackAbleTime; } }

    /// <summary>
    /// Escape heads for a safe tile. EscapeSearch and EscapeAttack follow once that tile is reached
    /// and keep the AI there, because findMonster then searches only within AttackDistance.
    /// ExistedTrap returns any escape state to Search once no trap is active.
    /// </summary>
    private enum State
    {
        Search,
        Attack,
        Escape,
        EscapeSearch,
        EscapeAttack
    }

    private State state;

    /// <summary>
    /// Support-mode budget for skills. IncreaseSkillPoint raises it, and ATK spends one point each
    /// time a random skill starts.
    /// </summary>
    private int skillUsePoint;

    /// <summary>
    /// Keeps BuffSetting from stacking a second buff while one is still applied.
    /// </summary>
    private bool isBuff = false;

    /// <summary>
    /// Loop flag for FSM and TargetChange. OnDisable, StopAI and death in FSM clear it; Init and
    /// FSM set it again.
    /// </summary>
    private bool alive = true;
    /// <summary>
    /// Highest sector Attack may roll. It starts at 1 and grows by one after each fight-mode
    /// action, up to 3. Init does not reset it.
    /// </summary>
    private int Sector = 1;

    private GameObject emoticonGO;
    #region Counter Data
    [Serializable]
    public class CountSkill
    {
        public SectorBase.E_SectorChar weaponType;
        public int SkillCode1;
        public int SkillCode2;
    }

    public List<CountSkill> CounterSkillList;
    /// <summary>
    /// Set in Init for fight mode and used to pick the matching CounterSkillList entry.
    /// </summary>
    private SectorBase.E_SectorChar weaponType;

    /// <summary>
    /// countAble and countIndex are set by CountSkillHPCheck and consumed in fight-mode Attack.
    /// </summary>
    private bool countAble = false;
    private int countIndex;
    /// <summary>
    /// Measured with realtimeSinceStartup and applied only to SkillCode2.
    /// </summary>
    private float countActiveTime;
    private float countSkillCoolTime;
    #endregion
    #region World World World World With Boss GOGUMAA GO
    private bool isWorldBoss = false;

    private Transform tf_WorldBoss_;
    /// <summary>
    /// Looks up the WorldBoss-tagged object lazily and tries again on each access while none
    /// exists. posWorldBoss is taken from the collider's bounds center only at the moment of
    /// lookup, and findMonster measures range to that stored point.
    /// </summary>
    public Transform tf_WorldBoss
    {
        get
        {
            if (tf_WorldBoss_ == null)
            {
                GameObject go_WorldBoss = GameObject.FindGameObjectWithTag("WorldBoss");
                if (go_WorldBoss)
                {
                    tf_WorldBoss_ = go_WorldBoss.transform;
                    Collider col_WorldBoss = go_WorldBoss.GetComponent<Collider>();
                    if (col_WorldBoss != null)
                        posWorldBoss = col_WorldBoss.bounds.center;
                }
            }
            return tf_WorldBoss_;
        }
    }
    private Vector3 posWorldBoss;
    #endregion

    /// <summary>
    /// Last seen real-player health. Search uses it in Initiative 1 to react only to a drop in
    /// health.
    /// </summary>
    private int tempPlayerHP;

    private float timeForPlayerStay;
    private bool isStay_;
    /// <summary>
    /// Write-only setter that acts only on a change. Playing the yawn only on the false-to-true
    /// edge means it shows once per idle spell; checkStay reads the backing field.
    /// </summary>
    private bool isStay
    {
        set
        {
            if (isStay_ != value)
            {
                isStay_ = value;
                if (isStay_)
                    PlayEmoticon(SectorBase.E_SectorChar23.Yawning);
            }
        }
    }
    /// <summary>
    /// Last home position seen by checkStay. Any difference, however small, counts as the player
    /// moving.
    /// </summary>
    private Vector3 posPlayer;

    /// <summary>
    /// Earliest Time.time at which the next Sad emoticon may play.
    /// </summary>
    private float timeForPlayerDead;

    /// <summary>
    /// Found after each non-town load unless in a world boss fight. checkPortal treats the portal
    /// as open when its first child is active.
    /// </summary>
    private Transform tfPortal;

    private float timeForTrap;

    /// <summary>
    /// Last boss enemy seen in range by findMonster. It is cleared on each non-town level load.
    /// </summary>
    private EnemyObjectData eodBoss;
    /// <summary>
    /// True only while the current target is that boss and its attack reports an active skill. Move
    /// and LookTarget then face away from it and back off.
    /// </summary>
    private bool isBossSkill
    {
        get
        {
            if (eodBoss != null && target == eodBoss.m_Transform && eodBoss.m_EnemyAttack != null)
                return eodBoss.m_EnemyAttack.IsSkillActive;
            return false;
        }
    }

    private PlayerHealth realPlayerHealth;
    /// <summary>
    /// Cached from CharacterManager on first use, and looked up again while it is still null.
    /// </summary>
    public PlayerHealth mRealPlayerHealth
    {
        get
        {
            if (realPlayerHealth == null)
                realPlayerHealth = CharacterManager.Instance.m_PlayerHealth;
            return realPlayerHealth;
        }
    }

    /// <summary>
    /// Invoked by Resurrection after the revival has started, when a handler is attached.
    /// </summary>
    public delegate void BlockIgnore();
    public BlockIgnore blockIgnore;

    /// <summary>
    /// Caches sibling components and builds a hidden emoticon instance parented at zero offset and
    /// unit scale under this character. In the trial tower dungeon it also registers itself with
    /// the real player's AutoTargeting, and OnDestroy removes it again.
    /// </summary>
    void Awake()
    {
        advancedMovement = GetComponent<AdvancedMovement>();
        playerAnimation = GetComponent<PlayerAnimation>();
        skillAnimation = GetComponent<SkillAnimation>();
        comboAnimation = GetComponent<ChainComboAnimation>();
        playerHealth = GetComponent<PlayerHealth>();
        playerAttack = GetComponent<PlayerAttack>();
        characterStatus = GetComponent<CharacterStatus>();
        controller = GetComponent<CharacterController>();
        myGameObject = gameObject;
        // The companion is made before its stage loads and goes with it from zone to zone (OnLevelWasLoaded).
        DontDestroyOnLoad(myGameObject);

        emoticonGO = Instantiate(CharacterManager.Instance.GetEffects("Emoticon")) as GameObject;

        emoticonGO.transform.parent = CachedTransform;
        emoticonGO.transform.localPosition = Vector3.zero;
        emoticonGO.transform.localScale = Vector3.one;

        emoticonGO.name = "Emoticon";
        emoticonAniSprite = emoticonGO.GetComponentInChildren<tk2dAnimatedSprite>();
        emoticonGO.SetActive(false);

        if (LoadingManager.IsTrialTowerDungeon)
            CharacterManager.Instance.Player.GetComponent<AutoTargeting>().AddTargetObject(this);
    }

    void OnDisable()
    {
        // Ends the FSM and TargetChange loops at their next check.
        alive = false;
    }

    /// <summary>
    /// A first call sets the world boss flag, loads AI data, greets, and in support mode links the
    /// battle window, raises onQuestUpdate and applies the party passive. A later call only
    /// reapplies the passive if this character is alive. Without AI data the method returns with
    /// the AI stopped. Otherwise it resets the state to Search and starts the coroutines.
    /// </summary>
    public void Init(bool isFirst, bool isWorldBoss = false)
    {
        // Stopping first keeps a repeated Init from running two copies of each coroutine.
        StopAI();
        if (isFirst)
        {
            this.isWorldBoss = isWorldBoss;

            FriendData data = GetComponent<FriendData>();
            if (data != null)
            {
                // The data key is the real player's class times ten plus the friend's class, so
                // classes 2 and 3 give key 23.
                int jobcode = (int)(CharacterManager.Instance.CharacterJob.E_Class) * 10;
                int classcode = (int)data.CharacterClass;
                int jbcode = jobcode + classcode;

                mAIPlayerData = AIDataManager.Instance.GetAIPlayerData(jbcode, isWorldBoss);
            }

            PlayEmoticon(SectorBase.E_SectorChar23.Hi);

            if (e_AIMode == E_AIMode.PlayerSupport)
            {
                UIManagerBase<BattleUIManager>.Instance.m_BattleAccompanyWindow.mPlayerAI = this;

                if (onQuestUpdate != null)
                {
                    onQuestUpdate(Constants.QuestEnum.E_CompletionCategory.PartnerEnter, UIManagerBase<BattleUIManager>.Instance.m_BattleAccompanyWindow.mFriendData.CharacterJob.E_Class.ToString());
                }
            }

            // Applying the party passive here makes the real player's status pick it up when the
            // companion joins.
            partyPassiveSKill = new SkillData.Passive(data.PartyPassiveSkill);
            applyPartyPassiveSkill();
        }
        else if (!mPlayerHealth.IsDie)
            applyPartyPassiveSkill();

        // Without data the AI stays stopped, because StopAI has already run.
        if (mAIPlayerData == null)
            return;

        alive = true;

        state = State.Search;
        isPlayAction = false;
        countAble = false;

        // Initial value for Initiative 1's drop check, so health lost before this point does not
        // count.
        if (mRealPlayerHealth != null)
            tempPlayerHP = mRealPlayerHealth.CurHealth;

        // Started by name because StopAI and IncreaseSkillPoint stop or restart them by name, and
        // Unity's string StopCoroutine only affects coroutines started that way.
        StartCoroutine("FSM");
        StartCoroutine("IncreaseSkillPoint");
        StartCoroutine("CountSkillHPCheck");
        StartCoroutine("TargetChange");

        if (e_AIMode == E_AIMode.PlayerFight)
        {
            // The fight-mode weapon type comes from the sector 1 data for AICode[0], and counter
            // skills are chosen by it.
            weaponType = (AIDataManager.Instance.GetAIActionData(1, AICode[0]) as Sector1).e_Sector;
        }
    }

    /// <summary>
    /// Halts the four named coroutines, the AI combo and walking. Coroutines started from an
    /// IEnumerator, such as atk, Idle, BuffSetting and WaitForReset, are not among these and keep
    /// running.
    /// </summary>
    public void StopAI()
    {
        alive = false;
        StopCoroutine("FSM");
        StopCoroutine("IncreaseSkillPoint");
        StopCoroutine("TargetChange");
        StopCoroutine("CountSkillHPCheck");
        comboAnimation.StopAIAttack();
        advancedMovement.MoveMeForward(AdvancedMovement.Forwad.none);
    }

    void OnLevelWasLoaded(int level)
    {
        // In town the companion is removed. Every other load resets it near the player.
        if (LoadingManager.LevelIsTown)
        {
            Destroy(gameObject);
        }
        else
        {
            eodBoss = null;
            // The target goes back to home, and stale boss data from the previous zone is dropped.
            target = home;
            controller.enabled = true;
            // ResetPosition runs 0.2 seconds later rather than inside this callback.
            StartCoroutine("WaitForReset");
            // This subscribes once per non-town load, replacing any earlier subscription.
            LoadingManager.OnLoadingEnd -= checkPlayerHP;
            LoadingManager.OnLoadingEnd += checkPlayerHP;

            // World boss fights skip the portal search, so tfPortal keeps its previous value.
            if (!isWorldBoss)
                findPortal();
        }
    }

    IEnumerator WaitForReset()
    {
        yield return new WaitForSeconds(0.2f);
        ResetPosition();
    }

    void OnDestroy()
    {
        // Unsubscribing from the static event stops it from calling into this destroyed object.
        LoadingManager.OnLoadingEnd -= checkPlayerHP;

        // The window's link is cleared only while the window is showing.
        if (UIManagerBase<BattleUIManager>.Instance && UIManagerBase<BattleUIManager>.Instance.m_BattleAccompanyWindow.IsShow)
        {
            UIManagerBase<BattleUIManager>.Instance.m_BattleAccompanyWindow.mPlayerAI = null;
        }

        if (LoadingManager.IsTrialTowerDungeon && CharacterManager.Instance.Player != null)
            CharacterManager.Instance.Player.GetComponent<AutoTargeting>().RemoveTargetObject(this);
    }

    /// <summary>
    /// Tries the Portal tag first, then the EF_Portal name, and stores null when neither is found.
    /// </summary>
    private void findPortal()
    {
        GameObject goPortal = GameObject.FindGameObjectWithTag("Portal");
        if (!goPortal)
            goPortal = GameObject.Find("EF_Portal");

        if (goPortal)
            tfPortal = goPortal.transform;
        else
            tfPortal = null;
    }

    /// <summary>
    /// Per-frame loop. The order is: death check, trap check (which may switch to Escape), the
    /// state handler and facing (skipped while knocked down or stunned), break-fall recovery, then
    /// the support-mode leash and emoticon checks. Death stops movement, reapplies the party
    /// passive and ends the loop; only Init starts it again.
    /// </summary>
    protected IEnumerator FSM()
    {
        alive = true;
        while (alive)
        {
            if (playerHealth.IsDie)
            {
                alive = false;
                advancedMovement.MoveMeForward(AdvancedMovement.Forwad.none);
                applyPartyPassiveSkill();
                break;
            }

            ExistedTrap();

            if (!playerAnimation.IsKnockDown && !playerAnimation.IsStun)
            {
                switch (state)
                {
                    case State.Escape:
                        Escape();
                        break;

                    case State.Search:
                    case State.EscapeSearch:
                        Search();
                        break;

                    case State.Attack:
                    case State.EscapeAttack:
                        Attack();
                        break;
                }

                LookTarget();
            }

            if (playerAnimation.IsBreakFallAble)
            {
                // Starts BreakFall on PlayerAnimation by name with 0.5 as its argument.
                playerAnimation.StartCoroutine("BreakFall", 0.5f);
            }

            if (isOtherActing())
            {
                // While an attack, skill or cast is running, the movement component is held idle.
                advancedMovement.SetState = AdvancedMovement.State.Idle;
            }

            if (e_AIMode == E_AIMode.PlayerSupport && home != null)
            {
                // 탈출중이거나 기술 벨류 관련 있으면은 리셋 위치 안됨
                if (state != State.Escape && !skillAnimation.IsSkillActive && !playerAnimation.IsKnockDown && !playerAnimation.DashCoolDownCheck)
                {
                    // Example with ResetPositionDistance 15 and DashToPlayerDistance 6: at 20
                    // units the companion teleports, at 8 units it dashes, and at 5 units neither
                    // happens.
                    if (Vector3.SqrMagnitude(home.position - CachedTransform.position) > ResetPositionDistance * ResetPositionDistance)
                    {
                        ResetPosition();
                    }
                    else if (Vector3.SqrMagnitude(home.position - CachedTransform.position) > DashToPlayerDistance * DashToPlayerDistance)
                    {
                        dashToPlayer();
                    }
                }

                // Both checks read home, so they run only after Search has set it.
                checkStay();
                checkPortal();
            }

            yield return null;
        }

        alive = false;
    }

    /// <summary>
    /// Squared-distance test for whether home is within DashToPlayerDistance minus 1.5. home must
    /// already be set.
    /// </summary>
    public bool IsNearRange()
    {
        return Vector3.SqrMagnitude(home.position - CachedTransform.position) <= (DashToPlayerDistance - 1.5f) * (DashToPlayerDistance - 1.5f);
    }

    #region Trap
    /// <summary>
    /// World boss: traps count as active when any tile is enabled, and the nearest disabled tile
    /// becomes the escape target. Elsewhere: any Trap-tagged collider within SearchDistance only
    /// triggers a warning emoticon. When there is no active trap, or no escape tile was chosen,
    /// every escape state returns to Search.
    /// </summary>
    protected void ExistedTrap()
    {
        Transform tfTrap = null;
        List<Transform> list_TileTrapTF = new List<Transform>();

        bool existed = false;
        if (isWorldBoss)
        {
            existed = NonCreateSingleton<WorldBossManager>.Instance.TileList.Exists(tile => tile.IsEnable == true);
            if (existed)
            {
                List<TileObject> list_Trap = NonCreateSingleton<WorldBossManager>.Instance.TileList.FindAll(tile => tile.IsEnable == false);
                foreach (TileObject t in list_Trap)
                {
                    list_TileTrapTF.Add(t.GetTransform);
                }
            }
        }
        else
        {
            Collider[] cols = Physics.OverlapSphere(CachedTransform.position, SearchDistance);
            foreach (Collider c in cols)
            {
                if (c.tag == "Trap")
                {
                    existed = true;
                    break;
                }
            }
        }

        if (existed)
        {
            if (isWorldBoss)
            {
                // Once the safe tile has been reached, the AI stays in its escape substate while
                // the tiles remain active.
                if (state == State.EscapeSearch || state == State.EscapeAttack)
                    return;

                // Sentinel squared distance. A tile farther than about 316 units is never picked.
                float target_dis = 99999f;
                foreach (Transform t in list_TileTrapTF)
                {
                    float dis = (t.position - CachedTransform.position).sqrMagnitude;
                    if (dis < target_dis)
                    {
                        target_dis = dis;
                        tfTrap = t;
                    }
                }

                if (tfTrap)
                {
                    // The target is set only when Escape starts, so the chosen tile is not swapped
                    // out mid-escape.
                    if (state != State.Escape)
                        target = tfTrap;
                    state = State.Escape;
                    return;
                }
            }

            checkTrap();
        }

        if (state == State.Escape || state == State.EscapeAttack || state == State.EscapeSearch)
            state = State.Search;
    }
    #endregion

    #region Search
    /// <summary>
    /// Fills home lazily, and walks only while the target is home. Support mode looks for a
    /// monster: Initiative 0 looks every frame unless the dash cooldown is active, and Initiative 1
    /// looks only when the player attacks or loses health. Any other Initiative value never finds
    /// one. Fight mode always targets the Player-tagged object and switches to Attack.
    /// </summary>
    protected void Search()
    {
        if (!home)
        {
            if (e_AIMode == E_AIMode.PlayerSupport)
            {
                if (GameObject.FindWithTag("Player") != null)
                {
                    home = GameObject.FindWithTag("Player").transform;
                }
            }
            else if (e_AIMode == E_AIMode.PlayerFight)
            {
                home = CachedTransform;
            }
        }

        if (target == home)
            Move();

        if (e_AIMode == E_AIMode.PlayerSupport)
        {
            Transform tfMonster = null;

            if (mRealPlayerHealth != null && !mRealPlayerHealth.IsDie)
            {
                if (Initiative == 0)
                {
                    if (!playerAnimation.DashCoolDownCheck)
                        tfMonster = findMonster();
                }
                else if (Initiative == 1)
                {
                    // Healing raises the stored value first, so only a real drop triggers.
                    // Example: stored 100, player heals to 120, stored becomes 120; a later 110
                    // triggers a search and stores 110.
                    if (tempPlayerHP < mRealPlayerHealth.CurHealth)
                        tempPlayerHP = mRealPlayerHealth.CurHealth;
                    if (CharacterManager.Instance.m_PlayerAnimation.AttackCheck() || tempPlayerHP > mRealPlayerHealth.CurHealth)
                    {
                        tempPlayerHP = mRealPlayerHealth.CurHealth;
                        tfMonster = findMonster();
                    }
                }
            }

            if (tfMonster)
            {
                target = tfMonster;
                // An AI that has reached its safe tile keeps the escape substate when it starts
                // attacking.
                state = state == State.EscapeSearch ? State.EscapeAttack : State.Attack;
            }
            else
            {
                target = home;
                // Without a monster the companion returns to home and may show the Sad emoticon if
                // the player is dead.
                checkDeadPlayer();
            }
        }
        else if (e_AIMode == E_AIMode.PlayerFight)
        {
            target = GameObject.FindWithTag("Player").transform;
            targetHealth = target.GetComponent<PlayerHealth>();
            targetAnimation = target.GetComponent<PlayerAnimation>();
            // When the player is dead the target falls back to home, but the state still becomes
            // Attack, and Attack then stops.
            if (targetHealth && targetHealth.IsDie)
                target = home;
            state = State.Attack;
        }
    }

    /// <summary>
    /// Returns null when nothing qualifies. In a world boss fight it returns the boss when its
    /// stored center is within SearchDistance, or AttackDistance while in EscapeSearch. Otherwise
    /// it keeps living enemies within SearchDistance that have an AI and returns either a random
    /// one or the nearest.
    /// </summary>
    private Transform findMonster(bool isRandom = false)
    {
        Transform retTf = null;
        if (isWorldBoss)
        {
            if (tf_WorldBoss == null)
                return retTf;

            sqrDistance = (posWorldBoss - CachedTransform.position).sqrMagnitude;

            float len = state == State.EscapeSearch ? AttackDistance : SearchDistance;

            if (sqrDistance < len * len)
                retTf = tf_WorldBoss;
        }
        else
        {
            if (EnemyManager.Instance)
            {
                List<Transform> tfs = new List<Transform>();

                List<EnemyObjectData> list = EnemyManager.Instance.EnableEnemyList.FindAll(a =>
                {
                    if (a.m_Transform != null)
                    {
                        if ((a.m_Transform.position - CachedTransform.position).sqrMagnitude <= SearchDistance * SearchDistance)
                        {
                            return true;
                        }
                    }

                    return false;
                });

                if (list != null)
                {
                    foreach (var item in list)
                    {
                        if (item.m_AI == null)
                        {
                            continue;
                        }

                        if (item.m_AI.IsDie)
                        {
                            continue;
                        }

                        // Remembers a boss found in range, so isBossSkill can react to it. With
                        // several bosses, the last one in the list wins.
                        if (item.m_AI.IsBoss && eodBoss != item)
                            eodBoss = item;

                        tfs.Add(item.m_Transform);
                    }

                    // Sentinel squared distance, as in ExistedTrap.
                    float target_dis = 99999f;

                    if (isRandom)
                    {
                        if (tfs.Count > 0)
                            retTf = tfs[UnityEngine.Random.Range(0, tfs.Count)];
                    }
                    else
                    {
                        foreach (Transform t in tfs)
                        {
                            float dis = (t.position - CachedTransform.position).sqrMagnitude;
                            if (dis < target_dis)
                            {
                                target_dis = dis;
                                retTf = t;
                            }
                        }
                    }
                }
            }
        }

        return retTf;
    }
    #endregion

    #region Move
    /// <summary>
    /// Only starts or stops forward walking; turning is left to LookTarget. Normal approach uses
    /// hysteresis: with len 2 it walks while facing the target and farther than 2, stops inside
    /// 1.5, and in between keeps the previous command. While backing off from a boss skill or an
    /// invincible opponent, it walks while facing away and within EscapeDistance.
    /// </summary>
    protected void Move()
    {
        if (!isOtherActing() && !playerAnimation.DashCoolDownCheck)
        {
            if (!target)
            {
                target = home;
            }

            if (target && !playerAnimation.IsKnockDown && !playerHealth.IsDie && !playerAnimation.IsStun)
            {
                float distance = (target.position - CachedTransform.position).sqrMagnitude;

                dir = (target.position - CachedTransform.position).normalized;
                direction = Vector3.Dot(dir, CachedTransform.forward);

                if (isBossSkill || (e_AIMode == E_AIMode.PlayerFight && targetAnimation && targetAnimation.IsInvincible))
                {
                    if (direction < -FORWARD_DAMP && distance < EscapeDistance * EscapeDistance)
                    {
                        advancedMovement.MoveMeForward(AdvancedMovement.Forwad.forward);
                    }
                    else if (distance > (EscapeDistance - 0.5f) * (EscapeDistance - 0.5f))
                    {
                        advancedMovement.MoveMeForward(AdvancedMovement.Forwad.none);
                    }
                }
                else
                {
                    // Companions keep AIPlayerMinDistance from home and close to AttackDistance on
                    // anything else.
                    var len = target == home ? AIPlayerMinDistance : AttackDistance;
                    if (direction > FORWARD_DAMP && distance > len * len)
                    {
                        advancedMovement.MoveMeForward(AdvancedMovement.Forwad.forward);
                    }
                    else if (distance < (len - 0.5f) * (len - 0.5f))
                    {
                        advancedMovement.MoveMeForward(AdvancedMovement.Forwad.none);
                    }
                }
            }
            else
            {
                advancedMovement.MoveMeForward(AdvancedMovement.Forwad.none);
            }
        }
        else
        {
            advancedMovement.MoveMeForward(AdvancedMovement.Forwad.none);
        }
    }
    #endregion

    #region Look Player Monster
    /// <summary>
    /// Turns smoothly on the horizontal plane, with a Slerp factor of deltaTime times 10, about
    /// 0.17 per frame at 60 frames per second. It is skipped during attack movement, skills,
    /// casting and dashes. In the same evasive cases as Move, it faces away from the target
    /// instead.
    /// </summary>
    protected void LookTarget()
    {
        if (CachedTransform != null && target && !playerAnimation.AttackCheckMovement() && !skillAnimation.IsSkillActive && !skillAnimation.IsCasting && !playerAnimation.IsDash())
        {
            //각도 계산
            if (isBossSkill || (e_AIMode == E_AIMode.PlayerFight && targetAnimation && targetAnimation.IsInvincible))
                vec = CachedTransform.position - target.position;
            else
                vec = target.position - CachedTransform.position;
            vec.y = 0;
            // A zero vector is skipped, so a target directly above or below causes no rotation.
            if (vec != Vector3.zero)
            {
                rot = Quaternion.LookRotation(vec);
                CachedTransform.rotation = Quaternion.Slerp(CachedTransform.rotation, rot, Time.deltaTime * 10);
            }
        }
    }
    #endregion

    #region Attack
    //타겟이 있고 플레이어가 아닐 때
    protected void Attack()
    {
        // Checks run in this order: a dead fight target sends the AI home; evasive cases only
        // Move; busy states wait; an active skill may allow movement. In range, fight mode plays a
        // counter skill or a random sector action, and support mode calls ATK directly. Out of
        // range, the AI resets its attack timer and approaches; without a target it returns to its
        // search substate.
        if (e_AIMode == E_AIMode.PlayerFight && targetHealth && targetHealth.IsDie)
        {
            advancedMovement.MoveMeForward(AdvancedMovement.Forwad.none);
            target = home;
            return;
        }

        if (isBossSkill || (e_AIMode == E_AIMode.PlayerFight && targetAnimation && targetAnimation.IsInvincible))
        {
            Move();
            return;
        }

        if (isPlayAction || playerAnimation.IsDash() || comboAnimation.IsAIComboPlay || skillAnimation.IsCasting)
        {
            return;
        }

        if (skillAnimation.IsSkillActive)
        {
            if (skillAnimation.IsSkillActiveMoveAble())
            {
                Move();
            }

            return;
        }

        if (target && target != home)
        {
            sqrDistance = (target.position - CachedTransform.position).sqrMagnitude;
            if (sqrDistance < AttackDistance * AttackDistance)
            {
                if (e_AIMode == E_AIMode.PlayerFight)
                {
                    // countAble stays set until the counter skill actually starts, so the AI
                    // stands and retries each frame. A pending SkillCode2 waits out its cooldown
                    // in that state.
                    if (countAble)
                    {
                        advancedMovement.MoveMeForward(AdvancedMovement.Forwad.none);
                        CountSkill countSkill = CounterSkillList.Find(a =>
                        {
                            if (a.weaponType == weaponType)
                            {
                                return true;
                            }

                            return false;
                        });

                        if (countIndex == 1)
                        {
                            if (Time.realtimeSinceStartup - countActiveTime < countSkillCoolTime)
                            {
                                return;
                            }
                        }

                        Active index = SkillDataManager.Instance.GetSkill(countIndex == 0 ? countSkill.SkillCode1 : countSkill.SkillCode2) as Active;
                        if (index != null && skillAnimation.ActiveSkillPlayer(0, false, index))
                        {
                            Constants.Log("CountSkill Complete");
                            countAble = false;
                            if (countIndex == 1)
                            {
                                countActiveTime = Time.realtimeSinceStartup;
                                countSkillCoolTime = index.CoolDownTime;
                            }
                        }

                        return;
                    }

                    // The first action always uses sector 1. Sector then grows after each action,
                    // so later actions roll among more sectors.
                    var SectionNum = NGUITools.RandomRange(1, Sector);

                    SectorBase SectorData = AIDataManager.Instance.GetAIActionData(SectionNum, AICode[SectionNum - 1]);

                    // Emoticon data from sectors 2 and 3 is played here directly, without
                    // PlayEmoticon's support-mode check.
                    SectorBase.E_SectorChar23? emoticondata = null;

                    Constants.Log("Unlock Sector: " + Sector);
                    Constants.Log("Current Sector: " + SectionNum);
                    switch (SectionNum)
                    {
                        case 1:
                            break;

                        case 2:
                            Sector2 sector2 = SectorData as Sector2;
                            emoticondata = sector2.e_Sector;
                            break;

                        case 3:
                            Sector3 sector3 = SectorData as Sector3;
                            emoticondata = sector3.e_Sector;
                            break;
                    }
                    if (emoticondata != null)
                    {
                        if (emoticonGO.activeSelf)
                        {
                            emoticonGO.GetComponent<Animation>().Stop();
                            emoticonGO.GetComponent<Animation>().Play();
                        }
                        else
                        {
                            emoticonGO.SetActive(true);
                        }

                        emoticonAniSprite.Play(emoticondata.ToString());
                    }

                    // One action is chosen with equal weight from the sector's action list.
                    switch (SectorData.e_ActionList[UnityEngine.Random.Range(0, SectorData.e_ActionList.Count)])
                    {
                        case SectorBase.E_Action.Atk:
                            Constants.Log(SectorBase.E_Action.Atk);
                            StartCoroutine(atk());
                            break;
                        case SectorBase.E_Action.AtkSkill:
                            StartCoroutine(atk(true));
                            Constants.Log(SectorBase.E_Action.AtkSkill);
                            break;
                        case SectorBase.E_Action.BackDash:
                            Constants.Log(SectorBase.E_Action.BackDash);
                            // The same Dash call as the Dash action, with the second argument
                            // negated.
                            playerAnimation.Dash(0.4f, -9f, 0f);
                            break;
                        case SectorBase.E_Action.A101:
                            // BuffSetting ignores the buff when one is already active or no
                            // duration is set.
                            StartCoroutine(BuffSetting(SectorData.A101));
                            if (SectorData.A101.Atk != null)
                            {
                                Constants.Log("101: ", SectorData.A101.Atk);
                            }
                            if (SectorData.A101.Def != null)
                            {
                                Constants.Log("101: ", SectorData.A101.Def);
                            }
                            if (SectorData.A101.Duration != null)
                            {
                                Constants.Log("101: ", SectorData.A101.Duration);
                            }
                            break;
                        case SectorBase.E_Action.A102:
                            {
                                switch (SectorData.A102.Use)
                                {
                                    case "HP":
                                        {
                                            // Heals 20 percent of max health, rounded; a max of
                                            // 1234 gives 247.
                                            int HP = Mathf.RoundToInt(playerHealth.MaxHealth * 0.2f);
                                            playerHealth.AdjustCurrentHealth(HP);
                                        }
                                        break;
                                }

                                Constants.Log("102: ", SectorData.A102.Use);
                            }
                            break;
                        case SectorBase.E_Action.A103:
                            {
                                switch (SectorData.A103.Action)
                                {
                                    case "CharDown":
                                        playerAnimation.IsKnockDown = true;
                                        break;
                                    case "Idle":
                                        StartCoroutine(Idle(2f));
                                        break;
                                }

                                Constants.Log("103: ", SectorData.A103.Action);
                            }
                            break;
                        case SectorBase.E_Action.CountSkill:
                            advancedMovement.MoveMeForward(AdvancedMovement.Forwad.none);
                            // This path always uses SkillCode1 of the entry for this weapon type
                            // and has no cooldown check.
                            Active skillActive = SkillDataManager.Instance.GetSkill(CounterSkillList.Find(a =>
                            {
                                if (a.weaponType == weaponType)
                                {
                                    return true;
                                }

                                return false;
                            }).SkillCode1) as Active;
                            if (skillAnimation.ActiveSkillPlayer(0, false, skillActive))
                            {
                                Constants.Log("CountSkill Complete");
                            }

                            Constants.Log(SectorBase.E_Action.CountSkill);
                            break;
                        case SectorBase.E_Action.Dash:
                            Constants.Log(SectorBase.E_Action.Dash);
                            playerAnimation.Dash(0.4f, 9f, 0f);
                            break;
                        case SectorBase.E_Action.Skill:
                            Constants.Log(SectorBase.E_Action.Skill);
                            StartCoroutine(atk(true));
                            break;
                    }

                    // Sector rises by one per action and stops at 3.
                    if (Sector < 3)
                    {
                        Sector++;
                    }
                }
                else
                {
                    // Support mode calls ATK each frame while in range, which builds up the attack
                    // timer.
                    ATK();
                }
            }
            else
            {
                // Leaving range resets the timer, so the next attack again needs a full
                // AttackAbleTime in range.
                attackAbleDeltaTime = 0f;
                Move();
            }
        }
        else
        {
            state = state == State.EscapeAttack ? State.EscapeSearch : State.Search;
            attackAbleDeltaTime = 0f;
            Move();
        }
    }

    /// <summary>
    /// Retries ATK each frame until an attack starts, or until this AI is knocked down, stunned or
    /// dead. isPlayAction blocks Attack until then.
    /// </summary>
    private IEnumerator atk(bool isSkill = false, int cnt = -1)
    {
        isPlayAction = true;

        while (!ATK(isSkill, cnt) && !playerAnimation.IsKnockDown && !playerHealth.IsDie && !playerAnimation.IsStun)
        {
            yield return null;
        }

        isPlayAction = false;
    }

    //공격
    // 공격하는 도중에 다른 행동으로 넘어가지 않는다.
    private bool ATK(bool isSkill = false, int comboCnt = -1)
    {
        // When the real player is dead, the target is cleared; Move later falls back to home.
        if (mRealPlayerHealth != null && mRealPlayerHealth.IsDie)
        {
            target = null;
            return false;
        }

        // Another attack or skill is already running, so nothing new starts and the timer is left
        // as it is.
        if (comboAnimation.IsAIComboPlay || skillAnimation.IsSkillActive || skillAnimation.IsCasting || playerAnimation.IsCantMoveStatus)
        {
            return false;
        }

        // Returns true only on the frame an attack or skill starts. The target must stay in range
        // and in front, with a dot above 0.3 (about 73 degrees), for AttackAbleTime seconds in
        // total. At 60 frames per second and an AttackAbleTime of 0.5, that takes about 30 frames.
        if (target && target != home)
        {
            sqrDistance = (target.position - CachedTransform.position).sqrMagnitude;
            if (sqrDistance < AttackDistance * AttackDistance)
            {
                dir = (target.position - CachedTransform.position).normalized;

                //전방 체크
                float forward = Vector3.Dot(dir, CachedTransform.forward);
                if (forward > 0.3f)
                {
                    attackAbleDeltaTime += Time.deltaTime;

                    if (attackAbleDeltaTime >= AttackAbleTime)
                    {
                        attackAbleDeltaTime = 0f;
                        advancedMovement.MoveMeForward(AdvancedMovement.Forwad.none);

                        if (e_AIMode == E_AIMode.PlayerSupport)
                        {
                            // A skill point is spent only when RandomAIActive starts a skill;
                            // otherwise a combo of the data's attack type plays.
                            if (skillUsePoint > 0)
                            {
                                if (skillAnimation.RandomAIActive() && !skillAnimation.IsCasting)
                                {
                                    if (Initiative == 0)
                                        PlayEmoticon(SectorBase.E_SectorChar23.Berserk);
                                    skillUsePoint--;
                                }
                                else
                                {
                                    comboAnimation.AIAttackRandomCombo(mAIPlayerData.getAttackType());
                                }
                            }
                            else
                            {
                                comboAnimation.AIAttackRandomCombo(mAIPlayerData.getAttackType());
                            }
                        }
                        else if (e_AIMode == E_AIMode.PlayerFight)
                        {
                            if (isSkill)
                            {
                                // Fight mode falls back to a combo of -1 when no random skill
                                // starts.
                                if (!skillAnimation.RandomAIActive() && !skillAnimation.IsCasting)
                                {
                                    comboAnimation.AIAttackRandomCombo(-1);
                                }
                            }
                            else
                            {
                                comboAnimation.AIAttackRandomCombo(comboCnt);
                            }
                        }

                        return true;
                    }
                    else
                    {
                        Move();
                    }
                }
                else
                {
                    attackAbleDeltaTime = 0f;
                    Move();
                }
            }
            else
            {
                attackAbleDeltaTime = 0f;
                Move();
            }
        }
        else
        {
            state = State.Search;
            attackAbleDeltaTime = 0f;
            Move();
        }

        return false;
    }
    #endregion

    #region Escape
    /// <summary>
    /// Heads for the escape target. Beyond 5 units it snaps to face the target and dashes; beyond
    /// about 0.32 units (the square root of 0.1) it walks while LookTarget steers. Once it arrives
    /// it switches to EscapeSearch and stops.
    /// </summary>
    protected void Escape()
    {
        //행동중일 때는 Escape가 아님.
        if (isOtherActing())
        {
            advancedMovement.MoveMeForward(AdvancedMovement.Forwad.none);
            return;
        }

        if (!target)
        {
            target = home;
        }

        if (target && !playerAnimation.IsKnockDown && !playerHealth.IsDie && !playerAnimation.IsStun)
        {
            vec = target.position - CachedTransform.position;
            float distance = vec.sqrMagnitude;

            //거리 계산
            if (distance > 5f * 5f)
            {
                if (vec != Vector3.zero)
                {
                    rot = Quaternion.LookRotation(vec);
                    CachedTransform.rotation = rot;
                }

                playerAnimation.Dash(0.4f, 9f, 0f);
            }
            else if (distance > 0.1f)
            {
                advancedMovement.MoveMeForward(AdvancedMovement.Forwad.forward);
            }
            else
            {
                state = State.EscapeSearch;
                advancedMovement.MoveMeForward(AdvancedMovement.Forwad.none);
            }
        }
        else
        {
            advancedMovement.MoveMeForward(AdvancedMovement.Forwad.none);
        }
    }
    #endregion

    //회피, 공격, 스킬, 가드중일 때 True
    private bool isOtherActing()
    {
        // Treated as busy during attack movement, an active skill or casting.
        return playerAnimation.AttackCheckMovement() || skillAnimation.IsSkillActive || skillAnimation.IsCasting;
    }

    private List<Collider> GetDonut(Vector3 pos, float InnerRadius, float OuterRadius)
    {
        List<Collider> list = new List<Collider>(Physics.OverlapSphere(pos, OuterRadius));
        Collider[] colliders = Physics.OverlapSphere(pos, InnerRadius);
        foreach (Collider col in colliders)
        {
            list.Remove(col);
        }

        return list;
    }

    // 텔레포트 시킴, 플레이어 위치로
    public void ResetPosition()
    {
        if (e_AIMode == E_AIMode.PlayerSupport)
        {
            CachedTransform.position = new Vector3(CharacterManager.Instance.PlayerTransform.position.x + 0.5f, CharacterManager.Instance.PlayerTransform.position.y + 2.0f, CharacterManager.Instance.PlayerTransform.position.z - 0.5f);
            CachedTransform.rotation = CharacterManager.Instance.PlayerTransform.rotation;
        }

        comboAnimation.StopAIAttack();
        skillAnimation.SkillCancel();

        attackAbleDeltaTime = 0f;
        state = State.Search;
    }
    public void SetInvincible(float time)
    {
        // Applies invincibility only while this character is alive.
        if (mPlayerHealth != null && !mPlayerHealth.IsDie)
        {
            playerAnimation.SetInvincible(time);
        }
    }

    /// <summary>
    /// Snaps to face home, cancels the current combo and skill, dashes forward, and restarts the
    /// search.
    /// </summary>
    private void dashToPlayer()
    {
        vec = home.position - CachedTransform.position;
        if (vec != Vector3.zero)
        {
            rot = Quaternion.LookRotation(vec);
            CachedTransform.rotation = rot;
        }

        comboAnimation.StopAIAttack();
        skillAnimation.SkillCancel();

        playerAnimation.Dash(0.4f, 9f, 0f);

        attackAbleDeltaTime = 0f;
        state = State.Search;
    }

    /// <summary>
    /// In support mode it waits SkillPointIncreaseTime, adds SkillPointIncreaseValue and restarts
    /// itself by name, so StopAI's string stop ends the chain. With 10 and 1 that is one point
    /// every 10 seconds. In fight mode it ends at once.
    /// </summary>
    private IEnumerator IncreaseSkillPoint()
    {
        if (e_AIMode == E_AIMode.PlayerSupport)
        {
            yield return new WaitForSeconds(SkillPointIncreaseTime);
            skillUsePoint += SkillPointIncreaseValue;

            StartCoroutine("IncreaseSkillPoint");
        }
    }

    private IEnumerator TargetChange()
    {
        // Runs every 5 seconds in support mode outside world boss fights, until alive clears.
        while (alive && e_AIMode == E_AIMode.PlayerSupport && !isWorldBoss)
        {
            yield return new WaitForSeconds(5f);

            targetChange();
        }
    }

    /// <summary>
    /// Values up to 45 keep the current target. Values from 46 to 75 switch to whatever last hit
    /// this companion, if it is still alive. Values from 76 to 100 pick a random monster in range,
    /// which may be null. Higher values switch to whatever last hit the real player.
    /// </summary>
    private void targetChange()
    {
        int rand = NGUITools.RandomRange(1, 140);
        if (rand <= 45)
        {
            Constants.Log("타겟 고정");
            return;
        }

        if (rand <= 75)
        {
            if (playerAttack.AttackerTF && !playerAttack.AttackerTF.GetComponent<AI>().IsDie)
            {
                Target = playerAttack.AttackerTF;
                Constants.Log("타겟 고정");
            }
        }
        else if (rand <= 100)
        {
            target = findMonster(true);
        }
        else
        {
            PlayerAttack attack = CharacterManager.Instance.Player.GetComponent<PlayerAttack>();
            if (attack && attack.AttackerTF)
            {
                target = attack.AttackerTF;
                Constants.Log("플레이어 공격하는 타겟지정");
            }
        }
    }

    /// <summary>
    /// Adds Atk to the minimum and maximum physical and magic attack, and Def to defence, for
    /// Duration seconds, then subtracts the same amounts. Example: Atk 10, Def 5, Duration 3 raises
    /// all four attack values by 10 and defence by 5 for three seconds.
    /// </summary>
    private IEnumerator BuffSetting(SectorBase.Action101 buff)
    {
        if (buff.Duration == null || isBuff)
        {
            yield break;
        }

        if (buff.Atk != null)
        {
            characterStatus.FinalStatus.MinATK += (int)buff.Atk;
            characterStatus.FinalStatus.MaxATK += (int)buff.Atk;
            characterStatus.FinalStatus.MinMATK += (int)buff.Atk;
            characterStatus.FinalStatus.MaxMATK += (int)buff.Atk;
        }

        if (buff.Def != null)
        {
            characterStatus.FinalStatus.Defence += (int)buff.Def;
        }

        isBuff = true;

        yield return new WaitForSeconds((float)buff.Duration);

        if (buff.Atk != null)
        {
            characterStatus.FinalStatus.MinATK -= (int)buff.Atk;
            characterStatus.FinalStatus.MaxATK -= (int)buff.Atk;
            characterStatus.FinalStatus.MinMATK -= (int)buff.Atk;
            characterStatus.FinalStatus.MaxMATK -= (int)buff.Atk;
        }

        if (buff.Def != null)
        {
            characterStatus.FinalStatus.Defence -= (int)buff.Def;
        }

        isBuff = false;
    }

    /// <summary>
    /// Stands still for the given time. isPlayAction stops Attack from starting anything meanwhile.
    /// </summary>
    private IEnumerator Idle(float duration)
    {
        isPlayAction = true;

        advancedMovement.MoveMeForward(AdvancedMovement.Forwad.none);

        yield return new WaitForSeconds(duration);

        isPlayAction = false;
    }

    /// <summary>
    /// Arms a counter skill each time health drops into a lower tenth, with a higher chance of
    /// SkillCode1. Example: at 55 percent the threshold becomes 0.5, so skill1Percent is 100 - (10
    /// - 5) = 95. The first arming needs health below 90 percent, or below the current tenth. The
    /// loop ends after arming below 10 percent, and maxHealth is read once at the start.
    /// </summary>
    private IEnumerator CountSkillHPCheck()
    {
        int maxHealth = playerHealth.MaxHealth;
        float ratio = (float)playerHealth.CurHealth / (float)maxHealth;
        float hpcheck = 0.9f;

        if (ratio >= 0.9f)
        {
            hpcheck = 0.9f;
        }
        else
        {
            hpcheck = Mathf.FloorToInt(ratio * 10) * 0.1f;
        }

        while (true)
        {
            ratio = (float)playerHealth.CurHealth / (float)maxHealth;

            if (hpcheck > ratio)
            {
                hpcheck = Mathf.FloorToInt(ratio * 10) * 0.1f;
                int skill1Percent = 100 - (10 - Mathf.FloorToInt(hpcheck * 10));
                if (NGUITools.RandomRange(1, 100) <= skill1Percent)
                {
                    countIndex = 0;
                }
                else
                {
                    countIndex = 1;
                }

                Constants.Log(ratio);
                Constants.Log(skill1Percent ,"%");
                Constants.Log(countIndex);
                countAble = true;

                if (ratio < 0.1f)
                {
                    break;
                }
            }

            yield return null;
        }
    }

    #region Excemple Parents War
    /// <summary>
    /// Only support mode revives. The companion is placed above the player before AIResurrection
    /// waits for it to land.
    /// </summary>
    public void Resurrection()
    {
        if (e_AIMode == E_AIMode.PlayerSupport && playerAnimation != null)
        {
            ResetPosition();

            StartCoroutine("AIResurrection");

            if (blockIgnore != null)
            {
                blockIgnore();
            }
        }
    }

    /// <summary>
    /// Re-enables the controller and movement, waits one physics step, and then waits until the
    /// controller is grounded before playing the revival animation.
    /// </summary>
    IEnumerator AIResurrection()
    {
        controller.enabled = true;
        advancedMovement.enabled = true;

        yield return new WaitForFixedUpdate();

        while (!controller.isGrounded)
        {
            yield return null;
        }

        playerAnimation.AIResurrection();
    }
    #endregion

    #region Emoticon
    /// <summary>
    /// Runs when loading ends. Under half of max health it shows Warning, otherwise Fun: with a max
    /// of 1000, 499 shows Warning and 500 shows Fun.
    /// </summary>
    private void checkPlayerHP()
    {
        if (e_AIMode == E_AIMode.PlayerSupport && mRealPlayerHealth != null)
        {
            if (mRealPlayerHealth.CurHealth < mRealPlayerHealth.MaxHealth * 0.5f)
            {
                PlayEmoticon(SectorBase.E_SectorChar23.Warning);
            }
            else
            {
                PlayEmoticon(SectorBase.E_SectorChar23.Fun);
            }
        }
    }

    private void checkStay()
    {
        // The timer restarts whenever home's position differs at all. The yawn then needs
        // TIME_FOR_PLAYER_STAY seconds without any movement.
        if (posPlayer != home.position)
        {
            posPlayer = home.position;
            timeForPlayerStay = Time.time;
            isStay = false;
        }
        else if (!isStay_)
        {
            isStay = timeForPlayerStay + TIME_FOR_PLAYER_STAY <= Time.time;
        }
    }

    private void checkPortal()
    {
        // When the portal's first child is active and the player is within range, Go plays without
        // interrupting an emoticon already showing.
        if (tfPortal != null && tfPortal.GetChild(0).gameObject.activeSelf)
        {
            if ((tfPortal.position - home.position).sqrMagnitude < DISTANCE_BETWEEN_PLAYER_AND_PORTAL * DISTANCE_BETWEEN_PLAYER_AND_PORTAL)
            {
                PlayEmoticon(SectorBase.E_SectorChar23.Go, false);
            }
        }
    }

    private void checkDeadPlayer()
    {
        // Shows Sad at most once every TIME_FOR_PLAYER_DEAD seconds while the real player stays
        // dead.
        if (mRealPlayerHealth != null && mRealPlayerHealth.IsDie && timeForPlayerDead <= Time.time)
        {
            timeForPlayerDead = Time.time + TIME_FOR_PLAYER_DEAD;
            PlayEmoticon(SectorBase.E_SectorChar23.Sad);
        }
    }

    private void checkTrap()
    {
        // Shows the trap warning at most once every TIME_FOR_TRAP seconds.
        if (timeForTrap <= Time.time)
        {
            timeForTrap = Time.time + TIME_FOR_TRAP;
            PlayEmoticon(SectorBase.E_SectorChar23.Warning);
        }
    }

    /// <summary>
    /// Acts only in support mode and while alive. With isStraight it restarts an emoticon already
    /// showing; otherwise a visible emoticon is left alone. The sprite clip is chosen by the enum
    /// value's name.
    /// </summary>
    public void PlayEmoticon(SectorBase.E_SectorChar23 emoticon, bool isStraight = true)
    {
        if (e_AIMode == E_AIMode.PlayerSupport && !playerHealth.IsDie)
        {
            if (emoticonGO.activeSelf)
            {
                if (isStraight)
                {
                    emoticonGO.GetComponent<Animation>().Stop();
                    emoticonGO.GetComponent<Animation>().Play();
                }
                else
                {
                    return;
                }
            }
            else
            {
                emoticonGO.SetActive(true);
            }

            emoticonAniSprite.Play(emoticon.ToString());
        }
    }
    #endregion
    #region Target-able

    /// <summary>
    /// Presents this character to targeting as an enemy.
    /// </summary>
    protected override TargetAbleBase.E_TargetType GetMyType()
    {
        return E_TargetType.Enemy;
    }

    public override bool IsAttackAble()
    {
        return IsTargetAble();
    }

    /// <summary>
    /// Only in the trial tower dungeon, and only while alive and active in the hierarchy;
    /// everywhere else it is never targetable or attackable.
    /// </summary>
    public override bool IsTargetAble()
    {
        if (LoadingManager.IsTrialTowerDungeon)
            return !playerHealth.IsDie && myGameObject.activeInHierarchy;
        else
            return false;
    }
    #endregion
    #region Passive Skill

    /// <summary>
    /// For a support companion with a party passive, makes the real player's CharacterStatus
    /// re-read its status. Init and FSM's death branch call it, so the passive takes effect when
    /// the companion joins and is revisited when it dies.
    /// </summary>
    private void applyPartyPassiveSkill()
    {
        if (e_AIMode == E_AIMode.PlayerSupport && partyPassiveSKill != null && partyPassiveSKill.IsParty)
            CharacterManager.Instance.m_CharacterStatus.ReadStatus(false, false);

    }

    private SkillData.Passive partyPassiveSKill;
    #endregion
}
