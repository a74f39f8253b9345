using System;
using Sfs2X.Entities.Data;
using UnityEngine;

/// <summary>
/// One run of a stage (a quest's chapter and stage), from the start of its first zone scene to the
/// quest end request. MissionHelper.ResultStartStage makes it and calls StartMission, which loads
/// the stage's first scene ("ChNN_QNN_Z01"); the multiplayer mission sets the quest and stage and
/// loads the scene itself. It lives across the stage's scenes and is destroyed when the player goes
/// back to town.
/// - Each zone scene starts once its loading screen is gone: the run plays (IsPlaye) and the clock
///   counts while the run is not paused (TimePause).
/// - A portal leads to the next zone (SceneClear with its scene's name); a portal naming none, the
///   stage's result box, a defence stage's kill goal or the multiplayer mission's end clear the
///   stage (StageClear).
/// - The result screen is loaded with the first zone and kept for the clear or the death.
/// - Each monster's death counts (MonsterDie): kills, the gold it drops (between the stage's
///   StageDropGoldMin and StageDropGoldMax) and the experience bar.
/// - The clear sends the quest end request through QuestManager: QUEST_END, EVENT_DUNGEON_END or
///   MISSION_NEWTWORK_END, TRIALTOWER_END in the trial tower.
/// In the trial tower the opponent of TrialTowerBattleInfo is made when the first zone starts,
/// its fall clears the stage, and each further zone reports the climb (TRIALTOWER_PROGRESS).
/// </summary>
public class StageManager : MonoBehaviour
{
	private static StageManager instance;

	/// <summary>
	/// The run, or null outside a stage.
	/// </summary>
	public static StageManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(StageManager)) as StageManager;
			}
			return instance;
		}
	}

	/// <summary>
	/// True once a run has been made (and until it is destroyed).
	/// </summary>
	public static bool IsInitialized
	{
		get { return instance != null; }
	}

	/// <summary>
	/// The run's quest reports (TimeAttack when a time-attack quest's seconds have run out).
	/// </summary>
	public static Action<Constants.QuestEnum.E_CompletionCategory, string> onQuestUpdate;

	public QuestData m_QuestData;
	public Stage.StageData m_StageData;
	/// <summary>
	/// The quest system's changes to the stage, or null when none are known.
	/// </summary>
	public QuestSystemData m_QuestSystemData;

	/// <summary>The trial tower's opponent (the TRIALTOWER_START reply), or null.</summary>
	public DCharBattleInfo TrialTowerBattleInfo;
	/// <summary>The trial tower's run number (TrialTowerUIManager.TrialTowerSeq at the start).</summary>
	public int TrialTowerSeq;
	/// <summary>The trial tower's opponent in the scene: its fall clears the floor.</summary>
	private PlayerHealth trialTowerOpponent;
	/// <summary>Sent with the event dungeon's end.</summary>
	public byte QuestMissionNum = 1;

	private bool isRunSetup;
	private bool isRunStarted;
	private bool isClear;
	private bool isQuestEndSent;
	private bool isTimeCount;
	private bool isTimeOver;
	private float playTime;

	#region Properties
	/// <summary>Gold the monsters dropped on this run.</summary>
	public int FinalGold { get; private set; }

	/// <summary>Monsters killed on this run.</summary>
	public int MonsterKillCount { get; private set; }

	/// <summary>True when the character had not cleared the stage before this run.</summary>
	public bool IsFirst { get; private set; }

	/// <summary>True while a zone of the run is being played.</summary>
	public bool IsPlaye { get; private set; }

	/// <summary>True once the stage is cleared.</summary>
	public bool IsClear
	{
		get { return isClear; }
	}

	/// <summary>Stops the clock (and the black portal spawns).</summary>
	public bool TimePause { get; set; }

	public int ChapterNum
	{
		get { return m_StageData != null ? m_StageData.ChapterNumber : 0; }
	}

	/// <summary>The stage's number in its chapter.</summary>
	public int QuestNum
	{
		get { return m_StageData != null ? m_StageData.StageNumber : 0; }
	}

	/// <summary>The zone being played ("_ZNN" of the scene's name); -1 before the first one.</summary>
	public int ZoneNum { get; private set; }

	/// <summary>Seconds played on this run (the clock).</summary>
	public float PlayTime
	{
		get { return playTime; }
	}
	#endregion

	#region Unity
	void Awake()
	{
		// The newest run is the one: the one it replaces is destroyed at the end of the frame.
		instance = this;
		ZoneNum = -1;
		DontDestroyOnLoad(gameObject);
		LoadingManager.OnSceneLoadEnd += onSceneLoadEnd;
		// The multiplayer event dungeon's stage is ended by the server (RESULT_DUNGEONROOM_ENDSTAGE).
		if (NonCreateSingleton<MultiDungeonManager>.Instance != null)
		{
			NonCreateSingleton<MultiDungeonManager>.Instance.OnDungeonPlayerCompleteEvent += onDungeonPlayerComplete;
		}
	}

	void onDungeonPlayerComplete(double rewardExp, int rewardMoney, int rewardItemIndex)
	{
		StageClear(false);
	}

	void OnDestroy()
	{
		LoadingManager.OnSceneLoadEnd -= onSceneLoadEnd;
		if (NonCreateSingleton<MultiDungeonManager>.Instance != null)
		{
			NonCreateSingleton<MultiDungeonManager>.Instance.OnDungeonPlayerCompleteEvent -= onDungeonPlayerComplete;
		}
		if (instance == this)
		{
			instance = null;
		}
	}

	void OnLevelWasLoaded(int level)
	{
		if (!isStageScene(LoadingManager.loadedLevelName))
		{
			return;
		}

		ZoneNum = parseZone(LoadingManager.loadedLevelName);

		if (EnemyManager.Instance == null)
		{
			new GameObject("EnemyManager").AddComponent<EnemyManager>();
		}

		// The result screen waits through the run (it outlives the zones): a death
		// (PlayerAnimation) and the quest end's reply (QuestManager) show their window in it.
		if (UIManagerBase<ResultUIManager>.Instance == null)
		{
			UIManagerBase<ResultUIManager>.ShowUI(true);
		}
	}

	void Update()
	{
		if (!IsPlaye || isClear)
		{
			return;
		}

		if (isTimeCount && !TimePause)
		{
			playTime += Time.deltaTime;

			if (!isTimeOver && m_QuestData != null
				&& m_QuestData.QuestCompletionCategory == Constants.QuestEnum.E_CompletionCategory.TimeAttack
				&& m_QuestData.QuestCompletionValue1 > 0 && playTime >= m_QuestData.QuestCompletionValue1)
			{
				isTimeOver = true;
				if (onQuestUpdate != null)
				{
					onQuestUpdate(Constants.QuestEnum.E_CompletionCategory.TimeAttack, string.Empty);
				}
			}
		}

		if (trialTowerOpponent != null && trialTowerOpponent.IsDie)
		{
			StageClear(true);
			return;
		}

		// A defence stage is cleared by its kill goal (the goal the hit count window shows). In a
		// multiplayer dungeon the server ends the stage.
		if (m_StageData != null && m_StageData.StageMode == STAGE_MODE.Defence && m_QuestData != null
			&& m_QuestData.QuestCompletionValue1 > 0 && MonsterKillCount >= m_QuestData.QuestCompletionValue1
			&& !isMultiDungeonPlaying())
		{
			StageClear(false);
		}
	}
	#endregion

	#region Public
	/// <summary>
	/// Starts the run of the stage and quest: the run's counts start from zero and the stage's first
	/// scene loads. False (and nothing loads) without a stage or quest.
	/// </summary>
	public bool StartMission(Stage.StageData stageData, QuestData questData)
	{
		if (stageData == null || questData == null)
		{
			Constants.LogError("StageManager.StartMission: no stage or quest data");
			return false;
		}

		m_StageData = stageData;
		m_QuestData = questData;
		setupRun();

		LoadingManager.Instance.LoadLevel(stageData.SceneName, E_FADE_EFFECT.FadeInOut, true, false);
		return true;
	}

	/// <summary>
	/// A portal was taken: the next zone's scene loads, or with no scene the stage is cleared.
	/// </summary>
	public void SceneClear(string nextStage)
	{
		if (isClear)
		{
			return;
		}

		if (string.IsNullOrEmpty(nextStage))
		{
			StageClear(true);
			return;
		}

		IsPlaye = false;

		if (LoadingManager.IsTrialTowerDungeon)
		{
			sendTrialTowerProgress(parseZone(nextStage));
		}

		LoadingManager.Instance.LoadLevel(nextStage, E_FADE_EFFECT.FadeInOut, true, false);
	}

	/// <summary>
	/// The stage is cleared (once): play and the clock stop and the quest marks the stage finished.
	/// The quest end request goes at once with isSendQuestEnd, or when the scene has no result box;
	/// otherwise it goes when the player opens the box.
	/// </summary>
	public void StageClear(bool isSendQuestEnd)
	{
		if (!isClear)
		{
			isClear = true;
			IsPlaye = false;
			isTimeCount = false;

			if (NonCreateSingleton<BlackPortalDefenceSystem>.Instance != null)
			{
				NonCreateSingleton<BlackPortalDefenceSystem>.Instance.EndSpawnEnemy();
			}

			if (QuestManager.Instance != null)
			{
				QuestManager.Instance.CompleteStageAndQuestIconRefresh();
			}
		}

		if (isSendQuestEnd || FindObjectOfType(typeof(ResultBox)) == null)
		{
			SendQuestEnd();
		}
	}

	/// <summary>
	/// Sends the run's quest end request once: TRIALTOWER_END in the trial tower, the multi event
	/// dungeon's end there, else QuestManager's quest end (QUEST_END, EVENT_DUNGEON_END or
	/// MISSION_NEWTWORK_END). The reply shows the result.
	/// </summary>
	public void SendQuestEnd()
	{
		if (isQuestEndSent || QuestManager.Instance == null)
		{
			return;
		}
		isQuestEndSent = true;

		if (LoadingManager.IsTrialTowerDungeon)
		{
			QuestManager.Instance.SetCompleteTrialTower();
		}
		else if (LoadingManager.IsMultiEventDungeon)
		{
			QuestManager.Instance.SetCompleteMultiEvent();
		}
		else
		{
			QuestManager.Instance.SetCompleteMissionQuest();
		}
	}

	/// <summary>
	/// A stage monster died: the kill is counted, the gold it drops (a roll between the stage's
	/// StageDropGoldMin and StageDropGoldMax, both included) is added, and the experience bar and
	/// the kill count show it.
	/// </summary>
	public void MonsterDie(StageMonster monster)
	{
		MonsterKillCount++;

		if (m_StageData != null && m_StageData.StageDropGoldMax > 0)
		{
			int min = Mathf.Min(m_StageData.StageDropGoldMin, m_StageData.StageDropGoldMax);
			FinalGold += UnityEngine.Random.Range(min, m_StageData.StageDropGoldMax + 1);
		}

		BattleUIManager battleUI = UIManagerBase<BattleUIManager>.Instance;
		if (battleUI != null)
		{
			if (battleUI.m_BattleExpWindow != null)
			{
				battleUI.m_BattleExpWindow.IncreaseVirtualExp();
			}
			if (battleUI.m_BattleHitCountWindow != null && m_StageData != null && m_StageData.StageMode == STAGE_MODE.Defence)
			{
				battleUI.m_BattleHitCountWindow.UpdateData();
			}
		}
	}

	/// <summary>
	/// Starts (or goes on with) the clock of the run.
	/// </summary>
	public void StartTimeAttack()
	{
		isTimeCount = true;
	}

	/// <summary>
	/// Stops the clock and gives the whole seconds played.
	/// </summary>
	public int StopTimeCount()
	{
		isTimeCount = false;
		return Mathf.FloorToInt(playTime);
	}
	#endregion

	#region Private
	/// <summary>
	/// The run's counts start from zero; IsFirst is whether the character has cleared the stage.
	/// </summary>
	private void setupRun()
	{
		isRunSetup = true;
		isRunStarted = false;
		isClear = false;
		isQuestEndSent = false;
		isTimeOver = false;
		playTime = 0f;
		FinalGold = 0;
		MonsterKillCount = 0;
		ZoneNum = -1;

		IsFirst = m_StageData != null && StageDataManager.Instance != null
			&& !StageDataManager.Instance.StageClearCheck(m_StageData.ChapterNumber, m_StageData.StageNumber);

		if (m_StageData != null && m_StageData.ChapterNumber == 32 && UIManagerBase<TrialTowerUIManager>.Instance != null)
		{
			TrialTowerSeq = UIManagerBase<TrialTowerUIManager>.Instance.TrialTowerSeq;
		}
	}

	/// <summary>
	/// The loading screen of a zone scene is gone: the zone is played.
	/// </summary>
	private void onSceneLoadEnd()
	{
		if (m_StageData == null || isClear || !isStageScene(LoadingManager.loadedLevelName))
		{
			return;
		}

		if (!isRunSetup)
		{
			// A run made without StartMission (the multiplayer mission) starts here.
			int zone = ZoneNum;
			setupRun();
			ZoneNum = zone;
		}
		if (ZoneNum == -1)
		{
			ZoneNum = parseZone(LoadingManager.loadedLevelName);
		}

		if (!isRunStarted)
		{
			isRunStarted = true;
			startRun();
		}

		IsPlaye = true;
		StartTimeAttack();

		if (m_StageData.StageMode == STAGE_MODE.Defence && NonCreateSingleton<BlackPortalDefenceSystem>.Instance != null)
		{
			NonCreateSingleton<BlackPortalDefenceSystem>.Instance.StartSpawnEnemy();
		}
	}

	/// <summary>
	/// The first zone starts the run: the quest's count starts over, the stage's name and goal and
	/// the experience bar show, and the trial tower's opponent comes in.
	/// </summary>
	private void startRun()
	{
		if (QuestManager.Instance != null)
		{
			QuestManager.Instance.Reset();
		}

		BattleUIManager battleUI = UIManagerBase<BattleUIManager>.Instance;
		if (battleUI != null)
		{
			if (battleUI.m_BattleStageNameWindow != null)
			{
				battleUI.m_BattleStageNameWindow.StgaeName = m_StageData.StageName;
				battleUI.m_BattleStageNameWindow.QuestCondition = m_QuestData != null ? m_QuestData.QuestOptionText : string.Empty;
			}
			if (battleUI.m_BattleExpWindow != null)
			{
				battleUI.m_BattleExpWindow.SetReady();
			}
		}

		if (LoadingManager.IsTrialTowerDungeon && TrialTowerBattleInfo != null)
		{
			createTrialTowerOpponent();
		}
	}

	/// <summary>
	/// The trial tower's opponent: an AI character (not a companion) of TrialTowerBattleInfo, shown
	/// with a boss's health bar.
	/// </summary>
	private void createTrialTowerOpponent()
	{
		FriendData fd;
		GameObject aiGo;
		CharacterManager.Instance.CreateAIPlayer(out fd, out aiGo, false);
		fd.SettingBattleInfo(TrialTowerBattleInfo);
		CharacterManager.Instance.CreateAIPlayerNext(fd, aiGo);

		PlayerAI playerAI = aiGo.GetComponent<PlayerAI>();
		if (playerAI != null)
		{
			playerAI.Init(true);
		}

		PlayerHealth playerHealth = aiGo.GetComponent<PlayerHealth>();
		if (playerHealth != null)
		{
			playerHealth.SetBossHP();
		}
		trialTowerOpponent = playerHealth;
		// The player's swings hit players here too (TrialTowerUIManager clears this on the way back).
		CharacterManager.Instance.Player.GetComponent<PlayerAttack>().IsPVP = true;
	}

	/// <summary>
	/// TRIALTOWER_PROGRESS: "1" the tower's run number, "2" the quest, "3" the zone reached.
	/// </summary>
	private void sendTrialTowerProgress(int nextZone)
	{
		SFSObject sfsObject = SFSObject.NewInstance();
		sfsObject.PutInt("1", TrialTowerSeq);
		sfsObject.PutShort("2", (short)(m_QuestData != null ? m_QuestData.QuestCode : 0));
		sfsObject.PutByte("3", (byte)Mathf.Clamp(nextZone, 0, 255));
		Protocol.TRIALTOWER_PROGRESS.Send(onResponseTrialTowerProgress, sfsObject);
	}

	private void onResponseTrialTowerProgress(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
	{
		if (!isSuccess && rCode != null)
		{
			GlobalMessageBox.Show(rCode.Message, string.Empty);
		}
	}

	private static bool isMultiDungeonPlaying()
	{
		MultiDungeonManager multi = NonCreateSingleton<MultiDungeonManager>.Instance;
		return multi != null && multi.IsDungeonPlaying;
	}

	/// <summary>
	/// Stage scenes are named "ChNN_QNN_ZNN".
	/// </summary>
	private static bool isStageScene(string sceneName)
	{
		return !string.IsNullOrEmpty(sceneName) && sceneName.StartsWith("Ch") && sceneName.Contains("_Q");
	}

	/// <summary>
	/// The NN of "_ZNN" in a scene's name; 1 when it has none.
	/// </summary>
	private static int parseZone(string sceneName)
	{
		if (string.IsNullOrEmpty(sceneName))
		{
			return 1;
		}

		int index = sceneName.LastIndexOf("_Z", StringComparison.Ordinal);
		if (index < 0)
		{
			return 1;
		}

		int end = index + 2;
		while (end < sceneName.Length && char.IsDigit(sceneName[end]))
		{
			end++;
		}

		int zone;
		if (end > index + 2 && int.TryParse(sceneName.Substring(index + 2, end - index - 2), out zone))
		{
			return zone;
		}
		return 1;
	}
	#endregion
}
