/*
 * Drives an enemy's legacy Animation clips, its short knockback movement, its hit flash, its
 * status-effect visuals and its death sequence. Awake caches sibling components, the StageMonster
 * on the parent, every child renderer's material and the effect anchor transforms, then sets clip
 * layers and wrap modes. Dmg, BlowUp and similar calls start movement through MoveDirection, which
 * fills the shared move record that FixedUpdate applies through the CharacterController. Run,
 * Idle, Atk and AtkThrown do nothing while the AI reports down, blow or stun. Die disables the
 * other enemy components, then DestroyMe deactivates and unregisters the object once the Die clip
 * ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// 적의 애니메이션
public class EnemyAnimation : MonoBehaviour
{
    /// <summary>
    /// 이동 정보
    /// </summary>
    private struct SMove
    {
        /// <summary>
        /// 이동 특정 시간
        /// </summary>
        public float MoveDuration;
        /// <summary>
        /// 현재 지난 시간
        /// </summary>
        public float DeltaTime;
        /// <summary>
        /// 이동 속도
        /// </summary>
        public float MoveSpeed;
        /// <summary>
        /// 이동 방향
        /// </summary>
        public Vector3 Direction;
        /// <summary>
        /// 이동 정도
        /// </summary>
        public Vector3 Movement;
        /// <summary>
        /// 이동 상태
        /// </summary>
        public bool IsPlay;
        /// <summary>
        /// 무브 포워드 상태
        /// </summary>
        public bool MoveForwardState;

        /// <summary>
        /// 초기화
        /// </summary>
        /// <param name="moveDuration">시간</param>
        /// <param name="direction">방향</param>
        /// <param name="moveSpeed">이동속도</param>
        public void Init(float moveDuration, Vector3 direction, float moveSpeed)
        {
            // Every call restarts the clock: DeltaTime and Movement go back to zero, so a new push
            // replaces any push in progress instead of adding to it.
            this.IsPlay = true;
            this.MoveDuration = moveDuration;
            this.Direction = direction;
            this.MoveSpeed = moveSpeed;
            this.DeltaTime = 0f;
            this.Movement = Vector3.zero;
            this.MoveForwardState = true;
        }
    }

    // 적의 공격
    private EnemyAttack enemyAttack;
    // HP 정보
    private EnemyHealth enemyHealth;
    // 밀리는 거 정보
    private AdvancedMovement advancedMovement;
    // AI 정보
    private AI ai;
    // 밀려갈 방향
    private Vector3 dmgDir = Vector3.zero;
    // 깜빡 이펙트 
    private List<Material> matList = new List<Material>();
    // 게임 오브젝트
    private GameObject myGameObject;
    // 캐릭터 콘트롤러
    private CharacterController controller;
    // 맞는 이펙트
    private Transform hitEffectTf;
    // 스턴 이펙트
    private Transform stunEffectTf;
    // 화상 이펙트
    private Transform burnEffectTf;
    // 화상 이펙트2
    private Transform burnEffectTf2;
    // 빙결 이펙트
    private Transform icedEffectTf;
    // 스턴 이펙트
    private GameObject stunEffect;
    // 화상 이펙트
    private GameObject burnEffect;
    // 화상 이펙트2
    private GameObject burnEffect2;
    // 빙결 이펙트
    private GameObject icedEffect;
    // 슬로우 이펙트
    private GameObject slowEffect;
    /// <summary>
    /// 스테이지 몬스터
    /// </summary>
    private StageMonster stageMonster;
    // 몬스터 사운드
    private MonsterSound monsterSound;
    /// <summary>
    /// 이동 정보
    /// </summary>
    private SMove move;

    // 속도 배율
    public float runSpeedScale = 1f;
    // 속도 배율
    public float walkSpeedScale = 1f;
    /// <summary>
    /// 아이스드 자동 삭제
    /// </summary>
    private AnimationEndAutoDestroy icedAutoDestroy;

    /// <summary>
    /// 어웨이크
    /// </summary>
    void Awake()
    {
        // Die, Dmg and the play methods use these references without null checks; Idle's check of
        // ai is the only one.
        enemyHealth = GetComponent<EnemyHealth>();
        enemyAttack = GetComponent<EnemyAttack>();
        advancedMovement = GetComponent<AdvancedMovement>();
        ai = GetComponent<AI>();
        // Needs a parent transform. The StageMonster found there may be null, and Die tests for
        // that before using it.
        stageMonster = this.transform.parent.GetComponent<StageMonster>();
        monsterSound = GetComponent<MonsterSound>();

        myGameObject = base.gameObject;
        controller = GetComponent<CharacterController>();

        // Reading renderer.material gives each renderer its own material instance, so the _Color
        // changes made by DmgBlink affect only this enemy.
        foreach (Renderer renderer in GetComponentsInChildren<Renderer>())
        {
            matList.Add(renderer.material);
        }

        foreach (Material mate in matList)
        {
            // Black is the resting _Color; DmgBlink brightens from here and returns to it.
            mate.SetColor("_Color", Color.black);
        }

        // AlwaysAnimate keeps clips advancing even when no renderer is visible, so DestroyMe's
        // wait on Die can end for an enemy off screen.
        GetComponent<Animation>().cullingType = AnimationCullingType.AlwaysAnimate;

        // 레이어 처리
        GetComponent<Animation>()["Idle"].layer = -3;
        // Higher layers take precedence in the legacy Animation system. Locomotion and Die sit at
        // -3, Dmg at -2, attacks at -1, BlowUp, Down, StandUp and Stun at 0, and Down_Dmg at 1. A
        // hit reaction therefore overlays running, and a down hit overlays the down pose.
        GetComponent<Animation>()["Run"].layer = -3;
        GetComponent<Animation>()["Die"].layer = -3;
        GetComponent<Animation>()["Dmg"].layer = -2;
        GetComponent<Animation>()["Atk"].layer = -1;

        // Atk_Throw is optional: the AnimationState lookup converts to false when the clip is
        // absent. Only this clip is guarded; the others must exist or the indexer returns null.
        if (GetComponent<Animation>()["Atk_Throw"])
            GetComponent<Animation>()["Atk_Throw"].layer = -1;

        GetComponent<Animation>()["BlowUp"].layer = 0;
        GetComponent<Animation>()["Down"].layer = 0;
        GetComponent<Animation>()["StandUp"].layer = 0;
        GetComponent<Animation>()["Stun"].layer = 0;
        GetComponent<Animation>()["Down_Dmg"].layer = 1;

        // Synchronizes playback of the clips on layer -1, the attack layer.
        GetComponent<Animation>().SyncLayer(-1);

        // wrapMode 설정
        GetComponent<Animation>()["Atk"].wrapMode = WrapMode.Once;

        if (GetComponent<Animation>()["Atk_Throw"])
            GetComponent<Animation>()["Atk_Throw"].wrapMode = WrapMode.Once;

        GetComponent<Animation>()["Idle"].wrapMode = WrapMode.Loop;
        GetComponent<Animation>()["Run"].wrapMode = WrapMode.Loop;
        GetComponent<Animation>()["Die"].wrapMode = WrapMode.Once;
        GetComponent<Animation>()["BlowUp"].wrapMode = WrapMode.Once;
        GetComponent<Animation>()["Down"].wrapMode = WrapMode.Once;
        GetComponent<Animation>()["StandUp"].wrapMode = WrapMode.Once;
        GetComponent<Animation>()["Stun"].wrapMode = WrapMode.Loop;
        GetComponent<Animation>()["Dmg"].wrapMode = WrapMode.Once;
        GetComponent<Animation>()["Down_Dmg"].wrapMode = WrapMode.Once;
        // Set once here, so the walkSpeedScale value present at Awake is the one Run uses.
        GetComponent<Animation>()["Run"].normalizedSpeed = walkSpeedScale;

        // Clears anything already playing so the enemy starts in Idle.
        GetComponent<Animation>().Stop();
        GetComponent<Animation>().Play("Idle");

        // Anchors are looked up by child name. A missing one is only logged with the object name,
        // and the field is left null.
        if (!CustomizeManager.FindChildWithName(this.transform, "p_ef_heart", out hitEffectTf))
            Constants.LogError(name);
        if (!CustomizeManager.FindChildWithName(this.transform, "p_ef_star", out stunEffectTf))
            Constants.LogError(name);
        if (!CustomizeManager.FindChildWithName(this.transform, "p_ef_burn_01", out burnEffectTf))
            Constants.LogError(name);
        if (!CustomizeManager.FindChildWithName(this.transform, "p_ef_burn_02", out burnEffectTf2))
            Constants.LogError(name);
        if (!CustomizeManager.FindChildWithName(this.transform, "p_ef_iced", out icedEffectTf))
            Constants.LogError(name);

        // The move record starts idle, so FixedUpdate does nothing until MoveDirection runs.
        this.move.IsPlay = false;
        this.move.MoveForwardState = false;
    }

    /// <summary>
    /// FixedUpdate
    /// </summary>
    void FixedUpdate()
    {
        // Both flags are needed. StopMove clears them together. MoveDirection sets
        // MoveForwardState before its delay, and only Init, after the delay, sets IsPlay.
        if (this.move.IsPlay && this.move.MoveForwardState)
        {
            move.DeltaTime += Time.fixedDeltaTime;
            // Past the duration, IsPlay stays true and the timer keeps growing, but every step
            // returns here, so movement stops without a reset. Example: BlowUp's 1 s at a 0.02 s
            // fixed step moves for about 50 steps.
            if (move.DeltaTime >= this.move.MoveDuration)
                return;
            
            // Distance per step is direction × speed × fixed step. BlowUp's speed 2 with a 0.02 s
            // step gives 0.04 units along a unit direction, about 2 units over the second.
            // CharacterController.Move applies collisions.
            move.Movement = move.Direction * move.MoveSpeed;
            move.Movement *= Time.fixedDeltaTime;
            controller.Move(move.Movement);
        }
    }

    /// <summary>
    /// 이동하기
    /// </summary>
    /// <param name="time">시간</param>
    /// <param name="dir">방향</param>
    /// <param name="speed">이동 속도</param>
    /// <param name="delay">딜레이</param>
    public IEnumerator MoveDirection(float time, Vector3 dir, float speed, float delay = 0)
    {
        // Set before the wait so that a StopMove during the delay can clear it and cancel the
        // pending Init.
        move.MoveForwardState = true;

        // With zero delay there is no yield, so StartCoroutine runs Init right away inside the
        // caller's call.
        if (delay != 0)
            yield return new WaitForSeconds(delay);

        if (move.MoveForwardState)
            move.Init(time, dir, speed);
    }

    /// <summary>
    /// 이동 멈추기
    /// </summary>
    public void StopMove()
    {
        // Clearing IsPlay halts FixedUpdate at once. Clearing MoveForwardState also cancels a
        // MoveDirection still waiting on its delay.
        move.MoveForwardState = false ;
        move.IsPlay = false;
    }

    /// <summary>
    /// 파괴하기
    /// </summary>
    IEnumerator DestroyMe()
    {
        // Polls each frame until the Once-wrapped Die clip stops playing.
        while (GetComponent<Animation>().IsPlaying("Die"))
            yield return null;

        // The object is deactivated before it is removed from EnemyManager.
        myGameObject.SetActive(false);

        EnemyManager.Instance.RemoveEnemy(myGameObject);
    }

    /// <summary>
    /// 다이
    /// </summary>
    public void Die()
    {
        // Because of the IsPlaying guard, repeated calls while Die runs do nothing.
        if (!this.GetComponent<Animation>().IsPlaying("Die"))
        {
            this.GetComponent<Animation>().Stop();
            this.GetComponent<Animation>().Play("Die");

            // Plays the ice Disappear clip if an ice effect exists.
            IcedEffect(false);

            // Disabling health, attack, movement and AI stops their Update callbacks during the
            // death clip.
            enemyHealth.enabled = false;
            enemyAttack.enabled = false;
            advancedMovement.enabled = false;
            ai.enabled = false;

            EffectPoolManager.Instance.ShowEffect("EF_Mon_Death", hitEffectTf.position);

            // Only enemies with a StageMonster on the parent report the death and play the death
            // sound.
            if (stageMonster)
            {
                stageMonster.Die();
                monsterSound.DieSound();
            }

            if (gameObject)
                StartCoroutine("DestroyMe");

            // Stops any knockback still running.
            StopMove();
        }
    }

    /// <summary>
    /// 맞기
    /// </summary>
    public void Dmg(Vector3 dir, float plusSpeed, FriendData fd, bool isDmgAniPlay = true)
    {
        // The hit effect and combo count happen on every call, even when the state checks below
        // skip the reaction.
        damageEffect(fd);

        // A standing enemy gets the full reaction. A blown enemy is only pushed and flashes. An
        // enemy that is down and not blown gets just the effect.
        if (!ai.IsDown && !ai.IsBlow)
        {
            if (isDmgAniPlay)
                this.GetComponent<Animation>().Play("Dmg");

            // Remembered so that a later BlowUp launches the enemy along the last hit's direction.
            dmgDir = dir;
            this.StartCoroutine(MoveDirection(0.1f, dir, plusSpeed, 0));
            ai.StopMove = true;

            // Stopping first restarts the flash when hits land in quick succession. Both calls use
            // the string name, which stopping by name requires.
            StopCoroutine("DmgBlink");
            StartCoroutine("DmgBlink");
        }
        else if (ai.IsBlow)
        {
            // Example: plusSpeed 6 becomes 3 for the same 0.1 s push.
            dmgDir = dir;
            // 날아갈 때 데미지 넉백수치 반감
            this.StartCoroutine(MoveDirection(0.1f, dir, plusSpeed != 0 ? plusSpeed / 2 : 0, 0));

            StopCoroutine("DmgBlink");
            StartCoroutine("DmgBlink");
        }
    }

    /// <summary>
    /// 다운 데미지 입을 때
    /// </summary>
    public void DownDmg(FriendData fd)
    {
        // Ignored unless the AI reports down. Down_Dmg on layer 1 plays above the down pose.
        if(ai.IsDown)
        {
            damageEffect(fd);
            this.GetComponent<Animation>().Play("Down_Dmg");

            StopCoroutine("DmgBlink");
            StartCoroutine("DmgBlink");
        }
    }

    /// <summary>
    /// 몬스터 데미지 이펙트 (임시)
    /// </summary>
    private GameObject createDamageEffect(string effectName)
    {
        // Spawns a fresh, unparented copy at the hit anchor's current position, so it does not
        // follow the enemy.
        GameObject effect = (GameObject)Instantiate(CharacterManager.Instance.GetEffects(effectName), Vector3.zero, Quaternion.identity);
        effect.name = effectName;

        Transform effectTf = effect.transform;
        effectTf.position = hitEffectTf.position;
        effectTf.localRotation = Quaternion.identity;

        return effect;
    }
    private void damageEffect(FriendData fd)
    {
        string effectName = ""; 
        // With no FriendData the name comes from CharacterManager's current job; otherwise it
        // comes from the attacker's job. Both go through GetClassRule with the same prefix.
        if(fd == null) effectName = CharacterManager.Instance.CharacterJob.GetClassRule("EF_Mon_Hit_", "");
        else effectName = fd.CharacterJob.GetClassRule("EF_Mon_Hit_", "");

        // Taken from the shared effect pool and shown at the hit anchor.
        EffectPoolManager.Instance.ShowEffect(effectName, hitEffectTf.position);

        // 콤보표시
        UIManagerBase<BattleUIManager>.Instance.m_BattleComboTextWindow.ComboCount();
    }
    
    // 공중에 떴을 때 별
    public void StunEffect(bool isPlay)
    {
        if(isPlay)
        {
            // Created once and parented to the star anchor with a zeroed local transform so it
            // follows the enemy. Later calls only toggle it active.
            if (stunEffect == null)
            {
                stunEffect = (GameObject)Instantiate(CharacterManager.Instance.GetEffects("EF_Stun"), Vector3.zero, Quaternion.identity);
                stunEffect.name = "EF_Stun";

                Transform stunEffectTf = stunEffect.transform;
                stunEffectTf.parent = this.stunEffectTf;
                stunEffectTf.localPosition = Vector3.zero;
                stunEffectTf.localScale = Vector3.one;
                stunEffectTf.localRotation = Quaternion.identity;
            }
            else
                stunEffect.SetActive(true);
        }
        else
        {
            if (stunEffect)
                stunEffect.SetActive(false);
        }
    }
    
    // 화상
    public void BurnEffect(bool isPlay)
    {
        if (isPlay)
        {
            if (burnEffect == null)
            {
                burnEffect = (GameObject)Instantiate(CharacterManager.Instance.GetEffects("EF_Burn"), Vector3.zero, Quaternion.identity);
                burnEffect.name = "EF_Burn";
            
                Transform burnEffectTf = burnEffect.transform;
                burnEffectTf.parent = this.burnEffectTf;
                burnEffectTf.localPosition = Vector3.zero;
                burnEffectTf.localScale = Vector3.one;
                burnEffectTf.localRotation = Quaternion.identity;
            }
            else
                burnEffect.SetActive(true);

            // The second burn effect is a copy of the first live instance, placed under the second
            // burn anchor, so one flame shows at each anchor.
            if (burnEffect2 == null)
            {
                burnEffect2 = (GameObject)Instantiate(burnEffect, Vector3.zero, Quaternion.identity);
                burnEffect2.name = "EF_Burn2";

                Transform burnEffectTf = burnEffect2.transform;
                burnEffectTf.parent = this.burnEffectTf2;
                burnEffectTf.localPosition = Vector3.zero;
                burnEffectTf.localScale = Vector3.one;
                burnEffectTf.localRotation = Quaternion.identity;
            }
            else
                burnEffect2.SetActive(true);
        }
        else
        {
            if (burnEffect)
                burnEffect.SetActive(false);

            if (burnEffect2)
                burnEffect2.SetActive(false);
        }
    }

    // 동상
    public void IcedEffect(bool isPlay)
    {
        if (isPlay)
        {
            if (icedEffect == null)
            {
                icedEffect = (GameObject)Instantiate(CharacterManager.Instance.GetEffects("EF_Iced"), Vector3.zero, Quaternion.identity);
                icedEffect.name = "EF_Iced";

                Transform icedEffectTf = icedEffect.transform;
                icedEffectTf.parent = this.icedEffectTf;
                icedEffectTf.localPosition = Vector3.zero;
                icedEffectTf.localScale = Vector3.one;
                icedEffectTf.localRotation = Quaternion.identity;
                // Only the root object takes the anchor's layer.
                icedEffect.layer = this.icedEffectTf.gameObject.layer;

                icedEffect.GetComponent<Animation>().Stop();
                icedEffect.GetComponent<Animation>().Play("EF_Iced_Appear");
            }
            else
            {
                // The auto-destroy component is found or added and set to NONE, replacing any
                // DeActive mode left by an earlier hide before the effect is shown again.
                if (this.icedAutoDestroy == null)
                    this.icedAutoDestroy = icedEffect.GetComponent<AnimationEndAutoDestroy>();

                if (this.icedAutoDestroy == null)
                    this.icedAutoDestroy = icedEffect.AddComponent<AnimationEndAutoDestroy>();

                this.icedAutoDestroy.autoMode = AnimationEndAutoDestroy.AutoMode.NONE;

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
                // Hiding does not deactivate the object here. The Disappear clip plays, and the
                // auto-destroy component is switched to DeActive mode.
                icedEffect.GetComponent<Animation>().Play("EF_Iced_Disappear");

                if (this.icedAutoDestroy == null)
                    this.icedAutoDestroy = icedEffect.AddComponent<AnimationEndAutoDestroy>();

                this.icedAutoDestroy.autoMode = AnimationEndAutoDestroy.AutoMode.DeActive;
            }
        }
    }

    // 슬로우
    public void SlowEffect(bool isPlay)
    {
        if (isPlay)
        {
            if (slowEffect == null)
            {
                slowEffect = (GameObject)Instantiate(CharacterManager.Instance.GetEffects("EF_Slow"), Vector3.zero, Quaternion.identity);
                slowEffect.name = "EF_Slow";

                // The text mesh is built right after instantiation, before the object is
                // positioned.
                var tempText = slowEffect.GetComponentInChildren<tk2dTextMesh>();
                tempText.ForceBuild();

                Transform slowEffectTf = slowEffect.transform;
                // The slow marker shares the star anchor with the stun effect.
                slowEffectTf.parent = this.stunEffectTf;
                slowEffectTf.localPosition = Vector3.zero;
                slowEffectTf.localScale = Vector3.one;
                slowEffectTf.localRotation = Quaternion.identity;
            }
            else
                slowEffect.SetActive(true);
        }
        else
        {
            if (slowEffect)
                slowEffect.SetActive(false);
        }
    }


    /// <summary>
    /// 달리기
    /// </summary>
    public void Run()
    {
        // Skipped when Run already plays or the AI is down, blown or stunned. CrossFade blends in
        // from the current clip.
        if (!this.GetComponent<Animation>().IsPlaying("Run") && !ai.IsDown && !ai.IsBlow && !ai.IsStun)
            this.GetComponent<Animation>().CrossFade("Run");
    }

    /// <summary>
    /// 대기
    /// </summary>
    public void Idle()
    {
        // Apart from the ai null check, the guard is the same as Run's.
        if (ai != null && !this.GetComponent<Animation>().IsPlaying("Idle") && !ai.IsDown && !ai.IsBlow && !ai.IsStun)
            this.GetComponent<Animation>().CrossFade("Idle");
    }

    /// <summary>
    /// 공격
    /// </summary>
    public void Atk()
    {
        // The attack sound plays only when the clip actually starts, not on repeated calls during
        // the swing.
        if (!this.GetComponent<Animation>().IsPlaying("Atk") && !ai.IsDown && !ai.IsBlow && !ai.IsStun)
        {
            this.GetComponent<Animation>().Play("Atk");
            monsterSound.AtkSound();
        }
    }

    /// <summary>
    /// 공격 Thrown
    /// </summary>
    public void AtkThrown()
    {
        if (!this.GetComponent<Animation>().IsPlaying("Atk_Throw") && !ai.IsDown && !ai.IsBlow && !ai.IsStun)
            this.GetComponent<Animation>().Play("Atk_Throw");
    }

    /// <summary>
    /// BlowUp
    /// </summary>
    public void BlowUp()
    {
        // Launches along dmgDir, the direction of the last standing or blown hit, for 1 s at speed
        // 2. If no hit was recorded, dmgDir is zero and the enemy stays in place.
        if (!this.GetComponent<Animation>().IsPlaying("BlowUp"))
        {
            this.GetComponent<Animation>().Play("BlowUp");
            this.StartCoroutine(MoveDirection(1f, dmgDir, 2, 0));
        }
    }

    /// <summary>
    /// Down
    /// </summary>
    public void Down()
    {
        if (!this.GetComponent<Animation>().IsPlaying("Down"))
        {
            this.GetComponent<Animation>().Play("Down");
            
            monsterSound.DownSound();
        }
    }

    /// <summary>
    /// StandUp
    /// </summary>
    public void StandUp()
    {
        if (!this.GetComponent<Animation>().IsPlaying("StandUp"))
            this.GetComponent<Animation>().Play("StandUp");
    }

    /// <summary>
    /// 스턴
    /// </summary>
    public void Stun(bool isPlay)
    {
        if(isPlay)
        {
            // The looped Stun plays until Stun(false) stops that clip alone.
            if (!this.GetComponent<Animation>().IsPlaying("Stun"))
                this.GetComponent<Animation>().Play("Stun");
        }
        else
            this.GetComponent<Animation>().Stop("Stun");
    }

    /// <summary>
    /// 맞았을 때 적 깜빡
    /// </summary>
    IEnumerator DmgBlink()
    {
        // The damage sound plays on every restart, including restarts from DownDmg.
        monsterSound.DmgSound();

        foreach (Material mat in matList)
        {
            // Resetting to black first makes a restarted flash ramp up from dark instead of from
            // the interrupted level.
            mat.SetColor("_Color", Color.black);
        }

        float color = 0;
        int phase = 0;

        while (true)
        {
            switch (phase)
            {
                case 0:
                    {
                        // Brightness changes by 15 per second. At 60 fps that is 0.25 a frame, so
                        // it passes 1 on about the fifth frame (1.25), and phase 1 begins.
                        color += 15 * Time.deltaTime;

                        if (color > 1)
                        {
                            phase = 1;
                        }
                    }
                    break;

                case 1:
                    {
                        color -= 15 * Time.deltaTime;

                        // Falling at the same rate, it drops below 0 about six frames later. A
                        // full flash lasts roughly 11 frames, near 0.18 s at 60 fps, and the
                        // materials end black.
                        if (color < 0)
                        {
                            foreach (Material mat in matList)
                            {
                                mat.SetColor("_Color", Color.black);
                            }

                            yield break;
                        }
                    }
                    break;
            }

            // The same grey value goes into all three channels, so the tint runs from black toward
            // white. The overshoot frame sends 1.25.
            foreach (Material mat in matList)
                mat.SetColor("_Color", new Color(color, color, color));

            yield return null;
        }
    }
}
