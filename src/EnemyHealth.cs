/*
 * Tracks an enemy's health and shows it on a health bar. HP and max HP are stored encrypted
 * through EncryptDecrypt and decrypted on every read. Init must run first: it loads HP from
 * EnemyStatus, sets up either a BossHPController or a sliced-sprite bar, and starts a regeneration
 * coroutine for bosses. AdjustCurrentHealth handles later changes, clamping HP, marking the AI
 * dead at 0 outside a multi dungeon and updating the display.
 */
using System.Collections.Generic;
using GooglePlayGames;
using UnityEngine;
using System.Collections;
using Random = UnityEngine.Random;
using SaveDataNamespace;

public class EnemyHealth : MonoBehaviour
{
    private byte[] _currentHP;
    private int currentHP
    {
        // Returns 0 when nothing is stored yet or when decryption throws; a failure also calls
        // PlayerData.showError.
        get
        {
            if (_currentHP == null)
                return 0;

            try
            {
                return EncryptDecrypt.DecryptToInt32(_currentHP);
            }
            catch
            {
                PlayerData.showError();
                return 0;
            }
        }
        set
        {
            _currentHP = EncryptDecrypt.Encrypt(value);
        }
    }
    private byte[] _maxHP;

    private int maxHP
    {
        get
        {
            if (_maxHP == null)
                return 0;

            try
            {
                return EncryptDecrypt.DecryptToInt32(_maxHP);
            }
            catch
            {
                PlayerData.showError();
                return 0;
            }
        }
        set
        {
            _maxHP = EncryptDecrypt.Encrypt(value);
        }
    }

    public float CurrentHPPer
    {
        // Fraction of health left; for example, 30 of 120 gives 0.25.
        get { return ((float)currentHP) / ((float)maxHP); }
    }

    public bool IsBoss;

    public string BossImageName;
    public string BossName;
    public int HPLine;

    public List<Color> LineColorList = new List<Color>();

    public float RecoverySpeed = 0.25f;
    public int RecoveryValue = 1;
    public bool IsAutoRecovery = false;

    private AI ai;
    private BossHPController mBossHP;
    private tk2dSlicedSprite tk2dSpriteBar;
    private GameObject goBar;
    private float barLength;

    private Vector3 bossBarSize;
    private Vector2 barSize;

    private void Awake()
    {
        ai = GetComponent<AI>();
        if (ai == null)
        {
            Constants.LogError("AI Script does not Exist");
        }
    }

    private void OnDestroy()
    {
        StopAllCoroutines();
    }

    public void Init()
    {
        EnemyStatus status = GetComponent<EnemyStatus>();
        if (status == null)
        {
            Constants.LogError("EnemyStatus does not Exist");
        }
        else
        {
            BossName = status.EnemyName;
            currentHP = maxHP = status.HealthPoint;
        }

        if (IsBoss)
        {
            mBossHP = GetComponent<BossHPController>();
            if (mBossHP == null)
            {
                mBossHP = gameObject.AddComponent<BossHPController>();
            }
        }
        else
        {
            tk2dSpriteBar = GetComponentInChildren<tk2dSlicedSprite>();
            if (tk2dSpriteBar == null)
            {
                Constants.LogError("tk2dSlicedSprite script does not Exist");
            }
            else
            {
                goBar = tk2dSpriteBar.gameObject;
                barSize = tk2dSpriteBar.dimensions;
                barLength = barSize.x;
            }
        }
        // Raised to at least 1 so that the bar width and CurrentHPPer never divide by zero;
        // because this comes after currentHP is set, a HealthPoint of 0 starts at 0 of 1.
        if (maxHP < 1)
        {
            maxHP = 1;
        }


        if (IsBoss)
        {
            //타이틀 오브젝트가 찾아지지 않는 것은 호칭형 보스 몬스터이다.
            bool showTitle = FindObjectOfType(typeof(ShowBossHPTrigger)) == null;
            mBossHP.SetBossImageName(BossName, BossImageName, showTitle);
            mBossHP.SetHP(currentHP, maxHP, HPLine, LineColorList);

            StartCoroutine("recoveryBossHP");
        }
    }

    public void AdjustCurrentHealth(int adj, bool changeHpbar = true)
    {
        if (IsBoss && changeHpbar)
        {
            mBossHP.SetBossImageName(BossName, BossImageName);
        }

        int val = currentHP + adj;

        // assign the new current health level
        // keep current health value within a valid range
        currentHP = Mathf.Clamp(val, 0, maxHP);	// clamp health for both min and max

        // Example: 50 HP and an adj of -80 clamp to 0. At 0, outside a multi dungeon, the AI is
        // marked dead and a boss's battle window is hidden.
        if (currentHP == 0 && !MultiDungeonManager.Instance.IsDungeonPlaying)
        {
            if (IsBoss)
            {
                UIManagerBase<BattleUIManager>.Instance.m_BattleBossWindow.ShowWindow(false);
            }
            ai.IsDie = true;
        }

        if (IsBoss)
        {
            mBossHP.AdjustHP(currentHP, BossName, BossImageName);
        }
        else
        {
            // Example: a barLength of 100 at 30 of 120 HP tweens the bar to width 25 over 0.2 s.
            barSize.x = barLength * currentHP / maxHP;
            tk2dSlicedTweenScale.Begin(goBar, 0.2f, barSize);
        }
    }

    IEnumerator recoveryBossHP()
    {
        float tweenTime = 0.25f;
        // Runs until HP reaches 0. The interval is raised to at least 0.25 s and written back to
        // RecoverySpeed, and healing passes false, so the boss name and image are not refreshed.
        while (currentHP > 0)
        {
            if (RecoverySpeed < tweenTime)
            {
                RecoverySpeed = tweenTime;
            }
            yield return new WaitForSeconds(RecoverySpeed);
                
            if (IsAutoRecovery && currentHP < maxHP)
            {
                AdjustCurrentHealth(RecoveryValue, false);
            }
        }
    }
}
