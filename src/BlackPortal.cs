/*
 * A destructible portal target that has its own hit points, hit flash and health bar. Awake caches
 * child objects and copies the serialized maximum HP. Start gathers the materials that can be
 * tinted and hides the object a frame later, so it stays inactive until StartPortal shows the name
 * label and plays the appear and loop animations. A hit from a player-side attacker rolls damage,
 * shows a font effect, flashes the materials and shrinks the bar. At zero HP, or when StopPortal
 * is called, the Die coroutine tells the owning group, plays the end animation and removes the
 * portal through EnemyManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// 훈련 전용 보스 공격 (방어), 훈련 영체 단계 1 기간 동안 진행
/// </summary>
public class BlackPortal : DamageAbleObjectBase
{

    private const string DieAniName = "EF_BlackPortal_End";
    private const string AppearAniName = "EF_BlackPortal_Start";
    private const string LoopAniName = "EF_BlackPortal_Stand";

    // UI
    [SerializeField]
    private string myName;


    private GameObject myGameObject;
    private Animation ani = null;
    private StageMonster stageMonster = null;
    private BlackPortalGroup group = null;

    private Transform fontTF = null;

    // hp UI
    // UI의 크기는 고정이다. 100과 200이 같은 크기로 보임.
    // 그렇기에 현재 체력을 계산후 + HP바 크기도 조절했음.
    private int curHitPoint = -1;
    /// <summary>
    /// If this is left at -1, the portal has no HP: Awake hides the Hp UI, and Damage ignores every
    /// hit.
    /// </summary>
    [SerializeField]
    private int maxHitPoint = -1;
    private Transform nameTF = null;
    private GameObject tk2dHpBarSpriteGO = null;
    private tk2dSlicedSprite tk2dHpBarSprite = null;
    /// <summary>
    /// Full width of the HP bar sprite, read in Awake. Damage scales it by the fraction of HP left.
    /// </summary>
    private float healthBarLength = 0f;

    // effect
    [SerializeField]
    private string effectName = string.Empty;
    /// <summary>
    /// Material instances that have a _Color property, one per renderer. Start fills the list once,
    /// and DmgBlink tints them.
    /// </summary>
    private List<Material> matList = new List<Material>();

    public int GetHitPoint
    {
        get
        {
            return curHitPoint;
        }
    }

    public bool IsDie { get; private set; }
    public bool IsInvincible { get; set; }

    void Awake()
    {
        curHitPoint = maxHitPoint;
        myGameObject = gameObject;
        stageMonster = GetComponent<StageMonster>();
        ani = CachedTransform.FindChild("Ch9_Obj_BlackPortal").GetComponent<Animation>();
        group = CachedTransform.parent.GetComponent<BlackPortalGroup>();
        fontTF = CachedTransform.FindChild("Font");
        nameTF = CachedTransform.FindChild("Hp");
        myName = Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A1326);
        if (nameTF != null)
        {
            if (curHitPoint == -1)
            {
                nameTF.gameObject.SetActive(false);
            }
            
            tk2dHpBarSprite = nameTF.FindChild("Sliced Front").GetComponent<tk2dSlicedSprite>();
            tk2dHpBarSpriteGO = tk2dHpBarSprite.gameObject;
            // From here on, nameTF points at the Hp/Name child, which StartPortal uses as the
            // anchor for the HUD name text.
            nameTF = nameTF.FindChild("Name");
            healthBarLength = tk2dHpBarSprite.dimensions.x;
        }
    }

    IEnumerator Start()
    {
        //색 변경 ㄱ.
        foreach (Renderer renderer in myGameObject.GetComponentsInChildren<Renderer>(true))
        {
            //Renderer의 Material로 잘 변경 되지 않아 bool로 구분.
            bool isChange = false;

            //Color 프로퍼티를 가진지 체크.
            foreach (Material mat in renderer.materials)
            {
                if (mat.HasProperty("_Color"))
                {
                    isChange = true;
                    break;
                }
            }

            //색상 변경 가능하면 리스트에 추가.
            if (isChange)
            {
                // Reading renderer.material gives this renderer its own material instance, so the
                // flash tint does not change other objects that share the asset.
                matList.Add(renderer.material);
            }
        }

        // The object is hidden one frame after the material scan and stays hidden until
        // StartPortal activates it.
        yield return null;

        // 초기화가 되었어요.
        myGameObject.SetActive(false);
    }

    IEnumerator Die()
    {
        // The owning group is told about the death at once, before any end animation time passes.
        group.DiePortal(this);

        //죽으면서 Effects를 재생해준다.
        if (string.IsNullOrEmpty(effectName) == false)
        {
            Instantiate(CharacterManager.Instance.GetEffects(effectName), CachedTransform.position, Quaternion.identity);
        }
        
        if (this.ani != null)
        {
            ani.Stop();
            if (ani[DieAniName] != null)
            {
                ani.Play(DieAniName);
                // Checks every frame until the end animation stops, then removes the portal.
                while (true)
                {
                    // Animation이 끝나면 제거
                    if (!ani.isPlaying)
                    {
                        destroyThis();
                        yield break;
                    }

                    yield return null;
                }
            }
            else
            {
                destroyThis();
            }
        }
        else
        {
            destroyThis();
        }
    }

    private void destroyThis()
    {
        // Every Die path ends here, and removal goes through EnemyManager.
        EnemyManager.Instance.RemoveEnemy(gameObject);
    }

    IEnumerator DmgBlink()
    {
        // Speed of the fade. At 60 fps each frame moves the grey level by about 0.25, so the tint
        // climbs from black past 1 in about five frames and falls back below 0 in about five more.
        const float time = 15f;

        // 특수한 타입에 있어선 Color를 변경하는데 사용.
        foreach (Material mat in matList)
        {
            mat.SetColor("_Color", Color.black);
        }

        float color = 0f;
        int phase = 0;
        while (true)
        {
            switch (phase)
            {
                case 0:
                    color += time * Time.deltaTime;
                    if (color > 1f)
                    {
                        phase = 1;
                    }
                    break;
                case 1:
                    color -= time * Time.deltaTime;
                    if (color < 0f)
                    {
                        foreach (Material mat in matList)
                        {
                            mat.SetColor("_Color", Color.black);
                        }
                        yield break;
                    }
                    break;
            }

            foreach (Material mat in matList)
            {
                //Monster.cs를 참고했음.
                //색상 변경.
                mat.SetColor("_Color", new Color(color, color, color));
            }

            yield return null;
        }
    }

    /// <summary>
    /// 동상이 끝난 후 포탈 시작.
    /// </summary>
    public void StartPortal()
    {
        // UI를 보여준다.
        if (nameTF != null)
        {
            UIFont ResFont = Resources.Load("Inside/Font/Font Default Bold 20", typeof(UIFont)) as UIFont;
            HudUIManager.Instance.AddText(nameTF, ResFont, myName, 20, 0, UILabel.Effect.Outline, UIWidget.Pivot.Center);
        }
        //생성.
        myGameObject.SetActive(true);
        ani.Play(AppearAniName);
        ani.PlayQueued(LoopAniName);
        
    }

    /// <summary>
    /// 외부에서 포탈 STOP 시켜줌.
    /// </summary>
    public void StopPortal()
    {
        // A forced stop zeroes HP and sets IsDie before Die runs, so Damage and IsAttackAble
        // refuse further hits. Unlike death by damage, this path does not call stageMonster.Die.
        curHitPoint = 0;
        IsDie = true;
        StartCoroutine("Die");
    }

    public override void Damage(PlayerAttack playerAttack, FriendData fd)
    {
        // A portal whose maxHitPoint is -1 takes no damage, and a dead portal takes no more.
        if (curHitPoint != -1 && IsDie == false)
        {

            // Restarting the blink makes each new hit begin the flash again from black.
            StopCoroutine("DmgBlink");
            StartCoroutine("DmgBlink");

            //공격력을 구한다.
            float outValue = 0f;
            float outCri = 0f;
            int outMin = 0;
            int outMax = 0;
            playerAttack.AttackDamageCalc(out outValue, out outCri, out outMin, out outMax);
            int damage = NGUITools.RandomRange(outMin, outMax);
            int tempRandom = NGUITools.RandomRange(1, 100);
            // Critical check. With outCri 0.3 the threshold is 30, so only rolls below 30 keep the
            // rolled multiplier outValue. Any other roll resets it to 1 for a normal hit.
            if (tempRandom >= (int)(outCri * 100f))
            {
                outValue = 1f;
            }
            damage = Mathf.RoundToInt(damage * outValue);
            // A negative result becomes 1, while a result of exactly 0 stays 0.
            if (damage < 0)
            {
                damage = 1;
            }
            //Font. 일반 공격은 흰색 폰트, 세게 공격하면 노란색 폰트.
            //Critical Font, Damage Font
            if (outValue == 1f)
            {
                EffectPoolManager.Instance.ShowEffect("Damage Font", fontTF, damage.ToString());
            }
            else
            {
                EffectPoolManager.Instance.ShowEffect("Critical Font", fontTF, damage.ToString());
            }
            
            //데미지 Effect.
            damageEffect(fd);

            //Monster.cs 사용.
            StartCoroutine("DmgBlink");

            // HP is reduced only while it is positive, and any overshoot below zero is clamped to
            // 0 just below.
            if (curHitPoint > 0)
            {
                curHitPoint -= damage;
            }

            if (curHitPoint <= 0)
            {
                curHitPoint = 0;
                IsDie = true;

                //enemy damage가 실행되지 않아 LifeObject의 die()를 호출 시켜준다.
                stageMonster.Die();
                StartCoroutine("Die");
            }

            // 체력바 계산.
            Vector2 vector = Vector2.one;
            // Bar width follows the HP left. For example, a length of 200 with 50 of 200 HP gives
            // 200*50/200 = 50, and the new width is tweened over 0.2 seconds.
            vector.x = healthBarLength * curHitPoint / maxHitPoint;
            vector.y = tk2dHpBarSprite.dimensions.y;
            tk2dSlicedTweenScale.Begin(tk2dHpBarSpriteGO, 0.2f, vector);
        }
    }

    public override void Damage(EnemyAttack enemyAttack) { }

    private void damageEffect(FriendData fd)
    {
        string soundString;
        // The hit effect name comes from the attacking friend's job, or from the main character's
        // job when fd is null.
        string myClassAni = fd != null ? fd.CharacterJob.GetClassRule("EF_Mon_Hit_") : CharacterManager.Instance.CharacterJob.GetClassRule("EF_Mon_Hit_");
        soundString = myClassAni;

        GameObject ss = Instantiate(CharacterManager.Instance.GetEffects(soundString)) as GameObject;
        if (ss)
        {
            // 임시대책으로 Damage Font와 동일하도록 변경해보았습니다.
            ss.transform.parent = tk2dHpBarSprite.transform;
            // The effect is briefly parented to the HP bar sprite to take its position, then
            // detached so it does not move with the portal.
            ss.transform.localPosition = Vector3.zero;
            ss.transform.parent = null;
            ss.transform.localRotation = Quaternion.identity;
        }

        // combo
        UIManagerBase<BattleUIManager>.Instance.m_BattleComboTextWindow.ComboCount();
    }

    public override bool IsDamageAble(string attackerTag)
    {
        // Only these three player-side tags can hurt the portal, and every other tag is refused.
        if (attackerTag == "Player" || attackerTag == "AIPlayer" || attackerTag == "MultiPlayer")
        {
            return IsAttackAble();
        }
        return false;
    }

    public override bool IsAttackAble()
    {
        // The portal can be attacked only while it is alive, active in the hierarchy (that is,
        // after StartPortal) and not flagged invincible.
        return !IsDie && myGameObject.activeInHierarchy == true && !IsInvincible;
    }

    public override bool IsTargetAble()
    {
        return IsAttackAble();
    }

    protected override E_TargetType GetMyType()
    {
        return E_TargetType.BlackPortal;
    }
}
