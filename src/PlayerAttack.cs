/*
 * Handles a character's outgoing attack input and the damage it takes. Attack sends a key either
 * to auto-targeting or to the combo animation. Damage works out a local hit in order: dodge roll,
 * defence, critical, block, a floor of 1, knockdown counting, floating text, health loss, then a
 * status-effect roll. During a dungeon, Damage skips all of that and reports the hit to
 * MultiDungeonManager. MultiDamage and ProcessMultiDamage apply damage values that are already
 * decided, spread over time. Init must run after Awake, because findChildFont reads the transform
 * and FriendData that Awake caches.
 */
using static Constants;
using Multi.Object;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerAttack : MonoBehaviour
{
    // 클라이언트sso 퀘스트확인조건 : 회피 횟수(블록에 의한 회피 포함)
    public static Action<Constants.QuestEnum.E_CompletionCategory, string> onQuestUpdate;

    // 클라이언트sso 퀘스트확인조건 : 공격 히트 횟수 | 장애물(가시지형)을 밟은 횟수
    public System.Action<Transform, int> OnHit;

    /// <summary>
    /// 퀘스트확인조건으로만 사용
    /// </summary>
    public System.Func<ObstacleData.E_State> OnAttack;

    /// <summary>
    /// When this is true, hits in Damage never add to downCount, so a burst of hits cannot force a
    /// knockdown in PvP.
    /// </summary>
    public bool IsPVP { get; set; }
    /// <summary>
    /// Holds the attacker of the last hit that landed, set at the end of Damage and
    /// ProcessMultiDamage. TrapDamage passes it on as the attacker.
    /// </summary>
    public Transform AttackerTF { get { return this.attackerTF; } }
    public bool IsAI { get { return this.tag == "AIPlayer"; } }
    /// <summary>
    /// False while dead or while the animation reports a can't-move status. Attack then drops the
    /// input, except for a break-fall dash.
    /// </summary>
    public bool IsAttack
    {
        get
        {
            if (this.playerHealth.IsDie) return false;
            return this.playerAnimation.IsCantMoveStatus == true ? false : true;
        }
    }

    PlayerAnimation playerAnimation;
    SkillAnimation skillAnimation;
    PlayerHealth playerHealth;

    Transform myTransform;

    CharacterStatus characterStatus;
    ChainComboAnimation comboAnimation;
    FriendData fd;
    AutoTargeting autoTargeting;

    /// <summary>
    /// Counts full-power hits from Damage while a DownCount coroutine is running. When it reaches
    /// 3, that coroutine knocks the character down.
    /// </summary>
    int downCount;

    Transform attackerTF;

    PlayerInput playerInput;

    /// <summary>
    /// Caches sibling components without null checks. Later calls use playerAnimation,
    /// playerHealth, characterStatus, skillAnimation, comboAnimation and playerInput directly, so
    /// those components must be present.
    /// </summary>
    void Awake()
    {
        this.playerAnimation = this.GetComponent<PlayerAnimation>();
        this.playerHealth = this.GetComponent<PlayerHealth>();

        this.myTransform = this.transform;

        this.characterStatus = this.GetComponent<CharacterStatus>();

        this.fd = this.GetComponent<FriendData>();

        this.skillAnimation = this.GetComponent<SkillAnimation>();
        this.autoTargeting = this.GetComponent<AutoTargeting>();
        this.comboAnimation = this.GetComponent<ChainComboAnimation>();
        this.playerInput = this.GetComponent<PlayerInput>();
    }

    /// <summary>
    /// These are filled by Init. Both the text mesh and its GameObject stay null when neither an
    /// armor child nor an effect prefab is found, and every display step checks the mesh first.
    /// </summary>
    tk2dTextMesh damageText;
    tk2dTextMesh criticalDamageText;
    tk2dTextMesh stateText;

    GameObject damageTextGO;
    GameObject criticalDamageTextGO;
    GameObject stateTextGO;

    /// <summary>
    /// findChildFont activates any child it finds, so this hides all three text objects again
    /// afterwards. They are shown only when a hit re-enables them.
    /// </summary>
    public void Init()
    {
        this.findChildFont("Damage Font", out damageTextGO, out damageText, true);
        this.findChildFont("Critical Font", out criticalDamageTextGO, out criticalDamageText, true);
        this.findChildFont("State Font", out stateTextGO, out stateText);

        if (this.damageTextGO != null)
            this.damageTextGO.SetActive(false);
        if (this.criticalDamageTextGO != null) this.criticalDamageTextGO.SetActive(false);
        if (this.stateTextGO != null) this.stateTextGO.SetActive(false);
    }

    /// <summary>
    /// Builds the child name, looks for it under the "armor" child, and otherwise instantiates an
    /// effect prefab from CharacterManager under "armor". When fd is null, "Player " is prefixed to
    /// every name except the state font: "Damage Font" becomes "Player Damage Font". Needs an
    /// "armor" child, because FindChild("armor") is dereferenced at once.
    /// </summary>
    void findChildFont(string childName, out GameObject go, out tk2dTextMesh text, bool isFDChek = false)
    {
        if (this.fd == null && childName.Contains("State Font") == false)
            childName = "Player " + childName;

        go = null;
        text = null;
        Transform tf = this.myTransform.FindChild("armor").FindChild(childName);
        if (tf != null)
        {
            go = tf.gameObject;
            go.SetActive(true);
            text = go.GetComponentInChildren<tk2dTextMesh>();
        }
        if (go == null)
        {
            // The fallback copy is renamed to the searched name and placed at the armor's local
            // origin.
            go = CharacterManager.Instance.GetEffects(childName);
            if (go != null)
            {
                go = Instantiate(go) as GameObject;
                go.name = childName;
                go.transform.parent = this.myTransform.FindChild("armor");
                go.transform.localPosition = Vector3.zero;
                text = go.GetComponentInChildren<tk2dTextMesh>();
            }
        }
    }    

    /// <summary>
    /// Picks the magic or the physical attack range from the job's IsMagicATK flag. The job comes
    /// from fd, or from CharacterManager when fd is null. criticalPer is a 0–1 fraction; Damage
    /// multiplies it by 100 for its roll.
    /// </summary>
    public void AttackDamageCalc(out float criticalDamage, out float criticalPer, out int minATK, out int maxATK)
    {
        if (this.fd == null ? CharacterManager.Instance.CharacterJob.IsMagicATK : this.fd.CharacterJob.IsMagicATK)
        {
            minATK = this.characterStatus.FinalStatus.MinMATK;
            maxATK = this.characterStatus.FinalStatus.MaxMATK;
        }
        else
        {
            minATK = this.characterStatus.FinalStatus.MinATK;
            maxATK = this.characterStatus.FinalStatus.MaxATK;
        }
        criticalDamage = this.characterStatus.FinalStatus.CriticalDamage;
        criticalPer = this.characterStatus.FinalStatus.Critical;
    }

    /// <summary>
    /// The entry point for an attack key. isAutoAttack stops an attack in place when auto-targeting
    /// finds nothing.
    /// </summary>
    public void Attack(Constants.ChainComboEnum.E_AttackKey key, bool isAutoAttack = false)
    {
        // A character that can't attack still gets one action: a dash while alive and
        // IsBreakFallAble starts the BreakFall coroutine on playerAnimation with 0.5f.
        if (this.IsAttack == false)
        {
            if (this.playerHealth.IsDie == false)
            {
                if (key == Constants.ChainComboEnum.E_AttackKey.D_ash && this.playerAnimation.IsBreakFallAble)
                {
                    this.playerAnimation.StartCoroutine("BreakFall", 0.5f);
                }
            }

            return;
        }
        
        // A dash raises the NoDash quest category, and only when fd is null.
        if (this.fd == null && key == Constants.ChainComboEnum.E_AttackKey.D_ash)
        {
            if (PlayerAttack.onQuestUpdate != null) PlayerAttack.onQuestUpdate(QuestEnum.E_CompletionCategory.NoDash, null);
        }

        // With auto-targeting on (option or IsAutoAttack), a dash stops targeting and calls
        // comboAnimation.Attack directly. This bypasses attack(), so regen is not stopped and
        // casting is not reset. A non-dash key without a held press searches for a target and
        // hands the key to TargetMove when one is found. A held press stops targeting and attacks
        // at once.
        if (this.autoTargeting != null)
        {
            if (NonCreateSingleton<OptionManager>.Instance.AutoTargeting || this.autoTargeting.IsAutoAttack)
            {
                if (key == Constants.ChainComboEnum.E_AttackKey.D_ash)
                {
                    this.autoTargeting.StopTargeting();
                    this.comboAnimation.Attack(key);
                }
                else
                {
                    if (this.playerInput.IsPressed == false)
                    {
                        if (this.autoTargeting.TargetFind(false) == false)
                        {
                            if (isAutoAttack == false)
                            {
                                this.attack(key);
                            }
                        }
                        else
                        {
                            this.autoTargeting.TargetMove(new AutoTargeting.MoveCheckData(key));
                        }
                    }
                    else
                    {
                        this.autoTargeting.StopTargeting();
                        this.attack(key);
                    }
                }
            }
            else
                this.attack(key);
        }
        else
            this.attack(key);
    }
    /// <summary>
    /// Only when the combo accepts the key does it stop health regen and cancel any skill casting
    /// in progress.
    /// </summary>
    void attack(Constants.ChainComboEnum.E_AttackKey key)
    {
        if (this.comboAnimation.Attack(key))
        {
            this.playerHealth.StopRegen();

            if (this.skillAnimation.IsCasting)
                this.skillAnimation.ResetCasting();
        }
    }

    /// <summary>
    /// Applies one incoming hit. minATK and maxATK bound a random base damage. criticalPer,
    /// stateRate and the defence stats are 0–1 fractions. power scales how much defence is
    /// subtracted. dotDamage and trapDamage skip the dodge, defence and block steps. attackID picks
    /// which server message is sent during a dungeon.
    /// </summary>
    public void Damage(Transform attackerTF,
        float criticalDamage, float criticalPer,
        int minATK, int maxATK,
        bool isDownAttack, bool isStun = false, bool isFrozen = false, bool isBurn = false, bool isSlow = false, bool isDown = false,
        float stateRate = 0f, float power = 1f, bool aniPlay = true, bool ignoreDownCount = false, bool dotDamage = false, bool trapDamage = false,
        int burnDamage = 0, int attackID = 0 // AI에게 보낼 값이 필요해서 아이디를 추가한다.
        )
    {
        // In a dungeon, nothing is applied locally. In PvP, the attacker is matched against the
        // tag characters of the player's main cid. On a match, the negated attackID is sent: IDs
        // under 10000 go as a chain combo, others as a skill. In other dungeon types, only the
        // local player's transform reports the hit.
        if (NonCreateSingleton<MultiDungeonManager>.Instance.IsDungeonPlaying == true)
        {
            // 던전상태면 실제 공격이 들어가지 않고 서버로 데미지를 전송하고 종료한다.
            if (NonCreateSingleton<MultiDungeonManager>.Instance.DGType == MultiDungeonManager.DungeonType.PvP)
            {
                List<PvPTagCharInfo> pvpCharlist = NonCreateSingleton<MultiDungeonManager>.Instance.GetPvPTagCharInfosforMainCid(NonCreateSingleton<MultiDungeonManager>.Instance.PlayerPvPTagCharInfo.MainCid);
                Transform tf = null;
                foreach(PvPTagCharInfo info in pvpCharlist)
                {
                    tf = NonCreateSingleton<MultiDungeonManager>.Instance.GetPlayerAndMultiTransform(info.CharIndex);
                    if (attackerTF == tf)
                    {
                        if (attackID < 10000)
                            NonCreateSingleton<MultiDungeonManager>.Instance.SendChainComboAttack(-attackID, 0f, 0, this.transform);
                        else
                            NonCreateSingleton<MultiDungeonManager>.Instance.SendSkillAttack(-attackID, 0f, 0, this.transform);
                    }
                }
            }
            else
            {
                if (this.myTransform == NonCreateSingleton<MultiDungeonManager>.Instance.playerTransfrom)
                    NonCreateSingleton<MultiDungeonManager>.Instance.AddPlayerNormalDamage(attackerTF, this.transform);
            }           
            return;
        }

        // Dodge roll: Dodge 0.15 gives a threshold of 15, so about 15 percent of rolls avoid the
        // hit entirely. Dot and trap damage can't be dodged.
        if (dotDamage == false && trapDamage == false
            && NGUITools.RandomRange(0, 100) < (int)(this.characterStatus.FinalStatus.Dodge * 100f)
            )
        {
            if (this.stateText != null)
            {
                // Turning the object off and on again re-activates it even when it is already
                // showing.
                this.stateTextGO.SetActive(false);
                this.stateTextGO.SetActive(true);
                this.stateText.text = "Dodge";
                this.stateText.ForceBuild();
            }

            return;
        }

        // A knocked-down target is hit only by a down attack. An invincible target is never hit,
        // and attackerTF is not updated then.
        if ((this.playerAnimation.IsKnockDown == false || isDownAttack)
            &&
            this.playerAnimation.IsInvincible == false)
        {
	        // The camera zooms when this character is the player and shakes when the player is the
	        // attacker.
	        if (this.tag == "Player")
        		CameraEffect.ZoomInOutCamera(0.1f, 0.6f, 0f);
	        else if (attackerTF != null && attackerTF.tag == "Player")
		        CameraEffect.ShakeCamera(0.1f, 0.05f, 0f);

            int damage = NGUITools.RandomRange(minATK, maxATK);

            // power is clamped to 0..1, and exactly 0 is treated as full power. So 1.5 acts as 1,
            // and 0.5 subtracts half the defence.
            power = Mathf.Clamp01(power);
            if (power == 0) power = 1;

            // Attackers tagged Player or AIPlayer face Defence*(1+PVPDEF). For example, Defence
            // 100, PVPDEF 0.2 and power 0.5 remove 60. Any other attacker, or none, faces plain
            // Defence*power.
            if (trapDamage == false && dotDamage == false)
            {
                // trap에 의한 데미지 일때는 방어력을 적용하지 않는다.
                if (attackerTF != null)
                {
                    if (attackerTF.tag == "Player" || attackerTF.tag == "AIPlayer")
                    {
                        Constants.Log("기본 대미지: ", damage);

                        // for pvp
                        // 가해자가 플레이어 또는 AI인 경우 적용한다.
                        damage -= Mathf.RoundToInt(
                            (this.characterStatus.FinalStatus.Defence + this.characterStatus.FinalStatus.Defence * this.characterStatus.FinalStatus.PVPDEF) * power);

                        Constants.Log("방어력 감소 대미지: ", damage, ", 방어력: ", this.characterStatus.FinalStatus.Defence
                            , ", PVP적용방어력: ", this.characterStatus.FinalStatus.Defence + this.characterStatus.FinalStatus.Defence * this.characterStatus.FinalStatus.PVPDEF
                            , ", 분할대미지: ", power);
                    }
                    else
                    {
                        damage -= Mathf.RoundToInt(this.characterStatus.FinalStatus.Defence * power);
                    }
                }
                else
                {
                    damage -= Mathf.RoundToInt(this.characterStatus.FinalStatus.Defence * power);
                }
            }

            // On a failed critical roll, the multiplier is reset to 1. For example, a 200-point
            // hit with criticalDamage 1.5 becomes 300 on a success.
            if (NGUITools.RandomRange(1, 100) < (int)(criticalPer * 100f) == false)
                criticalDamage = 1;
            
            damage = Mathf.RoundToInt(damage * criticalDamage);

            // A block cuts damage by the BlockDamage fraction: 300 with BlockDamage 0.4 becomes
            // 180. Dot and trap damage are never blocked.
            if (dotDamage == false && trapDamage == false
                && NGUITools.RandomRange(1, 100) <= (int)(this.characterStatus.FinalStatus.Block * 100f))
            {
                damage -= Mathf.RoundToInt(damage * this.characterStatus.FinalStatus.BlockDamage);

                if (this.stateText != null)
                {
                    this.stateTextGO.SetActive(false);
                    this.stateTextGO.SetActive(true);
                    this.stateText.text = "Block";
                    this.stateText.ForceBuild();
                }
            }

            // Defence or block can push damage to zero or below, so every landed hit deals at
            // least 1.
            if (damage <= 0)
                damage = 1;

            // Only full-power hits count toward knockdown, and only without a barrier, outside PvP
            // and without ignoreDownCount. The first such hit starts the DownCount coroutine by
            // its string name.
            if (this.skillAnimation.Barrier == null && this.IsPVP == false && ignoreDownCount == false && power == 1f)
            {
                if (this.downCount == 0) StartCoroutine("DownCount");
                this.downCount += 1;
            }

            // The font is chosen from the final multiplier, so a critical whose multiplier is
            // exactly 1 shows in the normal font.
            if (criticalDamage == 1f)
            {
                if (this.damageText != null)
                {
                    this.damageTextGO.SetActive(false);
                    this.damageTextGO.SetActive(true);
                    this.damageText.text = damage.ToString();
                    this.damageText.ForceBuild();
                }
            }
            else
            {
                if (this.criticalDamageText != null)
                {
                    this.criticalDamageTextGO.SetActive(false);
                    this.criticalDamageTextGO.SetActive(true);
                    this.criticalDamageText.text = damage.ToString();
                    this.criticalDamageText.ForceBuild();
                }
            }

            FriendData afd = null;
            if (attackerTF != null)
                afd = attackerTF.GetComponent<FriendData>();

            // Quest hit counts need damage above the current barrier health. A trap hit also
            // raises NoObstacle.
            if (this.fd == null && damage > this.playerHealth.BarrierHealth)
            {
                // 서브캐릭이 아니고, 실제대미지여야 한다.
                // 클라이언트sso 퀘스트확인조건 : 공격 히트 횟수
                if (PlayerAttack.onQuestUpdate != null)
                {
                    PlayerAttack.onQuestUpdate(QuestEnum.E_CompletionCategory.HitCount, null);

                    // 클라이언트sso 퀘스트확인조건 : 장애물(가시지형)을 밟은 횟수
                    if (trapDamage == true) 
                        PlayerAttack.onQuestUpdate(QuestEnum.E_CompletionCategory.NoObstacle, null);
                }
            }

            // The attacker's FriendData, possibly null, is passed along with the health loss.
            this.playerHealth.AdjustCurrentHealth(-damage, afd, aniPlay, false, true);

            // 클라이언트sso 퀘스트확인조건 : 공격 히트 횟수 | 장애물(가시지형)을 밟은 횟수
            if (this.OnHit != null) this.OnHit(attackerTF, damage);

            // A single roll against stateRate applies every requested effect together. stateRate
            // 0.3 succeeds about 30 percent of the time, and 0 never succeeds. Burn uses
            // burnDamage, or this hit's final damage when burnDamage is 0.
            if (this.playerHealth.IsDie == false)
            {
                if (NGUITools.RandomRange(1, 100) <= (int)(stateRate * 100f))
                {
                    if (isStun)
                    {
                        this.playerAnimation.IsStun = true;
                    }

                    if (isSlow)
                        this.playerAnimation.IsSlow = true;

                    if (isDown)
                        this.playerAnimation.IsKnockDown = true;

                    if (isBurn)
                    {
                        this.playerAnimation.BurnDamage = burnDamage == 0 ? damage : burnDamage;
                        this.playerAnimation.IsBurn = true;
                    }

                    if (isFrozen)
                    {
                        this.playerAnimation.IsFrozen = true;
                    }
                }
            }

            this.attackerTF = attackerTF;
        }
    }

    /// <summary>
    /// A null or empty list does nothing. The list is copied to an array, so later changes by the
    /// caller don't reach the running coroutine.
    /// </summary>
    public void MultiDamage(Transform attackerTF, List<int> damageList, float damageDelay,
        bool isDead, bool isCritical,
        bool isDownAttack, bool isStun, bool isFrozen, bool isBurn, bool isSlow, bool isDown,
        bool isInvincible = false, float power = 1f, bool aniPlay = true, bool ignoreDownCount = false, float totalTime = 0f)
    {
        if (damageList == null || damageList.Count == 0) return;

        base.StartCoroutine(this.damageConsecutively(attackerTF, damageList.ToArray(), damageDelay, isDead, isCritical,
            isDownAttack, isStun, isFrozen, isBurn, isSlow, isDown,
            isInvincible, power, aniPlay, ignoreDownCount, totalTime));
    }

    /// <summary>
    /// Applies each value in turn. Only the last one carries the critical font, death and status
    /// flags; earlier ones pass false for all of them. totalTime 0 spaces the hits 0.3 s apart.
    /// Otherwise the spacing is (totalTime − damageDelay) / count: totalTime 2, delay 0.5 and 3
    /// hits give 0.5 s.
    /// </summary>
    IEnumerator damageConsecutively(Transform attackerTF, int[] damageList, float damageDelay,
        bool isDead, bool isCritical,
        bool isDownAttack, bool isStun, bool isFrozen, bool isBurn, bool isSlow, bool isDown,
        bool isInvincible = false, float power = 1f, bool aniPlay = true, bool ignoreDownCount = false, float totalTime = 0f)
    {
        int count = 0;
        int maxCount = 0;
        if (damageList != null) maxCount = damageList.Length;
        int damage = 0;

        float waitTime = totalTime == 0f || maxCount == 0 ? 0.3f : ((totalTime - damageDelay) / (float)maxCount);

        while (count != maxCount)
        {
            // damageDelay is waited once, before the first hit only.
            if (count == 0 && damageDelay != 0f)
            {
                yield return new WaitForSeconds(damageDelay);
            }

            damage = damageList[count++];

            if (count == maxCount)
            {
                this.ProcessMultiDamage(attackerTF, damage, isDead, isCritical,
                    isDownAttack, isStun, isFrozen, isBurn, isSlow, isDown,
                    isInvincible, power, aniPlay, ignoreDownCount);
                yield break;
            }
            else
            {
                this.ProcessMultiDamage(attackerTF, damage, false, false,
                    false, false, false, false, false, false, false,
                    power, aniPlay, ignoreDownCount);
                yield return new WaitForSeconds(waitTime);
            }
        }
    }

    /// <summary>
    /// Applies damage that was already decided, with no rolls or defence. A value of 0 shows
    /// "Dodge" and leaves health unchanged.
    /// </summary>
    public void ProcessMultiDamage(Transform attackerTF, int damage, bool isDead, bool isCritical,
        bool isDownAttack, bool isStun, bool isFrozen, bool isBurn, bool isSlow, bool isDown,
        bool isInvincible = false, float power = 1f, bool aniPlay = true, bool ignoreDownCount = false)
    {
        {
            if (damage == 0)
            {
                if (this.stateText != null)
                {
                    this.stateTextGO.SetActive(false);
                    this.stateTextGO.SetActive(true);
                    this.stateText.text = "Dodge";
                    this.stateText.ForceBuild();
                }
            }
            else
            {
                if (this.tag == "Player")
                    CameraEffect.ZoomInOutCamera(0.1f, 0.6f, 0f);
                else if (attackerTF != null && attackerTF.tag == "Player")
                    CameraEffect.ShakeCamera(0.1f, 0.05f, 0f);
               
                if (isCritical == false)
                {
                    if (this.damageText != null)
                    {
                        this.damageTextGO.SetActive(false);
                        this.damageTextGO.SetActive(true);
                        this.damageText.text = damage.ToString();
                        this.damageText.ForceBuild();
                    }
                }
                else
                {
                    if (this.criticalDamageText != null)
                    {
                        this.criticalDamageTextGO.SetActive(false);
                        this.criticalDamageTextGO.SetActive(true);
                        this.criticalDamageText.text = damage.ToString();
                        this.criticalDamageText.ForceBuild();
                    }
                }

                FriendData afd = null;
                if (attackerTF != null)
                    afd = attackerTF.GetComponent<FriendData>();

                this.playerHealth.AdjustCurrentHealth(-damage, afd, aniPlay, false, false);
            }

            // isDead forces death with a huge health loss if the character is still alive, then
            // sets IsDie directly.
            if (isDead == true)
            {
                if (this.playerHealth.IsDie == false)
                    this.playerHealth.AdjustCurrentHealth(-99999999, null, true, false, true);

                this.playerHealth.IsDie = isDead;
            }

            if (this.playerHealth.IsDie == false)
            {
                if (isStun)
                {
                    this.playerAnimation.IsStun = true;
                }

                if (isSlow)
                    this.playerAnimation.IsSlow = true;

                // When fd is null, a knockdown also puts PlayerInput into its knocked-down state
                // before the animation flag is set.
                if (isDown)
                {
                    if (this.fd == null)
                    {
                        this.playerInput.SetKnockDownState();
                    }
                    this.playerAnimation.IsKnockDown = true;
                }

                if (isBurn)
                {
                    // Burn takes this hit's damage as its tick value, which is 0 when the hit
                    // showed as a dodge.
                    this.playerAnimation.BurnDamage = damage;
                    this.playerAnimation.IsBurn = true;
                }

                if (isFrozen)
                {
                    this.playerAnimation.IsFrozen = true;
                }
            }

            this.attackerTF = attackerTF;
        }
    }

    /// <summary>
    /// Watches downCount for about one second of frames. Three counted hits inside that window
    /// trigger a knockdown; otherwise the count is reset to 0 when the window ends. For example,
    /// two hits and then a third at 1.2 s only start a new count.
    /// </summary>
    IEnumerator DownCount()
    {
	    float elapsedTime = 0f;
        while(elapsedTime <= 1f)
        {
            elapsedTime += Time.deltaTime;

            if (this.downCount >= 3)
            {
                this.playerAnimation.IsKnockDown = true;
                this.downCount = 0;
                break;
            }

            yield return null;
        }

        this.downCount = 0;
    }

    /// <summary>
    /// Turns an obstacle's state into at most one status flag and calls Damage as trap damage. That
    /// means no dodge, no defence, no block, no critical, and no knockdown count. The range runs
    /// from MaxHealth/6 reduced by DecObstacleDamage up to MaxHealth/6 unreduced: MaxHealth 600 and
    /// DecObstacleDamage 0.25 give 75–100. Invincible characters are skipped.
    /// </summary>
    public void TrapDamage(float stateRate, ObstacleData.E_State state = ObstacleData.E_State.NONE)
    {
        if (this.playerAnimation.IsInvincible)
            return;
        
        bool isBurn = false, isFrozen = false, isSlow = false, isStun = false, isDown = false;

        switch (state)
        {
            case ObstacleData.E_State.Burn: isBurn = true; break;
            case ObstacleData.E_State.Frozen: isFrozen = true; break;
            case ObstacleData.E_State.Slow: isSlow = true; break;
            case ObstacleData.E_State.Stun: isStun = true; break;
            case ObstacleData.E_State.Down: isDown = true; break;
        }
        float attackRatio = this.playerHealth.MaxHealth / 6f;
        float decreaseObstacle = attackRatio * this.characterStatus.FinalStatus.DecObstacleDamage;

        this.Damage(this.AttackerTF, 1f, 0f,
            Mathf.RoundToInt(attackRatio - decreaseObstacle), Mathf.RoundToInt(this.playerHealth.MaxHealth / 6f),
            false, isStun, isFrozen, isBurn, isSlow, isDown, stateRate, 1f, true, true, false, true);
    }
}
