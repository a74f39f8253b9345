/*
 * Handles server replies inside a multiplayer dungeon: it rebuilds the monsters of a mission zone,
 * plays pet skills and pet heals, and swaps or rebuilds pets in PvP tag matches. Each reply is an
 * SFSObject whose fields use numeric string keys. Most handlers first work out which character a
 * message is about, by its CID. The local player's data comes from SaveDataManager and PetManager,
 * and other players' data comes from GetMultiCharacterData. In PvP the CID is read from a
 * different key and compared with PlayerPvPTagCharInfo.CharIndex. AddEvent connects every protocol
 * to its handler, so none of these handlers runs until it has been called.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Sfs2X.Entities.Data;
using Sfs2X.Util;
using Sfs2X.Entities;
using Multi.Object;

#region MULTI_GAME_MANAGER
public partial class MultiDungeonManager : NonCreateSingleton<MultiDungeonManager>
{
	#region MissionNewtwork
	//기존에 가지고있던 임무모드 몬스터 위치에게 몬스터를 다시 로드 한다.
	void onMissionNewtworkNextZoneReady(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
	{
		if(isSuccess == true)
		{
			// Both the random table index and Unity's random seed are reset to RandomSeed before
			// the zone is built, so random draws made during setup start from the same point each
			// time this reply arrives.
			RandomTableDataManager.Instance.SetIndex(RandomSeed);
			UnityEngine.Random.seed = RandomSeed;

			MissionZoneInfo currentZoneInfo = missionDataInfo.GetCurrentZoneInfoData();
			SetPositionMultiPlayerGOAll(Vector3.left);
			if(currentZoneInfo != null)
			{
				currentZoneInfo.SetMissionZoneGO();
				foreach(MissionMonsterGO missionMonsterGO in currentZoneInfo.monsterInfoList)
				{
					// Mission AI entries are handed out round-robin by TotalIndex. For example,
					// with 3 entries, TotalIndex 4 picks entry 1. missionAIManagerList must not be
					// empty, because the modulo by Count would then divide by zero.
					int missionAI = missionAIManagerList [missionMonsterGO.TotalIndex % missionAIManagerList.Count];

					// The monster is the first CharacterController found under the spawn position.
					// If there is none, GetComponentInChildren returns null and reading
					// .gameObject throws.
					GameObject monsterObj = missionMonsterGO.PositionTrans.GetComponentInChildren<CharacterController>().gameObject;
					EnemyManager.Instance.AddEnemy(monsterObj);
					// The enemy is registered and then read back, so the EnemyObjectData
					// transform, not the raw GameObject, is what both monster lists store under
					// TotalIndex.
					EnemyObjectData enemy = EnemyManager.Instance.GetEnemy(monsterObj);
					
					AddMonsterAIList(missionAI, missionMonsterGO.TotalIndex, enemy.m_Transform);
					AddMonsterList(missionMonsterGO.TotalIndex, enemy.m_Transform);

					// An AI value of 0 keeps the enemy's existing data. Any other value is
					// formatted to four digits as the lookup key, so 12 becomes "0012". The zone's
					// Grade then overrides MonsterType, and Level is applied only when it is above
					// 0.
					if(missionMonsterGO.AI != 0)
					{
						Stage.MonsterAIData monsterAIData = StageDataManager.Instance.GetManageAIData (missionMonsterGO.AI.ToString ("0000"));
						Debug.Log ("EGade:" + Constants.ToEnum<Constants.StatusEnum.E_Monster> (missionMonsterGO.Grade));
						monsterAIData.MonsterType = Constants.ToEnum<Constants.StatusEnum.E_Monster> (missionMonsterGO.Grade);
						enemy.SetMonsterAIData (monsterAIData);
						if(missionMonsterGO.Level > 0)
							enemy.SetLevel(missionMonsterGO.Level);
					}

					//시작 대기 해제
					enemy.StartInit();
				}
			}

			// OnDungeonLoadCompleteEvent fires only on the success path. On failure the server's
			// message is shown instead.
			if(OnDungeonLoadCompleteEvent != null)
				OnDungeonLoadCompleteEvent.Invoke(ResultCode.SUCCESS);
			
			GlobalLoadingPig.Show(false);
		}
		else
		{
			GlobalMessageBox.Show(rCode.Message);
		}
	}
	#endregion

	//펫 스킬 발동
	void onPetSkillActives (ISFSArray array)
	{
		// Each entry is played in array order through the single-skill handler below.
		foreach(ISFSObject sfsobject in array)
		{
			onPetSkillActive(sfsobject);
		}
	}
	void onPetSkillActive (ISFSObject sfsobject)
	{
		// Key "1" is the caster CID and key "2" is the skill index, narrowed to a byte for the
		// lookup. By default the "is this me" check compares against the local character ID.
		int cid = sfsobject.GetInt ("1");
		int skillIndex =  sfsobject.GetInt("2");
		int affectedCID = SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID;
		Constants.PetTypeEnum.PetSkillType skillType = Constants.PetTypeEnum.PetSkillType.GetByKey ((byte)skillIndex);

		Constants.LogWarning("스킬 발동: ", skillType);

		// In PvP, every skill except CHAR_BEATK_MCOUNT takes its caster from key "3" and compares
		// it with the tag character index. MCOUNT keeps key "1" because it uses key "3" for its
		// isPlayer flag.
		if(DGType == DungeonType.PvP && skillType != Constants.PetTypeEnum.PetSkillType.CHAR_BEATK_MCOUNT)
		{
			cid = sfsobject.GetInt("3");
			affectedCID = PlayerPvPTagCharInfo.CharIndex;
		}

		PetAI pet = PetManager.Instance.GetPetAI(cid);
		int petIndex = -1;

		//CID == 나일때
		if(cid == affectedCID)
		{	
			petIndex = PetManager.Instance.SelectedPetIndex;
		}
		else 
		{
			MultiCharacter multiChar = GetMultiCharacterData(cid);
			petIndex = multiChar.CharBattleInfo.SelectedPetIndex;
		}

		// The skill is dropped if there is no pet, if the pet belongs to another CID, or if no pet
		// index was found. Only the first failing condition is logged.
		if(pet == null || pet.CID != cid || petIndex == -1)
		{
			if(pet == null)
				Constants.LogError("ERROR!!! PetAI is NULL!!! ");
			else if(pet.CID != cid)
				Constants.LogError("ERROR!! Pet.Cid != Cid");
			else if(petIndex == -1)
				Constants.LogError("ERROR!! PetIndex == -1");

			return;
		}

		//사운드
		if(pet.OnSoundEvent != null)
			pet.OnSoundEvent(PetAI.SoundEvnetType.Skill);

		Transform multiCharTrans = getTransfromPlayerCID(cid);

		// The skill effect plays on the pet itself. The pet's data is fetched through
		// GetPetDataPvPTagMatch, which chooses between local and remote pet data.
		EffectPoolManager.Instance.ShowEffect("EF_Pet_Skill", pet.transform);
		PetData petData = GetPetDataPvPTagMatch(cid, petIndex);

		if(skillType == Constants.PetTypeEnum.PetSkillType.CHAR_BEATK_MSUPERARMOR)
		{
			// Key "4" holds the super-armor value, which is applied to the caster's own
			// PlayerAnimation.
			int superArmor =  sfsobject.GetInt("4");
			if(multiCharTrans != null)
			{
				PlayerAnimation playerAni = multiCharTrans.GetComponent<PlayerAnimation>();
				playerAni.SetSuperArmor(superArmor);
			}
		}
		else if(skillType == Constants.PetTypeEnum.PetSkillType.CHAR_BEATK_MSTUN)
		{
			// Key "5" says whether the target is a player and key "6" gives its index. Players are
			// looked up with GetPlayerAndMultiTransform and monsters through the monster list,
			// using the index narrowed to short.
			bool isPlayer = sfsobject.GetBool ("5");
			int index = sfsobject.GetInt ("6");
			if(isPlayer == true)
			{
				Transform playerTrans = GetPlayerAndMultiTransform(index);
				if(playerTrans != null)
				{
					PlayerAnimation playerAni = playerTrans.GetComponent<PlayerAnimation>();
					playerAni.IsStun = true;
				}
			}
			else 
			{
				Transform monsterTrans = GetMonsterIndexMonsterList((short)index);
				if(monsterTrans != null)
				{
					AI monsterAI = monsterTrans.GetComponent<AI> ();
					monsterAI.IsStun = true;
				}
			}
		}
		else if(skillType == Constants.PetTypeEnum.PetSkillType.CHAR_BEATK_MCOUNT)
		{
			// For MCOUNT the keys are 3 for isPlayer, 4 for target index, 5 for damage value and 6
			// for count. The value is wrapped in a one-item damage list.
			bool isPlayer = sfsobject.GetBool ("3");
			int index = sfsobject.GetInt ("4");
			int value = sfsobject.GetInt ("5");
			int count = sfsobject.GetInt ("6");

			if(isPlayer == true) 
			{	//먼저 어택하면 안됨 다른애들은 연달아 맞음.
				eDamageCondition dmgCondition = count > 0 ? eDamageCondition.ATTACK : eDamageCondition.NONE;
				Transform otherPlayerTrans = GetPlayerAndMultiTransform(index);
				processPlayerDamage (otherPlayerTrans, multiCharTrans, new List<int>(){value},new AttackInfo(0.2f, 2.3f, 25f, 3, 0), dmgCondition, cid);
			}
			else 
			{
				// Monsters get a third case that players do not. A count of -1 gives COUNTATTACK
				// here, but NONE for a player, while any positive count gives ATTACK for both.
				eDamageCondition dmgCondition = count > 0 ? eDamageCondition.ATTACK : count < 0 ? eDamageCondition.COUNTATTACK : eDamageCondition.NONE;
				Transform monsterTrans = GetMonsterIndexMonsterList((short)index);
				if(monsterTrans != null)
				{
					// Damage is credited to the caster CID and its transform, and uses the same
					// fixed AttackInfo as the player branch.
					processMonsterDamage (monsterTrans, cid, multiCharTrans, new List<int>(){value}, new AttackInfo(0.2f, 2.3f, 25f, 3, 0), dmgCondition, false, 0f, (short)index);
				}
			}
		}
		else if(skillType == Constants.PetTypeEnum.PetSkillType.MOVE_SPEED || skillType == Constants.PetTypeEnum.PetSkillType.CHAR_BEATK_MMOVE)
		{
			CharacterStatus status = multiCharTrans.GetComponent<CharacterStatus>();
			// Only the first skill in the pet's list whose type matches is activated. Its position
			// i in the list is passed on as the slot number.
			for(int i = 0; i < petData.m_SkillList.Count; i++)
			{
				if(petData.m_SkillList[i].SkillType == skillType)
				{
					status.SetActivePetSkill(i, petData.m_SkillList[i]);
					break;
				}
			}
		}
	}

	void onPetSkillHealHP (bool isSuccess ,SFSObject sfsobject, ResultCode rCode)
	{
		// The handler acts whenever key "1" is present, whatever isSuccess says. In PvP the CID
		// comes from key "4" as a short, widened to int.
		if(sfsobject.ContainsKey ("1"))
		{
			int cid = sfsobject.GetInt ("1");
			if(DGType == DungeonType.PvP)
			{
				cid = sfsobject.GetShort ("4");
			}
			PetAI pet = PetManager.Instance.GetPetAI(cid);

			// Sound and effect play only when a pet is found for the CID, but the HP change below
			// is applied either way.
			if(pet != null)
			{
				//사운드
				if(pet.OnSoundEvent != null)
					pet.OnSoundEvent(PetAI.SoundEvnetType.Skill);

				Constants.LogWarning("펫 자동 발동: ", Constants.PetTypeEnum.PetSkillType.HEAL_HP);
				Transform multiCharTrans = getTransfromPlayerCID(cid);
				if(multiCharTrans != null)
				{
					EffectPoolManager.Instance.ShowEffect("EF_Pet_Skill", multiCharTrans);
				}
			}

			// The key "3" and key "2" values go into the fourth and sixth arguments. The MP
			// handler below passes its values one position later, in the fifth and seventh.
			setPlayerPlusHPMP(cid, 0, 0, sfsobject.GetInt ("3"), 0, sfsobject.GetInt ("2"), 0);
		}
	}

	void onPetSkillHealMP (bool isSuccess ,SFSObject sfsobject, ResultCode rCode)
	{
		if(sfsobject.ContainsKey ("1"))
		{
			int cid = sfsobject.GetInt ("1");
			if(DGType == DungeonType.PvP)
			{
				// PvP reads the CID the same way as the HP handler, as a short from key "4".
				cid = sfsobject.GetShort ("4");
			}
			PetAI pet = PetManager.Instance.GetPetAI(cid);

			if(pet != null)
			{
				//사운드
				if(pet.OnSoundEvent != null)
					pet.OnSoundEvent(PetAI.SoundEvnetType.Skill);

				Constants.LogWarning("펫 자동 발동: ", Constants.PetTypeEnum.PetSkillType.HEAL_MP);
				Transform multiCharTrans = getTransfromPlayerCID(cid);
				if(multiCharTrans != null)
				{
					EffectPoolManager.Instance.ShowEffect("EF_Pet_Skill", multiCharTrans);
				}
			}

			// The MP amounts are passed in the fifth and seventh arguments, mirroring the HP
			// handler's fourth and sixth.
			setPlayerPlusHPMP(cid, 0, 0, 0, sfsobject.GetInt ("3"), 0, sfsobject.GetInt ("2"));
		}
	}


	#region PVP Tag match
	public void SendChangePetPvP(byte petIndex)
	{
		// The request carries only the pet index under key "1". The server's answer comes back
		// through onRequestChangePetPvP.
		SFSObject sfsobject = SFSObject.NewInstance();
		sfsobject.PutByte ("1", petIndex);
		Protocol.REQUEST_CHANGE_PET_PVP.Send (null, sfsobject);
	}

	void onRequestChangePetPvP (bool isSuccess ,SFSObject sfsobject, ResultCode rCode)
	{
		// Replies without key "2" are ignored. Outside PvP the CID is read from key "2" and
		// compared with the local character ID. In PvP it is read from key "1" and compared with
		// the tag character index.
		if(sfsobject.ContainsKey ("2"))
		{
			int playerCID =  SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID;
			int cid = sfsobject.GetInt ("2");
			int cid4PetManager = playerCID;
			if(DGType == DungeonType.PvP)
			{
				cid = sfsobject.GetInt ("1");
				cid4PetManager = PlayerPvPTagCharInfo.CharIndex;
			}

			byte petIndex = sfsobject.GetByte("3");
			if(DGType == DungeonType.PvP)
			{
				if(cid == cid4PetManager)
				{
					CreatePetPvPTagMatch(cid, petIndex, true);
				}
				else
				{
					// A remote player's SelectedPetIndex is updated before the pet is created, so
					// later pet skill messages from that player resolve the new pet. Both PvP
					// paths pass true for the cooldown flag.
					MultiCharacter multiChar = GetMultiCharacterData(cid);
					multiChar.CharBattleInfo.SelectedPetIndex = petIndex;
					CreatePetPvPTagMatch(cid, petIndex, true);
				}
			}
			else 
			{
				if (cid == playerCID)
				{
					// Outside PvP the local change is only announced through the event, while a
					// remote player's pet is created directly from its ArrPetData slot.
					if(OnMultiEventDungeonChangePet != null)
						OnMultiEventDungeonChangePet.Invoke (petIndex);
				}
				else 
				{
					PetManager.Instance.CreatePet(cid, GetMultiCharacterData(cid).CharBattleInfo.ArrPetData[petIndex]);
				}
			}
		}
	}

	/// <summary>
	/// Returns the local linked pet or a remote player's ArrPetData entry. It returns null when no
	/// MultiCharacter exists for the CID.
	/// </summary>
	public PetData GetPetDataPvPTagMatch(int cid, int petIndex = 0)
	{
		int cid4PetManager =  SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID;
		if(DGType == DungeonType.PvP)
			cid4PetManager = PlayerPvPTagCharInfo.CharIndex;

		if (cid == cid4PetManager)
		{
			return PetManager.Instance.GetLinkPet(petIndex);
		}
		else
		{
			MultiCharacter multiChar = GetMultiCharacterData(cid);
			if(multiChar == null)
				return null;
			return multiChar.CharBattleInfo.ArrPetData[petIndex];
		}
	}

	public void CreatePetPvPTagMatch (int cindex, int petIndex = 0, bool isCoolTime = false)
	{
		// Resolves the tag info for a character index, and logs and stops when none is found.
		PvPTagCharInfo info = GetPvPTagCharInfoforCIndex (cindex);
		if(info == null)
		{
			Constants.LogError("ERROR!! CreatePetPvPTagMatch(int cindex) PvPTagCharInfo NULL!!");
			return;
		}
		CreatePetPvPTagMatch (info, petIndex, isCoolTime);
	}

	public void CreatePetPvPTagMatch (PvPTagCharInfo info, int petIndex = 0, bool isCoolTime = false) 
	{
		int cindex = info.CharIndex;
		// The local character's pet comes from PetManager's linked pets, along with extra creation
		// flags and the index. A remote pet is created only when ArrPetData exists and petIndex is
		// within its bounds; otherwise the method returns without logging.
		if(cindex == PlayerPvPTagCharInfo.CharIndex)
		{
			PetData data = PetManager.Instance.GetLinkPet(petIndex);
			if(data == null)
			{
				Constants.LogError("ERROR!! CreatePetPvPTagMatch(int cindex) PvPTagCharInfo NULL!!");
				return;
			}
			PetManager.Instance.CreatePet(cindex, data, false, true, petIndex);
		}
		else 
		{
			MultiCharacter multiChar = GetMultiCharacterData(cindex);
			if(multiChar == null)
			{
				Constants.LogError("ERROR!! CreatePetPvPTagMatch(int cindex) PvPTagCharInfo NULL!!");
				return;
			}

			if((multiChar.CharBattleInfo.ArrPetData == null) || (petIndex >= multiChar.CharBattleInfo.ArrPetData.Length))
				return;

			PetManager.Instance.CreatePet(cindex, multiChar.CharBattleInfo.ArrPetData[petIndex]);
		}

		int cid =  SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID;
		// isMainChar is true when cindex matches either of the two tag infos returned for the
		// local CID. Every early return above skips this event, so it fires only after a pet has
		// been created.
		bool isMainChar = (cindex == GetPvPTagInfoForCharIndex (cid, true) || cindex == GetPvPTagInfoForCharIndex (cid, false));
		if(OnTagMatchChangePet != null)
			OnTagMatchChangePet.Invoke (isMainChar, petIndex, isCoolTime);
	}

	public void CreateAllPetPvPTagMatch()
	{
		// All pets are removed without raising events first. Then each main tag character gets its
		// default pet, index 0, with no cooldown flag.
		PetManager.Instance.DestroyAllWithoutEvent();

		List<PvPTagCharInfo> listINfo = GetMainPvPTagCharInfos ();
		foreach(PvPTagCharInfo info in listINfo)
		{
			CreatePetPvPTagMatch (info);
		}
	}

	public void DestroyPetPvPTagMatch(PvPTagCharInfo info)
	{
		// Narrows the tag info to its character index and reuses the index overload, which passes
		// false to DestroyPet.
		DestroyPetPvPTagMatch((int)info.CharIndex);
	}

	public void DestroyPetPvPTagMatch (int cindex)
	{
		PetManager.Instance.DestroyPet(cindex, false);
	}
	#endregion

	void AddEvent()
	{
		// Several protocols share one handler. Dungeon and town daily matching both use
		// onMatchDungeonDaily, and both cancel protocols use onCancelMatching.
		NetworkManager.Instance.AddEvent (Protocol.REQUEST_DUNGEON_LIST , onGetEventDungeonList);
		NetworkManager.Instance.AddEvent (Protocol.RESULT_NETDUNGEON_ACTIVE , onResultNetDungeonActive);
		NetworkManager.Instance.AddEvent (Protocol.REQUEST_MATCH_DUNGEON_DAILY , onMatchDungeonDaily);
		NetworkManager.Instance.AddEvent (Protocol.REQUEST_MATCH_TOWN_DAILY , onMatchDungeonDaily);
		NetworkManager.Instance.AddEvent (Protocol.REQUEST_CANCEL_MATCHING , onCancelMatching);
		NetworkManager.Instance.AddEvent (Protocol.REQUEST_CANCEL_MATCHING_TOWN , onCancelMatching);
		NetworkManager.Instance.AddEvent (Protocol.RESULT_DUNGEON_LOAD , onResultDungeonLoad);

		//PvP
		NetworkManager.Instance.AddEvent (Protocol.REQUEST_MATCH_PVPTAG , onMatchPvPTag);
		NetworkManager.Instance.AddEvent (Protocol.RESULT_DUNGEON_MATCH_PVP_FAIL , onResultDungeonMatchPvPFail);
		// A PvP match result is handled by the same onResultDungeonLoad as an ordinary dungeon
		// load, and the PvP load-complete protocol below reuses onDungeonLoadComplete.
		NetworkManager.Instance.AddEvent (Protocol.RESULT_DUNGEON_MATCH_PVP , onResultDungeonLoad);
		NetworkManager.Instance.AddEvent (Protocol.REQUEST_CONSUME_CASHITEM_PVP , onRequestConsumeCashItemPvP);
		NetworkManager.Instance.AddEvent (Protocol.RESULT_DUNGEON_LOAD_PVP , onResultDungeonLoadPvP);
		//재료사냥
		NetworkManager.Instance.AddEvent (Protocol.REQUEST_MATCH_DUNGEON_MISSION , onMatchDungeonMission);

		//던전 친구로 하기
		NetworkManager.Instance.AddEvent (Protocol.REQUEST_CREATE_DUNJEON_DAILY , onCreateDungeonDaily);
		NetworkManager.Instance.AddEvent (Protocol.REQUEST_OUT_DUNGEON_DAILY , onOutDungeonDaily);
		NetworkManager.Instance.AddEvent (Protocol.REQUEST_DUNGEON_DAILY_FRIEND , onDungeonDailyFriend);
		NetworkManager.Instance.AddEvent (Protocol.RESULT_DUNGEON_REQUEST_FRIEND , onResultDungeonRequestFriend);
		NetworkManager.Instance.AddEvent (Protocol.REQUEST_DUNGEON_DAILY_ACCEPT_INVITE , onDungeonDailyAcceptInvite);
		NetworkManager.Instance.AddEvent (Protocol.RESULT_JOIN_DUNGEONROOM , onResultJoinDungeonRoom);
		NetworkManager.Instance.AddEvent (Protocol.REQUEST_CHANGE_DUNGEONROOM , onChangeDungeonRoom);
		NetworkManager.Instance.AddEvent (Protocol.RESULT_DUNGEON_INVITE_REJECT , onResultDungeonInviteReject);
		NetworkManager.Instance.AddEvent (Protocol.REQUEST_JOIN_DUNGEON_DAILY , onJoinDungeonDaily);
		NetworkManager.Instance.AddEvent (Protocol.REQUEST_DUNGEON_DAILY_FRIEND_CANCEL , onDungeonDailyFriendCancel);
		NetworkManager.Instance.AddEvent (Protocol.REQUEST_OUT_ROOM , onDungeonRoomOut);
		NetworkManager.Instance.AddEvent (Protocol.REQUEST_INVITEROOM_BYCHATTING , onInviteRoomByChatting);
		NetworkManager.Instance.AddEvent (Protocol.REQUEST_DUNGEON_LOAD_COMPLETE , onDungeonLoadComplete);
		NetworkManager.Instance.AddEvent (Protocol.RESULT_OUT_DUNGEON_USER , onOutDungeonOtherUser);

		NetworkManager.Instance.AddEvent (Protocol.REQUEST_DUNGEONROOM_ALLSEND , onDungeonRoomAllSend);
		NetworkManager.Instance.AddEvent (Protocol.REQUEST_DUNGEONROOM_MOVE_USER , onDungeonRoomMoveUser);
		NetworkManager.Instance.AddEvent (Protocol.REQUEST_DUNGEONROOM_ATTACK , onDungeonRoomAttack);
		NetworkManager.Instance.AddEvent (Protocol.REQUEST_DUNGEONROOM_MONSTERSKILL , onDungeonRoomMonsterSkill);
		NetworkManager.Instance.AddEvent (Protocol.REQUEST_DUNGEONROOM_CAST_MONSTERSKILL , onDungeonRoomCastMonsterSkill);
		NetworkManager.Instance.AddEvent (Protocol.RESULT_MONSTER_SENDDATA , onMonsterSendData);
		NetworkManager.Instance.AddEvent (Protocol.RESULT_DOTDAMAGE , onMonsterDotDamage);
		NetworkManager.Instance.AddEvent (Protocol.RESULT_USER_PLUSHPMP , onPlayerPlusHPMP);
		NetworkManager.Instance.AddEvent (Protocol.RESULT_USER_FEATHERS , onPlayerFeathers);
		NetworkManager.Instance.AddEvent (Protocol.RESULT_HPMP_REGEN , onPlayerRegenHPMP);
		NetworkManager.Instance.AddEvent (Protocol.RESULT_CHAR_LEVELUP_INFO , onResultCharLevelupInfo);
		NetworkManager.Instance.AddEvent (Protocol.RESULT_DUNGEONROOM_ENDSTAGE , onResultDungeonEndStage);
		NetworkManager.Instance.AddEvent (Protocol.RESULT_DUNGEONROOM_CHANGESTAGE , onResultDungeonChangeStage);
		NetworkManager.Instance.AddEvent (Protocol.RESULT_SKILL_WAITTIME , onResultSKillWaitTime);
		NetworkManager.Instance.AddEvent (Protocol.REQUEST_DUNGEONROOM_ALLSEND_AI , onRequestDungeonRoomAllSendAI);
		NetworkManager.Instance.AddEvent (Protocol.RESULT_CHANAGE_AGRO , onResultChangeAgro);

		//PvP
		NetworkManager.Instance.AddEvent (Protocol.REQUEST_DUNGEON_LOAD_COMPLETE_PVP , onDungeonLoadComplete);
		NetworkManager.Instance.AddEvent (Protocol.REQUEST_DUNGEONROOM_END_PVP , onSendDungeonRoomEndPvPTagMatch);
		// This registration is what lets replies to SendChangePetPvP reach onRequestChangePetPvP.
		NetworkManager.Instance.AddEvent (Protocol.REQUEST_CHANGE_PET_PVP , onRequestChangePetPvP);
		NetworkManager.Instance.AddEvent (Protocol.REQUEST_CHANGE_PVPTAG_CHAR , onRequestChangePvPTagChar);
		NetworkManager.Instance.AddEvent (Protocol.REQUEST_CHECK_LEFTTIME , onRequestCheckLeftTime);

		//미션 네트워크
		NetworkManager.Instance.AddEvent (Protocol.MISSION_NEWTWORK_ATTACKTRAP , onMissionNewtworkAttackTrap);
		NetworkManager.Instance.AddEvent (Protocol.MISSION_NEWTWORK_NEXT_ZONE , onMissionNewtworkNextZone);
		// This is the reply that rebuilds the current mission zone's monsters at the top of this
		// file.
		NetworkManager.Instance.AddEvent (Protocol.MISSION_NEWTWORK_NEXT_ZONE_READY , onMissionNewtworkNextZoneReady);
		NetworkManager.Instance.AddEvent (Protocol.MISSION_NEWTWORK_DAMAGETRAP , onMissionNewtworkDamageTrap);
		//펫스킬 자동 발동
		NetworkManager.Instance.AddEvent (Protocol.PET_SKILL_HEALHP , onPetSkillHealHP);
		NetworkManager.Instance.AddEvent (Protocol.PET_SKILL_HEALMP , onPetSkillHealMP);
		NetworkManager.Instance.AddEvent (Protocol.MISSION_NEWTWORK_CHOICEFORK, onMissionNewWorkChoiceFork);
		// These three use C# event +=, so each further call to AddEvent adds another subscription
		// and the handlers then run once per call.
		NetworkManager.Instance.EventDisConnect += OnEventDisconnect;
		LoadingManager.OnSceneLoadEnd += OnSceneChangeEnd;
		LoadingManager.OnSceneChangeStart += OnSceneChangeStart;
	}
}
#endregion
