using System.Collections.Generic;
using Sfs2X.Entities.Data;
using UnityEngine;

/// <summary>
/// One world boss fight. WorldBossUIManager makes it when the server lets a run start, and it
/// lives until the player is back in town. In the boss's scene it finds the arena's trap tiles
/// and starts the boss bar: the bar runs from the boss's life left down to zero over the run's
/// seconds. The fight ends (EndWorldBoss) when the bar runs out or the player and the companion
/// have both fallen; the damage dealt (Score) goes to the server with WORLDBOSS_END
/// ("1" boss seq, "2" score, "3" VIP). Its reply: "1" the character's update with the reward,
/// "2" the player's rank (optional); the result is shown, then the player goes back to town.
/// </summary>
public class WorldBossManager : NonCreateSingleton<WorldBossManager>
{
	private List<TileObject> tileList = new List<TileObject>();

	private int score;
	private bool isStarted;
	private bool isEnded;

	#region Properties
	public int BossSeq { get; private set; }
	public byte BossType { get; private set; }
	/// <summary>Share of the boss's life left when the run began, 0 to 1.</summary>
	public float StartHPRatio { get; private set; }
	/// <summary>Seconds the run lasts.</summary>
	public float LimitTime { get; private set; }

	/// <summary>The arena's trap tiles.</summary>
	public List<TileObject> TileList
	{
		get { return tileList; }
	}

	/// <summary>Damage dealt to the boss on this run.</summary>
	public int Score
	{
		get { return score; }
	}

	public bool IsEnded
	{
		get { return isEnded; }
	}
	#endregion

	/// <summary>Makes the fight's manager; it survives the load of the boss's scene.</summary>
	public static WorldBossManager StartWorldBoss(int bossSeq, byte bossType, float hpRatio, float limitTime)
	{
		if (Instance != null)
			Destroy(Instance.gameObject);

		GameObject go = new GameObject("WorldBossManager");
		WorldBossManager manager = go.AddComponent<WorldBossManager>();
		manager.BossSeq = bossSeq;
		manager.BossType = bossType;
		manager.StartHPRatio = Mathf.Clamp01(hpRatio);
		manager.LimitTime = Mathf.Max(0f, limitTime);
		return manager;
	}

	#region Unity
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	void OnLevelWasLoaded(int level)
	{
		if (LoadingManager.LevelIsTown || LoadingManager.LevelIsTitle)
		{
			Destroy(gameObject);
			return;
		}

		startFight();
	}

	void OnDestroy()
	{
		if (UIManagerBase<BattleUIManager>.Instance != null && UIManagerBase<BattleUIManager>.Instance.m_BattleWorldBossWindow != null)
			UIManagerBase<BattleUIManager>.Instance.m_BattleWorldBossWindow.ShowWindow(false);
	}
	#endregion

	#region Public
	/// <summary>Adds damage dealt to the boss.</summary>
	public void AddScore(int damage)
	{
		if (isEnded || damage <= 0)
			return;

		score += damage;
		if (UIManagerBase<BattleUIManager>.Instance != null && UIManagerBase<BattleUIManager>.Instance.m_BattleWorldBossWindow != null)
			UIManagerBase<BattleUIManager>.Instance.m_BattleWorldBossWindow.Score = score;
	}

	/// <summary>
	/// Ends the run once: the boss bar stops and the score goes to the server. Called when the bar
	/// runs out (by the bar's tween) and when the player's side has fallen.
	/// </summary>
	public void EndWorldBoss()
	{
		if (isEnded)
			return;
		isEnded = true;

		if (UIManagerBase<BattleUIManager>.Instance != null && UIManagerBase<BattleUIManager>.Instance.m_BattleWorldBossWindow != null)
			UIManagerBase<BattleUIManager>.Instance.m_BattleWorldBossWindow.StopWorldBossBar();

		CharacterManager.Instance.PlayerAndEnemyPause(true);

		SFSObject sfsObject = SFSObject.NewInstance();
		sfsObject.PutInt("1", BossSeq);
		sfsObject.PutInt("2", score);
		sfsObject.PutByte("3", (byte)(SaveDataManager.Instance.SaveData.IsVIP ? 1 : 0));
		Protocol.WORLDBOSS_END.Send(onResponseWorldBossEnd, sfsObject);
	}
	#endregion

	#region Private
	private void startFight()
	{
		if (isStarted)
			return;
		isStarted = true;

		tileList.Clear();
		tileList.AddRange(FindObjectsOfType<TileObject>());

		score = 0;
		if (UIManagerBase<BattleUIManager>.Instance != null && UIManagerBase<BattleUIManager>.Instance.m_BattleWorldBossWindow != null)
			UIManagerBase<BattleUIManager>.Instance.m_BattleWorldBossWindow.SetWorldBossBar(BossType, StartHPRatio, LimitTime);
	}

	private void onResponseWorldBossEnd(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
	{
		string message;
		if (isSuccess)
		{
			if (sfsObject.ContainsKey("1"))
				new CharUpdateData(sfsObject.GetSFSObject("1"));

			string playTime = string.Empty;
			string bossName = string.Empty;
			if (UIManagerBase<BattleUIManager>.Instance != null && UIManagerBase<BattleUIManager>.Instance.m_BattleWorldBossWindow != null)
			{
				playTime = UIManagerBase<BattleUIManager>.Instance.m_BattleWorldBossWindow.PlayTime;
				bossName = UIManagerBase<BattleUIManager>.Instance.m_BattleWorldBossWindow.BossName;
			}

			message = bossName + "\n" + score + " (" + playTime + ")";
			if (sfsObject.ContainsKey("2"))
				message += "\n" + string.Format(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A451), sfsObject.GetInt("2"));
		}
		else
		{
			message = rCode != null ? rCode.Message : string.Empty;
		}

		GlobalMessageBox.Show(message, Constants.Localize.OK, delegate(GameObject go)
		{
			CharacterManager.Instance.PlayerAndEnemyPause(false);
			LoadingManager.Instance.LoadTown();
		});
	}
	#endregion
}
