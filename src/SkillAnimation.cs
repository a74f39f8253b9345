/*
 * Handles a character's active skills: it checks whether a skill can be used, plays its casting
 * and skill animations, runs the skill, and tracks cooldowns, barrier and buff effects. Calls go
 * ActiveSkillPlayer, then activeSkill for the checks, then skillAttack. When a skill has a casting
 * time, skillAttack starts CastingCheck instead, and CastingCheck calls ActiveSkillPlayer again
 * once the time has passed. When fd is null the component acts for the local player and keeps
 * skill object, barrier and cooldowns in SkillManager; otherwise it keeps them in its own fields.
 * Timers run as coroutines started by name, so the Reset methods can stop them by the same name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Init must be called after Awake, because Awake fills the cooldown list that Init's CoolDownCheck
/// coroutines read, and Init supplies the Animation that most methods use.
/// </summary>
public class SkillAnimation : MonoBehaviour
{
    // 퀘스트 갱신용, 스킬을 사용할 때 호출
    public static System.Action<Constants.QuestEnum.E_CompletionCategory, string> onQuestUpdate;

    #region 변수


    /// <summary>
    /// Holds the remaining cooldown in seconds for slots 1 to 4 at list indices 0 to 3. Only the fd
    /// path reads or writes it, through GetSkillCooldown and SetSkillCooldown.
    /// </summary>
    private List<float> m_skillCoolDownList = new List<float>();
    private Animation ani;
    private PlayerEffect playerEffect;
    private PlayerHealth playerHealth;
    private PlayerAnimation playerAnimation;
    private PlayerAttack playerAttack;
    private PlayerMovement playerMovement;
    private CharacterStatus status;
    /// <summary>
    /// A null value selects the local-player path in nearly every method. A non-null value makes
    /// this component use the FriendData's class, equipment and skill list instead.
    /// </summary>
    private FriendData fd;

    /// <summary>
    /// Backing fields for the fd path only. With a null fd, the SkillObj, Barrier and barrierMat
    /// properties go to SkillManager instead.
    /// </summary>
    private GameObject m_skillObj;
    private GameObject m_barrier;
    private Material m_barrierMat;

    /// <summary>
    /// Keeps the effect of the last buff skill, so that buffDestroy can remove it and reset the
    /// buff stats.
    /// </summary>
    private GameObject buffEffect { get; set; }

    private bool isSkillActive;
    private bool isCasting;
    private bool isMoveAble = true;
    /// <summary>
    /// Seconds counted up by SkillActiveCheck; ResetSkillActive sets it back to zero.
    /// </summary>
    private float skillActiveTime;
    /// <summary>
    /// Seconds counted up by MoveableCheck; ResetMoveable sets it back to zero.
    /// </summary>
    private float moveableTime;
    /// <summary>
    /// Slot of the skill now casting, or -1 when none. ActiveSkillPlayer compares it to tell a
    /// repeat press from a new skill.
    /// </summary>
    private int castingSkillIndex = -1;

    //타겟팅 관련 수정
    private AutoTargeting autoTargeting;
    private PlayerInput playerInput;
    #endregion 변수

    #region 프로퍼티
    public CharacterStatus m_CharacterStatus
    {
        get { return status; }
    }
    /// <summary>
    /// Both reads and writes go to the SkillManager singleton when fd is null, so the local
    /// player's current skill object is shared through that manager.
    /// </summary>
    public GameObject SkillObj
    {
        get
        {
            return fd == null ? SkillManager.Instance.SkillObj : m_skillObj;
        }
        set 
        {
            if (fd == null)
                SkillManager.Instance.SkillObj = value;
            else
                m_skillObj = value;
        }
    }
    public GameObject Barrier
    {
        get 
        {
            return fd == null ? SkillManager.Instance.Barrier : m_barrier;
        }
        // On the fd path the new object must not be null and must have the child path
        // EF_Mag_Skill_Barrier/ef_redball with a Renderer, because the tint material for
        // barrierDmgBlink is taken from that child here.
        private set 
        {
            if (fd == null)
            {
                SkillManager.Instance.Barrier = value;
            }
            else
            {
                m_barrier = value;
                m_barrierMat = m_barrier.transform
                    .FindChild("EF_Mag_Skill_Barrier")
                    .FindChild("ef_redball")
                    .GetComponent<Renderer>().material;
            }
        }
    }
    private Material barrierMat
    {
        get
        {
            return fd == null ? SkillManager.Instance.BarrierMat : m_barrierMat;
        }
    }
    public bool IsSkillActive
    {
        get { return isSkillActive; }
    }
    public bool IsCasting
    {
        get { return isCasting; }
    }
    public bool IsMoveAble
    {
        get { return isMoveAble; }
    }
    public bool IsRotAble { get; set; }
    public Constants.ChainComboEnum.E_Class e_Class
    {
        get
        {
            return fd == null ? ChainComboManager.Instance.e_Class : fd.CharacterClass;
        }
    }
    /// <summary>
    /// Returns the equipped weapon's item data, or null when nothing is in the Weapon slot. The
    /// local player is read from save data and the fd path from the friend's equipment.
    /// </summary>
    public ItemData.Item weaponItem
    {
        get
        {
            if (fd == null)
            {
                if (SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic.ContainsKey(Constants.InvenEnum.EquipTarget.Weapon))
                    return SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic[Constants.InvenEnum.EquipTarget.Weapon].GetItemData;
            }
            else
            {
                if (fd.EquipItemDic.ContainsKey(Constants.InvenEnum.EquipTarget.Weapon))
                    return fd.EquipItemDic[Constants.InvenEnum.EquipTarget.Weapon];
            }

            return null;
        }
    }
    /// <summary>
    /// True only for a FriendData-driven character whose GameObject tag is exactly "MultiPlayer".
    /// </summary>
    public bool IsMultiPlayer
    {
        get
        {
            return fd != null && tag == "MultiPlayer";
        }
    }
    #endregion 프로퍼티

    #region 유니티 콜백
    void Awake()
    {
        playerEffect = GetComponent<PlayerEffect>();
        playerHealth = GetComponent<PlayerHealth>();
        playerAnimation = GetComponent<PlayerAnimation>();
        playerAttack = GetComponent<PlayerAttack>();
        playerMovement = GetComponent<PlayerMovement>();

        //타겟팅 관련 수정
        autoTargeting = GetComponent<AutoTargeting>();
        playerInput = GetComponent<PlayerInput>();
        status = GetComponent<CharacterStatus>();

        // Adds one zero entry for each of the four skill slots, so that index checks such as Count
        // >= skillIndex pass for slots 1 to 4.
        m_skillCoolDownList.Clear();
        m_skillCoolDownList.Add(0f);
        m_skillCoolDownList.Add(0f);
        m_skillCoolDownList.Add(0f);
        m_skillCoolDownList.Add(0f);
    }
    #endregion 유니티 콜백

    #region 공용 함수
    /// <summary>
    /// 스킬에서 사용할 Animation 초기화
    /// </summary>
    /// <param name="anim">캐릭터 애니메이션</param>
    public void Init(Animation anim, FriendData fd)
    {
        ani = anim;
        this.fd = fd;

        // 스킬에서 사용하는 애니메이션 정보 추가
        if (ani != null)
        { 
            // Every skill animation of the job is set to layer -1 and given its configured wrap
            // mode. Loop entries matter later, because skillAttack stops them with AnimationStop.
            var skillAniDic = fd == null ? CharacterManager.Instance.CharacterJob.GetSkillAniDic : fd.CharacterJob.GetSkillAniDic;

            foreach (KeyValuePair<string, WrapMode> item in skillAniDic)
            {
                setAnimationLayer(item.Key, -1);
                setAnimationWarpMode(item.Key, item.Value);
            } 
        }

        //스킬 쿨타임 체크
        for (int i = 1; i <= 4; i++)
        {
            // Starts one cooldown coroutine for each slot. Fresh cooldowns are zero, so each of
            // these ends on its first frame after setting the UI cooldown to 0.
            StartCoroutine("CoolDownCheck", i);
        }
    }

    /// <summary>
    /// 현재 재생중인 애니메이션이 움직일 수 있는지 확인합니다.
    /// </summary>
    /// <returns>true: 움직일 수 있다, false: 움직일 수 없다</returns>
    public bool IsSkillActiveMoveAble()
    {
        // Fig_Acv_04 and Fig_Acv_06 are the only skill animations treated as allowing movement.
        // StopAnimation skips the same two.
        if (ani.IsPlaying("Fig_Acv_04") || ani.IsPlaying("Fig_Acv_06"))
            return true;

        return false;
    }

    /// <summary>
    /// Picks a slot with Unity's integer Random.Range, whose upper bound is exclusive. With four
    /// equipped skills it returns slot 1, 2 or 3.
    /// </summary>
    public bool RandomAIActive()
    {
        if (fd != null)
        {
            return ActiveSkillPlayer(Random.Range(1, fd.EquipActiveSkillList.Count), false, null, false);
        }

        return false;
    }

    // PC에서 스킬을 사용할 때 호출
    public bool ActiveSkillPlayer(int skillIndex, bool castingSkill=false, SkillData.Active active=null, bool isAutoAttack = false)
    {
        // For a FriendData character this is true only when MultiDungeonManager reports that this
        // transform is driven by a multiplayer joystick. Only then are its failure messages shown
        // in the battle UI.
        bool IsMulitPlayJoystick = fd != null ? NonCreateSingleton<MultiDungeonManager>.Instance.IsJoystickMultiPlayer(transform) : false;
        // A skill already running blocks any new one. The message goes only to the local player or
        // a joystick-driven friend.
        if (IsSkillActive)
        {
            if (fd == null || IsMulitPlayJoystick)
                UIManagerBase<BattleUIManager>.Instance.m_BattleMessageWindow.SetUIMessage(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A71), 0f);
            return false;
        }

        if (fd == null)
        {
            // 무브 가능 상태가 아니라면 (경직, 스턴 등)
            if (playerMovement.isControllable == false || playerAnimation.IsCantMoveStatus == true)
            {
                UIManagerBase<BattleUIManager>.Instance.m_BattleMessageWindow.SetUIMessage(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A72), 0f);
                return false;
            }

            // Pressing a different slot while casting cancels the old cast. Pressing the slot that
            // is already casting returns false, unless the call comes from CastingCheck with
            // castingSkill true, which finishes the cast.
            if (castingSkillIndex != skillIndex) // 다른 스킬로 대체 및 최초 캐스팅 상황
            {
                if (IsCasting)
                {
                    // 기존 스킬 캔슬
                    SkillCancel();
                }
            }
            else if (castingSkill == false) // 이미 한번 스킬을 시전함
                return false;

            // 액티브 스킬을 입력하지 않았다면 (튜토리얼만 예외)
            if (active == null)
            {
                // Out-of-range slots fall back to slot 1. For example, 0 or 5 become 1 before the
                // equipped skill is looked up.
                if (skillIndex <= 0 || skillIndex >= 5) skillIndex = 1;

                if (SaveDataManager.Instance.m_PlayerData.m_UserSkillData.EquipSkillDic.ContainsKey(skillIndex) == true)
                {
                    active = SkillDataManager.Instance.GetSkill(SaveDataManager.Instance.m_PlayerData.m_UserSkillData.EquipSkillDic[skillIndex]) as SkillData.Active;
                }
                    
                if (active == null)
                    return false;
            }

            // A Fig_Acv_01 skill is refused while PlayerAnimation reports that dashing is not
            // possible.
            if (active.Icon == "Fig_Acv_01" && playerAnimation.IsDashAble() == false)
            {

                Constants.LogError("현재 대시중이므로 스킬 사용이 불가능합니다.");
                UIManagerBase<BattleUIManager>.Instance.m_BattleMessageWindow.SetUIMessage(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A24), 0f);
                return false;
            }

            // 스킬 사용
            if (playerHealth != null && playerAnimation != null)
                return activeSkill(active, skillIndex, false, isAutoAttack);
        }
        else
        {
            if (IsMulitPlayJoystick)
            {
                if (playerMovement.isControllable == false || playerAnimation.IsCantMoveStatus == true)
                {
                    UIManagerBase<BattleUIManager>.Instance.m_BattleMessageWindow.SetUIMessage(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A72), 0f);
                    return false;
                }
            }

            // Checks the count before the clamp below, so an index above the equipped count
            // returns false. A zero or negative index passes this check and becomes slot 1.
            if (fd.EquipActiveSkillList.Count < skillIndex) return false;

            if (active == null)
            {
                if (skillIndex <= 0 || skillIndex >= 5) skillIndex = 1;

                active = fd.EquipActiveSkillList[skillIndex - 1];
                if (active == null)
                    return false;
            }

            // Same rules as the local path: a new slot cancels any cast in progress, and a repeat
            // of the casting slot is accepted only from CastingCheck.
            if (castingSkillIndex != skillIndex) // 다른 스킬로 대체 및 최초 캐스팅 상황
            {
                if (IsCasting)
                {
                    // 기존 스킬 캔슬
                    SkillCancel();
                }
            }
            else if (castingSkill == false) // 이미 한번 스킬을 시전함
                return false;

            if (active.Icon == "Fig_Acv_01" && playerAnimation.IsDashAble() == false)
            {
                if (IsMulitPlayJoystick)
                {
                    Constants.LogError("현재 대시중이므로 스킬 사용이 불가능합니다.");
                    UIManagerBase<BattleUIManager>.Instance.m_BattleMessageWindow.SetUIMessage(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A24), 0f);
                }
                return false;
            }

            if (playerHealth != null && playerAnimation != null)
                return activeSkill(active, skillIndex, IsMulitPlayJoystick, isAutoAttack);
        }

        return false;
    }

    /// <summary>
    /// 현재 장착하고 있는 스킬을 리턴합니다.
    /// </summary>
    /// <param name="skillIndex">스킬 순번 1~4까지의 인덱스</param>
    /// <returns>순번에 해당하는 스킬</returns>
    public SkillData.Active GetActiveSkill(int skillIndex)
    {
        SkillData.Active active = null;
        // Uses UnityEngine.Object's implicit bool, so fd is treated as missing when it is null or
        // when Unity reports the object as destroyed.
        if (!this.fd)
        {
            SkillManager.Instance.GetEquipSkill(skillIndex, out active);
        }
        else
        {
            // An out-of-range slot falls back to slot 1 for other fd characters. For one tagged
            // MultiPlayer it returns null instead.
            if ((skillIndex < 1 || skillIndex > fd.EquipActiveSkillList.Count))
            {
                if (tag == "MultiPlayer") return null;
                skillIndex = 1;
            }
            active = fd.EquipActiveSkillList[skillIndex - 1];
        }
        return active;
    }

    /// <summary>
    /// 현재 장착하고 있는 스킬을 리턴합니다.<br/>
    /// 스킬 번호가 구리는대역
    /// </summary>
    /// <param name="skillNum">스킬 번호</param>
    /// <param name="sklIndex">리턴되는 스킬을 나타내는 sklIndex 스킬번호를 모르면 0이 반환된다.</param>
    /// <returns>스킬번호에 해당하는 스킬</returns>
    public SkillData.Active GetActiveSkillNum(int skillNum, out int sklIndex)
    {
        sklIndex = 0;
        if (!this.fd)
        {
            return SkillManager.Instance.GetActiveSkillNum(skillNum, out sklIndex);
        }
        else
        {
            // Searches the friend's equipped list for the skill number and reports its 1-based
            // slot. When nothing matches, the out value stays 0 and null is returned.
            for (int i = 0; i < fd.EquipActiveSkillList.Count; i++)
            {
                if (fd.EquipActiveSkillList[i].Num == skillNum)
                {
                    sklIndex = i + 1;
                    return fd.EquipActiveSkillList[i];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Runs the skill once activeSkill's checks have passed. It returns true only when active.Use
    /// succeeds. After that it stores the spawned effect, sets armor, invincibility and movement
    /// timers, starts the cooldown and handles the barrier.
    /// </summary>
    public bool skillAttack(SkillData.Active active, int skillIndex, SkillManager.SkillSettingData skillSettingData, bool isPlayerResponse=false, bool isMultiJoystickPlay = false)
    {
        if (!IsMultiPlayer || isMultiJoystickPlay)
        {
            // A skill with a casting time is not used now. CastingCheck runs the cast and later
            // re-enters through ActiveSkillPlayer. By then IsCasting is true, so this branch is
            // skipped and the skill goes through.
            if (active.CastingTime > 0f && IsCasting == false)
            {
                StartCoroutine("CastingCheck", System.Tuple.Create(active, skillIndex, skillSettingData.CastingAniName, isMultiJoystickPlay));
                return false;
            }
        }

        // During a multiplayer dungeon, an Acv_07 skill from the local player or a joystick friend
        // is only sent to playerInput.SetSkillState here. It is used only when a caller passes
        // isPlayerResponse true.
        if(NonCreateSingleton<MultiDungeonManager>.Instance.IsDungeonPlaying)
        {
            if (fd == null || isMultiJoystickPlay)
            {
                if (active.Icon.Contains("Acv_07") && !isPlayerResponse)
                {
                    playerInput.SetSkillState(active.Num);
                    return false;
                }
            }
        }


        
        GameObject effect;
        // 공격
        //해당스킬의 쿨타임
        if (active.Use(ani, playerAttack, playerAnimation, playerHealth, this, skillSettingData, playerEffect, out effect, skillSettingData.StateRate, fd, skillIndex))
        {
            if (fd == null || isMultiJoystickPlay)
            {
                if (NonCreateSingleton<MultiDungeonManager>.Instance.IsDungeonPlaying && !isPlayerResponse)
                {
                    Constants.Log("SkillAnimation.skillAttack: " + active.Num);
                    playerInput.SetSkillState(active.Num);
                }
            }

            // A buff's effect is kept in buffEffect and SkillObj is cleared, so SkillCancel and
            // SkillActiveDone do not act on the buff effect.
            if (active.IsBuffActive == true)
            {
                buffEffect = effect;
                SkillObj = null;
            }
            else
                SkillObj = effect;
            // Super armor lasts the buff's Duration for buff skills, and the skill's active time
            // for all others.
            if (active.SuperArmor == true)
            {
                if (active.IsBuffActive == true)
                    playerAnimation.SetSuperArmor(active.Duration);
                else
                    playerAnimation.SetSuperArmor(skillSettingData.SkillActiveTime);
            }
            if (skillSettingData.IsInvincible == true)
            {
                playerAnimation.SetInvincible(skillSettingData.SkillActiveTime);
            }

            // StartCoroutine runs SkillActiveCheck at once up to its first yield. SkillObj must
            // therefore already be set here, so that an Acv_07 effect pauses the characters.
            StartCoroutine("SkillActiveCheck", skillSettingData.SkillActiveTime);

            // Movement is locked for MoveableStartTime when it is positive, and otherwise for the
            // whole SkillActiveTime.
            if (skillSettingData.MoveableStartTime > 0f)
            {
                StartCoroutine("MoveableCheck", skillSettingData.MoveableStartTime);
            }
            else
            {
                StartCoroutine("MoveableCheck", skillSettingData.SkillActiveTime);
            }

            // A new barrier cast first destroys any barrier that still exists, so only one barrier
            // object is kept.
            if (active.Icon == "Mag_Acv_06" && Barrier)
            {
                Destroy(Barrier); // 배리어 삭제
                Constants.Log("barrier destroy");
            }
            // The class reduction is a fraction of the base cooldown. For example, 10 seconds with
            // DecCoolDown 0.2 gives 10 - 2 = 8 seconds.
            var cooltime = active.CoolDownTime;
            if (status != null)
            {
                cooltime -= cooltime * status.FinalStatus.DecCoolDown;
            }

            // The cooldown coroutine starts only when the slot was accepted. On the fd path that
            // means slots 1 to 4.
            if (SetSkillCooldown(skillIndex, cooltime))
            {
                StartCoroutine("CoolDownCheck", skillIndex);// 지정된 스킬 쿨다운 시작
            }

            // The barrier effect moves from SkillObj into Barrier. SkillObj is cleared so that
            // SkillCancel will not destroy the barrier, and barrierLoopChange switches to the loop
            // clip once the appear clip ends.
            if (active.Icon == "Mag_Acv_06")
            {
                Barrier = SkillObj;
                SkillObj = null;
                Barrier.GetComponent<Animation>().Play("Mag_Skill_06_appear");
                StartCoroutine("barrierLoopChange");
            }

            if (fd == null)
            {
                // 루프형태의 스킬은 end event 가 안먹힘 skillSettingData.SkillActiveTime 동안 재생 되도록 함 
                if (CharacterManager.Instance.CharacterJob.GetSkillAniDic.ContainsKey(skillSettingData.SkillName) &&
                    CharacterManager.Instance.CharacterJob.GetSkillAniDic[skillSettingData.SkillName] == WrapMode.Loop)
                {
                    StartCoroutine("AnimationStop", System.Tuple.Create(skillSettingData.SkillActiveTime, skillSettingData.SkillName));
                }

                // 튜토리얼 퀘스트 : 플레이어가 스킬 사용했는지 여부 확인
                if (onQuestUpdate != null)
                {
                    onQuestUpdate(Constants.QuestEnum.E_CompletionCategory.NoSkill, null);
                }
            }
            else
            {
                // 루프형태의 스킬은 end event 가 안먹힘 skillSettingData.SkillActiveTime 동안 재생 되도록 함 
                if (fd.CharacterJob.GetSkillAniDic.ContainsKey(skillSettingData.SkillName) &&
                    fd.CharacterJob.GetSkillAniDic[skillSettingData.SkillName] == WrapMode.Loop)
                {
                    StartCoroutine("AnimationStop", System.Tuple.Create(skillSettingData.SkillActiveTime, skillSettingData.SkillName));
                }
            }

            playerHealth.StopRegen();
            return true;
        }

        return false;
    }

    // skill 취소
    public void SkillCancel()
    {
        // An Acv_07 effect is hidden rather than destroyed, and the pause that SkillActiveCheck
        // set is lifted. Any other skill object is destroyed.
        if (SkillObj != null)
        {
            if (SkillObj.name.Contains("Acv_07"))
            {
                SkillObj.SetActive(false);
                CharacterManager.Instance.PlayerAndEnemyPause(false);
                NonCreateSingleton<MultiDungeonManager>.Instance.SetActivePvPTagInfosPause(false);
            }
            else
            { 
                Destroy(SkillObj);
            }
        }
        // Stops every clip on the Animation, then clears the casting, active and movement state so
        // that a new skill can be accepted at once.
        ani.Stop();
        ResetCasting();
        ResetSkillActive();
        ResetMoveable();
        if (fd == null)
            CameraEffect.StopCameraEffect(false);
    }

    public void ResetCasting()
    {
        // Stops the pending cast by name, so the queued ActiveSkillPlayer call does not happen,
        // and marks no slot as casting.
        StopCoroutine("CastingCheck");
        isCasting = false;
        castingSkillIndex = -1;

        if (fd == null || NonCreateSingleton<MultiDungeonManager>.Instance.IsJoystickMultiPlayer(transform)) // fd 멀티 플레이시 동작 추가
            UIManagerBase<BattleUIManager>.Instance.m_BattleCastingWindow.CastingStop(null);
    }

    public void ResetSkillActive()
    {
        // Stopping the coroutine skips its own SkillActiveDone call, so SkillActiveDone is called
        // here to clear the flag and lift any Acv_07 pause.
        StopCoroutine("SkillActiveCheck");
        skillActiveTime = 0f;

        SkillActiveDone();
    }

    public void ResetMoveable()
    {
        StopCoroutine("MoveableCheck");

        moveableTime = 0f;
        isMoveAble = true;
    }

    public void AnimationPlayAndCrossFadeQueued(CrossFadeTestData cfd)
    {
        if (cfd == null) return;

        string strAni = cfd.AnimationName;
        float fadeLength = cfd.FadeLength;

        // Cross-fade requests use QueueMode.PlayNow, so they start at once. Other requests use
        // Play.
        if (cfd.IsCrossFade)
            AnimationCrossFadeQueued(strAni, fadeLength, QueueMode.PlayNow);
        else
            AnimationPlay(strAni);
    }

    public void StopAnimation()
    {
        // Stops the whole Animation only while a skill is active and neither movable skill clip
        // (Fig_Acv_04, Fig_Acv_06) is playing.
        if (IsSkillActive && !ani.IsPlaying("Fig_Acv_04") && !ani.IsPlaying("Fig_Acv_06"))
        {
            ani.Stop();
        }
    }

    /// <summary>
    /// 지정된 스킬을 쓸 수있는지 확인
    /// </summary>
    /// <param name="skillIndex">스킬 순번</param>
    /// <param name="itemTypeNum">fd 스킬 사용용 요청 무기, null이면 나의 무기 사용</param>
    /// <returns></returns>
    public bool IsAbleSkill(int skillIndex, Constants.ItemEnum.E_ITEM_TYPE itemTypeNum = Constants.ItemEnum.E_ITEM_TYPE.NONE)
    {
        // 지정된 스킬을 쓸 수있는지 확인
        SkillData.Active active = GetActiveSkill(skillIndex);
        // Returns true when the slot is empty, or when the local player has no weapon equipped.
        // Otherwise the skill's weapon type must match the weapon by integer value, or be NONE.
        if (active != null)
        {
            if (fd == null)
            {
                if (SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic.ContainsKey(Constants.InvenEnum.EquipTarget.Weapon))
                    return ((int)active.E_NeedWeapon == (int)SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic[Constants.InvenEnum.EquipTarget.Weapon].GetItemData.E_Type ||
                      active.E_NeedWeapon == Constants.SkillEnum.E_WEAPON_TYPE.NONE);
            }
            else
            {
                // The fd path checks against the passed item type rather than the friend's
                // equipment. With the default NONE argument, only skills whose weapon type has the
                // same integer value, or is NONE, pass.
                return ((int)active.E_NeedWeapon == (int)itemTypeNum ||
                        active.E_NeedWeapon == Constants.SkillEnum.E_WEAPON_TYPE.NONE);
            }
        }
        
        return true;
    }

    public string GetSkillIcon(int skillIndex)
    {
        SkillData.Active active = GetActiveSkill(skillIndex);
        if (active != null)
            return active.Icon;

        // An empty slot gives an empty string rather than null.
        return string.Empty;
    }

    /// <summary>
    /// 보호막스킬이 대미지
    /// </summary>
    public void BarrierDmg()
    {
        // Only a barrier that still exists blinks. The blink changes the tint of barrierMat.
        if (Barrier) // 배리어 있을 시 배리어 깜빡임
        {
            StartCoroutine("barrierDmgBlink");
        }
    }

    /// <summary>
    /// 보호막 파괴
    /// </summary>
    public void BarrierDestroy()
    {
        // The AnimationEndAutoDestroy check stops a second call from restarting the disappear clip
        // on a barrier that is already being removed.
        if (Barrier && Barrier.GetComponent<AnimationEndAutoDestroy>() == null) // 배리어 있을 시 배리어 파괴
        {
            Constants.Log("배리어 삭제");
            Barrier.GetComponent<Animation>().Stop();
            Barrier.GetComponent<Animation>().Play("Mag_Skill_06_disappear");
            Barrier.AddComponent<AnimationEndAutoDestroy>();
        }
    }

    /// <summary>
    /// 스킬쿨다운 초기화
    /// </summary>
    public void ResetCooltime()
    {
        // The local player's cooldowns live in SkillManager, so they are cleared there. The own
        // list is zeroed as well.
        if (fd == null)
        {
            for (int i = 1; i <= 4; i++)
            {
                SkillManager.Instance.SetSkillCooldown(i, 0);
            }
        }

        // With zeroed entries, any CoolDownCheck still running on the fd path reads 0 minus
        // deltaTime on its next frame, sets the slot to 0 and ends.
        for (int i = 0; i < m_skillCoolDownList.Count; i++)
        {
            m_skillCoolDownList[i] = 0;
        }

        BarrierDestroy();
        buffDestroy();
    }

    /// <summary>
    /// Returns true with the first usable slot in the out value. It applies the same cooldown,
    /// class, weapon and mana rules as activeSkill, but does not look up the skill setting data.
    /// </summary>
    public bool IsSkillAbleIndex(out int skillIndex)
    {
        skillIndex = 0;
        if (IsSkillActive || playerMovement.isControllable == false || playerAnimation.IsCantMoveStatus == true) return false;

        // Checks slots 1, 2 and 3 in order and stops at the first one that passes.
        for (int i = 1; i < 4; i++)
        {
            if (!playerHealth.IsDie && 
                !playerAnimation.IsKnockDown && 
                !playerAnimation.IsStun &&
                !playerAnimation.IsFrozen)
            {
                SkillData.Active active = GetActiveSkill(i);
                if (active != null)
                {
                    // A Fig_Acv_01 skill that cannot dash ends the whole search with false, even
                    // if a later slot could be used.
                    if (active.Icon == "Fig_Acv_01" && playerAnimation.IsDashAble() == false)
                        return false;

                    if (GetSkillCooldown(i) == 0 &&
                            (int)e_Class == (int)active.E_Class &&
                            weaponItem != null )
                    {
						if ((int)active.E_NeedWeapon == (int)weaponItem.E_Type
						    || (int)active.E_NeedWeapon == 0)
						{
							bool isMana = false;
							if (active.NeedMPPer > 0f)
							{
								// A percentage cost is rounded to whole mana. For example, MaxMana
								// 200 with NeedMPPer 0.15 needs at least 30 CurMana. Without a
								// percentage, the flat NeedMP is used.
								if (playerHealth.CurMana >= Mathf.RoundToInt(playerHealth.MaxMana * active.NeedMPPer))
									isMana = true;
							}
							else
							{
								if (playerHealth.CurMana >= active.NeedMP)
									isMana = true;
							}

							if (isMana)
							{
								skillIndex = i;
								return true;
							}
						}
                    }
                }
            }
        }

        return false;
    }
    #endregion 공용 함수

    #region private 함수
    private void buffDestroy()
    {
        // Uses UnityEngine.Object's bool, so an effect that is already destroyed is skipped.
        // BuffSkillReset(true) runs only when an effect was present.
        if (buffEffect) // 버프 있을 시 버프 파괴
        {
            Constants.Log("버프 이펙트 삭제");
            buffEffect.GetComponent<Animation>().Stop();
            Destroy(buffEffect);
            m_CharacterStatus.BuffSkillReset(true);
        }
    }

    /// <summary>
    /// 해당 스킬 사용
    /// </summary>
    /// <param name="active">사용할 스킬 데이터, null이면 스킬 슬롯 번호로 해당 스킬의 데이터 취득</param>
    /// <param name="skillIndex">스킬 슬롯 번호</param>
    /// <returns></returns>
    private bool activeSkill(SkillData.Active active, int skillIndex, bool isMultiJoystickPlay = false, bool isAutoAttack = false)
    {
        // 죽었거나 넉다운, 스턴, 프리즈 상태가 아닐 때
        if (!playerHealth.IsDie && !playerAnimation.IsKnockDown &&
            !playerAnimation.IsStun && !playerAnimation.IsFrozen)
        {
            // 해당 스킬을 받아올 수 없었을 경우 슬롯 인덱스로 찾은 스킬 데이터로 스킬을 사용한다.
            if (active != null || (active = GetActiveSkill(skillIndex)) != null)
            {
                if (GetSkillCooldown(skillIndex) == 0)
                {
                    if ((int)e_Class == (int)active.E_Class)
                    {
                        if (weaponItem != null)
                        {
                            if ((int)active.E_NeedWeapon == (int)weaponItem.E_Type || (int)active.E_NeedWeapon == 0)
                            {
                                SkillManager.SkillSettingData skillSettingData;
                                // Casting time, animation names, active and movement times all
                                // come from the setting data keyed by the skill icon. Without that
                                // entry the skill cannot run.
                                if (SkillManager.Instance.GetSkillSettingData(active.Icon, out skillSettingData))
                                {
                                    bool isMana = false;
                                    if (active.NeedMPPer > 0f)
                                    {
                                        if (playerHealth.CurMana >= Mathf.RoundToInt(playerHealth.MaxMana * active.NeedMPPer))
                                            isMana = true;
                                    }
                                    else
                                    {
                                        if (playerHealth.CurMana >= active.NeedMP)
                                            isMana = true;
                                    }

                                    if (isMana)
                                    {
                                        // Auto-targeting applies only to the local player with an
                                        // AutoTargeting component and auto-targeting on in the
                                        // options or in auto attack. Friend characters always
                                        // attack directly.
                                        if (fd == null)
                                        {
                                            if (autoTargeting != null)
                                            {
                                                if (NonCreateSingleton<OptionManager>.Instance.AutoTargeting == true || autoTargeting.IsAutoAttack == true)
                                                {
                                                    // Only a skill used without pressed input, other
                                                    // than the barrier or a buff, looks for a target
                                                    // first. Otherwise targeting is stopped and the
                                                    // skill fires in place.
                                                    if ((playerInput.IsPressed == false &&
                                                         active.Icon != "Mag_Acv_06" &&
                                                         active.IsBuffActive == false))
                                                    {
                                                        // With no target found, the skill fires in place,
                                                        // except during auto attack, which returns false.
                                                        // With a target found, the skill data goes to
                                                        // TargetMove and this call returns false.
                                                        if (false == autoTargeting.TargetFind(false)) // 우선적으로 타겟 찾기
                                                        {
                                                            if (!isAutoAttack)
                                                            {
                                                                return skillAttack(active, skillIndex, skillSettingData, false);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // 타겟팅 이동 처리
                                                            autoTargeting.TargetMove(new AutoTargeting.MoveCheckData(active, skillIndex, skillSettingData));
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // 타겟팅 이동 취소 처리
                                                        autoTargeting.StopTargeting();
                                                        return skillAttack(active, skillIndex, skillSettingData, false);
                                                    }
                                                }
                                                else
                                                {
                                                    return skillAttack(active, skillIndex, skillSettingData, false);
                                                }
                                            }
                                            else
                                            {
                                                return skillAttack(active, skillIndex, skillSettingData, false);
                                            }

                                        }
                                        else
                                        {
                                            return skillAttack(active, skillIndex, skillSettingData, false, isMultiJoystickPlay);
                                        }
                                    }
                                    else
                                    {
                                        if (fd == null || isMultiJoystickPlay)
                                        {
                                            UIManagerBase<BattleUIManager>.Instance.m_BattleMessageWindow.SetUIMessage(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A73), 0f);
                                        }
                                        Constants.LogError("MP가 부족합니다.");
                                        Constants.LogError("MP is low");
                                        Constants.Log("SkillIndex: " + skillIndex);
                                        Constants.Log("SkillName: " + active.Icon);
                                    }
                                }
                                else
                                {
                                    Constants.LogError("스킬 셋팅값이 존재하지 않습니다.");
                                    Constants.LogError("skill setting value does not exist.");
                                    Constants.Log("SkillIndex: " + skillIndex);
                                    Constants.Log("SkillName: " + active.Icon);
                                }
                            }
                            else
                            {
                                if (fd == null || isMultiJoystickPlay)
                                {
                                    UIManagerBase<BattleUIManager>.Instance.m_BattleMessageWindow.SetUIMessage(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A74), 0f);
                                }

                                Constants.LogError("사용가능한 무기를 들고 있지 않습니다.");
                                Constants.LogError("The weapon is not available. can't use skill");
                                Constants.Log("사용 가능한 무기: " + active.E_NeedWeapon);
                                Constants.Log("Need Weapon: " + active.E_NeedWeapon);
                                Constants.Log("SkillIndex: " + skillIndex);
                                Constants.Log("SkillName: " + active.Icon);
                            }
                        }
                        else
                        {
                            if (fd == null || isMultiJoystickPlay)
                            {
                                UIManagerBase<BattleUIManager>.Instance.m_BattleMessageWindow.SetUIMessage(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A75), 0f);
                            }
                        }
                    }
                    else
                    {
                        if (fd == null || isMultiJoystickPlay)
                        {
                            UIManagerBase<BattleUIManager>.Instance.m_BattleMessageWindow.SetUIMessage(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A76), 0f);
                        }
                        Constants.LogError("직업이 달라서 스킬을 사용할 수 없습니다.");
                        Constants.LogError("The job is not available. can't use skill");
                        Constants.Log("SkillIndex: " + skillIndex);
                        Constants.Log("SkillName: " + active.Icon);
                    }
                }
                else
                {
                    if (fd == null || isMultiJoystickPlay)
                    {
                        // Shows the remaining cooldown cut to whole seconds. For example, 3.7
                        // seconds left shows 3.
                        UIManagerBase<BattleUIManager>.Instance.m_BattleMessageWindow.SetUIMessage(((int)GetSkillCooldown(skillIndex)).ToString() + NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A496), 0f);
                    }
                    Constants.LogError("현재 쿨타임이므로 스킬 사용이 불가능합니다.");
                    Constants.LogError("cooltime. can't use skill");
                    Constants.Log("CoolDown: " + GetSkillCooldown(skillIndex));
                    Constants.Log("SkillIndex: " + skillIndex);
                }
            }
            else
            {
                Constants.Log("해당 스킬은 존재하지 않습니다.");
                Constants.Log("not find skill");
                Constants.Log("SkillIndex: " + skillIndex);
            }
        }
        else
        {
            if (fd == null || isMultiJoystickPlay)
            {
                UIManagerBase<BattleUIManager>.Instance.m_BattleMessageWindow.SetUIMessage(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A77), 0f);
            }
        }

        return false;
    }

    private IEnumerator AnimationStop(System.Tuple<float, string> t)
    {
        // Waits for the skill's active time and then stops only the named clip. Looping clips are
        // ended this way because they do not end by themselves.
        yield return new WaitForSeconds(t.Item1);
        ani.Stop(t.Item2);
    }

    private IEnumerator SkillActiveCheck(float activeTime)
    {
        // Sets the active flag before the first yield, so IsSkillActive is true as soon as
        // skillAttack returns. An Acv_07 effect pauses player and enemies and the PvP tag info.
        isSkillActive = true;
        if (SkillObj != null)
        {
            if (SkillObj.name.Contains("Acv_07"))
            {
                CharacterManager.Instance.PlayerAndEnemyPause(true);
                NonCreateSingleton<MultiDungeonManager>.Instance.SetActivePvPTagInfosPause(true);
                if (fd == null)
                {
                    UIManagerBase<BattleUIManager>.Instance.m_BattleAccompanyWindow.PlayAIEmoticon(AIActionData.SectorBase.E_SectorChar23.Awesome);
                }
            }
        }

        while (true)
        {
            if (skillActiveTime >= activeTime)
            {
                // The timer field is reset before the next use. ResetSkillActive resets it as
                // well, so a cancelled skill's elapsed time does not count toward the next one.
                skillActiveTime = 0f;

                break;
            }

            skillActiveTime += Time.deltaTime; // skillActive Time 증가
            yield return null;
        }

        SkillActiveDone();
    }

    private void SkillActiveDone()
    {
        // Lifts the Acv_07 pause only if the same effect is still in SkillObj. If SkillObj was
        // cleared or replaced first, the pause is not lifted here.
        if (SkillObj != null)
        {
            if (SkillObj.name.Contains("Acv_07"))
            {
                CharacterManager.Instance.PlayerAndEnemyPause(false);
                NonCreateSingleton<MultiDungeonManager>.Instance.SetActivePvPTagInfosPause(false);
            }
        }
        isSkillActive = false;
    }

    private IEnumerator MoveableCheck(float moveAbleTime)
    {
        // Movement stays locked until moveableTime reaches the limit. ResetMoveable stops this
        // coroutine and unlocks at once.
        isMoveAble = false;

        while (true)
        {
            if (moveableTime >= moveAbleTime)
            {
                moveableTime = 0f;

                break;
            }

            moveableTime += Time.deltaTime; // moveable Time 증가
            yield return null;
        }

        isMoveAble = true;
    }

    private IEnumerator CastingCheck(System.Tuple<SkillData.Active, int, string, bool> tuple)
    {
        SkillData.Active active = tuple.Item1;
        float castingTime = active.CastingTime;
        int skillIndex = tuple.Item2;
        string castingAniName = tuple.Item3;
        bool isMultiJoystickPlay = tuple.Item4;

        float deltaTime = 0f;

        // Marks the slot as casting before the delay. The repeated ActiveSkillPlayer call then
        // sees a matching castingSkillIndex with castingSkill true and lets the skill through.
        castingSkillIndex = skillIndex;
        isCasting = true;

        // Casting Animation Play
        if (fd == null)
            AnimationPlayAndCrossFadeQueued(CharacterManager.Instance.CharacterJob.GetCrossFadeData(castingAniName));
        else
            AnimationPlayAndCrossFadeQueued(fd.CharacterJob.GetCrossFadeData(castingAniName));

        // The casting bar is shown only to the local player or a joystick friend, and only for a
        // positive casting time.
        if (fd == null || isMultiJoystickPlay)
        {
            if (castingTime > 0f)
            {
                UIManagerBase<BattleUIManager>.Instance.m_BattleCastingWindow.CastingStart(castingTime);
            }
        }

        while (true)
        {
            // 캐스팅 타임이 지나면
            if (deltaTime >= castingTime)
            {
                // The skill is re-entered first, while isCasting is still true, so skillAttack
                // skips the casting branch. ResetCasting then clears the casting state. In the
                // other order a new cast would start.
                ActiveSkillPlayer(skillIndex, true, active);
                ResetCasting();
                break;
            }

            deltaTime += Time.deltaTime;
            yield return null;
        }
    }

    /// <summary>
    /// 애니매이션 레이어를 세팅해줍니다
    /// </summary>
    /// <param name="strAni">AnimationName</param>
    /// <param name="layer">세팅할 레이어</param>
    private void setAnimationLayer(string strAni, int layer)
    {
        // A clip that is missing is only logged with the friend's name, or without a name for the
        // local player. The setting is skipped.
        if (ani[strAni] != null)
            ani[strAni].layer = layer;
        else
            Constants.LogWarning( fd != null ? fd.CharacterName : string.Empty, ": ", strAni, " 라는 애니메이션을 찾을 수 없습니다" );
    }

    /// <summary>
    /// 애니매이션의 WrapMode를 세팅해줍니다.
    /// </summary>
    /// <param name="strAni">AnimationName</param>
    /// <param name="wrapMode">세팅할 WrapMode</param>
    private void setAnimationWarpMode(string strAni, WrapMode wrapMode)
    {
        if (ani[strAni] != null)
            ani[strAni].wrapMode = wrapMode;
        else
            Constants.LogWarning(fd != null ? fd.CharacterName : string.Empty, ": ", strAni, " 라는 애니메이션을 찾을 수 없습니다");
    }

    /// <summary>
    /// 애니매이션의 속도를 세팅해줍니다.
    /// </summary>
    /// <param name="strAni">AnimationName</param>
    /// <param name="speed">세팅할 속도</param>
    private void setAnimationNomallizedSpeed(string strAni, float speed)
    {
        if (ani[strAni] != null)
            ani[strAni].normalizedSpeed = speed;
        else
            Constants.LogWarning(fd != null ? fd.CharacterName : string.Empty, ": ", strAni, " 라는 애니메이션을 찾을 수 없습니다");
    }

    /// <summary>
    /// 지정한 애니매이션을 지금 바로 재생합니다.
    /// </summary>
    /// <param name="strAni">AnimationName</param>
    private void AnimationPlay(string strAni)
    {
        // Only plays the clip when the Animation has it, so a missing clip does nothing.
        if (ani[strAni] != null)
            ani.Play(strAni);
    }

    /// <summary>
    /// 지정한 애니매이션이 끝나고 재생합니다.
    /// </summary>
    /// <param name="strAni">AnimationName</param>
    private void AnimationPlayQueued(string strAni)
    {
        if (ani[strAni] != null)
            ani.PlayQueued(strAni);
    }

    private void AnimationCrossFade(string strAni, float fadeLength)
    {
        if (ani[strAni] != null)
            ani.CrossFade(strAni, fadeLength);
    }

    private void AnimationCrossFadeQueued(string strAni, float fadeLength, QueueMode queueMode)
    {
        if (ani[strAni] != null)
            ani.CrossFadeQueued(strAni, fadeLength, queueMode);
    }

    // 스킬 쿨다운 가져오기
    private float GetSkillCooldown(int skillIndex)
    {
        // On the fd path, a slot outside 1 to 4 reads as 0, which means ready.
        if (fd == null)
        {
            return SkillManager.Instance.GetSkillCooldown(skillIndex);
        }
        else
        {
            if (skillIndex >= 1 && skillIndex <= 4 && m_skillCoolDownList.Count >= skillIndex)
                return m_skillCoolDownList[skillIndex - 1];
        }

        

        return 0f;
    }

    // 스킬 쿨다운 설정
    private bool SetSkillCooldown(int skillIndex, float coolTime)
    {
        if (fd == null)
        {
            return SkillManager.Instance.SetSkillCooldown(skillIndex, coolTime);
        }
        else
        {
            // Writes only for slots 1 to 4. Returns false otherwise, so skillAttack does not start
            // a cooldown coroutine.
            if (skillIndex >= 1 && skillIndex <= 4 && m_skillCoolDownList.Count >= skillIndex)
            {
                m_skillCoolDownList[skillIndex - 1] = coolTime;
                return true;
            }
        }

        return false;
    }

    private IEnumerator CoolDownCheck(int CooldownIndex)
    {
        // Clamps the slot to 1 to 4, so 0 becomes 1 and 7 becomes 4.
        if (CooldownIndex < 1)
            CooldownIndex = 1;
        else if (CooldownIndex > 4)
            CooldownIndex = 4;

        // The starting cooldown is kept as the denominator for the UI fill. For example, 8 seconds
        // with 6 left gives 6 / 8 = 0.75.
        float coolDown = GetSkillCooldown(CooldownIndex);
        bool IsMulitPlayJoystick = NonCreateSingleton<MultiDungeonManager>.Instance.IsJoystickMultiPlayer(transform);
        while (true)
        {
            // Subtracts each frame's time from the stored cooldown, so a reset to 0 elsewhere ends
            // this loop on its next frame.
            SetSkillCooldown(CooldownIndex, GetSkillCooldown(CooldownIndex) - Time.deltaTime);
            // Once the value reaches zero or below, it is set to exactly 0 so that the == 0 checks
            // in activeSkill and IsSkillAbleIndex accept the slot.
            if (GetSkillCooldown(CooldownIndex) <= 0)
            {
                SetSkillCooldown(CooldownIndex, 0f);
                if (fd == null || IsMulitPlayJoystick)
                {
                    if (UIManagerBase<BattleUIManager>.Instance)
                        UIManagerBase<BattleUIManager>.Instance.m_BattleSkillWindow.SetSkillUICooltime(CooldownIndex, 0f);
                }
                yield break;
            }
            else
            {
                if (fd == null || IsMulitPlayJoystick)
                {
                    if (UIManagerBase<BattleUIManager>.Instance)
                        UIManagerBase<BattleUIManager>.Instance.m_BattleSkillWindow.SetSkillUICooltime(CooldownIndex, (GetSkillCooldown(CooldownIndex) / coolDown));
                }
            }

            yield return null;
        }
    }

    private IEnumerator barrierLoopChange()
    {
        while (true)
        {
            // Polls each frame until the appear clip has stopped, then plays the loop clip once
            // and ends.
            if (!Barrier.GetComponent<Animation>().IsPlaying("Mag_Skill_06_appear"))
            {
                Barrier.GetComponent<Animation>().Play("Mag_Skill_06_loop");

                break;
            }

            yield return null;
        }
    }

    private IEnumerator barrierDmgBlink()
    {
        StopCoroutine("barrierDmgBlink");

        Constants.Log("배리어 대미지");
        if (barrierMat != null)
        {
            // Sets a gray tint of 0.5 and then ramps the tint at 7.5 per second. It rises from 0
            // to above 1 in about 0.13 seconds, then falls to below 0.5 in about 0.07 seconds, and
            // the gray tint is set again.
            barrierMat.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f));

            float color = 0f;
            int phase = 0;
            while (true)
            {
                if (phase == 0)
                {
                    color += Time.deltaTime * 7.5f;
                    if (color > 1f)
                    {
                        phase = 1;
                    }
                }
                else if (phase == 1)
                {
                    color -= Time.deltaTime * 7.5f;
                    if (color < 0.5f)
                    {
                        barrierMat.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f));
                        break;
                    }
                }
                barrierMat.SetColor("_TintColor", new Color(color, color, color));
                yield return null;
            }
        }
    }
    #endregion private 함수
}
