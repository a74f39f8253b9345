/*
 * Plays this character's visual effects and arms their hit colliders: combo effects, active-skill
 * effects, status effects, level-up, hit flashes and the boss-skill alert. Init has to run before
 * anything else. It caches sibling components, takes the job from the character manager or from
 * fd, and gets the reusable combo effects from that job. It also finds the attachment anchors and
 * picks up any status effects already placed under them. PlayEffect maps a combo step to a pooled
 * effect (go) and/or a fresh instance (go2), and ShowEffect parents, animates and arms both. The
 * status and hit effects are created on first use and cached, then later turned on and off with
 * SetActive.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ChainComboEnum = Constants.ChainComboEnum;

public class PlayerEffect : MonoBehaviour
{
    //직접 정의된 Effect=================================
    private GameObject ef_combo01;
    private GameObject ef_combo02;
    private GameObject ef_combo03;
    /// <summary>
    /// Filled, along with ef_combo01 to ef_combo03, by the job's SetEffect in Init, then replaced
    /// by the skill manager's per-class effect. Its name is compared with effect names to tell this
    /// effect apart from the others.
    /// </summary>
    private GameObject acv_07;
    //===================================================
    private Transform myTransform;

    /// <summary>
    /// Backing field for ArmorTF; all combo and skill effects are parented under this "armor"
    /// child.
    /// </summary>
    private Transform armorTF;
    private PlayerAnimation playerAnimation;
    private PlayerAttack playerAttack;
    //이펙트 위치 trasnform 정의========================
    private Transform hitEffectTf;
    /// <summary>
    /// Head anchor "p_ef_star", which is shared by the stun and slow effects.
    /// </summary>
    private Transform stunEffectTf;
    private Transform burnEffectTf;
    private Transform burnEffectTf2;
    private Transform icedEffectTf;
    /// <summary>
    /// Resolves to the same "p_ef_star" child as stunEffectTf, so the boss alert appears at the
    /// stun position.
    /// </summary>
    private Transform bossSkillAlertTF;
    //===================================================

    private GameObject stunEffect;
    private GameObject burnEffect;
    private GameObject burnEffect2;
    private GameObject icedEffect;
    private GameObject slowEffect;
    private SkillAnimation skillAnimation;
    private ChainComboAnimation comboAnimation;
    /// <summary>
    /// Null when Init ran without an argument. In that case the job comes from CharacterManager and
    /// the level-up effect is created; otherwise the job comes from fd.CharacterJob and no level-up
    /// effect is made.
    /// </summary>
    private FriendData fd;
    private GameObject hitEffectFig;                // 피격이펙트_격투가
    private GameObject hitEffectMag;                // 피격이펙트_마법사
    private GameObject levelUpEffect;               // 레벨업이펙트
    private GameObject hitEffectThi;                // 피격이펙트_도적
    /// <summary>
    /// Cached AnimationEndAutoDestroy of icedEffect, fetched or added on demand so its mode can be
    /// switched between appear and disappear.
    /// </summary>
    private AnimationEndAutoDestroy icedAutoDestroy;
    private CharacterStatus characterStatus;

    //job에 character의 CharacterJob을 넘겨줌
    //이펙트들 정의하는 곳은 이쪽에서 할 수 있으니까..
    private JobSystem.BaseJob job;
    /// <summary>
    /// Class taken from the job in Init; used to pick and fire the class-specific acv_07 skill
    /// effect.
    /// </summary>
    private Constants.ChainComboEnum.E_Class e_Class;

    /// <summary>
    /// Finds the "armor" child again whenever the cached value is null, so reading it before Init
    /// or after the child is replaced still returns a transform if one exists.
    /// </summary>
    private Transform ArmorTF
    {
        get
        {
            if(armorTF == null)
            {
                armorTF = myTransform.FindChild("armor");
            }
            return armorTF;
        }
        set
        {
            armorTF = value;
        }
    }

    /// <summary>
    /// Anchors are also resolved in Init; this early lookup only runs for objects tagged "Player",
    /// so other users rely on Init or on the lazy FindTransform calls in the effect methods.
    /// </summary>
    void Start()
    {
        if (this.tag == "Player")
        {
            FindTransform();
        }
    }

    /// <summary>
    /// Must run before PlayEffect, SKillEffect or DashAttack, since those read job, ef_combo01..03,
    /// acv_07, myTransform and the cached components set here.
    /// </summary>
    public void Init(FriendData fd = null)
    {
        myTransform = transform;
        ArmorTF = myTransform.FindChild("armor");
        this.fd = fd;





        playerAnimation = GetComponent<PlayerAnimation>();
        playerAttack = GetComponent<PlayerAttack>();
        skillAnimation = GetComponent<SkillAnimation>();
        characterStatus = GetComponent<CharacterStatus>();
        comboAnimation = GetComponent<ChainComboAnimation>();
        if (fd == null)
        {
            // With no fd the job is CharacterManager's current character job; otherwise fd
            // supplies it. The job decides which effect objects fill ef_combo01..03.
            job = CharacterManager.Instance.CharacterJob;
        }
        else
        {
            job = fd.CharacterJob;
        }
        e_Class = job.E_Class;
        // The job creates or finds its combo effects relative to ArmorTF and hands them back
        // through the out parameters.
        job.SetEffect(ArmorTF, out this.ef_combo01, out this.ef_combo02, out this.ef_combo03, out this.acv_07);
        // Overwrites the acv_07 just returned by SetEffect, so the skill manager's per-class
        // object is the one ShowEffect and SKillEffect compare names against.
        acv_07 = SkillManager.Instance.GetClassActiveSkillEffect07(e_Class); //직업에 필요한 acv_07 가공하여 만들기

        // Anchors must be resolved before the FindEffect calls below, which search directly under
        // them.
        FindTransform();
        stunEffect = FindEffect(stunEffectTf, "EF_Stun");
        burnEffect = FindEffect(burnEffectTf, "EF_Burn");
        burnEffect2 = FindEffect(burnEffectTf2, "EF_Burn2");
        icedEffect = FindEffect(icedEffectTf, "EF_Iced");
        // The slow effect is looked up under the stun anchor, matching where SlowEffect later
        // creates it.
        slowEffect = FindEffect(stunEffectTf, "EF_Slow");
        levelUpEffect = FindEffect(myTransform.FindChild("armor"), "EF_LvUp");

        // Effects already in the hierarchy start hidden; StunEffect, BurnEffect and the others
        // turn them on only when the state applies.
        if (stunEffect != null)
        {
            stunEffect.SetActive(false);
        }
        if (burnEffect != null)
        {
            burnEffect.SetActive(false);
        }
        if (burnEffect2 != null)
        {
            burnEffect2.SetActive(false);
        }
        if (icedEffect != null)
        {
            icedEffect.SetActive(false);
        }
        if (slowEffect != null)
        {
            slowEffect.SetActive(false);
        }
        if (levelUpEffect != null)
        {
            levelUpEffect.SetActive(false);
        }
        // For the fd-less character a level-up effect is made in advance if none exists, then
        // hidden at once, so the first real level-up only reactivates it.
        if (fd == null) // 레벨업 이펙트 생성
        {
            if (levelUpEffect == null)
            {
                LevelUpEffect();
                levelUpEffect.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Each missing anchor logs this object's name and leaves its field null; the effect methods
    /// call this again whenever the anchor they need is still null.
    /// </summary>
    private void FindTransform()
    {
        if (!CustomizeManager.FindChildWithName(transform, "p_ef_heart", out hitEffectTf)) Constants.LogError(name);
        if (!CustomizeManager.FindChildWithName(transform, "p_ef_star", out stunEffectTf)) Constants.LogError(name);
        if (!CustomizeManager.FindChildWithName(transform, "p_ef_burn_01", out burnEffectTf)) Constants.LogError(name);
        if (!CustomizeManager.FindChildWithName(transform, "p_ef_burn_02", out burnEffectTf2)) Constants.LogError(name);
        if (!CustomizeManager.FindChildWithName(transform, "p_ef_iced", out icedEffectTf)) Constants.LogError(name);
        // 보스몬스터 스킬 알림 이펙트 위치(머리 위(p_ef_star))
        if (!CustomizeManager.FindChildWithName(transform, "p_ef_star", out bossSkillAlertTF)) Constants.LogError(name);
    }

    /// <summary>
    /// The switch only chooses objects. go is one of the pooled ef_combo effects that is reused
    /// every time, and go2 is a new instance of a named prefab from CharacterManager. The playing,
    /// parenting, collider setup and timed detach all happen in ShowEffect.
    /// </summary>
    public void PlayEffect(ChainComboEnum.E_COMBO e_combo, List<float> power, bool isEffectExit, float EffectExitTime,
        bool isDownAttack, bool isBlow, bool isStun, bool isFrozen, bool isBurn, bool isSlow, float plusSpeed, 
        out GameObject go, out GameObject go2, float stateRate, float time = 0, float anispeed = 1f)
    {
        go = null;
        go2 = null;
        // Always passed empty, so ShowEffect derives the clip name from the combo value.
        string effectName = string.Empty;

        switch (e_combo)
        {
            // Dash attacks play and arm their effects through DashAttack; go and go2 stay null, so
            // ShowEffect below only starts the exit timer when isEffectExit is set.
            case ChainComboEnum.E_COMBO.DashAttack:
                playerAnimation.DashAttack();
                DashAttack(isDownAttack, isBlow, plusSpeed, stateRate);
                break;

            case ChainComboEnum.E_COMBO.OHS_Combo01_A:
            case ChainComboEnum.E_COMBO.OHS_Combo01_B:
            case ChainComboEnum.E_COMBO.OHS_Combo01_C:
            case ChainComboEnum.E_COMBO.OHS_Combo01_D:
            case ChainComboEnum.E_COMBO.OHS_Combo00_A:
                // Example: OHS_Combo01_B reuses ef_combo01, and ShowEffect plays the clip
                // "EF_OHS_Combo01_B" on it.
                go = ef_combo01;
                break;
            case ChainComboEnum.E_COMBO.OHS_Combo01_E:
                go = ef_combo01;
                // Both outputs are used here: the pooled slash plus a separate instance that
                // ShowEffect parents to the armor in the same way.
                go2 = Object.Instantiate(CharacterManager.Instance.GetEffects("EF_OHS_Combo01_E")) as GameObject;
                break;
            case ChainComboEnum.E_COMBO.OHS_Combo02_E:
                go2 = Object.Instantiate(CharacterManager.Instance.GetEffects("EF_OHS_Combo02_E")) as GameObject;
                break;
            case ChainComboEnum.E_COMBO.OHS_Combo03_D:
            case ChainComboEnum.E_COMBO.OHS_Combo03_E:
            case ChainComboEnum.E_COMBO.OHS_Combo03_F:
                go = ef_combo02;
                break;
            case ChainComboEnum.E_COMBO.OHS_Combo04_E:
                go = ef_combo03;
                break;
            case ChainComboEnum.E_COMBO.OHS_Combo04_F:
                go = ef_combo03;
                go2 = Object.Instantiate(CharacterManager.Instance.GetEffects("EF_OHS_Combo04_Dust")) as GameObject;
                break;
            case ChainComboEnum.E_COMBO.OHS_Combo05_C:
            case ChainComboEnum.E_COMBO.OHS_Combo05_D:
                go = ef_combo03;
                break;
            case ChainComboEnum.E_COMBO.OHS_Combo05_E:
                go = ef_combo03;
                go2 = Object.Instantiate(CharacterManager.Instance.GetEffects("EF_OHS_Combo05_Dust")) as GameObject;
                break;
            case ChainComboEnum.E_COMBO.THS_Combo01_A:
            case ChainComboEnum.E_COMBO.THS_Combo01_B:
            case ChainComboEnum.E_COMBO.THS_Combo01_C:
            case ChainComboEnum.E_COMBO.THS_Combo03_C:
            case ChainComboEnum.E_COMBO.THS_Combo00_A:
                // Several THS steps share one prefab; each call creates a new copy, and ShowEffect
                // plays the clip named after the step only if that prefab has such a clip.
                go2 = Object.Instantiate(CharacterManager.Instance.GetEffects("EF_THS_Combo01")) as GameObject;
                break;
            case ChainComboEnum.E_COMBO.THS_Combo01_D:
            case ChainComboEnum.E_COMBO.THS_Combo01_E:
            case ChainComboEnum.E_COMBO.THS_Combo04_C:
            case ChainComboEnum.E_COMBO.THS_Combo04_D:
            case ChainComboEnum.E_COMBO.THS_Combo04_E:
                go2 = Object.Instantiate(CharacterManager.Instance.GetEffects("EF_THS_Combo01_D_E")) as GameObject;
                break;
            case ChainComboEnum.E_COMBO.THS_Combo02_D:
                go2 = Object.Instantiate(CharacterManager.Instance.GetEffects("EF_THS_Combo02_D")) as GameObject;
                break;
            case ChainComboEnum.E_COMBO.THS_Combo02_E:
                go2 = Object.Instantiate(CharacterManager.Instance.GetEffects("EF_THS_Combo02_E")) as GameObject;
                break;
            case ChainComboEnum.E_COMBO.THS_Combo03_D:
                go2 = Object.Instantiate(CharacterManager.Instance.GetEffects("EF_THS_Combo03_D")) as GameObject;
                break;
            case ChainComboEnum.E_COMBO.THS_Combo03_E:
                go2 = Object.Instantiate(CharacterManager.Instance.GetEffects("EF_THS_Combo03_E")) as GameObject;
                break;
            case ChainComboEnum.E_COMBO.THS_Combo04_B:
                go2 = Object.Instantiate(CharacterManager.Instance.GetEffects("EF_THS_Combo04_B")) as GameObject;
                break;
            case ChainComboEnum.E_COMBO.THS_Combo05_D:
                go2 = Object.Instantiate(CharacterManager.Instance.GetEffects("EF_THS_Combo05_D")) as GameObject;
                break;
            case ChainComboEnum.E_COMBO.THS_Combo05_E:
                go2 = Object.Instantiate(CharacterManager.Instance.GetEffects("EF_THS_Combo05_E")) as GameObject;
                break;
            case ChainComboEnum.E_COMBO.CL_Combo01_A:
            case ChainComboEnum.E_COMBO.CL_Combo01_B:
                go = ef_combo01;
                break;
            case ChainComboEnum.E_COMBO.CL_Combo01_C:
                go2 = Object.Instantiate(CharacterManager.Instance.GetEffects("EF_CL_Combo01_C")) as GameObject;
                break;
            case ChainComboEnum.E_COMBO.CL_Combo01_D:
                go2 = Object.Instantiate(CharacterManager.Instance.GetEffects("EF_CL_Combo01_D")) as GameObject;
                break;
            case ChainComboEnum.E_COMBO.CL_Combo01_E:
                go2 = Object.Instantiate(CharacterManager.Instance.GetEffects("EF_CL_Combo01_E")) as GameObject;
                break;
            case ChainComboEnum.E_COMBO.CL_Combo02_E:
                go2 = Object.Instantiate(CharacterManager.Instance.GetEffects("EF_CL_Combo02_E")) as GameObject;
                break;
            case ChainComboEnum.E_COMBO.CL_Combo02_F:
                go2 = Object.Instantiate(CharacterManager.Instance.GetEffects("EF_CL_Combo02_F")) as GameObject;
                break;
            case ChainComboEnum.E_COMBO.CL_Combo03_D:
                go2 = Object.Instantiate(CharacterManager.Instance.GetEffects("EF_CL_Combo03_D")) as GameObject;
                break;
            case ChainComboEnum.E_COMBO.CL_Combo03_E:
                go2 = Object.Instantiate(CharacterManager.Instance.GetEffects("EF_CL_Combo03_E")) as GameObject;
                break;
            case ChainComboEnum.E_COMBO.CL_Combo03_F:
                go2 = Object.Instantiate(CharacterManager.Instance.GetEffects("EF_CL_Combo03_F")) as GameObject;
                break;
            case ChainComboEnum.E_COMBO.CL_Combo04_C:
                go2 = Object.Instantiate(CharacterManager.Instance.GetEffects("EF_CL_Combo04_C")) as GameObject;
                break;
            case ChainComboEnum.E_COMBO.CL_Combo04_D:
                go2 = Object.Instantiate(CharacterManager.Instance.GetEffects("EF_CL_Combo04_D")) as GameObject;
                break;
            case ChainComboEnum.E_COMBO.CL_Combo04_E:
                go2 = Object.Instantiate(CharacterManager.Instance.GetEffects("EF_CL_Combo04_E")) as GameObject;
                break;
            case ChainComboEnum.E_COMBO.CL_Combo04_F:
                go2 = Object.Instantiate(CharacterManager.Instance.GetEffects("EF_CL_Combo04_F")) as GameObject;
                break;
            case ChainComboEnum.E_COMBO.CL_Combo05_C:
                go2 = Object.Instantiate(CharacterManager.Instance.GetEffects("EF_CL_Combo05_C")) as GameObject;
                break;
            case ChainComboEnum.E_COMBO.CL_Combo05_D:
                go2 = Object.Instantiate(CharacterManager.Instance.GetEffects("EF_CL_Combo05_D")) as GameObject;
                break;
            case ChainComboEnum.E_COMBO.CL_Combo05_E:
                go2 = Object.Instantiate(CharacterManager.Instance.GetEffects("EF_CL_Combo05_E")) as GameObject;
                break;
            case ChainComboEnum.E_COMBO.CL_Combo05_F:
                go2 = Object.Instantiate(CharacterManager.Instance.GetEffects("EF_CL_Combo05_F")) as GameObject;
                break;
            case ChainComboEnum.E_COMBO.CL_Combo06_F:
                go2 = Object.Instantiate(CharacterManager.Instance.GetEffects("EF_CL_Combo06_F")) as GameObject;
                break;
            case ChainComboEnum.E_COMBO.ST_Combo01_A:
                go = ef_combo01;
                break;
            case ChainComboEnum.E_COMBO.ST_Combo02_A:
            case ChainComboEnum.E_COMBO.ST_Combo02_C:
                go = ef_combo02;
                break;
            case ChainComboEnum.E_COMBO.ST_Combo02_B:
                go = ef_combo03;
                break;
            case ChainComboEnum.E_COMBO.ST_Combo02_D:
                go = ef_combo03;
                go2 = Object.Instantiate(CharacterManager.Instance.GetEffects("EF_ST_Combo02_D_Lightning")) as GameObject;
                break;
            case ChainComboEnum.E_COMBO.ST_Combo03_D:
                go2 = Object.Instantiate(CharacterManager.Instance.GetEffects("EF_ST_Combo03_D")) as GameObject;
                break;
            case ChainComboEnum.E_COMBO.ST_Combo04_C:
                go = ef_combo02;
                break;
            case ChainComboEnum.E_COMBO.ST_Combo04_D:
                go2 = Object.Instantiate(CharacterManager.Instance.GetEffects("EF_ST_Combo04_D")) as GameObject;
                break;
            case ChainComboEnum.E_COMBO.ST_Combo05_D:
                go2 = Object.Instantiate(CharacterManager.Instance.GetEffects("EF_ST_Combo05_D")) as GameObject;
                break;
            // An unlisted combo is logged, and ShowEffect still runs with both objects null.
            default:
                Constants.LogError("정의되지 않은 이펙트입니다: ", e_combo);
                break;
        }
        // The same power, status flags and speeds go to both objects' colliders.
        ShowEffect(go, go2, power, isEffectExit, EffectExitTime, e_combo, isDownAttack, isBlow, isStun, isFrozen, isBurn, isSlow, plusSpeed, time, effectName, stateRate, anispeed);
    }






    /// <summary>
    /// 이펙트 보여주는 곳
    /// </summary>
    private void ShowEffect(GameObject go, GameObject go2, List<float> power, bool isEffectExit, float effectExitTime, ChainComboEnum.E_COMBO e_combo,
        bool isDownAttack, bool isBlow, bool isStun, bool isFrozen, bool isBurn, bool isSlow, float plusSpeed, float time, string effectName, float stateRate, float speed = 1f)
    {
        // tf and tf2 stay null for whichever object is missing; EffectExit skips the null ones.
        Transform tf = null;
        Transform tf2 = null;
        // Example: e_combo THS_Combo02_D gives the clip and state name "EF_THS_Combo02_D".
        if (effectName == string.Empty)
        {
            effectName = "EF_" + e_combo.ToString();
        }

        // ① go 실행
        if (go != null)
        {
            tf = go.transform;
            // The acv_07 object is left where it already is. Every other pooled effect is snapped
            // onto the armor with zero local offset and rotation before it plays.
            if (acv_07 == null || effectName != acv_07.name)
            {
                tf.parent = ArmorTF;
                tf.localPosition = Vector3.zero;
                tf.localRotation = Quaternion.identity;
            }

            // Time and speed are set on the clip state before Play, so a nonzero time starts
            // partway through, and speed 2 runs the clip twice as fast.
            go.GetComponent<Animation>()[effectName].time = time;
            go.GetComponent<Animation>()[effectName].speed = speed;
            if (!go.activeSelf) go.SetActive(true);
            go.GetComponent<Animation>().Play(effectName);

            // While a multi-dungeon is playing the colliders are marked unused instead of
            // receiving attack data.
            ColliderSetting(go, power, isDownAttack, isBlow, isStun, isFrozen, isBurn, isSlow, stateRate, plusSpeed, MultiDungeonManager.Instance.IsDungeonPlaying);
            //떠오르는 이펙트
            iTween.MoveAdd(go, iTween.Hash("y", 0.01, "easetype", iTween.EaseType.linear, "time", 50));
        }

        // ② go2 실행
        if (go2 != null)
        {
            tf2 = go2.transform;
            // Fresh instances are always parented to the armor; unlike go, their clip is played
            // only if the state exists, and no start time or speed is applied.
            tf2.parent = ArmorTF;
            tf2.localPosition = Vector3.zero;
            tf2.localRotation = Quaternion.identity;
            if (go2.GetComponent<Animation>()[effectName] != null)
            {
                go2.GetComponent<Animation>().Play(effectName);
            }

            ColliderSetting(go2, power, isDownAttack, isBlow, isStun, isFrozen, isBurn, isSlow, stateRate, plusSpeed, MultiDungeonManager.Instance.IsDungeonPlaying);
            //떠오르는 이펙트
            iTween.MoveAdd(go2, iTween.Hash("y", 0.01, "easetype", iTween.EaseType.linear, "time", 50));
        }

        // ③ go, go2 사라짐
        if (isEffectExit)
        {
            // After effectExitTime both objects are unparented, so they stop following the
            // character and finish where they are.
            StartCoroutine(EffectExit(tf, tf2, effectExitTime));
        }
    }


    /// <summary>
    /// Shared by combo effects and skill effects; isSkill is true only for SKillEffect.
    /// </summary>
    private IEnumerator EffectExit(Transform tf, Transform tf2, float effectExitTime, bool isSkill = false)
    {
        yield return new WaitForSeconds(effectExitTime);
        if (tf != null)
        {
            // Setting parent to null keeps the current world position, so the effect stays where
            // it was at that moment.
            tf.parent = null;
        }
        if (tf2 != null)
        {
            tf2.parent = null;
        }

        // Skill Animation 상세
        if (isSkill)
        {
            // Clears the skill object that SKillEffect handed out, once the skill effect has been
            // detached.
            skillAnimation.SkillObj = null;
        }
    }

    /// <summary>
    /// 대쉬어택
    /// </summary>
    public void DashAttack(bool isDownAttack, bool isBlow, float plusSpeed, float stateRate)
    {
        // Stays null without a job, and is then passed to ColliderSetting in that state.
        GameObject go2 = null;

        if (job != null)
        {
            // The job plays its own dash visuals and may return an extra object to arm alongside
            // ef_combo01.
            go2 = job.DashAttack(ArmorTF, ef_combo01);
        }
        // Dash hits carry an empty power list and no stun, freeze, burn or slow; only knock-down
        // and blow come from the caller.
        ColliderSetting(ef_combo01, new List<float>(), isDownAttack, isBlow, false, false, false, false, stateRate, plusSpeed, MultiDungeonManager.Instance.IsDungeonPlaying);
        ColliderSetting(go2, new List<float>(), isDownAttack, isBlow, false, false, false, false, stateRate, plusSpeed, MultiDungeonManager.Instance.IsDungeonPlaying);
    }

    /// <summary>
    /// 콜라이더 설정(상태이상, 넉다운 체크)
    /// </summary>
    private void ColliderSetting(GameObject go, List<float> power, bool isDownAttack, bool isBlow, bool isStun, bool isFrozen, bool isBurn, bool isSlow, float stateRate, float plusSpeed, bool isNotUseCollider = false)
    {
        // 콜라이더 설정
        foreach (Collider col in go.GetComponentsInChildren<Collider>(true))
        {
            // Every collider, including inactive ones, becomes a trigger so hits are found by
            // overlap and the effect is not pushed physically.
            col.isTrigger = true;
        }
        // Only ColliderAttack components on active objects are set, because inactive ones are not
        // included in this search.
        foreach (ColliderAttack col in go.GetComponentsInChildren<ColliderAttack>())
        {
            // When colliders are marked unused, the rest of the attack data is left as it was.
            if (isNotUseCollider)
            {
                col.IsNotUseCollider = true;
            }
            else
            {
                col.IsNotUseCollider = false;
                col.power = power;
                col.IsDownAttack = isDownAttack;
                col.IsBlow = isBlow;
                col.IsStun = isStun;
                col.IsFrozen = isFrozen;
                col.IsBurn = isBurn;
                col.IsSlow = isSlow;
                col.PlusSpeed = plusSpeed;
                col.StateRate = stateRate;
                // The current combo's attack increase is captured now, so a hit uses the value
                // from when the effect started.
                col.IncAtkPer = comboAnimation.CurrentIncAtkPer;
                col.AttackerTF = myTransform;
                col.m_PlayerAttack = playerAttack;
                col.PVPATK = characterStatus.FinalStatus.PVPATK;
                // In the trial tower an AI-driven attacker hits players; elsewhere the attacker
                // hits enemies.
                if (LoadingManager.IsTrialTowerDungeon && playerAttack.IsAI)
                {
                    col.attackTarget = ColliderAttack.AttackTarget.Player;
                }
                else
                {
                    col.attackTarget = ColliderAttack.AttackTarget.Enemy;
                }
                // PVP adds the player target with a bitwise OR. A normal PVP attacker ends with
                // Enemy and Player, and an AI in the trial tower stays at Player.
                if (playerAttack.IsPVP)
                {
                    col.attackTarget |= ColliderAttack.AttackTarget.Player;
                }
            }
        }
    }

    /// <summary>
    /// 서버의 Skill Result에 따른 이펙트 생성
    /// effectsName은 Skill의 icon_name에서 가져옴
    /// </summary>
    public void SKillEffect(string skillEffectName, bool isEffectExit, float effectExitTime, SkillData.Active active, out GameObject skillObj, List<float> power, float plusSpeed, float finalPlusSpeed, float stateRate, ColliderAttack.AttackTarget target)
    {
        // Builds and arms the effect for a skill result and returns it through skillObj; when
        // isEffectExit is set, EffectExit detaches it later and clears SkillAnimation.SkillObj.
        GameObject go;
        Transform tf;

        // The class skill effect named like acv_07 is not instantiated. The skill manager
        // activates it on the armor and the existing object is reused in place.
        if (acv_07 != null && skillEffectName == acv_07.name)
        {
            SkillManager.Instance.ActiveClassSkillEffect07(e_Class, ArmorTF);
            go = acv_07;
            tf = go.transform;
        }
        else
        {
            // Any other skill instantiates the named prefab and snaps it to the armor with zero
            // offset.
            go = CharacterManager.Instance.GetEffects(skillEffectName);
            if (go != null)
            {
                go = Instantiate(go) as GameObject;
            }
            tf = go.transform;
            tf.parent = ArmorTF;
            tf.localPosition = Vector3.zero;
            tf.localRotation = Quaternion.identity;
        }

        // Turning the object off and back on makes a reused object go through its enable step
        // again, just like a new one.
        go.SetActive(false);
        go.SetActive(true);

        foreach (Collider col in go.GetComponentsInChildren<Collider>(true))
        {
            col.isTrigger = true;
        }
        // The first ColliderAttack found in the children is configured; if there is none, one is
        // added to the root object.
        ColliderAttack colatk = go.GetComponentInChildren<ColliderAttack>();
        if (colatk == null)
        {
            colatk = go.AddComponent<ColliderAttack>();
        }

        // In a multi-dungeon only the three listed skill icons keep live colliders; every other
        // skill effect is shown without dealing hits.
        if (MultiDungeonManager.Instance.IsDungeonPlaying && active.Icon != "Mag_Acv_01" && active.Icon != "Thi_Acv_02" && active.Icon != "Fig_Acv_01")
        {
            colatk.IsNotUseCollider = true;
        }
        else
        {
            colatk.IsNotUseCollider = false;
            colatk.attackTarget = target;
            Constants.Log("원본 스킬 공격력: ",  active.SkillAtk, ", 스킬 추가 공격력 적용: ", active.SkillAtk + characterStatus.FinalStatus.SkillAtk);
            // Active.Use hands in its own copy of the skill (new Active(this)), so the bonus is
            // added once a cast: 100 plus a bonus of 20 gives 120 on every cast.
            active.SkillAtk += characterStatus.FinalStatus.SkillAtk;
            colatk.PVPATK = characterStatus.FinalStatus.PVPATK;
            colatk.m_ActiveSkill = active;
            colatk.power = power;
            colatk.PlusSpeed = plusSpeed;
            colatk.FinalPlusSpeed = finalPlusSpeed;
            colatk.StateRate = stateRate;
            colatk.m_PlayerAttack = playerAttack;
            colatk.AttackerTF = myTransform;
            colatk.attackID = active.Num;
            // The hit counter is reset, so a reused acv_07 object starts counting again on every
            // cast.
            colatk.damageCount = 0;
        }

        // A kinematic Rigidbody is ensured on the root, so the trigger colliders report contacts
        // while physics does not move the object.
        if (go.GetComponent<Rigidbody>() != null)
        {
            go.GetComponent<Rigidbody>().isKinematic = true;
        }
        else
        {
            go.AddComponent<Rigidbody>().isKinematic = true;
        }

        // The object is returned before the exit timer starts, so the caller holds it until
        // EffectExit clears SkillAnimation.SkillObj.
        skillObj = go;
        if (isEffectExit)
        {
            StartCoroutine(EffectExit(tf, null, effectExitTime, true));
        }
        // Like the combo effects, it rises 0.01 units over 50 seconds, linearly.
        iTween.MoveAdd(go, iTween.Hash("y", 0.01, "easetype", iTween.EaseType.linear, "time", 50));
    }

    /// <summary>
    /// 기절이펙트
    /// </summary>
    public void StunEffect(bool isPlay)
    {
        // On the first play a stun instance is created under the head anchor; later plays only
        // reactivate it, so at most one stun object is kept per character.
        if (isPlay)
        {
            if (stunEffect == null)
            {
                if (stunEffectTf == null)
                {
                    FindTransform();
                }
                // The clone is renamed without the "(Clone)" suffix, matching the child name that
                // FindEffect looks for in Init.
                stunEffect = Instantiate(CharacterManager.Instance.GetEffects("EF_Stun")) as GameObject;
                stunEffect.name = "EF_Stun";
                Transform tf = stunEffect.transform;
                tf.parent = stunEffectTf;
                tf.localPosition = Vector3.zero;
                tf.localScale = Vector3.one;
                tf.localRotation = Quaternion.identity;
            }
            else
            {
                stunEffect.SetActive(true);
            }
        }
        else
        {
            // Unity's null check is false for destroyed objects, so turning off an effect that was
            // already destroyed does nothing.
            if (stunEffect)
            {
                stunEffect.SetActive(false);
            }
        }
    }
    /// <summary>
    /// 화상이펙트
    /// </summary>
    public void BurnEffect(bool isPlay)
    {
        // Burn uses two objects on the two burn anchors, and each is created or reactivated on its
        // own.
        if (isPlay)
        {
            Transform tf;

            if (burnEffect == null)
            {
                if (burnEffectTf == null)
                {
                    FindTransform();
                }
                burnEffect = Instantiate(CharacterManager.Instance.GetEffects("EF_Burn")) as GameObject;
                burnEffect.name = "EF_Burn";
                tf = burnEffect.transform;
                tf.parent = burnEffectTf;
                tf.localPosition = Vector3.zero;
                tf.localScale = Vector3.one;
                tf.localRotation = Quaternion.identity;
            }
            else
            {
                burnEffect.SetActive(true);
            }

            if (burnEffect2 == null)
            {
                if (burnEffectTf2 == null)
                {
                    FindTransform();
                }
                // The second burn object is cloned from the first one in this scene, not from the
                // prefab, so it copies that object's current state.
                burnEffect2 = Instantiate(burnEffect) as GameObject;
                burnEffect2.name = "EF_Burn2";
                tf = burnEffect2.transform;
                tf.parent = burnEffectTf2;
                tf.localPosition = Vector3.zero;
                tf.localScale = Vector3.one;
                tf.localRotation = Quaternion.identity;
            }
            else
            {
                burnEffect2.SetActive(true);
            }

        }
        else
        {
            // Both burn objects are hidden; neither is destroyed, so the next burn only
            // reactivates them.
            if (burnEffect)
            {
                burnEffect.SetActive(false);
            }
            if (burnEffect2)
            {
                burnEffect2.SetActive(false);
            }
        }
    }
    /// <summary>
    /// 빙결이펙트
    /// </summary>
    public void IcedEffect(bool isPlay)
    {
        // Freeze uses appear and disappear clips instead of a plain SetActive toggle, and the
        // auto-destroy mode is switched to match.
        if (isPlay)
        {
            if (icedEffect == null)
            {
                if (icedEffectTf == null)
                {
                    FindTransform();
                }
                icedEffect = Instantiate(CharacterManager.Instance.GetEffects("EF_Iced")) as GameObject;
                icedEffect.name = "EF_Iced";
                Transform tf = icedEffect.transform;
                tf.parent = icedEffectTf;
                tf.localPosition = Vector3.zero;
                tf.localScale = Vector3.one;
                tf.localRotation = Quaternion.identity;
                // Stopping first restarts the appear clip from the beginning even if another clip
                // was playing.
                icedEffect.GetComponent<Animation>().Stop();
                icedEffect.GetComponent<Animation>().Play("EF_Iced_Appear");
            }
            else
            {
                if (icedAutoDestroy == null)
                {
                    icedAutoDestroy = icedEffect.GetComponent<AnimationEndAutoDestroy>();
                }
                if (icedAutoDestroy == null)
                {
                    icedAutoDestroy = icedEffect.AddComponent<AnimationEndAutoDestroy>();
                }
                // Mode NONE stops a disappear that is still pending from acting on the object
                // while it is frozen again.
                icedAutoDestroy.autoMode = AnimationEndAutoDestroy.AutoMode.NONE;
                icedEffect.SetActive(true);
                icedEffect.GetComponent<Animation>().Stop();
                icedEffect.GetComponent<Animation>().Play("EF_Iced_Appear");
            }
        }
        else
        {
            if (icedEffect)
            {
                icedEffect.GetComponent<Animation>().Stop();
                // The disappear clip plays on an object that is still active; the DeActive mode
                // set just below is what ends it, instead of a SetActive call.
                icedEffect.GetComponent<Animation>().Play("EF_Iced_Disappear");

                if (icedAutoDestroy == null)
                {
                    icedAutoDestroy = icedEffect.AddComponent<AnimationEndAutoDestroy>();
                }
                // When turning off, an auto-destroy component is added if none is cached, and it
                // is set to DeActive.
                icedAutoDestroy.autoMode = AnimationEndAutoDestroy.AutoMode.DeActive;
            }
        }
    }
    /// <summary>
    /// 둔화이펙트
    /// </summary>
    public void SlowEffect(bool isPlay)
    {
        // Slow works like stun and is attached to the same head anchor, so both can show at once
        // at that point.
        if (isPlay)
        {
            if (slowEffect == null)
            {
                if (stunEffectTf == null)
                {
                    FindTransform();
                }
                slowEffect = Instantiate(CharacterManager.Instance.GetEffects("EF_Slow")) as GameObject;
                slowEffect.name = "EF_Slow";
                Transform tf = slowEffect.transform;
                tf.parent = stunEffectTf;
                tf.localPosition = Vector3.zero;
                tf.localScale = Vector3.one;
                tf.localRotation = Quaternion.identity;
            }
            else
            {
                slowEffect.SetActive(true);
            }
        }
        else
        {
            if (slowEffect)
            {
                slowEffect.SetActive(false);
            }
        }
    }

    public void LevelUpEffect()
    {
        // Only the character with no fd gets a level-up effect.
        if (fd == null)
        {
            if (levelUpEffect == null)
            {
                // Created once under the armor and reactivated later; each call, even from Init,
                // also plays the Awesome emoticon on the battle accompany window.
                levelUpEffect = Object.Instantiate(CharacterManager.Instance.GetEffects("EF_LvUp")) as GameObject;
                levelUpEffect.name = "EF_LvUp";
                Transform tf = levelUpEffect.transform;
                tf.parent = myTransform.FindChild("armor");
                tf.localPosition = Vector3.zero;
                tf.localScale = Vector3.one;
                tf.localRotation = Quaternion.identity;
            }
            else
            {
                levelUpEffect.SetActive(true);
            }
            // 레벨업 이펙트 생성시 감탄 말풍선 추가한다
            UIManagerBase<BattleUIManager>.Instance.m_BattleAccompanyWindow.PlayAIEmoticon(AIActionData.SectorBase.E_SectorChar23.Awesome);
        }
    }

    /// <summary>
    /// 피격이펙트_공통
    /// </summary>
    private GameObject createDamageEffect(string effectName)
    {
        // Hit effects are placed in world space at the hit anchor and are not parented, so they
        // stay where they appear while the character moves.
        if (hitEffectTf == null)
        {
            FindTransform();
        }
        GameObject go = Instantiate(CharacterManager.Instance.GetEffects(effectName)) as GameObject;
        go.name = effectName;
        Transform tf = go.transform;
        // With no parent, localRotation is the world rotation, so the effect starts unrotated.
        tf.position = hitEffectTf.position;
        tf.localRotation = Quaternion.identity;
        return go;
    }
    /// <summary>
    /// 피격이펙트_클래스판별
    /// </summary>
    public void DamageEffect(ChainComboEnum.E_Class e_class)
    {
        // Hit effects show only in PVP, and each attacking class has its own cached effect.
        if (playerAttack.IsPVP)
        {
            switch (e_class)
            {
                case ChainComboEnum.E_Class.Fighter: // 격투가
                    // On later hits the same object is moved to the hit anchor's current position
                    // and restarted by turning it off and on.
                    if (hitEffectFig == null)
                    {
                        hitEffectFig = createDamageEffect("EF_Mon_Hit_Fig");
                    }
                    else
                    {
                        if (hitEffectTf == null)
                        {
                            FindTransform();
                        }
                        Transform tf = hitEffectFig.transform;
                        tf.position = hitEffectTf.position;
                        tf.localRotation = Quaternion.identity;
                        hitEffectFig.SetActive(false);
                        hitEffectFig.SetActive(true);
                    }
                    break;
                case ChainComboEnum.E_Class.Magician: // 마법사
                    if (hitEffectMag == null)
                    {
                        hitEffectMag = createDamageEffect("EF_Mon_Hit_Mag");
                    }
                    else
                    {
                        if (hitEffectTf == null)
                        {
                            FindTransform();
                        }
                        Transform tf = hitEffectMag.transform;
                        tf.position = hitEffectTf.position;
                        tf.localRotation = Quaternion.identity;
                        hitEffectMag.SetActive(false);
                        hitEffectMag.SetActive(true);
                    }
                    break;
                case ChainComboEnum.E_Class.Thief: // 도적

                    if (hitEffectThi == null)
                    {
                        hitEffectThi = createDamageEffect("EF_Mon_Hit_Thi");
                    }
                    else
                    {
                        if (hitEffectTf == null)
                        {
                            FindTransform();
                        }
                        Transform tf = hitEffectThi.transform;
                        tf.position = hitEffectTf.position;
                        tf.localRotation = Quaternion.identity;
                        hitEffectThi.SetActive(false);
                        hitEffectThi.SetActive(true);
                    }
                    break;
                default:
                    Constants.LogError("정의되지 않은 직업입니다.");
                    break;
            }
        }
    }

    /// <summary>
    /// 보스몬스터 스킬 시전 시 캐릭터에 보이는 이펙트 생성(머리 위 느낌표 생성)
    /// </summary>
    public void BossSkillAlertEffect()
    {
        // Each call makes a new alert instance under the head anchor; nothing is cached, and this
        // method never removes it.
        GameObject bossSkillAlertEffect = CharacterManager.Instance.GetEffects("EF_Skill_Alert");
        if (bossSkillAlertEffect != null)
        {
            if (bossSkillAlertTF == null)
            {
                FindTransform();
            }

            // Instantiate replaces the local variable, which held the prefab from
            // CharacterManager, with the new copy.
            bossSkillAlertEffect = Instantiate(bossSkillAlertEffect) as GameObject;
            Transform tf = bossSkillAlertEffect.transform;
            tf.parent = bossSkillAlertTF;
            tf.localPosition = Vector3.zero;
            tf.localScale = Vector3.one;
            tf.localRotation = Quaternion.identity;
        }
    }

    /// <summary>
    /// On destroy the status effects are hidden; the level-up, hit and alert effects are left
    /// alone.
    /// </summary>
    void OnDestroy()
    {
        if (stunEffect)
        {
            stunEffect.SetActive(false);
        }
        if (burnEffect)
        {
            burnEffect.SetActive(false);
        }
        if (burnEffect2)
        {
            burnEffect2.SetActive(false);
        }
        if (icedEffect)
        {
            icedEffect.SetActive(false);
        }
        if (slowEffect)
        {
            slowEffect.SetActive(false);
        }
    }

    /// <summary>
    /// Searches under effectTF by name. A match has its local pose reset to zero offset, unit scale
    /// and no rotation and is returned; if nothing is found the result is null, so Init then
    /// creates the effect later when it is needed.
    /// </summary>
    private GameObject FindEffect(Transform effectTF, string effectName)
    {
        Transform tf = effectTF.FindChild(effectName);
        if (tf)
        {
            tf.localPosition = Vector3.zero;
            tf.localScale = Vector3.one;
            tf.localRotation = Quaternion.identity;
            return tf.gameObject;
        }
        return null;
    }
}
