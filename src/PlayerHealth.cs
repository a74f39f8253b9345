/*
 * Tracks a character's health, mana and barrier points, keeping each one as an encrypted byte
 * array that is decrypted on every read and re-encrypted on every write. Damage and healing come
 * in through AdjustCurrentHealth and AdjustCurrentMana. These clamp the values, let the barrier
 * absorb damage before health, show heal pop-ups, push the results to the bars through
 * UpdateHPBarSize and UpdateMPBarSize, and may use a potion automatically. The character's mode is
 * read from the GameObject tag and decides which bar is drawn, whether quest callbacks fire and
 * whether stage timers pause on death. Awake must run before Init, which restarts the periodic
 * regeneration coroutine that StopRegen pauses after damage or mana use.
 */
using UnityEngine;
using System.Collections;

public class PlayerHealth : MonoBehaviour
{
    /// <summary>
    /// Each mode is matched by enum name against the GameObject tag in mPlayerMode, and None means
    /// no tag has matched yet.
    /// </summary>
    private enum E_PlayerMode
    {
        None,
        Player,
        AIPlayer,
        MultiPlayer,
    }
    /// <summary>
    /// Signature for bar listeners, which receive the current value and the maximum value.
    /// </summary>
    public delegate void UpdateHPMPDel(int cur, int max);

    /// <summary>
    /// Ratio below which a potion is used automatically: 29 of 100 HP gives 0.29 and triggers,
    /// while 30 gives 0.30 and does not.
    /// </summary>
    private const float LIMIT_HP_MP_POINT = 0.3f;
    /// <summary>
    /// Static, so one set of subscribers is shared by every instance. It receives a completion
    /// category plus "hp", "mp" or null.
    /// </summary>
    public static System.Action<Constants.QuestEnum.E_CompletionCategory, string> onQuestUpdate;

    #region Current Health Control
    #region Property HealthPoint
    private byte[] maxHealth;
    /// <summary>
    /// Reads decrypt the stored bytes. If nothing is stored yet the result is 0, and if decryption
    /// fails it reports through PlayerData.showError and also returns 0.
    /// </summary>
    public int MaxHealth
    {
        get
        {
			if(null == maxHealth) return 0;

			try{
				return EncryptDecrypt.DecryptToInt32(maxHealth);
			}
			catch{
				SaveDataNamespace.PlayerData.showError();
				return 0;
			}
        }
        set
        {
            maxHealth = EncryptDecrypt.Encrypt(value);
        }
    }

    private byte[] curHealth;
    /// <summary>
    /// Private, so health changes go through AdjustCurrentHealth, UpdateStatus or Awake. The setter
    /// reports "hp" to quest listeners only when the mode is Player.
    /// </summary>
    private int m_curHealth
    {
        get
        {
			if(null == curHealth) return 0;

			try{
				return EncryptDecrypt.DecryptToInt32(curHealth);
			}
			catch{
				SaveDataNamespace.PlayerData.showError();
				return 0;
			}
        }
        set
        {
            byte[] value2 = EncryptDecrypt.Encrypt(value);
 
             if(curHealth != value2)
             {
                 curHealth = value2;
 
                if (E_PlayerMode.Player == mPlayerMode)
                {
                    if (null != onQuestUpdate)
                        onQuestUpdate(Constants.QuestEnum.E_CompletionCategory.Percent, "hp");
                }
             }
         }
    }

    public int CurHealth
    {
        get
        {
            return m_curHealth;
        }
    }
    #endregion

    #region Property ManaPoint
    private byte[] maxMana;
    public int MaxMana
    {
        get
        {
			if(null == maxMana) return 0;
			try{
				return EncryptDecrypt.DecryptToInt32(maxMana);
			}
			catch{
				SaveDataNamespace.PlayerData.showError();
				return 0;
			}
        }
        set
        {
            maxMana = EncryptDecrypt.Encrypt(value);
        }
    }

    private byte[] curMana;
    /// <summary>
    /// Private mana store that mirrors m_curHealth, reporting "mp" to quest listeners only in
    /// Player mode.
    /// </summary>
    private int m_curMana
    {
        get
        {
			if(null == curMana) return 0;

			try{
				return EncryptDecrypt.DecryptToInt32(curMana);
			}
			catch{
				SaveDataNamespace.PlayerData.showError();
				return 0;
			}
        }
        set
        {
            byte[] value2 = EncryptDecrypt.Encrypt(value);
 
             if(curMana != value2)
             {
                 curMana = value2;
 
                if (E_PlayerMode.Player == mPlayerMode)
                {
                    if (null != onQuestUpdate)
                        onQuestUpdate(Constants.QuestEnum.E_CompletionCategory.Percent, "mp");
                }
             }
         }
    }

    public int CurMana
    {
        get
        {
            return m_curMana;
        }
    }
    #endregion

    #region Property BarrierHealth
    private byte[] barrierHealth;
    /// <summary>
    /// The barrier absorbs incoming damage before health does in AdjustCurrentHealth.
    /// </summary>
    public int BarrierHealth
    {
        get
        {
			if(null == barrierHealth) return 0;

			try{
				return EncryptDecrypt.DecryptToInt32(barrierHealth);
			}
			catch{
				SaveDataNamespace.PlayerData.showError();
				return 0;
			}
        }
        set
        {
            // Values of zero or less are stored as 0, and super armor is switched off only if a
            // positive barrier existed before. Any positive value switches super armor on. When
            // Awake first writes 0, barrierHealth is still null, so the animation flag is left
            // alone.
            if (0 >= value)
            {
                value = 0;
                if (null != barrierHealth && 0 < BarrierHealth)
                    playerAnimation.IsBarrierSuperArmor = false;
            }
            else
                playerAnimation.IsBarrierSuperArmor = true;
            
            barrierHealth = EncryptDecrypt.Encrypt(value);
        }
    }
    #endregion

    public bool IsLeaguePVP
    {
        get
        {
            // Tested by substring against the loaded level name on every read.
            return LoadingManager.loadedLevelName.Contains("League"); 
        }
    }

    [SerializeField]
    [ReadOnly]
    private bool isDie;
    public bool IsDie
    {
        get
        {
            return isDie;
        }
        set
        {
            // Only a real change of state acts, so setting the same value twice does nothing.
            if (isDie != value)
            {
                isDie = value;

                if (isDie)
                {
                    playerAnimation.Die();
                    // When a Player dies, the stage timer is paused, using StageManager if present
                    // and InfinityTowerManager otherwise. A death in any other mode reports
                    // NoPartnerDie instead.
                    if (E_PlayerMode.Player == mPlayerMode)
                    {
                        if (null != StageManager.Instance)
                            StageManager.Instance.TimePause = true;
                        else if (null != InfinityTowerManager.Instance)
                            InfinityTowerManager.Instance.TimePause = true;
                    }
                    else if (null != onQuestUpdate)
                        onQuestUpdate(Constants.QuestEnum.E_CompletionCategory.NoPartnerDie, null);

                    // Movement and the controller are disabled so the dead character cannot move.
                    // Revival turns them back on.
                    if (advancedMovement)
                        advancedMovement.enabled = false;

                    if (playerMovement)
                        playerMovement.enabled = false;

                    if (controller)
                        controller.enabled = false;
                }
                else
                {
                    // On revival the timer is unpaused, but the time attack is restarted only
                    // under StageManager.
                    if (E_PlayerMode.Player == mPlayerMode)
                    {
                        if (null != StageManager.Instance)
                        {
                            StageManager.Instance.TimePause = false;
                            StageManager.Instance.StartTimeAttack();
                        }
                        else if (null != InfinityTowerManager.Instance)
                            InfinityTowerManager.Instance.TimePause = false;
                    }

                    if (advancedMovement && !advancedMovement.enabled)
                        advancedMovement.enabled = true;

                    if (playerMovement && !playerMovement.enabled)
                        playerMovement.enabled = true;

                    if (controller && !controller.enabled)
                        controller.enabled = true;

					// UpdateStatus(true) refills health and mana to the recomputed maxima. The
					// revived character, and for a Player also the accompanying AI, then gets 2
					// seconds of invincibility.
					UpdateStatus(true);

                    playerAnimation.SetInvincible(2f);

                    if (E_PlayerMode.Player == mPlayerMode)
                        if (UIManagerBase<BattleUIManager>.Instance.m_BattleAccompanyWindow.mPlayerAI != null)
                            UIManagerBase<BattleUIManager>.Instance.m_BattleAccompanyWindow.mPlayerAI.SetInvincible(2f);
                }
            }
        }
    }

    public bool IsFullHP
    {
        get
        {
            // Uses >=, so a current value above the maximum also counts as full.
            if (m_curHealth >= MaxHealth) return true;
            return false;
        }
    }
    public bool IsFullMP
    {
        get
        {
            if (m_curMana >= MaxMana) return true;
            return false;
        }
    }
    #endregion

    private E_PlayerMode playerMode;
    /// <summary>
    /// Resolves the mode from the tag on first read and caches it. If no enum name matches the tag,
    /// the mode stays None and the tag is checked again on every read.
    /// </summary>
    private E_PlayerMode mPlayerMode
    {
        get
        {
            if (E_PlayerMode.None == playerMode)
            {
                System.Array arr = System.Enum.GetValues(typeof(E_PlayerMode));
                // The loop variable hides the field, which is why the assignment below uses
                // this.playerMode.
                foreach (E_PlayerMode playerMode in arr)
                {
                    if (this.tag == playerMode.ToString())
                    {
                        this.playerMode = playerMode;
                        break;
                    }
                }
            }
            return playerMode;
        }
    }

    private Vector2 hpSize;
    private Vector2 mpSize;
    private GameObject tk2dHpBarSpriteGO;
    private GameObject tk2dMpBarSpriteGO;
    private Transform HPBarTf;
    private Transform MPBarTf;
    private GameObject HPBarGO;
    private GameObject MPBarGO;
    private UILabel HPLabel;
    private UILabel MPLabel;
    private PlayerAnimation playerAnimation;
    private SkillAnimation skillAnimation;
    private Transform myTransform;
    private CharacterController controller;
    private PlayerMovement playerMovement;
    private AdvancedMovement advancedMovement;
    private GameObject healHPGO;
    private GameObject healMPGO;
    private tk2dTextMesh healHPText;
    private tk2dTextMesh healMPText;

    private BossHPController mBossHP = null;

    /// <summary>
    /// Bar width at full value. For a Player it comes from the status window, and for an AI from
    /// the HP sprite's width.
    /// </summary>
    float healthBarLength;

    CharacterStatus status;

    void Awake()
    {
        myTransform = transform;

        status = GetComponent<CharacterStatus>();
        playerAnimation = GetComponent<PlayerAnimation>();
        skillAnimation = GetComponent<SkillAnimation>();
        playerMovement = GetComponent<PlayerMovement>();
        advancedMovement = GetComponent<AdvancedMovement>();
        controller = GetComponent<CharacterController>();

        int initialHealth = 100; 
        int initialMana = 100;
		
		// Both values start at 100 until UpdateStatus loads the real maxima from CharacterStatus.
		m_curMana = initialMana;
		MaxMana = initialMana;
		m_curHealth = initialHealth;
		MaxHealth = initialHealth;
        BarrierHealth = 0;

        // A Player binds to the shared battle status window. An AIPlayer uses a BossHPController
        // in the trial tower and otherwise the child sliced sprites found by name.
        if (E_PlayerMode.Player == mPlayerMode)
        {
            HPBarTf = UIManagerBase<BattleUIManager>.Instance.m_BattleStatusWindow.HPBarTf;
            MPBarTf = UIManagerBase<BattleUIManager>.Instance.m_BattleStatusWindow.MPBarTf;
            HPBarGO = HPBarTf.gameObject;
            MPBarGO = MPBarTf.gameObject;
            HPLabel = UIManagerBase<BattleUIManager>.Instance.m_BattleStatusWindow.HPLabel;
            MPLabel = UIManagerBase<BattleUIManager>.Instance.m_BattleStatusWindow.MPLabel;

            healthBarLength = UIManagerBase<BattleUIManager>.Instance.m_BattleStatusWindow.HealthBarLength;
        }
        else if (E_PlayerMode.AIPlayer == mPlayerMode)
        {
            if (LoadingManager.IsTrialTowerDungeon)
            {
                mBossHP = GetComponent<BossHPController>();
                if (null == mBossHP)
                {
                    mBossHP = gameObject.AddComponent<BossHPController>();
                }
            }
            else
            {
                tk2dSlicedSprite[] spsList = GetComponentsInChildren<tk2dSlicedSprite>();
                for (int j = 0; j < spsList.Length; j++)
                {
                    switch (spsList[j].name)
                    {
                        case "Sliced Sprite (HP)":
                            hpSize = spsList[j].dimensions;
                            tk2dHpBarSpriteGO = spsList[j].gameObject;
                            healthBarLength = spsList[j].dimensions.x;
                            break;
                        case "Sliced Sprite (MP)":
                            mpSize = spsList[j].dimensions;
                            tk2dMpBarSpriteGO = spsList[j].gameObject;
                            break;
                    }
                }
            }
        }
        // Each heal pop-up effect is cloned, parented at the character's origin and hidden until a
        // heal shows it.
        healHPGO = CharacterManager.Instance.GetEffects("Heal Hp");
        if (healHPGO != null)
        {
            healHPGO = Instantiate(healHPGO) as GameObject;
            healHPText = healHPGO.GetComponentInChildren<tk2dTextMesh>();
            healHPGO.transform.parent = myTransform;
            healHPGO.transform.localPosition = Vector3.zero;
            healHPGO.SetActive(false);
        }

        healMPGO = CharacterManager.Instance.GetEffects("Heal Mp");
        if (healMPGO != null)
        {
            healMPGO = Instantiate(healMPGO) as GameObject;
            healMPText = healMPGO.GetComponentInChildren<tk2dTextMesh>();
            healMPGO.transform.parent = myTransform;
            healMPGO.transform.localPosition = Vector3.zero;
            healMPGO.SetActive(false);
        }
    }

    /// <summary>
    /// Sets the isDie field directly, skipping the IsDie setter, so none of the revival side
    /// effects run: no unpause, no refill and no invincibility.
    /// </summary>
    public void Init()
    {
        Constants.Log("PlayerHealth Init");

        isDie = false;

        if (advancedMovement)
            advancedMovement.enabled = true;

        if (playerMovement)
            playerMovement.enabled = true;

        if (controller)
            controller.enabled = true;

        IsNotTarget = false;

        // Stopping before starting keeps only one Regeneration loop alive, ticking every 60
        // seconds.
        StopCoroutine("Regeneration");
        StartCoroutine("Regeneration", 60f);
    }

    [ReadOnly]
    public bool IsNotTarget;
    void Update()
    {
        if (LoadingManager.LevelIsTown)
        {
            // In town both values are held at their maxima every frame. Adding MaxHealth and
            // clamping lands exactly on the maximum.
            if (m_curHealth != MaxHealth) AdjustCurrentHealth(MaxHealth, null); // town에서는 항상 최대치로 유지. 장비 변경에 의해 변경되는 경우가 있다.
            if (m_curMana != MaxMana) AdjustCurrentMana(MaxMana);
        }
    }

    /// <summary>
    /// Recomputes the maxima from FinalStatus while keeping the current fill ratio. For example,
    /// 50/100 HP with a new maximum of 120 gives a ratio of 0.5 and a new value of 60. With reset,
    /// both values refill completely.
    /// </summary>
    public void UpdateStatus(bool reset)
    {
        float curHealthRatio = 0;
        float curManaRatio = 0;

        // Ratios are taken only outside a running multi-dungeon and only without reset. Otherwise
        // they stay 0 and are not used.
        if ( !(NonCreateSingleton< MultiDungeonManager >.Instance.IsDungeonPlaying) && ( false == reset ) )
        {
            curHealthRatio = (float)m_curHealth / (float)MaxHealth;
            curManaRatio = (float)m_curMana / (float)MaxMana;
        }

		// In PvP the maxima are not rebuilt from the character's status.
		if( MultiDungeonManager.DungeonType.PvP != NonCreateSingleton< MultiDungeonManager >.Instance.DGType )
		{
	        MaxHealth = status.FinalStatus.HealthPoint;
	        MaxMana = status.FinalStatus.ManaPoint;
		}

        if (reset)
        {
            m_curHealth = MaxHealth;
            m_curMana = MaxMana;
        }
        else if( false == NonCreateSingleton<MultiDungeonManager>.Instance.IsDungeonPlaying )
        {
            m_curHealth = Mathf.RoundToInt(MaxHealth * curHealthRatio);
            m_curMana = Mathf.RoundToInt(MaxMana * curManaRatio);
        }

        // Clamp in case the new maxima came out lower than the kept current values.
        if (m_curHealth > MaxHealth) m_curHealth = MaxHealth;
        if (m_curMana > MaxMana) m_curMana = MaxMana;

        UpdateHPBarSize(m_curHealth, MaxHealth);
        UpdateMPBarSize(m_curMana, MaxMana);
    }


    /// <summary>
    /// Restarting the delay coroutine means the latest call decides when regeneration resumes.
    /// </summary>
    public void StopRegen(float delayTime)
    {
        StopCoroutine("StopRegenDelay");
        StartCoroutine("StopRegenDelay", delayTime);
    }
    public void StopRegen()
    {
        StopRegen(5f);
    }
    IEnumerator StopRegenDelay(float delayTime)
    {
        // In scenes whose name contains "Direction", regeneration is neither stopped nor delayed.
        if (LoadingManager.loadedLevelName.IndexOf("Direction") == -1) //direction 컷씬에서는 재생 지연을 하지 않음.
        {
            StopCoroutine("Regeneration");
            yield return new WaitForSeconds(delayTime);
            StartCoroutine("Regeneration", 60f);
        }
    }
    /// <summary>
    /// Heals by the status regen amounts every regenTime seconds. While dead or in a running
    /// multi-dungeon it skips that tick but keeps looping.
    /// </summary>
    IEnumerator Regeneration(float regenTime)
    {

        while (true)
        {
            yield return new WaitForSeconds(regenTime);

            if (IsDie) continue;
            if(NonCreateSingleton< MultiDungeonManager >.Instance.IsDungeonPlaying) continue;

			AdjustCurrentHealth(status.FinalStatus.HPRegen, null);
			AdjustCurrentMana(status.FinalStatus.MPRegen);
        }
    }

    /// <summary>
    /// Started by name with a single argument, so duration and amount arrive packed in an
    /// ArrayList. Each one-second tick applies RoundToInt(adj / duration), and the first tick is
    /// immediate. For example, duration 5 and adj 100 give 20 per tick over 5 ticks.
    /// </summary>
    IEnumerator adjustCurrentHealthSec(ArrayList list) // 초당 고정치를 유지하는 Health 조정.
    {
        float duration = (float)list[0];
        int adj = (int)list[1];
        float curTime = 0f;
        while (curTime < duration)
        {
			AdjustCurrentHealth(Mathf.RoundToInt(adj / duration), null);
            yield return new WaitForSeconds(1f);
            curTime += 1f;
        }
    }

    IEnumerator adjustCurrentManaSec(ArrayList list) // 초당 고정치를 유지하는 Mana 조정.
    {
        float duration = (float)list[0];
        int adj = (int)list[1];
        float curTime = 0f;
        while (curTime < duration)
        {
            AdjustCurrentMana(Mathf.RoundToInt(adj / duration));
            yield return new WaitForSeconds(1f);
            curTime += 1f;
        }
    }
	
	/// <summary>
	/// A negative adj is damage and a positive adj is healing. adj is reduced to the change
	/// actually applied, so the pop-up shows the real gain. For example, 90/100 with +25 becomes
	/// 115, which clamps to 100 and shows "+15".
	/// </summary>
	public void AdjustCurrentHealth(int adj, FriendData friendData = null, bool isDmgAni = true, bool isPVPMode = false, bool isDieProcess = true)
	{
		int cur = m_curHealth;
		int max = MaxHealth;
		int barrier = BarrierHealth;

		if(adj < 0)
		{
			// Any damage pauses regeneration for 5 seconds.
			StopRegen();
			if(barrier >0)
			{
				skillAnimation.BarrierDmg();
				// Barrier 30 with adj -50: the barrier breaks, adj becomes -20 and reaches health,
				// and the damage animation plays. Barrier 30 with adj -10 leaves a barrier of 20
				// and no health loss.
				if(barrier+adj >=0)
				{
					barrier += adj;
					adj = 0;
				}
				else
				{
					adj += barrier;
					barrier = 0;
					// The damage animation is chosen by the friend's class when friendData is
					// given, and by the local character's job otherwise.
					if(isDmgAni) playerAnimation.Dmg((friendData != null) ? friendData.CharacterClass : CharacterManager.Instance.CharacterJob.E_Class);
				}
			}
			else
			{
				if(isDmgAni) playerAnimation.Dmg((friendData != null) ? friendData.CharacterClass : CharacterManager.Instance.CharacterJob.E_Class);
			}
		}

		cur += adj;
		// Health never goes below 0. Subtracting the negative overshoot makes adj match the loss
		// actually taken, and death is triggered unless isDieProcess is false.
		if(cur <= 0)
		{
			adj -= cur;
			cur = 0;
			if(isDieProcess) IsDie = true;
		}

		if(cur > max) 
		{
			adj -= cur - max;
			cur = max;
		}
		// The maximum is lifted to at least 1 and written back to MaxHealth below.
		if(max < 1) max = 1;

		if(adj>0)
		{
			if(healHPGO != null)
			{
				// The heal pop-up appears only in a stage, a multi event dungeon or a PvP dungeon.
				if(StageManager.Instance != null || LoadingManager.IsMultiEventDungeon || LoadingManager.IsPvPDungeon)
				{
					healHPGO.SetActive(false);
					// Turning the effect off and then on restarts it, even if it is still showing.
					healHPGO.SetActive(true);
					healHPText.text = "+"+adj;
					healHPText.ForceBuild();
				}
			}
			else
			{
				Constants.LogError("Heal HP 오브젝트를 찾을 수 없습니다.");
			}
		}

		m_curHealth = cur;
		MaxHealth = max;
		BarrierHealth = barrier;
		// BarrierDestroy runs on every adjustment that ends with no barrier, not only at the
		// moment the barrier breaks.
		if(barrier <= 0)
		{
			skillAnimation.BarrierDestroy();
		}
		UpdateHPBarSize(cur, max);

		// Every health change may trigger an automatic potion.
		useHPItemAutomatically();
	}

	/// <summary>
	/// Returns false only when mana is short, and then nothing is stored. In town, spending is
	/// ignored and still returns true. With isCheck true, only affordability is tested and no
	/// values change.
	/// </summary>
	public bool AdjustCurrentMana(int adj, bool isCheck = false)
	{
		if( (true == LoadingManager.LevelIsTown && 0 < adj ) || (false == LoadingManager.LevelIsTown))
		{
			int cur = m_curMana;
			int max = MaxMana;

			// Costs are reduced by NeedMPDecreasePer. A cost of -40 with 0.25 subtracts
			// RoundToInt(-10), giving a cost of -30.
			if(0 > adj && 0 < status.FinalStatus.NeedMPDecreasePer)
				adj -= Mathf.RoundToInt(adj * status.FinalStatus.NeedMPDecreasePer);

			cur += adj;
			if(cur < 0)
			{
				cur -= adj;
				Constants.Log("플레이어의 마나가 부족합니다.");
				return false;
			}

			if(isCheck == false)
			{
				if(adj < 0)
				{
					StopRegen();
				}

				if(cur > max)
				{
					adj -= cur - max;
					cur = max;
				}
				if(max < 1) max = 1;

				if(adj>0)
				{
					if(healMPGO != null)
					{
						if(StageManager.Instance != null || LoadingManager.IsMultiEventDungeon || LoadingManager.IsPvPDungeon)
						{
							healMPGO.SetActive(false);
							healMPGO.SetActive(true);
							healMPText.text = "+" + adj;
							healMPText.ForceBuild();
						}
					}
					else
					{
						Constants.LogError("Heal MP 오브젝트를 찾을 수 없습니다.");
					}
				}

				m_curMana = cur;
				MaxMana = max;
				UpdateMPBarSize(cur, max);

				useMPItemAutomatically();
			}
		}

		return true;
	}


    /// <summary>
    /// Restarts the per-second coroutine, so a new call replaces one that is still running instead
    /// of stacking on it.
    /// </summary>
    public void AdjustCurrentHealthSec(float duration, int adj) // 초당 고정치를 유지하는 Health 조정.
    {
        ArrayList list = new ArrayList();
        list.Add(duration);
        list.Add(adj);

        StopCoroutine("adjustCurrentHealthSec");
        StartCoroutine("adjustCurrentHealthSec", list);
    }
    public void AdjustCurrentManaSec(float duration, int adj) // 초당 고정치를 유지하는 Mana 조정.
    {
        ArrayList list = new ArrayList();
        list.Add(duration);
        list.Add(adj);

        StopCoroutine("adjustCurrentManaSec");
        StartCoroutine("adjustCurrentManaSec", list);
    }

    public UpdateHPMPDel onUpdateHP;
    public UpdateHPMPDel onUpdateMP;
    /// <summary>
    /// The parameters hide the properties of the same names, so the values passed in are drawn, not
    /// the stored ones.
    /// </summary>
    private void UpdateHPBarSize(int m_curHealth, int MaxHealth)
    {
        if (null != onUpdateHP) 
            onUpdateHP(m_curHealth, MaxHealth);

        // Listeners are notified in every mode. After that, only Player and AIPlayer draw a bar.
        if ( E_PlayerMode.Player == mPlayerMode )
        {
            Vector3 scale = HPBarTf.localScale;
            // The width scales linearly: a full width of 200 at 30/100 gives 60.
            scale.x = healthBarLength * m_curHealth / MaxHealth;
            NGUITweenScale.Begin(HPBarGO, 0.2f, scale);

            if (HPLabel != null)
            {
                HPLabel.text = m_curHealth.ToString() + " / " + MaxHealth.ToString();
            }
            else Constants.LogWarning("HPLabel을 찾을 수 없습니다");
        }
        else if ( E_PlayerMode.AIPlayer == mPlayerMode)
        {
            if(LoadingManager.IsTrialTowerDungeon)
            {
                // The trial-tower boss bar takes only the current value. Its maximum is set
                // separately in SetBossHP.
                mBossHP.AdjustHP(m_curHealth);
            }
            else if (tk2dHpBarSpriteGO)
            {
                hpSize.x = healthBarLength * m_curHealth / MaxHealth;
                tk2dSlicedTweenScale.Begin(tk2dHpBarSpriteGO, 0.2f, hpSize);
            }
        }
    }

    private void UpdateMPBarSize(int m_curMana, int MaxMana)
    {
        if (null != onUpdateMP) 
            onUpdateMP(m_curMana, MaxMana);

        if ( E_PlayerMode.Player == mPlayerMode )
        {
            Vector3 scale = MPBarTf.localScale;
            // The MP bar uses healthBarLength, so it shares the HP bar's full width.
            scale.x = healthBarLength * m_curMana / MaxMana;
            NGUITweenScale.Begin(MPBarGO, 0.2f, scale);

            if (MPLabel != null)
            {
                MPLabel.text = m_curMana.ToString() + " / " + MaxMana.ToString();
            }
            else Constants.LogWarning("MPLabel을 찾을 수 없습니다");
        }
        else if ( E_PlayerMode.AIPlayer == mPlayerMode)
        {
            if (tk2dMpBarSpriteGO)
            {
                mpSize.x = healthBarLength * m_curMana / MaxMana;
                tk2dSlicedTweenScale.Begin(tk2dMpBarSpriteGO, 0.2f, mpSize);
            }
        }
    }
    /// <summary>
    /// Lets callers trigger the potion checks without changing health or mana.
    /// </summary>
    public void UseItemAutomatically()
    {
		useHPItemAutomatically();
		useMPItemAutomatically();
	}

    private void useHPItemAutomatically()
    {
        if (LoadingManager.IsPvPDungeon) return; //PVP에서는 자동으로 아이템 사용 못함.
        if (LoadingManager.loadedLevelName.Contains("League")) return;        
        if ( E_PlayerMode.Player != mPlayerMode) return; //자동으로 아이템 사용하는건 플레이어만.

        // Current health is kept as a float so the ratio test below divides as floating point
        // rather than integers.
        float curHP = CurHealth;
        int maxHP = MaxHealth;

        // Skipped at 0 or full health, without player data, without a matching equipped HP potion,
        // or when the stage quest forbids items.
        if (0 == curHP) return;
        if (0 == maxHP) return;
        if (curHP == maxHP) return;
        if (null == SaveDataManager.Instance.m_PlayerData) return;
        if (!SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic.ContainsKey(Constants.InvenEnum.EquipTarget.HPPotion)) return;
        //자동 사용은 초급 포션만
        if (SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic[Constants.InvenEnum.EquipTarget.HPPotion].ItemCode !=
            309100004)
            return;

        if (null != StageManager.Instance)
            if (StageManager.Instance.m_QuestData.QuestCompletionCategory == Constants.QuestEnum.E_CompletionCategory.NoItem)
                return;

        if (LIMIT_HP_MP_POINT > (curHP / maxHP))
        {
            // Quest callbacks fire only when UseItem reports success.
            if (UsableItemManager.Instance.UseItem(UsableItemManager.E_USABLE_TYPE.HPPotion, false))
            {
                if (null != onQuestUpdate)
                {
                    onQuestUpdate(Constants.QuestEnum.E_CompletionCategory.Item, "hp");
                    onQuestUpdate(Constants.QuestEnum.E_CompletionCategory.NoItem, "hp");
                }
            }
        }
    }

    private void useMPItemAutomatically()
    {
        if (LoadingManager.IsPvPDungeon) return; //PVP에서는 자동으로 아이템 사용 못함.
        if (LoadingManager.loadedLevelName.Contains("League")) return;
        if (E_PlayerMode.Player != mPlayerMode) return; //자동으로 아이템 사용하는건 플레이어만.

        // Mirrors the HP check for mana, using the MP potion slot.
        float curMP = CurMana;
        int maxMP = MaxMana;

        if (0 == curMP) return;
        if (0 == maxMP) return;
        if (curMP == maxMP) return;
        if (null == SaveDataManager.Instance.m_PlayerData) return;
        if (!SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic.ContainsKey(Constants.InvenEnum.EquipTarget.MPPotion)) return;
        //자동 사용은 초급 포션만
        if (SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic[Constants.InvenEnum.EquipTarget.MPPotion].ItemCode !=
            315100004)
            return;
        if(null != StageManager.Instance)
            if (StageManager.Instance.m_QuestData.QuestCompletionCategory == Constants.QuestEnum.E_CompletionCategory.NoItem)
                return;

        if (LIMIT_HP_MP_POINT > (curMP / maxMP))
        {
            if (UsableItemManager.Instance.UseItem(UsableItemManager.E_USABLE_TYPE.MPPotion, false))
            {
                if (null != onQuestUpdate)
                {
                    onQuestUpdate(Constants.QuestEnum.E_CompletionCategory.Item, "mp");
                    onQuestUpdate(Constants.QuestEnum.E_CompletionCategory.NoItem, "mp");
                }
            }
        }
    }

    /// <summary>
    /// Acts only for an AI in the trial tower that has a boss controller, and only while a
    /// StageManager exists. It sets the boss name and class image, then fills the bar from the
    /// current and maximum health.
    /// </summary>
    public void SetBossHP()
    {
        if (null == mBossHP) return;
        if (null == StageManager.Instance) return;

        if(LoadingManager.IsTrialTowerDungeon && E_PlayerMode.AIPlayer == mPlayerMode)
        {
            Constants.ChainComboEnum.E_Class E_Class = (Constants.ChainComboEnum.E_Class)StageManager.Instance.TrialTowerBattleInfo.job;
            mBossHP.SetBossImageName(StageManager.Instance.TrialTowerBattleInfo.name, 
                JobSystem.BaseJob.GetClassRule(E_Class, "HP ", string.Empty), false);
            mBossHP.SetHP(m_curHealth, MaxHealth, 7, new System.Collections.Generic.List<Color>());
        }
    }
}
