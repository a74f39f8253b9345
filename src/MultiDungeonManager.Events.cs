/*
 * Handles the network side of a multi-player dungeon session for the manager singleton.
 * RemoveEvent detaches the listed protocol handlers from NetworkManager along with the disconnect
 * and scene-change callbacks. The dungeonCompleteWaitCheck coroutine polls DGState once per second
 * until scene loading ends. It then switches to play, builds the content for the mode (PvP pets,
 * mission zone monsters or player objects) and raises OnDungeonLoadCompleteEvent. The nested
 * delegates and the DungeonState and DungeonType enums are the types these callbacks and state
 * checks use.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Linq;
using Sfs2X;
using Multi.Object;
using Sfs2X.Entities.Data;
using Sfs2X.Entities;
using System.Collections.Generic;
using Stage;
using static Constants;
using static Constants.ItemEnum;
using static Constants.StatusEnum;


/// <summary>
/// 멀티 던전 진입시 결과 값을 받기 위함.
/// </summary>
public partial class MultiDungeonManager : NonCreateSingleton<MultiDungeonManager>
{
	
	
	/// <summary>
	/// 리스너 해제 함수.
	/// </summary>
	void RemoveEvent ()
	{
		// Each call drops the handler for one protocol id on the NetworkManager singleton; only
		// the ids listed here are detached.
		NonCreateSingleton<NetworkManager>.Instance.RemoveEvent (Protocol.REQUEST_DUNGEON_LIST);
		NonCreateSingleton<NetworkManager>.Instance.RemoveEvent (Protocol.RESULT_NETDUNGEON_ACTIVE);
		
		
		NonCreateSingleton<NetworkManager>.Instance.RemoveEvent (Protocol.REQUEST_MATCH_DUNGEON_DAILY);
		NonCreateSingleton<NetworkManager>.Instance.RemoveEvent (Protocol.REQUEST_MATCH_TOWN_DAILY);
		NonCreateSingleton<NetworkManager>.Instance.RemoveEvent (Protocol.REQUEST_CANCEL_MATCHING);
		NonCreateSingleton<NetworkManager>.Instance.RemoveEvent (Protocol.REQUEST_CANCEL_MATCHING_TOWN);
		

		NonCreateSingleton<NetworkManager>.Instance.RemoveEvent (Protocol.RESULT_DUNGEON_LOAD);
		
		NonCreateSingleton<NetworkManager>.Instance.RemoveEvent (Protocol.REQUEST_MATCH_PVPTAG);
		NonCreateSingleton<NetworkManager>.Instance.RemoveEvent (Protocol.RESULT_DUNGEON_MATCH_PVP_FAIL);
		NonCreateSingleton<NetworkManager>.Instance.RemoveEvent (Protocol.RESULT_DUNGEON_MATCH_PVP);

		//PVP
		NonCreateSingleton<NetworkManager>.Instance.RemoveEvent (Protocol.REQUEST_CONSUME_CASHITEM_PVP);
		
		NonCreateSingleton<NetworkManager>.Instance.RemoveEvent (Protocol.RESULT_DUNGEON_LOAD_PVP);

		// mission
		NonCreateSingleton<NetworkManager>.Instance.RemoveEvent(Protocol.REQUEST_MATCH_DUNGEON_MISSION);

		
		NonCreateSingleton<NetworkManager>.Instance.RemoveEvent (Protocol.REQUEST_CREATE_DUNJEON_DAILY);
		NonCreateSingleton<NetworkManager>.Instance.RemoveEvent (Protocol.REQUEST_OUT_DUNGEON_DAILY);
		
		NonCreateSingleton<NetworkManager>.Instance.RemoveEvent (Protocol.REQUEST_DUNGEON_DAILY_FRIEND);
		NonCreateSingleton<NetworkManager>.Instance.RemoveEvent (Protocol.RESULT_DUNGEON_REQUEST_FRIEND);
		
		NonCreateSingleton<NetworkManager>.Instance.RemoveEvent (Protocol.REQUEST_DUNGEON_DAILY_ACCEPT_INVITE);
		NonCreateSingleton<NetworkManager>.Instance.RemoveEvent (Protocol.RESULT_JOIN_DUNGEONROOM);
		NonCreateSingleton<NetworkManager>.Instance.RemoveEvent (Protocol.REQUEST_CHANGE_DUNGEONROOM);

		NonCreateSingleton<NetworkManager>.Instance.RemoveEvent (Protocol.RESULT_DUNGEON_INVITE_REJECT);
		NonCreateSingleton<NetworkManager>.Instance.RemoveEvent (Protocol.REQUEST_JOIN_DUNGEON_DAILY);
		NonCreateSingleton<NetworkManager>.Instance.RemoveEvent (Protocol.REQUEST_DUNGEON_DAILY_FRIEND_CANCEL);
		NonCreateSingleton<NetworkManager>.Instance.RemoveEvent (Protocol.REQUEST_OUT_ROOM);
		NonCreateSingleton<NetworkManager>.Instance.RemoveEvent (Protocol.REQUEST_INVITEROOM_BYCHATTING);
		NonCreateSingleton<NetworkManager>.Instance.RemoveEvent (Protocol.REQUEST_DUNGEON_LOAD_COMPLETE);
		NonCreateSingleton<NetworkManager>.Instance.RemoveEvent (Protocol.RESULT_OUT_DUNGEON_USER);
		NonCreateSingleton<NetworkManager>.Instance.RemoveEvent (Protocol.REQUEST_DUNGEONROOM_ALLSEND);
		NonCreateSingleton<NetworkManager>.Instance.RemoveEvent (Protocol.REQUEST_DUNGEONROOM_MOVE_USER);
					
		NonCreateSingleton<NetworkManager>.Instance.RemoveEvent (Protocol.REQUEST_DUNGEONROOM_ATTACK);
		NonCreateSingleton<NetworkManager>.Instance.RemoveEvent (Protocol.REQUEST_DUNGEONROOM_MONSTERSKILL);										
		NonCreateSingleton<NetworkManager>.Instance.RemoveEvent (Protocol.REQUEST_DUNGEONROOM_CAST_MONSTERSKILL);										
		NonCreateSingleton<NetworkManager>.Instance.RemoveEvent (Protocol.RESULT_MONSTER_SENDDATA);

		NonCreateSingleton<NetworkManager>.Instance.RemoveEvent (Protocol.RESULT_DOTDAMAGE);
		
		NonCreateSingleton<NetworkManager>.Instance.RemoveEvent (Protocol.RESULT_USER_PLUSHPMP);					
		NonCreateSingleton<NetworkManager>.Instance.RemoveEvent (Protocol.RESULT_USER_FEATHERS);															
		NonCreateSingleton<NetworkManager>.Instance.RemoveEvent (Protocol.RESULT_HPMP_REGEN);															
		NonCreateSingleton<NetworkManager>.Instance.RemoveEvent (Protocol.RESULT_CHAR_LEVELUP_INFO);															
		
		NonCreateSingleton<NetworkManager>.Instance.RemoveEvent (Protocol.RESULT_DUNGEONROOM_ENDSTAGE);
		NonCreateSingleton<NetworkManager>.Instance.RemoveEvent (Protocol.RESULT_DUNGEONROOM_CHANGESTAGE);
		NonCreateSingleton<NetworkManager>.Instance.RemoveEvent (Protocol.RESULT_SKILL_WAITTIME);
		NonCreateSingleton<NetworkManager>.Instance.RemoveEvent (Protocol.REQUEST_DUNGEONROOM_ALLSEND_AI);
		
		NonCreateSingleton<NetworkManager>.Instance.RemoveEvent (Protocol.RESULT_CHANAGE_AGRO);
		NonCreateSingleton<NetworkManager>.Instance.RemoveEvent (Protocol.REQUEST_DUNGEON_LOAD_COMPLETE_PVP);
		
		
		
		NonCreateSingleton<NetworkManager>.Instance.RemoveEvent (Protocol.REQUEST_DUNGEONROOM_END_PVP);
		NonCreateSingleton<NetworkManager>.Instance.RemoveEvent (Protocol.REQUEST_CHANGE_PET_PVP);
		NonCreateSingleton<NetworkManager>.Instance.RemoveEvent (Protocol.REQUEST_CHANGE_PVPTAG_CHAR);	
		
		NonCreateSingleton<NetworkManager>.Instance.RemoveEvent (Protocol.REQUEST_CHECK_LEFTTIME);

		//네트워크 상에 함정 관련
		NonCreateSingleton<NetworkManager>.Instance.RemoveEvent (Protocol.MISSION_NEWTWORK_ATTACKTRAP);
		NonCreateSingleton<NetworkManager>.Instance.RemoveEvent (Protocol.MISSION_NEWTWORK_NEXT_ZONE);
		NonCreateSingleton<NetworkManager>.Instance.RemoveEvent (Protocol.MISSION_NEWTWORK_NEXT_ZONE_READY);
		NonCreateSingleton<NetworkManager>.Instance.RemoveEvent (Protocol.MISSION_NEWTWORK_DAMAGETRAP);
		NonCreateSingleton<NetworkManager>.Instance.RemoveEvent (Protocol.PET_SKILL_HEALHP);
		NonCreateSingleton<NetworkManager>.Instance.RemoveEvent (Protocol.PET_SKILL_HEALMP);

		NonCreateSingleton<NetworkManager>.Instance.EventDisConnect -= OnEventDisconnect; 





		// These events are reached through the LoadingManager type rather than an instance, so
		// until they are unsubscribed they hold a reference to this object and keep invoking its
		// handlers.
		LoadingManager.OnSceneLoadEnd -= OnSceneChangeEnd;
		LoadingManager.OnSceneChangeStart -= OnSceneChangeStart;
	}
	
	/// <summary>
	/// 전체 플레이어 로딩 완료를 기다린 뒤 던전 플레이를 시작.
	/// </summary>

	private IEnumerator dungeonCompleteWaitCheck (SFSObject sfsobject)
	{
		// Counts one-second waits. The timeout check runs before each wait, so the town is loaded
		// after 61 waits, roughly 61 seconds.
		int count = 0;	

		// If DGState is already DungeonPlaying on entry, neither the loop nor the setup below
		// runs.
		while (DGState != DungeonState.DungeonPlaying)
		{
			//60초 동안 제대로 체크 못하면 다시 마을로 보냄.
			if (count > 60)
			{
				GlobalMessageBox.Show (Localize.E_LocalizeKey.A1322, Localize.E_LocalizeKey.A23);
				LoadingManager.Instance.LoadTown(E_FADE_EFFECT.FadeInOut);
				yield break;
			}
				

			// Leaving the loop at DungeonSceanLoadEnd (6) lets the setup below run; any other
			// state keeps polling.
			if (DGState == DungeonState.DungeonSceanLoadEnd)
			{
				break;
			}				
				
			yield return new WaitForSeconds (1.0f);
			count++;
		}
			
		if (DGState != DungeonState.DungeonPlaying)
		{
			// Marked before the setup, so both the loop condition and the guard above see the play
			// state if the coroutine is started again.
			DGState = DungeonState.DungeonPlaying;
			setDungeonLoadComplete (sfsobject);
			Constants.Log ("전체플레이어 로딩 완료.");
			if (DGType == DungeonType.PvP)
			{
				// The random table index and Unity's random generator are both seeded from
				// RandomSeed before any pets are created, so the draws that follow start from that
				// shared value.
				RandomTableDataManager.Instance.SetIndex(RandomSeed);
				UnityEngine.Random.seed = RandomSeed;
				CreateAllPetPvPTagMatch ();
			}
			else if (DGType == DungeonType.Mission)
			{
				RandomTableDataManager.Instance.SetIndex(RandomSeed);
				UnityEngine.Random.seed = RandomSeed;

				// Type 1 zones also register and initialize each zone monster, while type 2 only
				// places the zone objects.
				if (missionDataInfo.Type == 1)
				{
					var zoneData = missionDataInfo.GetCurrentZoneInfoData();
					
					//몬스터 풀링 생성전 내 캐릭터 포지션을 초기화 해줘서 초기화되는곳에 함정풀링 해두고
					//다시 원위치 시킴.
					SetPositionMultiPlayerGOAll(Vector3.left, false);

					if (zoneData != null)
					{
						zoneData.SetMissionZoneGO();

						foreach (var monster in zoneData.monsterInfoList)
						{
							//몬스터 인덱스에 맞게끔 ai 리스트 셋팅.
							var aiIdx = missionAIManagerList[monster.TotalIndex% missionAIManagerList.Count];
							
							var monsterGO = monster.PositionTrans.GetComponentInChildren<CharacterController>().gameObject;
							EnemyManager.Instance.AddEnemy(monsterGO);
							
							// The enemy wrapper is fetched back after AddEnemy, so the AI lists,
							// AI data and level all use the registered object.
							var companyMonster = EnemyManager.Instance.GetEnemy(monsterGO);

							AddMonsterAIList(aiIdx, monster.TotalIndex, companyMonster.m_Transform);
							AddMonsterList(monster.TotalIndex, companyMonster.m_Transform);
						
							// An AI of 0 uses data looked up by the monster grade. Otherwise the
							// id is padded to four digits, so 12 looks up "0012". The grade is
							// then written onto the returned data as its monster type.
							var aiData = monster.AI == 0? StageDataManager.Instance.GetManageAIData(Constants.ToEnum<E_Monster>(monster.Grade))
								: StageDataManager.Instance.GetManageAIData(monster.AI.ToString("0000"));
                            aiData.MonsterType = Constants.ToEnum<E_Monster>(monster.Grade);
							companyMonster.SetMonsterAIData(aiData);

                            // A level of 0 or less keeps the monster's existing level.
                            if(monster.Level > 0)
                            {
                                companyMonster.SetLevel(monster.Level);
                            }
							// StartInit runs last, after the AI data and level are set.
							companyMonster.StartInit();
						}
					}
                }
				else if (missionDataInfo.Type == 2)
				{
					var zoneData = missionDataInfo.GetCurrentZoneInfoData();
					//몬스터 풀링 생성전 내 캐릭터 포지션을 초기화 해줘서 초기화되는곳에 함정풀링 해두고
					//다시 원위치 시킴.
					SetPositionMultiPlayerGOAll(Vector3.left, false);
					zoneData.SetMissionZoneGO();
				}
			}
			else {
				// Modes other than PvP and Mission create the player objects here.
				CreateMultiPlayerGOAll ();
			}
			
			// Loops over a copy of the keys and skips entries with no spawned object; every other
			// player's input gets IsGetLastMoveData set.
			foreach (int id in MultiCharDatas.Keys.ToList<int>())
			{
				if (MultiCharDatas[id].mMulti == null)
					continue;
					
				MultiCharDatas[id].mMulti.GetComponent<PlayerInput> ().IsGetLastMoveData = true;
			}
			
			//멀티 데이터 생성 후에 처리.
			StopCoroutine ("checkSendDungeonLoadCompleteWait");

			// Listeners hear of success only after all objects above exist, and the loading
			// overlay is hidden last.
			if (OnDungeonLoadCompleteEvent != null)
				OnDungeonLoadCompleteEvent(ResultCode.SUCCESS);

            GlobalLoadingPig.Show(false);
        }
	}

	/// <summary>
	/// Callback signatures for the manager's events; DungeonLoadCompleteEvent is the one raised
	/// above with ResultCode.SUCCESS.
	/// </summary>
	public delegate void DungeonInfoDataEvent(long rank, double score, List<DungeonInfoData> datas);
	public delegate void DungeonLoadCompleteEvent(ResultCode mResultCode);

	/// <summary>
	/// States run in numeric order from matching through scene loading to play. The coroutine above
	/// waits for DungeonSceanLoadEnd and then sets DungeonPlaying.
	/// </summary>
	public enum DungeonState
	{
		None = 0,
		MatchingReady = 1,
		Matching = 2,
		DungeonSceanLoadReady = 3,
		DungeonSceanLoadReadyEnd = 4,
		DungeonSceanLoadStart = 5,
		DungeonSceanLoadEnd = 6,
		DungeonPlaying = 7,
		DungeonPlayingEnd = 8,
	}

	/// <summary>
	/// DGType selects the setup branch in dungeonCompleteWaitCheck. PvP creates pets, Mission
	/// builds the zone, and None or Event create player objects.
	/// </summary>
	public enum DungeonType
	{
		None = 0,
		Event = 1,
		Mission = 2,
		PvP = 3,
	}

	public delegate void MatchCancelEvent(bool isSuccess);
	public delegate void MatchDungeonDailyEvent(ResultCode mResultCode, int queueNumber);
	public delegate void MonsterFirstTargetChangeEvent(int cid);
	public delegate void MultiEventDungeonChangePet(int index);
	public delegate void NetworkDungeonActiveEvent(bool active);
	public delegate void TagMatchChangeCharacter(bool isMine, bool isSub);
	public delegate void TagMatchChangePet(bool isMyTeam, int index, bool isCoolTime);
	public delegate void TagMatchFail();
	public delegate void TagMatchFinished();
	public delegate void TagMatchLeftTime(long leftTime);
	public delegate void TagMatchOutRoom(ResultCode mResultCode, SFSObject sfsobject);
	public delegate void TagMatchOutRoomDelay(ResultCode mResultCode, SFSObject sfsobject);
	public delegate void TagMatchRankInfo(PvPTagRankData rank);
	public delegate void TagMatchReadyFinished(bool isSuccess);
	public delegate void _onSpawnMonster(SpawnMonsterWaveData monsterWaveData);
	public delegate void dungeonRoomOutEvent(DungeonType dgType);
	public delegate void onDGStateChange(DungeonState dgState, DungeonType dgType);
	
	
}
