/*
 * Handles the client side of multiplayer dungeon traffic: PvP tag ranking, creating and leaving
 * daily dungeon rooms, other players leaving, friend invites, the dungeon load handshake,
 * server-driven monster spawns and PvP cash items. Send methods pack arguments into an SFSObject
 * under short string keys and send them through Protocol. Handlers take (isSuccess, sfsobject,
 * rCode), usually show rCode.Message on failure, and update shared state such as DGState, DGType,
 * RandomSeed and multiCharDatas, or raise events. Loading runs in order: onResultDungeonLoad
 * stores data and starts a level load, OnSceneChangeEnd reports completion, and a watchdog resends
 * that report once if play has not started.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sfs2X.Entities.Data;
using Sfs2X.Util;
using Sfs2X.Entities;
using Multi.Object;

public partial class MultiDungeonManager : NonCreateSingleton<MultiDungeonManager>
{
	#region 서버 통신 관련

	#region PvP 랭킹
	/// <summary>
	/// Stores the requested page in currentPage before sending. With isExtend, key "4" is added
	/// with a fixed value of 0, so only whether the key is present differs. The reply is handled by
	/// onPvPTagRanking.
	/// </summary>
	public void SendPvPTagRanking(int iType, int iPage, bool isExtend = false, int iRankKey = 0)
	{
		this.currentPage = iPage;
		SFSObject sendObj = SFSObject.NewInstance();
		sendObj.PutInt("1", iType);
		sendObj.PutInt("2", iPage);
		sendObj.PutInt("3", iRankKey);
		if (isExtend)
		{
			sendObj.PutInt("4", 0);
		}
		Protocol.REQUEST_PVP_RANKING.Send(onPvPTagRanking, sendObj);
	}

	/// <summary>
	/// Subscribers of OnTagMatchRankInfoEvent are called on both outcomes. On failure they receive
	/// null, after the message box has been shown.
	/// </summary>
	private void onPvPTagRanking(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
	{
		PvPTagRankData rData = null;
		if (isSuccess)
		{
			rData = getPvPTagRankData(sfsobject);
		}
		else
		{
			GlobalMessageBox.Show(rCode.Message, string.Empty, null, null, null);
		}

		if (this.OnTagMatchRankInfoEvent != null)
		{
			this.OnTagMatchRankInfoEvent(rData);
		}
	}

	/// <summary>
	/// Whether key "4" is present decides if the personal block (win/lose/draw counts, costs,
	/// timers) is read and IsMyData set. Without it, those fields keep their defaults and only
	/// rank, score, start rank and the list are filled.
	/// </summary>
	private PvPTagRankData getPvPTagRankData(SFSObject sfsobject)
	{
		PvPTagRankData rankData = new PvPTagRankData();
		rankData.Rank = sfsobject.GetLong("r");
		rankData.Score = sfsobject.GetDouble("s");

		if (sfsobject.ContainsKey("4"))
		{
			rankData.IsMyData = true;
			rankData.WinCount = sfsobject.GetInt("1");
			rankData.LoseCount = sfsobject.GetInt("2");
			rankData.DrawCount = sfsobject.GetInt("3");
			rankData.ContiWinCount = sfsobject.GetInt("4");
			rankData.RankPoint = sfsobject.GetInt("5");
			rankData.ItemRand = sfsobject.GetShort("6");
			rankData.ItemRandKey = sfsobject.GetShort("7");
			rankData.EndGapTime = sfsobject.GetLong("8");
			rankData.RewardGapTime = sfsobject.GetLong("9");
			rankData.RankKind = sfsobject.GetInt("10");
			rankData.QuestID = sfsobject.GetShort("11");
			rankData.CunsumeCash1 = sfsobject.GetInt("A");
			rankData.CunsumeCash2 = sfsobject.GetInt("B");
			rankData.CunsumeCash3 = sfsobject.GetInt("C");
			rankData.CunsumeGold = sfsobject.GetInt("D");
			rankData.RewardFloa = sfsobject.GetByte("Re");
		}

		rankData.StartRank = sfsobject.GetLong("f");
		rankData.RankList.Clear();
		ISFSArray arrPvPRank = sfsobject.GetSFSArray("l");
		// A missing "l" array leaves RankList empty, and Sort is not called.
		if (null == arrPvPRank)
		{
			Constants.Log("arrRank is null");
		}
		else
		{
			Constants.Log("arrRank.Count:" + arrPvPRank.Count);

			for (int n = 0; n < arrPvPRank.Count; n++)
			{
				ISFSObject rankListObj = arrPvPRank.GetSFSObject(n);

				// Each list entry carries an id string plus int score "s" and rank "r".
				DMultiRankingData data = new DMultiRankingData();
				data.id = rankListObj.GetUtfString("id");
				data.s = rankListObj.GetInt("s");
				data.r = rankListObj.GetInt("r");

				rankData.RankList.Add(data);
			}

			rankData.Sort();
		}
		Constants.Log("CunsumeCash:",rankData.CunsumeCash1,",", rankData.CunsumeCash2,",", rankData.CunsumeCash3,",", rankData.CunsumeGold);
		return rankData;
	}
	#endregion

	#region 던전방 생성, OUT
	/// <summary>
	/// Sends with a null callback. onCreateDungeonDaily is the handler that stores the room index
	/// from key "1" into RoomIndex on success.
	/// </summary>
	public void SendCreatDungeonRoom(short questID, int userMax)
	{
		SFSObject sendObj = SFSObject.NewInstance();
		sendObj.PutShort("1", questID);
		sendObj.PutInt("2", userMax);
		Protocol.REQUEST_CREATE_DUNJEON_DAILY.Send(null, sendObj);
	}

	private void onCreateDungeonDaily(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
	{
		if (isSuccess)
		{
			this.RoomIndex = sfsobject.GetInt("1");
			Constants.Log("ROOMINDEX : ", RoomIndex);
		}
		else
		{
			GlobalMessageBox.Show(rCode.Message, string.Empty, null, null, null);
		}
	}

	/// <summary>
	/// Does nothing when no dungeon is active. Otherwise it switches auto attack off before sending
	/// the leave request. A successful reply goes through onOutDungeonDaily to setDungeonOut.
	/// </summary>
	public void SendOutDungeonDaily()
	{
		if (this.DGState == DungeonState.None)
		{
			return;
		}

		if (NonCreateSingleton<OptionManager>.Instance.IsAutoAttack)
		{
			NonCreateSingleton<OptionManager>.Instance.IsAutoAttack = false;
		}
		Constants.Log("SendOutDungeonDaily 퇴장 요청");
		Protocol.REQUEST_OUT_DUNGEON_DAILY.Send(null);
	}

	private void onOutDungeonDaily(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
	{
		if (isSuccess)
		{
			Constants.Log("던전방 퇴장 성공.");
			setDungeonOut();
		}
		else
		{
			GlobalMessageBox.Show(rCode.Message, string.Empty, null, null, null);
		}
	}

	/// <summary>
	/// Also reached from OnSceneChangeStart, so the None guard stops repeated work. Only Event and
	/// Mission types reset DGState to None here, and only Event returns to town. For other types
	/// the state is left as is, and every type raises OnDungeonRoomOutEvent with the current
	/// DGType.
	/// </summary>
	private void setDungeonOut()
	{
		if (this.DGState == DungeonState.None)
		{
			return;
		}

		if (this.DGType == DungeonType.Event || this.DGType == DungeonType.Mission)
		{
			if (this.DGType == DungeonType.Event)
			{
				LoadingManager.Instance.LoadTown(E_FADE_EFFECT.FadeInOut, true, false);
			}
			this.DGState = DungeonState.None;
		}

		if (this.OnDungeonRoomOutEvent != null)
		{
			this.OnDungeonRoomOutEvent(this.DGType);
		}
	}
	#endregion

	#region 유저 OUT
	/// <summary>
	/// Key "1" names a player who left. Key "3" maps cid strings to monster indexes whose aggro
	/// must move to that player. The two keys are processed independently, so a message may carry
	/// either or both.
	/// </summary>
	private void onOutDungeonOtherUser(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
	{
		if (sfsobject.ContainsKey("1"))
		{
			int cid = sfsobject.GetInt("1");

			// In PvP the received cid is a main cid covering several tag characters. The entry
			// marked IsMain replaces cid, and every other tag character's object is destroyed
			// here.
			if (this.DGType == DungeonType.PvP)
			{
				List<PvPTagCharInfo> listPvPTagCharInfo = GetPvPTagCharInfosforMainCid(cid);
				if (null != listPvPTagCharInfo)
				{
					foreach (PvPTagCharInfo pvpinfo in listPvPTagCharInfo)
					{
						if (pvpinfo.IsMain == true)
						{
							cid = pvpinfo.CharIndex;
						}
						else
						{
							MultiCharacter subCharData = GetMultiCharacterData(pvpinfo.CharIndex);
							DestroyMultiPlayerGO(subCharData);
						}
					}
				}
			}

			// The leave event fires before DestroyMultiPlayerGO, so listeners still get the
			// character data. The event is skipped if the lookup returns null.
			MultiCharacter data = GetMultiCharacterData(cid);
			if (null != data && null != this.OnOutDungeonUserEvent)
			{
				this.OnOutDungeonUserEvent(data, this.DGType);
			}
			DestroyMultiPlayerGO(data);
		}


		if (sfsobject.ContainsKey("3"))
		{
			ISFSObject arrFollowCid = sfsobject.GetSFSObject("3");

			foreach (string cidStr in arrFollowCid.GetKeys())
			{
				int cid = 0;
				// Keys that are not integers are skipped.
				if (false == int.TryParse(cidStr, out cid))
				{
					continue;
				}

				if (this.DGType == DungeonType.PvP)
				{
					// In PvP the key is a main cid and is converted to the tag character's
					// CharIndex before use.
					PvPTagCharInfo charInfo = GetPvPTagCharInfoforMainCid(cid);
					cid = charInfo.CharIndex;
				}

				short[] monIndexs = arrFollowCid.GetShortArray(cidStr);
				Transform cidPlayerMulti = GetPlayerAndMultiTransform(cid);

				Constants.Log("monIndexs.Count:", monIndexs.Count());

				// For each monster already aimed at this cid, nothing changes. Otherwise its AI
				// list entry is moved to this cid, and both FirstTarget and Target point at that
				// player.
				for (int n = 0; n < monIndexs.Length; n++)
				{
					// 이미 타게팅이 있는 대상은 패스
					if (IsMonsterAIList(cid, monIndexs[n]) == true)
					{
						continue;
					}

					Transform transMon = GetMonsterTransformMonsterAIList(monIndexs[n]);
					// Monsters with no transform in the AI list are skipped.
					if (transMon == null) continue;

					// 어그로 대상을 현재 Cid 대상으로 변경
					RemoveMonsterAIList(monIndexs[n]);
					AddMonsterAIList(cid, monIndexs[n], transMon);

					AI ai = transMon.GetComponent<AI>();
					ai.FirstTarget = cidPlayerMulti;
					ai.Target = cidPlayerMulti;
				}
			}
		}
	}
	#endregion

	#region 던전방 친구기능
	/// <summary>
	/// Sends with a null callback. A failure reply shows its message through onDungeonDailyFriend.
	/// </summary>
	public void SendDungeonDailyFriend(int fCID, int fUID, string charName, byte byRecvPos)
	{
		SFSObject obj = SFSObject.NewInstance();
		obj.PutInt("1", fCID); // 초대받을 친구 캐릭터 cid
		obj.PutInt("2", fUID); // 초대받을 친구 유저 UID
		obj.PutUtfString("3", charName); // 초대받을 캐릭터 이름(검증용)
		obj.PutByte("4", byRecvPos); // 캐릭터 Position(검증용)

		Protocol.REQUEST_DUNGEON_DAILY_FRIEND.Send(null, obj);
	}

	private void onDungeonDailyFriend(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
	{
		if (isSuccess)
		{

		}
		else
		{
			GlobalMessageBox.Show(rCode.Message, string.Empty, null, null, null);
		}
	}

	private void onResultDungeonRequestFriend(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
	{
		if (sfsobject.ContainsKey("1"))
		{
			int index = sfsobject.GetInt("1");
			int cid = sfsobject.GetInt("2");
			string charName = sfsobject.GetUtfString("3");
			int class_type = sfsobject.GetInt("4");

			if (sfsobject.ContainsKey("5"))
			{
				string ipAddr = sfsobject.GetUtfString("5");
			}

			if (sfsobject.ContainsKey("6"))
			{
				string ipAddr6 = sfsobject.GetUtfString("6");
			}
		}
	}

	/// <summary>
	/// Sending is delegated entirely to NetworkManager, which takes the server-change flag and keys
	/// as given.
	/// </summary>
	public void SendDungeonDailyAcceptInvite(int roomIndex, int fCID, bool bchangeServer, string channelServKey, string strAccountKey)
	{
		NonCreateSingleton<NetworkManager>.Instance.SendDungeonDailyAcceptInvite(roomIndex, fCID, bchangeServer, channelServKey, strAccountKey);
	}

	private void onDungeonDailyAcceptInvite(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
	{
		if (isSuccess)
		{
			int roomIndex = sfsobject.GetInt("1");
			ISFSObject messageObj = sfsobject.GetSFSObject("2");
		}
		else
		{
			GlobalMessageBox.Show(rCode.Message, string.Empty, null, null, null);
		}
	}

	private void onResultJoinDungeonRoom(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
	{
		if (isSuccess)
		{
			ISFSObject gameMessage = sfsobject.GetSFSObject("1");
		}
	}

	/// <summary>
	/// The message box appears only on failure, but the result is forwarded to NetworkManager in
	/// both cases.
	/// </summary>
	private void onChangeDungeonRoom(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
	{
		if (isSuccess)
		{

		}
		else
		{
			GlobalMessageBox.Show(rCode.Message, string.Empty, null, null, null);
		}

		NonCreateSingleton<NetworkManager>.Instance.OnChangeDungeonRoom(isSuccess, sfsobject, rCode);
	}

	/// <summary>
	/// Keys "4" and "5" are added only when bOtherServer is true. Same-server rejects carry just
	/// room, cid and the flag.
	/// </summary>
	public void SendDungeonDailyRejectInvite(int roomIndex, int fCID, bool bOtherServer, string serverKey, string updateKey)
	{
		SFSObject obj = SFSObject.NewInstance();
		obj.PutInt("1", roomIndex);
		obj.PutInt("2", fCID);
		obj.PutBool("3", bOtherServer);
		if (bOtherServer) //【 다른 서버일 경우 추가 】
		{
			obj.PutUtfString("4", serverKey); // 채널 고유값
			obj.PutUtfString("5", updateKey); // 갱신될때마다 바뀜
		}
		Protocol.REQUEST_DUNGEON_DAILY_REJECT_INVITE.Send(null, obj);
	}

	/// <summary>
	/// ACCEPT_INVITE_FAIL_REQUESTCANCEL is handled without a message box. Every other failure code
	/// is shown.
	/// </summary>
	private void onResultDungeonInviteReject(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
	{
		if (isSuccess)
		{

		}
		else if (rCode == ResultCode.ACCEPT_INVITE_FAIL_REQUESTCANCEL)
		{
			int roomIndex = sfsobject.GetInt("1");
		}
		else
		{
			GlobalMessageBox.Show(rCode.Message, string.Empty, null, null, null);
		}
	}

	public void SendDungeonDailyFriendCancel(int cid)
	{
		SFSObject obj = SFSObject.NewInstance();
		obj.PutInt("1", cid);
		Protocol.REQUEST_DUNGEON_DAILY_FRIEND_CANCEL.Send(null, obj);
	}

	/// <summary>
	/// A request-cancel failure returns silently. Other failure codes are shown to the user.
	/// </summary>
	private void onDungeonDailyFriendCancel(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
	{
		if (isSuccess)
		{
		}
		else
		{
			if (rCode == ResultCode.ACCEPT_INVITE_FAIL_REQUESTCANCEL)
			{
				return;
			}
			GlobalMessageBox.Show(rCode.Message, string.Empty, null, null, null);
		}
	}

	/// <summary>
	/// As with room changes, NetworkManager receives the result whether or not the join succeeded.
	/// </summary>
	private void onJoinDungeonDaily(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
	{
		if (isSuccess)
		{
			int index = sfsobject.GetInt("1");
			ISFSObject gameMessage = sfsobject.GetSFSObject("2");
		}
		else
		{
			GlobalMessageBox.Show(rCode.Message, string.Empty, null, null, null);
		}

		NonCreateSingleton<NetworkManager>.Instance.OnJoinDungeonDaily(isSuccess, sfsobject, rCode);
	}
	#endregion

	#region 던전 로드
	/// <summary>
	/// Acts only when the random seed key "r" is present, then branches on DGType. PvP stores tag
	/// data and waits for matching without loading a level. Mission reads zone bytes and AI manager
	/// ids, then loads a level built from QuestID. All other types read spawn configs, reset the
	/// dungeon and load a fixed level.
	/// </summary>
	private void onResultDungeonLoad(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
	{
		Constants.Log("onResultDungeonLoad.DUMP : ", sfsobject.GetDump());

		if (sfsobject.ContainsKey("r"))
		{
			if (this.DGType == DungeonType.PvP)
			{
				DGState = MultiDungeonManager.DungeonState.DungeonSceanLoadReady;

				RandomSeed = sfsobject.GetInt("r");
				string sPacketData = sfsobject.GetUtfString("z");
				Constants.Log("onResultDungeonLoad: ", sPacketData);
				// "z" is a colon-separated string that SetPvPTagCharData parses into tag character
				// info.
				string[] PacketData = sPacketData.Split(':');
				SetPvPTagCharData(PacketData);

				setActionPointUseItem(sfsobject);

				if (sfsobject.ContainsKey("4"))
				{
					int cash = sfsobject.GetInt("4");
					SaveDataManager.Instance.SaveData.Cash = cash;
					if (UIManagerBase<TagMatchUIManager>.Instance != null)
					{
						UIManagerBase<TagMatchUIManager>.Instance.m_MoneyInfoWindow.UpdateData();
					}
				}

				// In PvP the character list sits under "5", because "4" carries cash in this
				// branch. Characters whose tag info is missing are logged and dropped. A second
				// character with the same CharIndex is not added again.
				ISFSArray arrCharacters = sfsobject.GetSFSObject("5").GetSFSArray("in");
				for (int n = 0; n < arrCharacters.Count; n++)
				{
					ISFSObject userObj = arrCharacters.GetSFSObject(n);

					MultiCharacter buf = GetMultiCharacterData(userObj);
					int charIndex = buf.CharIndex;

					PvPTagCharInfo info = GetPvPTagCharInfoforCIndex(charIndex);
					if (info == null)
					{
						Constants.Log("ERROR!! DungeonType.PvP.onResultDungeonLoad (", charIndex, ")");
					}
					else
					{
						if (false == multiCharDatas.ContainsKey(info.CharIndex))
						{
							multiCharDatas.Add(info.CharIndex, buf);
						}
					}
				}

				int m_PCCharLevel = sfsobject.GetInt("6");
				Constants.Log("Charactger LEVEL:", m_PCCharLevel);

				GlobalLoadingPig.Show(false);
				if (OnTagMatchFinished != null)
				{
					// OnTagMatchFinished is raised only after the loading indicator is hidden and
					// all characters are registered.
					OnTagMatchFinished(); // 매칭후 입장 가능하도록 
				}

			}
			else if (this.DGType == DungeonType.Mission)
			{
				DGState = MultiDungeonManager.DungeonState.DungeonSceanLoadStart;

				RandomSeed = sfsobject.GetInt("r");

				ByteArray missionZonesDataByte = sfsobject.GetByteArray("z");
				missionDataInfo.InitZone();
				missionDataInfo.Read(missionZonesDataByte);

				//AIManagerList 셋팅!
				missionAIManagerList.Clear();
				string sAIManagerList = sfsobject.GetUtfString("z1");
				// "z1" holds colon-separated integers. int.Parse throws on an empty or non-numeric
				// piece, so the server string must contain only digits between the colons.
				string[] PacketDataAIManagerList = sAIManagerList.Split(':');
				for (int n = 0; n < PacketDataAIManagerList.Length; n++)
				{
					int i = int.Parse(PacketDataAIManagerList[n]);
					missionAIManagerList.Add(i);
				}
				Constants.Log(missionDataInfo.ToString());

				ISFSArray arrCharacters = sfsobject.GetSFSObject("4").GetSFSArray("in");
				SetMultiCharacterDatas(arrCharacters, false);

				InventoryManager.Instance.AutoLinkItem(Constants.InvenEnum.EquipTarget.HPPotion, true);
				InventoryManager.Instance.AutoLinkItem(Constants.InvenEnum.EquipTarget.MPPotion, true);
				UIManagerBase<BattleUIManager>.Instance.m_BattleAttackWindow.SetBtnAutoActive(true);

				// The StageManager component is added to a new GameObject before
				// StageManager.Instance receives quest and stage data.
				var stageManager = new GameObject("StageManager").AddComponent<StageManager>();

				StageManager.Instance.m_QuestData = QuestDataManager.Instance.GetQuest(QuestID);
				// QuestID splits into chapter = QuestID / 1000 and quest = (QuestID % 1000) / 10.
				// For example, 3125 gives chapter 3 and quest 12, so the level name below is
				// "Ch03_Q12_Z01".
				StageManager.Instance.m_StageData = StageDataManager.Instance.GetStageData((int)QuestID / 1000, (int)(QuestID % 1000) / 10);
				string levelName = string.Format("Ch{0}_Q{1}_Z01", ((int)QuestID / 1000).ToString("00"), ((int)(QuestID % 1000) / 10).ToString("00"));
				LoadingManager.Instance.LoadLevel(levelName, E_FADE_EFFECT.FadeInOut, true, false);
			}
			else // 기본설정
			{
				DGState = MultiDungeonManager.DungeonState.DungeonSceanLoadStart;

				RandomSeed = sfsobject.GetInt("r");
				setSpawnConfigDatasForSFSObject(sfsobject);

				ISFSArray arrCharacters = sfsobject.GetSFSObject("4").GetSFSArray("in");
				SetMultiCharacterDatas(arrCharacters, true);

				// ResetDungeon runs after characters are stored and before the level load starts.
				ResetDungeon();
				Constants.Log("MultiCharacterDatas.Count : ", multiCharDatas.Count);

				//압박붕대, 약초 무조건 자동링크!
				InventoryManager.Instance.AutoLinkItem(Constants.InvenEnum.EquipTarget.HPPotion, true);
				InventoryManager.Instance.AutoLinkItem(Constants.InvenEnum.EquipTarget.MPPotion, true);
				UIManagerBase<BattleUIManager>.Instance.m_BattleAttackWindow.SetBtnAutoActive(true);

				LoadingManager.Instance.LoadLevel("Ch31_Q01_Z01", E_FADE_EFFECT.FadeInOut, true, false);

				Constants.Log("던전 데이터 설정 및 입장 준비 완료");
			}
		}
	}

	/// <summary>
	/// Runs only when the target is neither a multi event nor a PvP dungeon. If the level being
	/// left has "Ch31" or "PvP" in its name, the dungeon state is cleared just before the scene
	/// switches.
	/// </summary>
	private void OnSceneChangeStart()
	{
		if (LoadingManager.IsMultiEventDungeon == false && LoadingManager.IsPvPDungeon == false)
		{
			if (LoadingManager.preLoadedLevelName.Contains("Ch31") ||
				LoadingManager.preLoadedLevelName.Contains("PvP"))
			{
				// 암울한 시작! 입장 퇴장 반복을 막기 위하여 씬 변경 직전에 시행
				setDungeonOut();
			}
		}
	}

	/// <summary>
	/// Event and PvP scenes report load completion at once. For Mission, only a level whose name
	/// contains "Z01" creates all player objects and reports completion. Later zones instead send a
	/// next-zone ready message.
	/// </summary>
	private void OnSceneChangeEnd()
	{
		if (LoadingManager.IsMultiEventDungeon || LoadingManager.IsPvPDungeon)
		{
			SendDungeonLoadComplete();
			DGState = DungeonState.DungeonSceanLoadEnd;
		}

		if (DGType == DungeonType.Mission)
		{
			if (LoadingManager.loadedLevelName.Contains("Z01"))
			{
				CreateMultiPlayerGOAll1();
				SendDungeonLoadComplete();
				DGState = DungeonState.DungeonSceanLoadEnd;
			}
			else
			{
				SendMissionNewtworkNextZoneReady(true);
			}
		}
	}

	/// <summary>
	/// The VIP flag is sent as byte 1 or 0, and PvP uses its own protocol. Only a call with first
	/// true starts the watchdog, and the retry passes false, so at most one resend happens per
	/// original call.
	/// </summary>
	public void SendDungeonLoadComplete(bool first = true)
	{
		SFSObject sendObj = SFSObject.NewInstance();
		sendObj.PutByte("1", (byte)(SaveDataManager.Instance.SaveData.IsVIP ? 1 : 0));
		if (this.DGType == DungeonType.PvP)
		{
			Protocol.REQUEST_DUNGEON_LOAD_COMPLETE_PVP.Send(null, sendObj);
		}
		else
		{
			Protocol.REQUEST_DUNGEON_LOAD_COMPLETE.Send(null, sendObj);
		}

		if (first == true)
		{
			StartCoroutine("checkSendDungeonLoadCompleteWait");
		}
	}

	/// <summary>
	/// Checks once per second and stops as soon as the state is DungeonPlaying or None. After 30
	/// checks, roughly 30 seconds, it resends the completion report once and ends.
	/// </summary>
	private IEnumerator checkSendDungeonLoadCompleteWait()
	{
		int count = 0;
		while (true)
		{
			yield return new WaitForSeconds(1f);
			if (DGState == DungeonState.DungeonPlaying || DGState == DungeonState.None) yield break;
			count++;
			if (count >= 30)
			{
				Constants.Log("checkSendDungeonLoadCompleteWait(다시 보냄)");
				SendDungeonLoadComplete(false);
				yield break;
			}
		}
	}

	/// <summary>
	/// On success, a coroutine named "dungeonCompleteWaitCheck" is started with the reply.
	/// OTHER_LOAD_WAIT is not shown as an error; its payload is applied as usual.
	/// OnDungeonLoadCompleteEvent is raised only on the failure path, including the waiting case.
	/// </summary>
	private void onDungeonLoadComplete(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
	{
		if (isSuccess)
		{
			// 던전 클리어 체크
			StartCoroutine("dungeonCompleteWaitCheck", sfsobject);
		}
		else
		{
			if (rCode == ResultCode.OTHER_LOAD_WAIT)
			{
				Constants.Log("다른유저를 기다리는 중.");
				setDungeonLoadComplete(sfsobject);
			}
			else
			{
				GlobalMessageBox.Show(rCode.Message, string.Empty, null, null, null);
			}

			if (OnDungeonLoadCompleteEvent != null) OnDungeonLoadCompleteEvent(rCode);
		}
	}

	/// <summary>
	/// Polls every second until StageManager exists and reports IsPlaye. Then it marks the dungeon
	/// as playing and applies the reply, and it loops indefinitely if that never happens.
	/// </summary>
	private IEnumerator checkDungeonLoadComplete(SFSObject sfsobject)
	{
		while (true)
		{
			if (StageManager.IsInitialized == true && StageManager.Instance.IsPlaye == true)
			{
				DGState = DungeonState.DungeonPlaying;
				setDungeonLoadComplete(sfsobject);
				break;
			}
			else
			{
				yield return new WaitForSeconds(1f);
			}
		}
	}

	/// <summary>
	/// Key "1" means a ready-user count in PvP, but the action point value for other types, which
	/// setActionPointUseItem reads from the same key.
	/// </summary>
	private void setDungeonLoadComplete(SFSObject sfsobject)
	{
		if (this.DGType == DungeonType.PvP)
		{
			if (sfsobject.ContainsKey("1"))
			{
				int totalRoomReadyUser = sfsobject.GetInt("1");
			}
		}
		else
		{
			setActionPointUseItem(sfsobject);
		}
	}

	/// <summary>
	/// Every key is optional, and missing keys leave the current values unchanged. Each element of
	/// "3" is copied into a new DItemUpdate by SFSObjectUtil and applied through UpdateHelper.
	/// </summary>
	private void setActionPointUseItem(SFSObject sfsobject)
	{
		if (sfsobject.ContainsKey("1"))
		{
			ActionPointManager.Instance.ActionPoint = sfsobject.GetInt("1");
			Constants.Log("ActionPoint : " + ActionPointManager.Instance.ActionPoint);
		}

		if (sfsobject.ContainsKey("2"))
		{
			ActionPointManager.Instance.ActionPointTime = sfsobject.GetLong("2");
		}

		if (sfsobject.ContainsKey("3"))
		{
			ISFSArray arrUpdateItem = sfsobject.GetSFSArray("3");
			for (int n = 0; n < arrUpdateItem.Count; n++)
			{
				DItemUpdate data = new DItemUpdate();
				SFSObjectUtil.setSFSObjectToObjectData(arrUpdateItem.GetSFSObject(n), data);
				data.UpdateHelper();
			}
		}
	}
	#endregion

	#region 몬스터 생성
	/// <summary>
	/// Ignored unless the dungeon is playing. The payload is a byte stream whose first byte selects
	/// the layout, and every later read must match the server's write order exactly or all
	/// following fields shift.
	/// </summary>
	private void onMonsterSendData(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
	{
		if (IsDungeonPlaying == false)
		{
			return;
		}

		ByteArray bytes = sfsobject.GetByteArray("1");
		byte protocolID = bytes.ReadByte();
		Debug.Log("protocolID : " + protocolID);
		if (protocolID == 1)
		{
			// Layout 1 is a count byte, then for each group an aggro cid int, a size byte and that
			// many short monster indexes. For example, count 2 with sizes 3 and 1 reads 4 shorts
			// in total. The wave is stored in spawnMonsterWaveDatas and passed to OnSpawnMonster.
			SpawnMonsterWaveData info = new SpawnMonsterWaveData();
			info.protocol = protocolID;
			info.count = bytes.ReadByte();
			info.spawnMonsterDatas = new SpawnMonsterData[info.count];

			for (int i = 0; i < info.count; ++i)
			{
				info.spawnMonsterDatas[i] = new SpawnMonsterData();
				info.spawnMonsterDatas[i].aggroCID = bytes.ReadInt();
				info.spawnMonsterDatas[i].size = bytes.ReadByte();

				info.spawnMonsterDatas[i].monsterIndexs = new short[info.spawnMonsterDatas[i].size];
				for (int j = 0; j < info.spawnMonsterDatas[i].size; ++j)
				{
					info.spawnMonsterDatas[i].monsterIndexs[j] = bytes.ReadShort();
				}
			}


			spawnMonsterWaveDatas.Add(info);

			if (this.OnSpawnMonster != null)
			{
				this.OnSpawnMonster(info);
			}
		}
		else if (protocolID == 2)
		{
			// Layout 2 spawns monsters locally. Each entry reads a cid int, a total index short, a
			// prefab index short, a spawn point byte, a packed info int and an AI type short.
			int spawnCount = bytes.ReadByte();
			Debug.Log("onMonsterSendData.count:" + spawnCount);

			MissionZoneInfo zoneInfo = missionDataInfo.GetCurrentZoneInfoData();
			for (int i = 0; i < spawnCount; ++i)
			{
				int cid = bytes.ReadInt();
				short totalIndex = bytes.ReadShort();
				short monsterIndex = bytes.ReadShort();
				byte local = bytes.ReadByte();
				int addInfo = bytes.ReadInt();

				// addInfo packs type and level. For example, 3012 gives type 3012 / 1000 = 3 and
				// level 3012 % 1000 = 12.
				short monType = (short)(addInfo / 1000);
				short monLevel = (short)(addInfo % 1000);
				short monAiType = bytes.ReadShort();
				Debug.Log("monsterTotalIndex:" + totalIndex);
				Debug.Log("SpawnEnemyPrefabs.ChildCount:" + StageEnemySpawnManager.Instance.SpawnEnemyPrefabs.childCount);

				Debug.Log("monsterIndex:" + monsterIndex);
				Debug.Log("monsterLocal:" + local);

				Debug.Log("EnemyPosition.transform:" + StageEnemySpawnManager.Instance.GetEnemyPosition(local));
				// monsterIndex is 1-based, so index 1 takes the first child of SpawnEnemyPrefabs,
				// and local picks the spawn point position.
				GameObject enemyGo = Instantiate(StageEnemySpawnManager.Instance.SpawnEnemyPrefabs.GetChild(monsterIndex - 1).GetChild(0).gameObject, StageEnemySpawnManager.Instance.GetEnemyPosition(local).position, Quaternion.identity) as GameObject;
				GameObject enemyCharGo = enemyGo.transform.GetChild(0).gameObject;
				EnemyManager.Instance.AddEnemy(enemyCharGo, true);

				AI enemy_ai = enemyCharGo.GetComponent<AI>();
				CharacterController enemyCharacteController = enemyCharGo.GetComponent<CharacterController>();

				EnemyObjectData enemyObjData = EnemyManager.Instance.GetEnemy(enemyCharGo);

				Debug.Log("CharacterControl : " + enemyCharacteController);
				Debug.Log("EnemyObjectData : " + enemyObjData);

				// 서버상 몬스터와 클라이언트 몬스톨의 인덱스 일치화
				AddMonsterAIList(cid, totalIndex, enemyObjData.m_Transform);
				// 몬스터 정보 초기화 (몬스터 HP등 셋팅)
				AddMonsterList(totalIndex, enemyObjData.m_Transform);

				// AI type 0 keeps the prefab's own AI data. A negative type keeps the data's type,
				// and level 0 keeps the default level.
				if (monAiType != 0)
				{
					Stage.MonsterAIData data = StageDataManager.Instance.GetManageAIData(monAiType.ToString("0000"));
					if (monType > -1)
					{
						data.MonsterType = Constants.ToEnum<Constants.StatusEnum.E_Monster>(monType);
					}
					enemyObjData.SetMonsterAIData(data);
					if (monLevel > 0)
					{
						enemyObjData.SetLevel(monLevel);
					}
				}

				// 인게임 관련 ui 표시시켜주고 초기화 마무리
				enemyObjData.StartInit();

				// 몬스터 감지 체크
				enemy_ai.Area1Distance = 20;
				enemy_ai.Cognizance = 21;

				// 몬스터 타겟의 CID를 찾아 그 대상을 첫번째 타겟으로 스폰
				Transform wantCidPlayer = GetPlayerAndMultiTransform(cid);
				// If the cid has no player transform, the local player becomes the first target
				// instead.
				if (wantCidPlayer == null)
				{
					wantCidPlayer = CharacterManager.Instance.PlayerTransform; //  없는 경우 플레이어를 타겟으로
				}

				if (wantCidPlayer != null)
				{
					enemy_ai.FirstTarget = wantCidPlayer;
				}
			}
		}
	}

	/// <summary>
	/// Returns early on a null or empty list. Otherwise each wave's monster data and the wave
	/// itself are set to null before the list is cleared.
	/// </summary>
	private void resetSpawnMonsterWaveData()
	{
		if (null == spawnMonsterWaveDatas || 0 == spawnMonsterWaveDatas.Count)
		{
			return;
		}

		for (int n = 0; n < spawnMonsterWaveDatas.Count; n++)
		{
			for (int i = 0; i < spawnMonsterWaveDatas[n].count; ++i)
			{
				spawnMonsterWaveDatas[n].spawnMonsterDatas[i] = null;
			}
			spawnMonsterWaveDatas[n] = null;
		}
		spawnMonsterWaveDatas.Clear();
	}
	#endregion

	#region 캐시아이템 사용
	/// <summary>
	/// Each flag is sent as int 1 or 0, and the callback is null.
	/// </summary>
	public void SendConsumeCashItemPvP(bool isItemAttack, bool isItemDefence, bool isItemHP)
	{
		Constants.Log("SendConsumeCashItemPvP!!!!");

		SFSObject sendObj = SFSObject.NewInstance();
		sendObj.PutInt("1", isItemAttack ? 1 : 0);
		sendObj.PutInt("2", isItemDefence ? 1 : 0);
		sendObj.PutInt("3", isItemHP ? 1 : 0);
		Protocol.REQUEST_CONSUME_CASHITEM_PVP.Send(null, sendObj);
	}

	/// <summary>
	/// On success, DGState moves to DungeonSceanLoadReadyEnd and cash is overwritten with the
	/// server value. The money window refreshes only while the UI is visible.
	/// OnTagMatchReadyFinished fires on both outcomes with isSuccess.
	/// </summary>
	private void onRequestConsumeCashItemPvP(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
	{
		if (isSuccess)
		{
			DGState = DungeonState.DungeonSceanLoadReadyEnd;

			int cash = sfsobject.GetInt("1");
			SaveDataManager.Instance.SaveData.Cash = cash;
			if (UIManagerBase<TagMatchUIManager>.IsVisible)
			{
				UIManagerBase<TagMatchUIManager>.Instance.m_MoneyInfoWindow.UpdateData();
			}
		}
		else
		{
			GlobalMessageBox.Show(rCode.Message, string.Empty, null, null, null);
		}

		if (this.OnTagMatchReadyFinished != null)
		{
			this.OnTagMatchReadyFinished(isSuccess);
		}
	}
	#endregion

	#region PvP태그 입장
	/// <summary>
	/// Each entry of "1" gives a main cid, a character cid and hp, and HP is set on the matching
	/// stored character. Player objects are then created and kept across the scene load. If the PvP
	/// scene is already loaded, the level load is skipped and completion is reported directly.
	/// </summary>
	private void onResultDungeonLoadPvP(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
	{
		if (sfsobject.ContainsKey("1"))
		{
			ISFSArray playersArray = sfsobject.GetSFSArray("1");
			foreach (SFSObject result in playersArray)
			{
				//에러가 날경우 chidx가 0으로될지 자기가 입장하지 못하도록.
				int mainCid = result.GetInt("1");
				int cid = result.GetInt("2");
				int hp = result.GetInt("3");

				MultiCharacter data = GetMultiCharacterData(cid);
				if (data == null)
				{
					Constants.LogError("ERROR!!! onResultDungeonLoadPvP");
				}
				else
				{
					data.HP = hp;
				}
			}

			CreateMultiPlayerGoAllPvPTagMatch();
			SetMultiCharacterDontDestroyOnLoad();

			DGState = DungeonState.DungeonSceanLoadStart;
			UIManagerBase<TagMatchLoadingUIManager>.ShowUI(true);
			LeagueBattleUIManager.ShowUI_TagMatch();

			if (LoadingManager.IsPvPDungeon == false)
			{
				LoadingManager.Instance.LoadLevel("PvPTag01", E_FADE_EFFECT.FadeInOut, true, false);
			}
			else
			{
				SendDungeonLoadComplete();
				DGState = DungeonState.DungeonSceanLoadEnd;
			}
		}
	}
	#endregion

	#region PvP 무기 선택(로드 후 호출)
	/// <summary>
	/// Sends the random item choice with no payload and a null callback.
	/// </summary>
	public void SendChoiseRandItemPvPTagMatch()
	{
		Protocol.REQUEST_CHOICE_RANDOMITEM.Send(null);
	}
	#endregion
	#endregion
}
