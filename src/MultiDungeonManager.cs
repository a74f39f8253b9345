/*
 * Runs one client's multiplayer dungeon session: it sends the matching requests for mission,
 * event, town and PvP tag dungeons, and handles the server's replies to them. It also parses the
 * server's spawn configuration for each round and maps player transforms to character ids. Every
 * change of the DGState property goes through SetDGState, which tears down what the old state
 * started, sets up the new state, and then notifies OnDGStateChange listeners. A return to None
 * runs Reset, which clears every collection that Awake built. Awake must therefore run before any
 * other call.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Multi.Object;
using Type = System.Type;
using Stage;
using Sfs2X.Entities.Data;
using Sfs2X.Entities;
using Sfs2X.Core;
using Sfs2X.Requests;
using Sfs2X.Util;
using Sfs2X;
using System;

public partial class MultiDungeonManager : NonCreateSingleton<MultiDungeonManager>
{
	private const int RESULT_LIMIT_TIME = 180;

	/// <summary>
	/// Read as the second short of the "z" spawn config array, right after the entry count.
	/// </summary>
	private short dungeonGrade = 0;

	private List<SpawnConfigData> spawnConfigDatas;
	/// <summary>
	/// Selects which entry of spawnConfigDatas every GetCurrent accessor reads;
	/// resetSpawnConfigDatas sets it back to 0.
	/// </summary>
	private int dungeonStageRoundIndex = 0;

	/// <summary>
	/// Decides which cancel protocol SendMatchEungeonDailyDirectCancel sends; only the two town
	/// request methods set it true.
	/// </summary>
	private bool isTownMultiDungeon = false;

	public int UserMaxCount { get; set; }
	public MultiDungeonManager.onDGStateChange OnDGStateChange;
	public bool IsDungeonPlay_GiveUp = false;

	MultiDungeonManager.DungeonState dgState;
	public MultiDungeonManager.DungeonState DGState
	{
		get
		{
			return dgState;
		}
		set
		{
			// Same-value assignments are ignored, so SetDGState and its listeners run only on a
			// real transition, and dgPreState always holds the state that was actually left.
			if (dgState != value)
			{
				dgPreState = dgState;
				dgState = value;
				SetDGState();
			}
		}
	}

	/// <summary>
	/// The first switch cleans up after the state being left and the second starts the state being
	/// entered, in that order. For example, DungeonPlaying to None resets ping-pong, stops the play
	/// coroutines and destroys the monsters, and then the None branch runs Reset. MatchingReady has
	/// no case in either switch, so entering or leaving it only notifies listeners.
	/// </summary>
	void SetDGState()
	{
		switch (dgPreState)
		{
			case MultiDungeonManager.DungeonState.DungeonPlaying:
				{
					NonCreateSingleton<NetworkManager>.Instance.InitPingPong();
					// StopCoroutine by string only stops coroutines that were started with the
					// same string name, which is why StartCoroutine below also uses names.
					StopCoroutine("SendDungeonMonsterTargerChange");
					StopCoroutine("SendDungeonPlayerDamage");
					StopCoroutine("checkSendDungeonBallAttackDamage");
					StopCoroutine("checkSendDungeonLoadCompleteWait");
					StopCoroutine("settingPlayerPlusHPMP");
					if (EnemyManager.Instance != null)
						EnemyManager.Instance.DestroyAllMonster();
					//필드에 있는 몬스터 지우기
				}
				break;
			case MultiDungeonManager.DungeonState.None: { } break;
			case MultiDungeonManager.DungeonState.Matching: { } break;
			case MultiDungeonManager.DungeonState.DungeonSceanLoadStart: { } break;
			case MultiDungeonManager.DungeonState.DungeonSceanLoadEnd:
				{
					StopCoroutine("checkDungeonLoadComplete");
				}
				break;
		}

		switch (DGState)
		{
			case MultiDungeonManager.DungeonState.None:
				{
					Constants.Log("SetDGState.None!!!!");
					// Reset sets DGType to None before the listener call at the end of this
					// method, so listeners of a None transition always receive DungeonType.None.
					Reset();
					StopCoroutine("SendDungeonMonsterTargerChange");
					StopCoroutine("SendDungeonPlayerDamage");
					StopCoroutine("checkSendDungeonBallAttackDamage");
					StopCoroutine("checkSendDungeonLoadCompleteWait");
					StopCoroutine("checkDungeonLoadComplete");
				}
				break;
			case MultiDungeonManager.DungeonState.Matching: { } break;
			case MultiDungeonManager.DungeonState.DungeonSceanLoadStart: { } break;
			case MultiDungeonManager.DungeonState.DungeonSceanLoadEnd: { } break;
			case MultiDungeonManager.DungeonState.DungeonPlaying:
				{
					NonCreateSingleton<NetworkManager>.Instance.SetPingPong(2);
					// PvP play starts none of the monster target, ball attack or player damage
					// coroutines; only the ping-pong interval is changed.
					if (DGType != DungeonType.PvP)
					{
						StartCoroutine("SendDungeonMonsterTargerChange");
						StartCoroutine("checkSendDungeonBallAttackDamage");
						StartCoroutine("SendDungeonPlayerDamage");

					}

				}
				break;
		}
		// Fires after both switches, so listeners see a state whose setup is already done.
		if (OnDGStateChange != null) OnDGStateChange(DGState, DGType);
	}

	PlayerFollowCamera playerFllowCamera;
	public PlayerFollowCamera mPlayerFllowCamera
	{
		get
		{
			// The camera is looked up by tag once and cached; a cached camera that Unity has
			// destroyed compares equal to null, so it is looked up again.
			if (playerFllowCamera == null)
			{
				playerFllowCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<PlayerFollowCamera>();
			}
			return playerFllowCamera;
		}
	}


	MultiDungeonManager.DungeonState dgPreState;

	Dictionary<int, MultiCharacter> multiCharDatas;
	public Dictionary<int, MultiCharacter> MultiCharDatas { get { return multiCharDatas; } }

	PvPTagCharInfo _playerPvPTagCharInfo;
	public PvPTagCharInfo PlayerPvPTagCharInfo
	{
		get
		{
			// Resolved lazily from the saved character id and cached; Reset nulls the cache so the
			// next session resolves it again.
			if (_playerPvPTagCharInfo == null)
				_playerPvPTagCharInfo = GetPvPTagCharInfoforMainCid(SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID);
			return _playerPvPTagCharInfo;
		}
	}

	PvPTagCharInfo _activePlayerPvPTagCharInfo;
	public PvPTagCharInfo ActivePlayerPvPTagCharInfo
	{
		get
		{
			// Defaults to the active tag entry for the player's main cid; the setter lets callers
			// switch the active tag character, and Reset clears it.
			if (_activePlayerPvPTagCharInfo == null)
				_activePlayerPvPTagCharInfo = GetPvPTagCharInfoActive(PlayerPvPTagCharInfo.MainCid);
			return _activePlayerPvPTagCharInfo;
		}
		set
		{
			_activePlayerPvPTagCharInfo = value;
		}
	}

	Dictionary<int, Dictionary<int, PvPTagCharInfo>> pvpTagCharInfoTeams;
	public Dictionary<int, Dictionary<int, PvPTagCharInfo>> PvPTagCharInfoTeams
	{ get { return pvpTagCharInfoTeams; } }

	MissionDataInfo missionDataInfo;
	List<int> missionAIManagerList = null;

	//몬스터 스폰정보 리스트
	public List<SpawnMonsterWaveData> spawnMonsterWaveDatas;

	public _onSpawnMonster OnSpawnMonster;

	Dictionary<short, Transform> monsterDics;
	public Dictionary<int, Dictionary<short, Transform>> playerMonsterAIDics;
	Dictionary<int, List<MonsterAttackData>> playerDamageDics;
	Dictionary<short, MonsterTargetData> monsterSendTargetDics;

	public List<DungeonInfoData> DugeonInfoDataList { get { return dungeonInfoDataList; } }
	List<DungeonInfoData> dungeonInfoDataList;

	Dictionary<int, List<short>> ballAttackMonsterDamageDic;

	/// <summary>
	/// Clears only the matching result list; dungeon state and spawn data are untouched.
	/// </summary>
	public void ResetMatching()
	{
		if (dungeonInfoDataList != null)
		{
			dungeonInfoDataList.Clear();
		}
	}

	/// <summary>
	/// Clears the per-run data. It calls Clear with no null checks, so it relies on Awake having
	/// created every collection. After a PvP run it also puts the local player back on joystick
	/// input, sets IsPVP to false and re-initialises animation, effects, attack and health. The
	/// combo reset runs again for every dungeon type.
	/// </summary>
	public void ResetDungeon()
	{
		resetSpawnMonsterWaveData();
		resetMonsterList();
		removePlayerDamageDics();
		resetPlayerBallAttack();
		monsterSendTargetDics.Clear();
		RemoveAllMonsterAIList();
		missionDataInfo.Clear();
		missionAIManagerList.Clear();

		if (CharacterManager.Instance && CharacterManager.Instance.Player != null)
		{
			if (DGType == DungeonType.PvP)
			{
				CharacterManager.Instance.playerInput = CharacterManager.Instance.Player.GetComponent<PlayerInput>();
				CharacterManager.Instance.playerInput.eInputType = PlayerInput.InputType.JoystickForPlayer;

				CharacterManager.Instance.m_PlayerAnimation.Init(CharacterManager.Instance.PlayerTransform.FindChild("armor").GetComponent<Animation>());
				CharacterManager.Instance.m_PlayerEffect.Init();
				CharacterManager.Instance.PlayerTransform.GetComponent<PlayerAttack>().IsPVP = false;

				CharacterManager.Instance.PlayerTransform.GetComponent<PlayerAttack>().Init();
				CharacterManager.Instance.m_PlayerHealth.Init();

				CharacterManager.Instance.PlayerTransform.GetComponent<ChainComboAnimation>().ResetCombo(true);
			}

			CharacterManager.Instance.PlayerTransform.GetComponent<PlayerMulti>().ResetData();
			CharacterManager.Instance.PlayerTransform.GetComponent<ChainComboAnimation>().ResetCombo(true);
		}
	}

	/// <summary>
	/// Order matters: dungeon data is cleared before the matching list and the spawn config, and
	/// remote players and pets are destroyed before the PvP tag data. The two cached tag infos are
	/// then nulled so their getters re-resolve them.
	/// </summary>
	public void Reset()
	{
		ResetDungeon();
		ResetMatching();
		resetSpawnConfigDatas();
		DestroyMultiPlayerAll();

        if (NonCreateSingleton<PetManager>.Instance)
            NonCreateSingleton<PetManager>.Instance.DestroyAllWithoutEvent();
		DestroyAllPvPTagCharInfo();
		_playerPvPTagCharInfo = null;
		_activePlayerPvPTagCharInfo = null;
		QuestID = 0;

		isTownMultiDungeon = false;

		DGType = DungeonType.None;

		UserMaxCount = 0;
		IsDungeonPlay_GiveUp = false;
	}

	void Awake()
	{
		// Every collection is created before Reset runs at the end of Awake, because Reset clears
		// them without null checks.
		multiCharDatas = new Dictionary<int, MultiCharacter>();
		pvpTagCharInfoTeams = new Dictionary<int, Dictionary<int, PvPTagCharInfo>>();
		missionDataInfo = new MissionDataInfo();
		missionAIManagerList = new List<int>();
		monsterDics = new Dictionary<short, Transform>();
		playerMonsterAIDics = new Dictionary<int, Dictionary<short, Transform>>();
		playerDamageDics = new Dictionary<int, List<MonsterAttackData>>();

		dungeonInfoDataList = new List<DungeonInfoData>();
		spawnConfigDatas = new List<SpawnConfigData>();
		spawnMonsterWaveDatas = new List<SpawnMonsterWaveData>();
		monsterSendTargetDics = new Dictionary<short, MonsterTargetData>();

		ballAttackMonsterDamageDic = new Dictionary<int, List<short>>();

		AddEvent();

		Reset();
	}

	void OnDestroy()
	{
		// Events are removed only when the object is destroyed outside application shutdown.
		if (NonCreateSingleton<MultiDungeonManager>.isApplicationIsQuitting == false)
		{
			RemoveEvent();
		}
	}


	/// <summary>결과창에 보여줄 던전 타입</summary>
	DungeonType _DGType;
	public DungeonType DGType
	{
		get
		{
			return _DGType;
		}
		// The setter is private, so DGType changes only through the match request methods and
		// Reset.
		private set
		{
			_DGType = value;
		}
	}

	private int QuestID;

	public bool IsDungeonPlaying
	{
		get
		{
			if (DGState == DungeonState.DungeonPlaying)
				return true;

			return false;
		}
	}

	public bool IsMissionDungeonPlaying
	{
		get
		{
			if (!IsDungeonPlaying)
				return false;

			if (DGType == DungeonType.Mission)
				return true;

			return false;
		}
	}

	Transform _playerTransform = null;
	public Transform playerTransfrom
	{
		get
		{
			if (_playerTransform == null)
			{
				// When no object is tagged "Player", null is returned and nothing is cached, so
				// later calls search again.
				GameObject playerObject = GameObject.FindGameObjectWithTag("Player");
				if (playerObject == null)
					return null;
				_playerTransform = playerObject.transform;
			}
			return _playerTransform;
		}
	}

	/// <summary>
	/// True only during PvP play when the transform's cid equals the active tag character's
	/// CharIndex; always false in other dungeon types or outside play.
	/// </summary>
	public bool IsJoystickMultiPlayer(Transform trans)
	{
		if (IsDungeonPlaying && DGType == DungeonType.PvP)
		{
			int cid = GetPlayerAndMultiCID(trans);

			if (cid == ActivePlayerPvPTagCharInfo.CharIndex)
				return true;
		}
		return false;
	}

	/// <summary>
	/// The local player maps to the saved character id. Other transforms are matched against each
	/// remote character's FriendData transform, skipping entries without FriendData, and -1 means
	/// no match. The keys are copied to a list before the scan.
	/// </summary>
	int getCIDPlayerTransform(Transform tran)
	{
		if (playerTransfrom == tran)
		{
			return SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID;
		}

		List<int> multiPlayerCids = MultiCharDatas.Keys.ToList<int>();
		for (int i = 0; i < multiPlayerCids.Count; i++)
		{
			int cid = multiPlayerCids[i];

			FriendData friendData = MultiCharDatas[cid].FriendData;
			if (friendData == null)
				continue;

			if (friendData.transform == tran)
			{
				return cid;
			}

		}
		return -1;
	}

	Transform getTransfromPlayerCID(int CID)
	{
		// In PvP the local player is identified by the tag CharIndex rather than the saved
		// character id, so the same CID can mean different characters by dungeon type.
		if (DGType == DungeonType.PvP)
		{
			if (PlayerPvPTagCharInfo.CharIndex == CID)
				return playerTransfrom;
		}
		else
		{
			if (SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID == CID)
			{
				return playerTransfrom;
			}
		}

		// Returns null when the CID is unknown or its character has no FriendData yet.
		if ((MultiCharDatas.ContainsKey(CID)) && (MultiCharDatas[CID].FriendData != null))
		{
			return MultiCharDatas[CID].FriendData.transform;
		}

		return null;
	}

	void resetSpawnConfigDatas()
	{
		dungeonStageRoundIndex = 0;
		if (spawnConfigDatas != null)
		{
			for (int i = 0; i < spawnConfigDatas.Count; i++)
			{
				// The arrays are nulled before Clear so entries still held elsewhere no longer
				// expose old monster data.
				spawnConfigDatas[i].monsterIDs = null;
				spawnConfigDatas[i].monsterAIs = null;
			}
			spawnConfigDatas.Clear();
		}
	}

	/// <summary>
	/// Reads the "z" byte array in a fixed order, so every read must match the server's layout. It
	/// reads a short count and a short grade, and then for each entry a short index and a short
	/// maxSpawn. Next come two int pairs divided by 100 for the start and end spawn positions and
	/// one int divided by 10000 for the HP ratio. Three monster ids, three AI ids and three packed
	/// values follow. For example, start ints 1250 and -300 become 12.5 and -3, and an HP int of
	/// 7500 becomes 0.75.
	/// </summary>
	void setSpawnConfigDatasForSFSObject(SFSObject sfsobject)
	{
		resetSpawnConfigDatas();

		ByteArray config_array = sfsobject.GetByteArray("z");
		int configCnt = config_array.ReadShort();
		dungeonGrade = config_array.ReadShort();
		Constants.Log("dungeonGrade:", dungeonGrade);
		for (int i = 0; i < configCnt; i++)
		{
			SpawnConfigData configData = new SpawnConfigData();
			configData.index = config_array.ReadShort();
			configData.maxSpawn = config_array.ReadShort();
			configData.startLocationSpawns = new float[2] { config_array.ReadInt() / 100f, config_array.ReadInt() / 100f };
			configData.endLocationSpawns = new float[2] { config_array.ReadInt() / 100f, config_array.ReadInt() / 100f };
			configData.monsterHPper = (float)config_array.ReadInt() / 10000f;
			configData.monsterIDs = new int[3] { config_array.ReadInt(), config_array.ReadInt(), config_array.ReadInt() };
			configData.monsterAIs = new int[3] { config_array.ReadInt(), config_array.ReadInt(), config_array.ReadInt() };
			int[] monsterValues = new int[3] { config_array.ReadInt(), config_array.ReadInt(), config_array.ReadInt() };

			// Integer division by 1000 gives the grade and the remainder mod 100 gives the level.
			// 3045 gives grade 3 and level 45, and 3145 gives the same two values, because the
			// hundreds digit is used by neither.
			configData.monsterGrades = new int[3] { (monsterValues[0] / 1000), (monsterValues[1] / 1000), (monsterValues[2] / 1000) }; configData.monsterLevels = new int[3] { (monsterValues[0] % 100), (monsterValues[1] % 100), (monsterValues[2] % 100) };
			Constants.Log("SpawnConfig[", i, "]index:", configData.index);
			Constants.Log("SpawnConfig[", i, "]maxSpawn:", configData.maxSpawn);
			Constants.Log("SpawnConfig[", i, "]startLocationSpawns:", configData.startLocationSpawns);
			Constants.Log("SpawnConfig[", i, "]endLocationSpawns:", configData.endLocationSpawns);
			Constants.Log("SpawnConfig[", i, "]monsterIDs:", configData.monsterIDs[0], " ", configData.monsterIDs[1], " ", configData.monsterIDs[2]);
			Constants.Log("SpawnConfig[", i, "]monsterAIs:", configData.monsterAIs[0], " ", configData.monsterAIs[1], " ", configData.monsterAIs[2]);
			Constants.Log("SpawnConfig[", i, "]monstergrades:", configData.monsterGrades[0], " ", configData.monsterGrades[1], " ", configData.monsterGrades[2]);
			Constants.Log("SpawnConfig[", i, "]monsterLevels:", configData.monsterLevels[0], " ", configData.monsterLevels[1], " ", configData.monsterLevels[2]);

			spawnConfigDatas.Add(configData);
		}

	}

	/// <summary>
	/// Requires a parsed config; with an empty list or a round index past the end, the list indexer
	/// throws ArgumentOutOfRangeException.
	/// </summary>
	public SpawnConfigData GetCurrentRoundSpawnConfigData()
	{
		return spawnConfigDatas[dungeonStageRoundIndex];
	}

	public List<SpawnConfigData> GetSpawnConfigData()
    {
		return spawnConfigDatas;
    }

	/// <summary>
	/// The index must be 0 to 2, since each per-monster array is built with exactly three entries.
	/// </summary>
	public int GetCurrentSpawnMonsterID(int index)
	{
		return spawnConfigDatas[dungeonStageRoundIndex].monsterIDs[index];
	}

	public int GetCurrentSpawnMonsterAI(int index)
	{
		return spawnConfigDatas[dungeonStageRoundIndex].monsterAIs[index];
	}

	public int GetCurrentSpawnMonsterGrade(int index)
	{
		return spawnConfigDatas[dungeonStageRoundIndex].monsterGrades[index];
	}

	public int GetCurrentSpawnMonsterLevel(int index)
	{
		return spawnConfigDatas[dungeonStageRoundIndex].monsterLevels[index];
	}

	public float GetSpawnConfigMonsterHPper()
	{
		return spawnConfigDatas[dungeonStageRoundIndex].monsterHPper;
	}

	/// <summary>
	/// Looks up the current round's monster id and resolves its full data through StageDataManager.
	/// </summary>
	public MonsterInfoData GetCurrentMonsterInfoData(int index)
	{
		Constants.Log("spawnConfigIndex:", dungeonStageRoundIndex, " Count:", spawnConfigDatas.Count);
		int monsterId = spawnConfigDatas[dungeonStageRoundIndex].monsterIDs[index];
		return StageDataManager.Instance.GetMonsterInfoData(monsterId);
	}

	/*
	 * SETTING EVENT
	 */
	public OutDungeonRoomEvent OnOutDungeonRoomEvent;

	public MonsterFirstTargetChangeEvent OnMonsterFirstTargetChangeEvent;

	public NetworkDungeonActiveEvent OnNetworkDungeonActiveEvent;

	public DungeonInfoDataEvent OnDungeonInfoData;

	public dungeonPlayComplete OnDungeonPlayerCompleteEvent;

	public int RoomIndex;
	public int RandomSeed;

	public dungeonStageRoundChangeEvent OnDungeonStageRoundChangeEvent;

	public dungeonRoomOutEvent OnDungeonRoomOutEvent;

	public OutDungeonUserEvent OnOutDungeonUserEvent;

	public MatchDungeonDailyEvent OnMatchDungeonDailyEvent;

	public MatchCancelEvent OnMatchCancelEvent;

	public DungeonLoadCompleteEvent OnDungeonLoadCompleteEvent;


	public TagMatchRankInfo OnTagMatchRankInfoEvent;

	public TagMatchFinished OnTagMatchFinished;

	public TagMatchOutRoom OnTagMatchOutRoom;

	public TagMatchOutRoomDelay OnTagMatchOutRoomDelay;

	public TagMatchReadyFinished OnTagMatchReadyFinished;

	public TagMatchChangeCharacter OnTagMatchChangeCharacter;

	public TagMatchLeftTime OnTagMatchLeftTime;

	public TagMatchChangePet OnTagMatchChangePet;

	public TagMatchFail OnTagMatchFail;

	public MultiEventDungeonChangePet OnMultiEventDungeonChangePet;
	/*
	 * LISTENER EVENT
	 */
	void OnEventDisconnect()
	{
	}



	public void SendMissionStart(short questID, bool isVIP, int iMatchQueueKey = 0)
	{
		// The overload without a count requests a party of 3.
		SendMissionStart(questID, 3, isVIP, iMatchQueueKey);
	}


	public void SendMissionStart(short questID, int userMaxCount, bool isVIP, int iMatchQueueKey = 0)
	{
		// A request starts only from None. Setting MatchingReady before sending makes any repeated
		// call ignored until the reply or a reset returns the state to None.
		if (DGState != DungeonState.None)
		{
			return;
		}

		DGState = DungeonState.MatchingReady;
		DGType = DungeonType.Mission;
		QuestID = questID;
		UserMaxCount = userMaxCount;
		isTownMultiDungeon = false;



		SFSObject obj = SFSObject.NewInstance();
		obj.PutShort("1", questID);
		obj.PutInt("2", userMaxCount);
		obj.PutByte("3", (byte)(isVIP ? 1 : 0));

		// Key "5" is sent only for a nonzero queue key, so 0 means no queue key.
		if (iMatchQueueKey != 0)
		{
			obj.PutInt("5", iMatchQueueKey);
		}

		Protocol.REQUEST_MATCH_DUNGEON_MISSION.Send(null, obj);
	}

	public void SendMisstionTownStart(short questID, int userMaxCount, bool isVIP, string characterName = "", int cid = 0)
	{
		if (DGState != DungeonState.None)
		{
			return;
		}

		// Same entry rule as SendMissionStart, but it marks the session as a town dungeon so that
		// cancelling uses the town protocol.
		DGState = DungeonState.MatchingReady;
		DGType = DungeonType.Mission;
		QuestID = questID;
		isTownMultiDungeon = true;
		UserMaxCount = userMaxCount;
		SFSObject obj = SFSObject.NewInstance();
		obj.PutShort("1", questID);
		obj.PutInt("2", userMaxCount);
		obj.PutByte("3", (byte)(isVIP ? 1 : 0));
		// The character name and cid are added only when both are given, a non-empty name and a
		// nonzero cid.
		if (!string.IsNullOrEmpty(characterName) && cid != 0)
		{
			obj.PutUtfString("4", characterName);
			obj.PutInt("5", cid);
		}
	}

	/// <summary>
	/// On success the state becomes Matching and the queue number from key "4" goes to listeners.
	/// MATCH_AREADY_FAIL also becomes Matching without a message box. Every other failure returns
	/// to None, which runs Reset, and shows the server message. Failed calls report rCode with a
	/// queue of 0.
	/// </summary>
	void onMatchDungeonMission(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
	{
		Constants.Log(sfsobject.GetDump());

		if (isSuccess)
		{
			DGState = DungeonState.Matching;

			int queue = sfsobject.GetInt("4");
			Constants.Log("매칭큐 : ", queue);

			if (OnMatchDungeonDailyEvent != null) OnMatchDungeonDailyEvent(ResultCode.SUCCESS, queue);
		}
		else
		{

			if (rCode == ResultCode.MATCH_AREADY_FAIL)
				DGState = DungeonState.Matching;
			else if (rCode == ResultCode.MATCH_INVITE_AREADY_FAIL)
			{
				DGState = DungeonState.None;
				GlobalMessageBox.Show(rCode.Message, string.Empty, null);
			}
			else
			{
				DGState = DungeonState.None;
				GlobalMessageBox.Show(rCode.Message, string.Empty, null);
			}

			if (OnMatchDungeonDailyEvent != null) OnMatchDungeonDailyEvent(rCode, 0);
		}
	}

	public int CurrentPage { get { return currentPage; } }
	int currentPage;

	/// <summary>
	/// Same flow as SendMissionStart but with DungeonType.Event and the daily match protocol.
	/// </summary>
	public void SendMatchDungeonDailyDirect(short questID, int userMaxCount, bool isVIP, int iMatchQueueKey = 0)
	{
		if (DGState != DungeonState.None)
		{
			return;
		}
		DGState = DungeonState.MatchingReady;
		DGType = DungeonType.Event;
		QuestID = questID;
		isTownMultiDungeon = false;
		UserMaxCount = userMaxCount;
		SFSObject obj = SFSObject.NewInstance();
		obj.PutShort("1", questID);
		obj.PutInt("2", userMaxCount);
		obj.PutByte("3", (byte)(isVIP ? 1 : 0));

		if (iMatchQueueKey != 0)
		{
			obj.PutInt("5", iMatchQueueKey);
		}

		Protocol.REQUEST_MATCH_DUNGEON_DAILY.Send(null, obj);
	}

	/// <summary>
	/// Town version of the event request: it sets the town flag and adds the name and cid only when
	/// both are given.
	/// </summary>
	public void SendMatchDungeonTownDailyDirect(short questID, int userMaxCount, bool isVIP, string characterName = "", int cid = 0)
	{
		if (DGState != DungeonState.None)
		{
			return;
		}
		DGState = DungeonState.MatchingReady;
		DGType = DungeonType.Event;
		QuestID = questID;
		isTownMultiDungeon = true;
		UserMaxCount = userMaxCount;
		SFSObject obj = SFSObject.NewInstance();
		obj.PutShort("1", questID);
		obj.PutInt("2", userMaxCount);
		obj.PutByte("3", (byte)(isVIP ? 1 : 0));
		if (!string.IsNullOrEmpty(characterName) && cid != 0)
		{
			obj.PutUtfString("4", characterName);
			obj.PutInt("5", cid);
		}
		Protocol.REQUEST_MATCH_TOWN_DAILY.Send(null, obj);
	}

	/// <summary>
	/// Ignored while in None. Town sessions send the town cancel, with the index in key "1" only
	/// when it is nonzero; others send the plain cancel. The state is not changed here;
	/// onCancelMatching does that when the reply arrives.
	/// </summary>
	public void SendMatchEungeonDailyDirectCancel(int townIndex = 0)
	{
		if (DGState == DungeonState.None)
			return;

		if (isTownMultiDungeon)
		{
			if (townIndex == 0)
				Protocol.REQUEST_CANCEL_MATCHING_TOWN.Send(null);
			else
			{
				SFSObject townData = SFSObject.NewInstance();
				townData.PutInt("1", townIndex);
				Protocol.REQUEST_CANCEL_MATCHING_TOWN.Send(null, townData);
			}
		}
		else
			Protocol.REQUEST_CANCEL_MATCHING.Send(null);
	}

	/// <summary>
	/// Handles the event match reply with the same rules as onMatchDungeonMission.
	/// </summary>
	void onMatchDungeonDaily(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
	{
		if (isSuccess)
		{
			DGState = DungeonState.Matching;

			int queue = sfsobject.GetInt("4");
			Constants.Log("매칭큐 : ", queue);
			if (OnMatchDungeonDailyEvent != null) OnMatchDungeonDailyEvent(ResultCode.SUCCESS, queue);
		}
		else
		{
			if (rCode == ResultCode.MATCH_AREADY_FAIL)
				DGState = DungeonState.Matching;
			else if (rCode == ResultCode.MATCH_INVITE_AREADY_FAIL)
			{
				DGState = DungeonState.None;
				GlobalMessageBox.Show(rCode.Message, string.Empty, null);
			}
			else
			{
				DGState = DungeonState.None;
				GlobalMessageBox.Show(rCode.Message, string.Empty, null);
			}
			if (OnMatchDungeonDailyEvent != null) OnMatchDungeonDailyEvent(rCode, 0);
		}
	}

	/// <summary>
	/// A successful cancel returns to None, which runs Reset through SetDGState. A failed cancel
	/// keeps the current state and shows the server message. Listeners receive the success flag
	/// either way.
	/// </summary>
	void onCancelMatching(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
	{
		if (isSuccess)
		{
			DGState = DungeonState.None;
		}
		else
		{
			GlobalMessageBox.Show(rCode.Message, string.Empty, null);
		}

		if (OnMatchCancelEvent != null) OnMatchCancelEvent(isSuccess);
	}



	/// <summary>Pvp</summary>
	public bool SendMatchPvPTag(int friendCID, int friendUID)
	{
		// Returns false without sending when the tag match UI or its quest data is missing, or
		// when the player's level is below the quest's level limit.
		if (UIManagerBase<TagMatchUIManager>.Instance == null || UIManagerBase<TagMatchUIManager>.Instance.mQuestData == null)
			return false;

		if (SaveDataManager.Instance.m_PlayerLevel < UIManagerBase<TagMatchUIManager>.Instance.mQuestData.QuestLimitLevel)
		{
			GlobalMessageBox.Show(Constants.Localize.E_LocalizeKey.A57, Constants.Localize.E_LocalizeKey.A23);
			return false;
		}

		// Unlike the other match requests, this does not check for None first. It sets a
		// two-player PvP session directly.
		DGState = DungeonState.MatchingReady;
		DGType = DungeonType.PvP;
		UserMaxCount = 2;

		// The flag sent in key "4" is true when either the PvP win or the PvP loss achievement
		// reports an update.
		bool isClickRewardBotton = AchievementManager.Instance.IsUpdateAchievement(Constants.AchievementEnum.E_CompletionCategory.PVP_WIN, 0) || AchievementManager.Instance.IsUpdateAchievement(Constants.AchievementEnum.E_CompletionCategory.PVP_LOSE, 0);

		SFSObject sfsObject = SFSObject.NewInstance();
		sfsObject.PutByte("1", (byte)(SaveDataManager.Instance.SaveData.IsVIP ? 1 : 0));
		sfsObject.PutInt("2", friendCID);
		sfsObject.PutInt("3", friendUID);
		sfsObject.PutByte("4", (byte)(isClickRewardBotton ? 1 : 0));

		Protocol.REQUEST_MATCH_PVPTAG.Send(null, sfsObject);
		return true;
	}

	/// <summary>
	/// Both success branches read key "4"; for PvP it is logged as a waiting count rather than a
	/// queue number. Every failure code, including MATCH_AREADY_FAIL, returns to None and shows the
	/// server message.
	/// </summary>
	void onMatchPvPTag(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
	{
		if (isSuccess)
		{
			DGState = DungeonState.Matching;

			if (DGType == DungeonType.PvP)
			{
				int cnt = sfsobject.GetInt("4");
				Constants.Log("기다리는 값 : ", cnt);

				if (OnMatchDungeonDailyEvent != null) OnMatchDungeonDailyEvent(ResultCode.SUCCESS, cnt);
			}
			else
			{
				int queue = sfsobject.GetInt("4");
				Constants.Log("매칭큐 : ", queue);
				if (OnMatchDungeonDailyEvent != null) OnMatchDungeonDailyEvent(ResultCode.SUCCESS, queue);
			}
		}
		else
		{
			if (rCode == ResultCode.MATCH_AREADY_FAIL)
			{
				DGState = DungeonState.None;
				GlobalMessageBox.Show(rCode.Message, string.Empty, null);
			}
			else if (rCode == ResultCode.MATCH_INVITE_AREADY_FAIL)
			{
				DGState = DungeonState.None;
				GlobalMessageBox.Show(rCode.Message, string.Empty, null);
			}
			else
			{
				DGState = DungeonState.None;
				GlobalMessageBox.Show(rCode.Message, string.Empty, null);
			}
			if (OnMatchDungeonDailyEvent != null) OnMatchDungeonDailyEvent(rCode, 0);
		}
	}

	void onResultDungeonMatchPvPFail(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
	{
		// Runs the same way whatever isSuccess is: the state returns to None, a fixed localized
		// message is shown, and OnTagMatchFail fires.
		DGState = DungeonState.None;
		GlobalMessageBox.Show(Constants.Localize.E_LocalizeKey.A1321, Constants.Localize.E_LocalizeKey.A23, null);


		if (OnTagMatchFail != null) OnTagMatchFail();
	}
}
