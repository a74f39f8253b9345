using UnityEngine;

/// <summary>
/// One run of the infinity tower, played on the client alone (no request goes to the server).
/// The start window makes it with the chosen block of ten floors (Floor = 10, 20, ... 100; block
/// 10 holds floors 1 to 10) and loads the block's scene. Each portal leads to the next floor's
/// scene (FloorClear with the scene's name); the last portal of a block names none and ends the
/// run cleared, the player's death ends it failed (MissionClear). The clock counts up while the
/// player lives (TimePause). The result screen shows the scores of InfinityTowerDataManager's
/// tables, the stars and the fame, and the save data keeps the best of them; its exit button
/// (FloorClear with no scene) takes the player back to town.
/// </summary>
public class InfinityTowerManager : NonCreateSingleton<InfinityTowerManager>
{
	#region Fields
	private int floor;
	private int currentFloor;
	private float clearTime;
	private bool isRunning;
	private bool isResultShown;
	private bool isLeaving;
	#endregion

	#region Properties
	/// <summary>
	/// The chosen block, named by its last floor (10, 20, ... 100). Setting it starts the run at
	/// the block's first floor.
	/// </summary>
	public int Floor
	{
		get { return floor; }
		set
		{
			floor = value;
			currentFloor = Mathf.Max(1, value - 9);
			clearTime = 0f;
			MonsterKillCount = 0;
			isRunning = false;
			isResultShown = false;
		}
	}

	/// <summary>The floor being played.</summary>
	public int CurrentFloor
	{
		get { return currentFloor; }
	}

	/// <summary>Seconds played on this run.</summary>
	public float ClearTime
	{
		get { return clearTime; }
	}

	/// <summary>Stops the clock (the player is down, a result is up ...).</summary>
	public bool TimePause { get; set; }

	/// <summary>
	/// Monsters defeated on this run: each floor's kills are added when it ends. The monster score
	/// is counted from it.
	/// </summary>
	public int MonsterKillCount { get; set; }
	#endregion

	#region Unity
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	void OnLevelWasLoaded(int level)
	{
		if (LoadingManager.LevelIsTown || LoadingManager.LevelIsTitle)
		{
			// Back in town the run is over.
			Destroy(gameObject);
			return;
		}

		startFloor();
	}

	void Update()
	{
		if (!isRunning || TimePause)
			return;

		clearTime += Time.deltaTime;

		InfinityTowerBattleUIManager battleUI = UIManagerBase<InfinityTowerBattleUIManager>.Instance;
		if (battleUI != null && battleUI.m_BattleLimitTimeWindow != null && battleUI.m_BattleLimitTimeWindow.IsTimeShow())
			battleUI.m_BattleLimitTimeWindow.Second = clearTime;
	}

	protected void OnDestroy()
	{
		if (UIManagerBase<InfinityTowerBattleUIManager>.IsVisible)
			UIManagerBase<InfinityTowerBattleUIManager>.ShowUI(false);
	}
	#endregion

	#region Public
	/// <summary>
	/// A portal was taken: with a scene name the next floor loads; without one the block is done
	/// and the result shows, and after the result the player goes back to town.
	/// </summary>
	public void FloorClear(string nextStage)
	{
		if (isLeaving)
			return;

		if (!string.IsNullOrEmpty(nextStage))
		{
			countFloorKills();
			isRunning = false;
			currentFloor++;
			recordClear(currentFloor - 1);
			LoadingManager.Instance.LoadLevel(nextStage, E_FADE_EFFECT.FadeInOut, true, false);
		}
		else if (!isResultShown)
		{
			MissionClear(false);
		}
		else
		{
			isLeaving = true;
			isRunning = false;
			LoadingManager.Instance.LoadTown();
		}
	}

	/// <summary>
	/// Ends the run: cleared (isFail false) or failed (the player fell). The clock stops, the best
	/// scores are kept and the result screen shows.
	/// </summary>
	public void MissionClear(bool isFail)
	{
		if (isResultShown)
			return;

		isResultShown = true;
		isRunning = false;
		TimePause = true;
		countFloorKills();

		bool isClear = !isFail;
		if (isClear)
			recordClear(currentFloor);

		InfinityTowerDataManager data = InfinityTowerDataManager.Instance;
		int monsterScore = data != null ? data.CalcMonsterScore(floor, MonsterKillCount) : 0;
		int clearScore = (isClear && data != null) ? data.CalcTimeScore(Mathf.FloorToInt(clearTime)) : 0;
		int totalScore = monsterScore + clearScore;
		int starCount = (isClear && data != null) ? data.CalcScoreStar(floor, totalScore) : 0;
		int fame = 0;
		int clearFame = data != null ? data.GetFloorFame(floor, out fame, isClear) : 0;

		SaveDataNamespace.PlayerData playerData = SaveDataManager.Instance != null ? SaveDataManager.Instance.m_PlayerData : null;
		if (playerData != null)
		{
			SaveDataNamespace.PlayerData.UserStageData stageData = playerData.m_UserStageData;
			stageData.InfinityTowerMaxScore = totalScore;
			if (isClear)
			{
				stageData.InfinityTowerMinClearTime = clearTime;
				int oldStar;
				if (!stageData.InfinityTowerFloorStarCountDic.TryGetValue(floor, out oldStar) || oldStar < starCount)
					stageData.InfinityTowerFloorStarCountDic[floor] = starCount;
			}
		}

		if (UIManagerBase<InfinityTowerBattleUIManager>.Instance != null)
			UIManagerBase<InfinityTowerBattleUIManager>.Instance.HideAll();

		// The values go in once the screen has loaded.
		UIManagerBase<InfinityTowerResultUIManager>.ShowUI(true, delegate
		{
			showResult(isClear, monsterScore, clearScore, totalScore, starCount, fame, clearFame);
		});
	}
	#endregion

	#region Private
	private void startFloor()
	{
		isRunning = true;
		TimePause = false;

		if (!UIManagerBase<InfinityTowerBattleUIManager>.IsVisible)
			UIManagerBase<InfinityTowerBattleUIManager>.ShowUI(true);

		InfinityTowerBattleUIManager battleUI = UIManagerBase<InfinityTowerBattleUIManager>.Instance;
		if (battleUI == null)
			return;

		if (battleUI.m_BattleFloorWindow != null)
		{
			battleUI.m_BattleFloorWindow.Floor = currentFloor;
		}
		if (battleUI.m_BattleLimitTimeWindow != null)
		{
			battleUI.m_BattleLimitTimeWindow.ShowWindow(true, Window.InfinityBattleLimitTimeWindow.E_TimeMode.CountTime);
			battleUI.m_BattleLimitTimeWindow.Second = clearTime;
		}
	}

	/// <summary>The floor's kills (its InfinityTowerType's DeathCount) go into the run's count.</summary>
	private void countFloorKills()
	{
		if (InfinityTowerType.Instance != null)
		{
			MonsterKillCount += InfinityTowerType.Instance.DeathCount;
			InfinityTowerType.Instance.DeathCount = 0;
		}
	}

	/// <summary>The highest floor cleared is kept.</summary>
	private void recordClear(int clearedFloor)
	{
		if (SaveDataManager.Instance == null || SaveDataManager.Instance.m_PlayerData == null)
			return;

		SaveDataNamespace.PlayerData.UserStageData stageData = SaveDataManager.Instance.m_PlayerData.m_UserStageData;
		if (clearedFloor > stageData.FinalClearInfinityTowerFloor)
			stageData.FinalClearInfinityTowerFloor = Mathf.Min(clearedFloor, 100);
	}

	private void showResult(bool isClear, int monsterScore, int clearScore, int totalScore, int starCount, int fame, int clearFame)
	{
		InfinityTowerResultUIManager resultUI = UIManagerBase<InfinityTowerResultUIManager>.Instance;
		if (resultUI == null || resultUI.m_ResultWindow == null)
			return;

		Window.InfinityTowerResultWindow window = resultUI.m_ResultWindow;
		window.isClear = isClear;
		window.MonsterScore = monsterScore;
		window.ClearScore = clearScore;
		window.TotalScore = totalScore;
		window.StarCount = starCount;
		window.SetAcquiredFame(fame, clearFame);
		window.SetMonsterCountAndClearTime(MonsterKillCount, clearTime);

		// The stars play when the window shows, so it is shown again now that StarCount is set.
		window.ShowWindow(false);
		window.ShowWindow(true);
	}
	#endregion
}
