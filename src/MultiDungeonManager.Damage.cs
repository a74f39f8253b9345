/*
 * Handles dungeon combat traffic with the server: it builds outgoing packets for monster hits on
 * players, monster skills, traps, dashes, break falls and chat, and parses the server's results to
 * apply damage through processPlayerDamage or processMonsterDamage. Monster hits are not sent one
 * by one. AddPlayerNormalDamage queues them per character id in playerDamageDics, and the
 * SendDungeonPlayerDamage coroutine flushes that queue every 0.4 seconds through
 * SendPlayerNormalDamage, which empties it. Monster target changes are stored in
 * monsterSendTargetDics and sent by a 3.5-second coroutine. calcPlayerAttackDamage picks targets
 * inside a distance ring and a facing cone.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Sfs2X.Requests;
using Sfs2X.Entities.Data;
using Sfs2X.Util;
using Multi.Object;
using System;

public partial class MultiDungeonManager : NonCreateSingleton<MultiDungeonManager>
{
	/*몬스터 공격 회피 몬스터가 가지고 있는걸 이용해서 하기 떄문에 그냥 넘어가자. */
	private void onMonsterAttackDodge(SFSObject sfsobject)
	{
		// The "2s" array holds a count byte, then per entry two shorts and four floats (18 bytes).
		// Every field is read in order so the cursor reaches the next entry.
		ByteArray bytes = sfsobject.GetByteArray("2s");
		int dodgeCount = bytes.ReadByte();
		for (int i = 0; i < dodgeCount; ++i)
		{
			// Position arrives in X, Z, Y order, followed by a yaw rotation.
			short monIndex = bytes.ReadShort();
			short attackID = bytes.ReadShort();
			float posX = bytes.ReadFloat();
			float posZ = bytes.ReadFloat();
			float posY = 0;
			posY = bytes.ReadFloat();
			float rotate = bytes.ReadFloat();

			Transform transMonster = GetMonsterIndexMonsterList(monIndex);
			EnemyAttack attackMonster = transMonster.GetComponent<EnemyAttack>();
		}
	}

	//dot damage
	private void onMonsterDotDamage(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
	{
		// Without key "1" there are no dot-damage records to process.
		if(sfsobject.ContainsKey("1") == false){
			return;
		}
		ByteArray monsterSkillTargetCount = sfsobject.GetByteArray("1");
		// A record is 1 type byte, 4 attacker bytes, 4 target bytes, 2 condition bytes and 4
		// damage bytes, 15 in total. Integer division sets the count, so 45 bytes give 3 records
		// and trailing partial bytes are never read.
		int count = monsterSkillTargetCount.Length / 15; //15는 바이트 사이즈
		Constants.Log("onMonsterDotDamage.count:", count);
		for (int i = 0; i < count; ++i)
		{
			int type = monsterSkillTargetCount.ReadByte();
			int attackerCid = monsterSkillTargetCount.ReadInt();
			int targetCid = monsterSkillTargetCount.ReadInt();
			short condition = monsterSkillTargetCount.ReadShort();
			int damage = monsterSkillTargetCount.ReadInt();

			// Type 2 marks a player target. Both ids are resolved to player transforms, and the
			// damage goes out with the same default AttackInfo values that
			// calcDungeonMonstersDamage falls back to.
			if (type == 2){
				Transform attackPlayer = getTransfromPlayerCID(attackerCid);
				Transform targetPlayer = getTransfromPlayerCID(targetCid);
				eDamageCondition damageCondition = Constants.ToEnum<eDamageCondition>(condition);
				processPlayerDamage(targetPlayer, attackPlayer, new List<int> { damage }, new AttackInfo(0.2f, 2.3f, 25f, 3, 0), damageCondition, targetCid);
			}else{
				Transform monObj = GetMonsterIndexMonsterList((short)targetCid);
				eDamageCondition damageCondition = Constants.ToEnum<eDamageCondition>((short)condition);
				Constants.Log("condition : ", condition);
				if (monObj == null) 
					continue;

				processMonsterDamage(monObj, attackerCid, monObj, new List<int> { damage }
				                     , null, damageCondition, false, 0, (short)targetCid );

			}
		}
	}

	private void onResultSKillWaitTime(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
	{
	}

	/*미션 함정관련*/
	/*
	 * 보더라인, 함정입히기
	 */
	public void SendMissionNewtworkDamageTrap(short trapIndex)
	{
		// calcPlayerAttackDamage calls this for the first trap it finds inside the attack cone,
		// sending only the trap index under "1".
		SFSObject sfsObject = SFSObject.NewInstance();
		sfsObject.PutShort("1", trapIndex);

		Protocol.MISSION_NEWTWORK_DAMAGETRAP.Send(null, sfsObject);
	}

	private void onMissionNewtworkDamageTrap(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
	{
		// The payload under "1" is a short trap index, a hit-count byte and a useTotal flag byte.
		// It is ignored unless a mission dungeon is playing.
		if (sfsObject.ContainsKey("1"))
		{
			if (!IsMissionDungeonPlaying)
				return;

			ByteArray ba = sfsObject.GetByteArray("1");
			short index = ba.ReadShort();
			byte count = ba.ReadByte();
			byte useTotal = ba.ReadByte();

			Debug.Log("TrapDamage:" + index);
			MissionZoneInfo info = missionDataInfo.GetCurrentZoneInfoData();
			if (info != null)
			{
				MissionTrapGO infoGO = info.GetTrapInfoGO(index);
				// Only traps that have a transform and still accept hits (IsAbleHitCount) take
				// damage.
				if (infoGO.transform != null && infoGO.IsAbleHitCount())
				{
					ObstacleHitpoint hitPoint = infoGO.transform.GetComponent<ObstacleHitpoint>();
					// The second argument is true when useTotal is 1 or when count is below 1. For
					// example, count 0 with useTotal 0 still passes true.
					hitPoint.MultiDamage(count, (useTotal == 1 || count < 1));
				}
			}

		}
	}

	/*몬스터호출입니다. OnAttack()에서 호출합니다.*/
	private short[] calcDungeonMonstersDamage(Transform trans, AttackInfo attackData)
	{
		// A null attackData falls back to a default AttackInfo. Its distance, angle and hit-count
		// fields drive the scan, and the chosen indices come back as a short array.
		AttackInfo info = (attackData == null) ? new AttackInfo(0.2f, 2.3f, 25f, 3, 0): attackData;

		List<short> returnList = calcPlayerAttackDamage(trans, info.minDistance, info.maxDistance, info.forwardAngle, info.damageCount);
		return returnList.ToArray();
	}

	/*
	 * attackMinDistance : 최소 데미지거리.
	 * attackMaxDistance : 최대 데미지거리.
	 * forward_angle : 공격각도.
	 * damageMax: 몇마리 때릴건지. 
	 */
	List<short> calcPlayerAttackDamage(Transform myTransform, float attackMinDistance = 0.1f, float attackMaxDistance = 0.2f, float forward_angle = 25.0f, int damageMax = 3)
	{
		// The bounds are squared so they compare directly with sqrMagnitude without square roots.
		// For example, 0.2 and 2.3 become a window of 0.04 to 5.29. A zero maximum returns an
		// empty list before traps are checked.
		List<short> damageList = new List<short>();

		float minDistance = attackMinDistance * attackMinDistance;
		float maxDistance = attackMaxDistance * attackMaxDistance;
		if (maxDistance == 0)
		{
			return damageList;
		}

		// In PvP the candidates are the active tag characters of other main ids. The local
		// character uses PlayerTransform. Remote ones use their FriendData transform, and those
		// not yet loaded in multiCharDatas are skipped.
		if (DGType == DungeonType.PvP)
		{
			int cindex = GetPlayerAndMultiCID(myTransform);
			Constants.Log("calcPlayerAttackDamage.cindex:", cindex);

			PvPTagCharInfo myInfo = GetPvPTagCharInfoforCIndex(cindex);
			Constants.Log("calcPlayerAttackDamage.info:", myInfo);
			List<PvPTagCharInfo> infoList = GetPvPTagCharInfoActiveOthersforMainCid(myInfo.MainCid);
			Constants.Log("calcPlayerAttackDamage.inforList:", infoList.Count);
			foreach (PvPTagCharInfo findItem in infoList)
			{
				if (!findItem.IsActive) continue;

				Transform findTrans = null;
				if(findItem.CharIndex == PlayerPvPTagCharInfo.CharIndex)
				{
					findTrans = CharacterManager.Instance.PlayerTransform;
				}
				else
				{
					if (!multiCharDatas.ContainsKey(findItem.CharIndex)) continue;
					if (multiCharDatas[findItem.CharIndex].FriendData == null) continue;
					findTrans = multiCharDatas[findItem.CharIndex].FriendData.transform;
				}
				Constants.Log("PvPTagCharInfo : ", findItem.CharIndex);

				// A candidate qualifies when it is inside the ring and strictly within
				// forward_angle of the attacker's facing. Vector3.Angle is unsigned, so 25 covers
				// a 50-degree cone. The cap is checked after each Add, so a damageMax of 0 or less
				// never stops the scan.
				float curDistance = (findTrans.position - myTransform.position).sqrMagnitude;

				if (curDistance >= minDistance && curDistance <= maxDistance)
				{
					Vector3 targetDir = (findTrans.position - myTransform.position).normalized;
					if (Vector3.Angle(targetDir, myTransform.forward) < forward_angle)
					{
						Constants.Log("calcPlayerAttackDamage!!!!!!!");
						damageList.Add((short)findItem.CharIndex);
						
						if (damageMax == damageList.Count)
						{
							break;
						}
					}
				}
			}
		}
		else
		{
			// The keys are copied with ToList before iterating, and null monster entries are
			// skipped. When more monsters qualify than damageMax allows, dictionary order decides
			// which ones are kept.
			foreach (short index in monsterDics.Keys.ToList())
			{
				if (monsterDics[index] == null) continue;
				
				float curDistance = (monsterDics[index].position - myTransform.position).sqrMagnitude;
				
				if (curDistance >= minDistance && curDistance <= maxDistance)
				{
					Vector3 targetDir = (monsterDics[index].position - myTransform.position).normalized;
					if (Vector3.Angle(targetDir, myTransform.forward) < forward_angle)
					{
						damageList.Add(index);
						
						if (damageMax == damageList.Count)
						{
							break;
						}
					}
				}
			}
		}

		/*여기는 미션일때 */
		if (IsMissionDungeonPlaying)
		{
			// In a mission dungeon, traps are checked as well. Only the first trap inside the cone
			// gets a damage request, and that request is sent at once rather than being added to
			// the returned list.
			MissionZoneInfo info = missionDataInfo.GetCurrentZoneInfoData();
			if (info != null)
			{
				foreach (MissionTrapGO infoGO in info.trapInfoList)
				{
					if (infoGO.transform == null || !infoGO.IsAbleHitCount()) continue;

					float curDistance = (infoGO.transform.position - myTransform.position).sqrMagnitude;

					if (curDistance >= minDistance && curDistance <= maxDistance)
					{
						Vector3 targetDir = (infoGO.transform.position - myTransform.position).normalized;
						if (Vector3.Angle(targetDir, myTransform.forward) < forward_angle)
						{
							SendMissionNewtworkDamageTrap(infoGO.Index);
							break;
						}
					}
				}
			}
		}
		return damageList;
	}

	/// <summary>
	/// Counts the queued hits for every id except 0. SendPlayerNormalDamage treats key 0 as the
	/// isMine entry.
	/// </summary>
	private int getTotalCountPlayerDamage()
	{
		int playerCount = 0;
		foreach (int cid in playerDamageDics.Keys.ToList())
		{
			if (cid == 0) continue;

			foreach (MonsterAttackData data in playerDamageDics[cid])
			{
				playerCount++;
			}
		}

		return playerCount;
	}

	private void removePlayerDamageDics()
	{
		// Each list is cleared before the dictionary itself is cleared.
		if (playerDamageDics == null || playerDamageDics.Count == 0) return;

		foreach (int cid in playerDamageDics.Keys.ToList())
		{
			playerDamageDics[cid].Clear();
		}
		playerDamageDics.Clear();
	}

	/// <summary>
	/// Queues one monster hit on a player. The hit is dropped when either the monster index or the
	/// player id resolves to -1.
	/// </summary>
	public void AddPlayerNormalDamage(Transform monster, Transform targetPlayer, short attactID = 0)
	{
		if (!IsDungeonPlaying) return;

		short monsterIndex = GetMonsterIndexMonsterList(monster);
		if (monsterIndex == -1) return;

		int cid = GetPlayerAndMultiCID(targetPlayer);
		if (cid == -1) return;
		
		Constants.Log("AddPlayerNormalDamage.CID:", cid);
		if (!playerDamageDics.ContainsKey(cid))
		{
			// A player's list is created on that player's first queued hit.
			playerDamageDics.Add(cid, new List<MonsterAttackData>());
		}

		MonsterAttackData data = new MonsterAttackData();
		data.monsterIndex = monsterIndex;
		data.monsterAttackID = attactID;
		// The monster's position and yaw are captured at the moment of the hit and later written
		// as X, Z, Y, rotation.
		data.positionX = monster.position.x;
		data.positionZ = monster.position.z;
		data.positionY = monster.position.y;
		data.rotateY = monster.eulerAngles.y;
		playerDamageDics[cid].Add(data);

		Constants.Log("CID : ", cid, " Count:", playerDamageDics[cid].Count);
	}

	/// <summary>
	/// Flushes queued hits every 0.4 seconds. The coroutine ends as soon as the dungeon stops
	/// playing, and any hits still queued are not sent by it.
	/// </summary>
	IEnumerator SendDungeonPlayerDamage()
	{
		while (true)
		{
			if (!IsDungeonPlaying)
			{
				yield break;
			}
			if (playerDamageDics.Count > 0)
				SendPlayerNormalDamage();

			yield return new WaitForSeconds(0.4f);
		}
	}


	public void SendPlayerNormalDamage()
	{
		if (!IsDungeonPlaying)
			return;

		ByteArray tempByteArray = new ByteArray();
		// The header is a byte for the number of ids other than 0, the isMine byte, and a short
		// for the total hits excluding id 0. Then every id, including 0, is written with its
		// entries. For example, id 0 with 1 hit and id 1234 with 2 hits give a header of 1, 1, 2
		// followed by two blocks.
		byte isMine = (byte)(playerDamageDics.ContainsKey(0) ? 1 : 0);
		tempByteArray.WriteByte((byte)(playerDamageDics.Count - isMine));
		tempByteArray.WriteByte(isMine);
		short totalCount = (short)getTotalCountPlayerDamage();
		tempByteArray.WriteShort(totalCount);
		Constants.Log("totalCount : ", totalCount);
		foreach (int cid in playerDamageDics.Keys.ToList())
		{
			tempByteArray.WriteInt(cid);
			// The per-id count and the header counts are written as bytes, so each holds 0 to 255.
			// Each entry adds 20 bytes.
			tempByteArray.WriteByte((byte)playerDamageDics[cid].Count);
			foreach (MonsterAttackData data in playerDamageDics[cid])
			{
				tempByteArray.WriteShort(data.monsterIndex);
				tempByteArray.WriteShort(data.monsterAttackID);
				tempByteArray.WriteFloat(data.positionX);
				tempByteArray.WriteFloat(data.positionZ);
				tempByteArray.WriteFloat(data.positionY);
				tempByteArray.WriteFloat(data.rotateY);
			}
		}
		// The queue is emptied after serialising and before sending, so each hit is sent once.
		removePlayerDamageDics();

		SFSObject tempObject = SFSObject.NewInstance();
		tempObject.PutByteArray("2", tempByteArray);

		Protocol.REQUEST_DUNGEONROOM_ATTACK.Send(null, tempObject);
	}

	/*몬스터가 플레이어를 아프게 했을때 보내는 내용 패킷*/
	private void onMonsterAttackDamage(SFSObject sfsobject)
	{
		ByteArray tempByteArray = sfsobject.GetByteArray("2");
		// The response mirrors the request layout, with an int damage and a short condition
		// appended to each entry (26 bytes). The loop is driven only by playerCount, and isMine
		// and totalCount are read just to advance the cursor.
		int playerCount = tempByteArray.ReadByte();
		byte isMine = tempByteArray.ReadByte(); //isMine
		short totalCount = tempByteArray.ReadShort();

		for (int i = 0; i < playerCount; ++i)
		{
			int cid = tempByteArray.ReadInt();
			int monCount = tempByteArray.ReadByte();
			Constants.Log("monCount : ", monCount);
			Transform targetPlayer = GetPlayerAndMultiTransform(cid);

			for (int j = 0; j < monCount; ++j)
			{
				short monIndex = tempByteArray.ReadShort();
				short monSkillID = tempByteArray.ReadShort();
				float posX = tempByteArray.ReadFloat();
				float posZ = tempByteArray.ReadFloat();
				float posY = 0;
				posY = tempByteArray.ReadFloat();
				float rotate = tempByteArray.ReadFloat();
				int damage = tempByteArray.ReadInt();
				short condition = tempByteArray.ReadShort();

				// A missing player is skipped only after its whole entry has been read, which
				// keeps the cursor aligned.
				if (targetPlayer == null) continue;
				Constants.Log("attackID:", monSkillID);
				Constants.Log("monID : ", monIndex);
				Constants.Log("damage : ", damage);
				Constants.Log("condition : ", condition);

				Transform monObj = GetMonsterIndexMonsterList((short)monIndex);
				if (monObj == null)
					continue;

				EnemyAttack enemyAttack = monObj.GetComponent<EnemyAttack>();
				eDamageCondition damageCondition = Constants.ToEnum<eDamageCondition>(condition);

				/*회전	포지션 보정*/
				monObj.position = new Vector3(posX, posY = monObj.position.y, posZ);
				monObj.eulerAngles = new Vector3(0, rotate, 0);
				// Passing a null AttackInfo gives processPlayerDamage a damage delay of zero.
				processPlayerDamage(targetPlayer, monObj, new List<int> { damage }, null, damageCondition, cid);
			}
		}
	}
	/*몬스터의 스킬 입니다.*/
	public void SendDungeonRoomMonsterSkill(Transform monster, List<Transform> targetPlayers, short attactID = 0)
	{
		if (!IsDungeonPlaying) return;
		
		Constants.Log("SendDungeonRoomMonsterSkill");

		short monsterIndex = GetMonsterIndexMonsterList(monster);
		if (monsterIndex == -1) return;
		
		Constants.Log("SendDungeonRoomMonsterSkill.monIndex:" + monsterIndex);

		// Only targets that resolve to a player id are kept. cidList and targetList grow together,
		// so each index pairs an id with its transform.
		if (targetPlayers == null || targetPlayers.Count == 0) return;

		List<int> cidList = new List<int>();
		List<Transform> targetList = new List<Transform>();
		foreach (var data in targetPlayers)
		{
			int cid = GetPlayerAndMultiCID(data);
			if (cid != -1)
			{
				cidList.Add(cid);
				targetList.Add(data);
			}
		}
		if (cidList.Count == 0) return;
		
		Constants.Log("SendDungeonRoomMonsterSkill.CID:",cidList[0]);

		ByteArray tempByteArray = new ByteArray();
		// The layout is the monster index, monster X, Z, Y and yaw, the attack id, a target-count
		// byte, and then for each target its id, X, Z, Y and yaw.
		tempByteArray.WriteShort(monsterIndex);
		tempByteArray.WriteFloat(monster.position.x);
		tempByteArray.WriteFloat(monster.position.z);
		tempByteArray.WriteFloat(monster.position.y);
		tempByteArray.WriteFloat(monster.eulerAngles.y);
		tempByteArray.WriteShort(attactID);
		tempByteArray.WriteByte((byte)cidList.Count);
		for (int i = 0; i < cidList.Count; ++i)
		{
			tempByteArray.WriteInt(cidList[i]);
			tempByteArray.WriteFloat(targetList[i].position.x);
			tempByteArray.WriteFloat(targetList[i].position.z);
			tempByteArray.WriteFloat(targetList[i].position.y);
			tempByteArray.WriteFloat(targetList[i].eulerAngles.y);
			
		}
		SFSObject tempObject = SFSObject.NewInstance();
		tempObject.PutByteArray("4", tempByteArray);

		Protocol.REQUEST_DUNGEONROOM_MONSTERSKILL.Send(null, tempObject);
	}


	public void SendDungeonRoomCastMonsterSkill(int skillID)
	{
		// Sends only the skill id under "5", with no dungeon-playing check.
		SFSObject tempObject = SFSObject.NewInstance();
		tempObject.PutInt("5", skillID);
	
		Protocol.REQUEST_DUNGEONROOM_CAST_MONSTERSKILL.Send(null, tempObject);

	}

	/*	공격 결과에서 호출하며 플레이어가 맞았을때 처리를 여기서함.
	 */
	private void processPlayerDamage(Transform playerTrans, Transform monTrans, List<int> damageList, AttackInfo attackData, eDamageCondition eCondition, int cid, float totalTime = 0)
	{
		if (playerTrans == null)
		{
			return;
		}

		// PlayerMulti data and the PlayerInput move queue are reset before the hit is applied.
		PlayerAttack playerAttack = playerTrans.GetComponent<PlayerAttack>();
		playerAttack.GetComponent<PlayerMulti>().ResetData(); /*PlayerMulti 데이타리셋*/
		playerAttack.GetComponent<PlayerInput>().ClearMoveQueueData();

		// Without an AttackInfo the damage delay stays 0.
		float damageDelay = 0.0f;
		if (attackData != null)
		{
			damageDelay = attackData.damageDelay;
		}

		// Each eDamageCondition bit is tested on its own and passed as a flag, in the order Dead,
		// Critical, a fixed false, Stun, Frozen, Burn, Slow, Blow, Invincibe. For example, Dead
		// combined with Critical sets both of the first two flags.
		playerAttack.MultiDamage(monTrans, damageList, damageDelay, ((eCondition & eDamageCondition.Dead) != 0) ? true : false, ((eCondition & eDamageCondition.Critical) != 0) ? true : false, false, ((eCondition & eDamageCondition.Stun) != 0) ? true : false, ((eCondition & eDamageCondition.Frozen) != 0) ? true : false, ((eCondition & eDamageCondition.Burn) != 0) ? true : false, ((eCondition & eDamageCondition.Slow) != 0) ? true : false, ((eCondition & eDamageCondition.Blow) != 0) ? true : false, ((eCondition & eDamageCondition.Invincibe) != 0) ? true : false, 1, true, false, totalTime);
		// Only a Dead condition raises the first-target change event with this cid, and only when
		// a handler is subscribed.
		if ((eCondition & eDamageCondition.Dead) != 0 && OnMonsterFirstTargetChangeEvent != null)
		{
			OnMonsterFirstTargetChangeEvent((int)cid);
		}
	}




	/*스킬 공격에 대한 결과입니다.*/
	private void onDungeonRoomAttack(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
	{
		// One result can carry several sections. They are handled in this fixed order, and keys
		// that share a parser ("1"/"p1", "s"/"ps") use the same layout.
		if (!IsDungeonPlaying) return;

		//chain Combo
		if (sfsobject.ContainsKey("1"))
		{
			onChainComboAttack(sfsobject.GetByteArray("1"));
		}

		//pet chain Combo
		if (sfsobject.ContainsKey("p1"))
		{
			onChainComboAttack(sfsobject.GetByteArray("p1"));
		}

		//몬스터 공격.
		if (sfsobject.ContainsKey("2"))
		{
			onMonsterAttackDamage(sfsobject);
		}

		//몬스터 공격 회피
		if (sfsobject.ContainsKey("2s"))
		{
		}

		//플레이어 스킬.
		if (sfsobject.ContainsKey("s"))
		{
			onSkillAttack(sfsobject.GetByteArray("s"));
		}

		//pet  스킬.
		if (sfsobject.ContainsKey("ps"))
		{
			onSkillAttack(sfsobject.GetByteArray("ps"));
		}

		//pet passive 스킬정보 들어옴.
		if (sfsobject.ContainsKey("pt"))
		{
			onPetSkillActives(sfsobject.GetSFSArray("pt"));
		}
	}

	public void SendMissionNewtworkAttackTrap(Transform trapTrans)
	{
		// Resolves a trap transform to its mission trap index. Nothing is sent when the current
		// zone or the trap is unknown.
		MissionZoneInfo info = missionDataInfo.GetCurrentZoneInfoData();
		Debug.Log("zoneData:" + info);
		if (info == null) return;

		MissionTrapGO infoGO = info.GetTrapInfoGO(trapTrans);
		Debug.Log("trapData:" + infoGO);
		if (infoGO == null) return;

		SendMissionNewtworkAttackTrap(infoGO.Index);
	}

	public void SendMissionNewtworkAttackTrap(short trapIndex)
	{
		ByteArray tempByteArray = new ByteArray();
		// The trap index goes with the local player's position in X, Z, Y order and the player's
		// yaw.
		tempByteArray.WriteFloat(playerTransfrom.position.x);
		tempByteArray.WriteFloat(playerTransfrom.position.z);
		tempByteArray.WriteFloat(playerTransfrom.position.y);
		tempByteArray.WriteFloat(playerTransfrom.rotation.eulerAngles.y);

		SFSObject sfsObject = SFSObject.NewInstance();
		sfsObject.PutShort("1", trapIndex);
		sfsObject.PutByteArray("2", tempByteArray);

		Protocol.MISSION_NEWTWORK_ATTACKTRAP.Send(null, sfsObject);
	}

	//함정 공격 결과 패킷
	private void onMissionNewtworkAttackTrap(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
	{
		if (sfsObject.ContainsKey("1"))
		{
			// The layout is a short trap index, X, Z, Y, yaw, an int cid, a short condition and an
			// int damage.
			ByteArray byteArray = sfsObject.GetByteArray("1");
			int index = byteArray.ReadShort();
			float posX = byteArray.ReadFloat();
			float posZ = byteArray.ReadFloat();
			float posY = 0;
			posY = byteArray.ReadFloat();
			float rotate = byteArray.ReadFloat();

			int cid = byteArray.ReadInt();
			short condition = byteArray.ReadShort();
			int damage = byteArray.ReadInt();
			Transform targetPlayer = getTransfromPlayerCID(cid);
			if (targetPlayer != null)
			{
				eDamageCondition damageCondition = Constants.ToEnum<eDamageCondition>((short)condition);
				// Unlike a monster attack, the player is snapped to the packet's full position, Y
				// included.
				targetPlayer.position = new Vector3(posX, posY, posZ);
				targetPlayer.eulerAngles = new Vector3(0, rotate, 0);
				// No attacker transform is given and cid 0 is passed, so a Dead condition raises
				// the target-change event with 0.
				processPlayerDamage(targetPlayer, null, new List<int> { damage }, new AttackInfo(0.2f, 2.3f, 25, 3, 0), damageCondition, 0);
			}
		}
	}


	//몬스터 스킬 결과 들어오는 곳
	private void onDungeonRoomMonsterSkill(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
	{
		//몬스터의 스킬.
		if (sfsobject.ContainsKey("ms"))
		{
			// The header is the monster index, X, Z, Y, yaw, a condition short that is only read,
			// and a player-count byte. When the monster is unknown, the whole packet is dropped
			// before any player entries are read.
			ByteArray tempByteArray = sfsobject.GetByteArray("ms");
			
			short monsterIndex = tempByteArray.ReadShort();
			float monsterPosX = tempByteArray.ReadFloat();
			float monsterPosZ = tempByteArray.ReadFloat();
			float monsterPosY = 0;
			monsterPosY = tempByteArray.ReadFloat();
			float monsterRotateY = tempByteArray.ReadFloat();
			short condition = tempByteArray.ReadShort();
			byte playerCount = tempByteArray.ReadByte();


			Transform transMonster = GetMonsterIndexMonsterList(monsterIndex);
			if (transMonster == null)
			{
				return;
			}
			transMonster.position = new Vector3(monsterPosX, monsterPosY, monsterPosZ);
			transMonster.eulerAngles = new Vector3(0, monsterRotateY, 0);

			// Each player entry is X, Z, Y, yaw, a cid, a condition short, a hit-count byte and
			// that many int damages.
			for (int i = 0; i < playerCount; ++i)
			{
				float posX = tempByteArray.ReadFloat();
				float posZ = tempByteArray.ReadFloat();
				float posY = 0;
				posY = tempByteArray.ReadFloat();
				float rotate = tempByteArray.ReadFloat();
				int cid = tempByteArray.ReadInt();
				short playerCondition = tempByteArray.ReadShort();
				short attackCount = tempByteArray.ReadByte();

				List<int> attcakIntList = new List<int>();
				// All hits on one target form one list. For example, a hit count of 3 reads three
				// ints and passes them together.
				for(int j=0;j<attackCount;++j){
					attcakIntList.Add(tempByteArray.ReadInt());
				}

				// A missing player is skipped after its entry has been read, so the next entry
				// stays aligned.
				Transform targetPlayer = GetPlayerAndMultiTransform(cid);
				if (targetPlayer == null)
					continue;


				targetPlayer.position = new Vector3(posX, posY, posZ);
				targetPlayer.eulerAngles = new Vector3(0, rotate, 0);

				eDamageCondition damageCondition = Constants.ToEnum<eDamageCondition>(playerCondition);
				processPlayerDamage(targetPlayer, transMonster, attcakIntList, null, damageCondition, cid);
			}
		}
	}

	//아직 CAST_MONSTER SKILL 처리할거 없음.
	private void onDungeonRoomCastMonsterSkill(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
	{
		if (sfsobject.ContainsKey("c"))
		{

		}
	}

	/*다른 플레어언 몬스터에서 오는 패킷*/
	private void onDungeonRoomAllSend(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
	{
		if (!IsDungeonPlaying) return;

		// Relayed packets start with the sender's cid and a protocol byte, followed by a
		// protocol-specific body. The sender must be a known multi character with FriendData.
		ByteArray byteArray = sfsobject.GetByteArray("1");
		int cid = byteArray.ReadInt();
		byte protocol = byteArray.ReadByte();

		MultiCharacter findChar = GetMultiCharacterData(cid);
		if (findChar == null) return;


		FriendData findData = findChar.FriendData;

		if (findData == null) return;
		

		switch (protocol)
		{
			// Dash, break fall and chat have their bodies parsed by dedicated handlers.
			case (byte)eChannel_SceneMoveProtocol.ChannelRoom_DASH:
				onChannelRoomDash(findChar, byteArray);
				break;
			case (byte)eDungeonRoomProtocol.PlayerBreakFall:
				onDungeonPlayerBreakFall(findChar, byteArray);
				break;
			case (byte)eDungeonRoomProtocol.PlayerSkillAttack_3:
			case (byte)eDungeonRoomProtocol.PlayerSkillAttack_Pet:
			case (byte)eDungeonRoomProtocol.PlayerSkillAttack_Soul:
				break;
			case (byte)eDungeonRoomProtocol.PlayerChainComboAttack:
				break;
			case (byte)eDungeonRoomProtocol.ChatMessage:
				onDungunRoomChatMessage(findChar, byteArray);
				break;
		}
	}


	public void SendDash(float dirY, float duration = 0.4f, float speed = 9f, float delay = 0)
	{
		if (!IsDungeonPlaying) return;

		ByteArray tempByteArray = new ByteArray();

		// The sender id is the own character id, or the active tag character index in PvP.
		int cid = SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID;
		if (DGType == DungeonType.PvP)
		{
			cid = ActivePlayerPvPTagCharInfo.CharIndex;
		}
		tempByteArray.WriteInt(cid);
		tempByteArray.WriteByte((byte)eChannel_SceneMoveProtocol.ChannelRoom_DASH);
		// The four floats are read back in the same order by onChannelRoomDash.
		tempByteArray.WriteFloat(dirY);
		tempByteArray.WriteFloat(duration);
		tempByteArray.WriteFloat(speed);
		tempByteArray.WriteFloat(delay);

		SFSObject tempObject = SFSObject.NewInstance();
		tempObject.PutByteArray("1", tempByteArray);

		Protocol.REQUEST_DUNGEONROOM_ALLSEND.Send(null, tempObject);
	}

	private void onChannelRoomDash(MultiCharacter data, ByteArray byteArray)
	{	
		if (!IsDungeonPlaying) return;

		float dirY = byteArray.ReadFloat();
		float duration = byteArray.ReadFloat();
		float speed = byteArray.ReadFloat();
		float delay = byteArray.ReadFloat();

		data.mMulti.OnDashEvent(dirY, duration, speed, delay);
	}
	/*잠깐기절 테스트*/
	public void SendPlayerBreakFall(float time, Vector2 playerPostion)
	{
		if (!IsDungeonPlaying) return;

		ByteArray tempByteArray = new ByteArray();

		int cid = SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID;
		if (DGType == DungeonType.PvP)
		{
			cid = ActivePlayerPvPTagCharInfo.CharIndex;
		}
		tempByteArray.WriteInt(cid);
		tempByteArray.WriteByte((byte)eDungeonRoomProtocol.PlayerBreakFall);
		// The time is sent in hundredths as a short. For example, 1.25 s becomes 125, and
		// onDungeonPlayerBreakFall divides by 100 to get 1.25 back. This allows up to 327.67 s at
		// 0.01 s resolution.
		tempByteArray.WriteShort((short)(time * 100));
		tempByteArray.WriteFloat(playerPostion.x);
		tempByteArray.WriteFloat(playerPostion.y);

		SFSObject tempObject = SFSObject.NewInstance();
		tempObject.PutByteArray("1", tempByteArray);

		Protocol.REQUEST_DUNGEONROOM_ALLSEND.Send(null, tempObject);
	}

	private void onDungeonPlayerBreakFall(MultiCharacter data, ByteArray byteArray)
	{
		if (!IsDungeonPlaying) return;

		// Undoes the ×100 scaling from SendPlayerBreakFall.
		float time = byteArray.ReadShort() / 100.0f;
		float px = byteArray.ReadFloat();
		float py = byteArray.ReadFloat();

		data.mMulti.OnBreakFall(time,px,py);
	}
		
	public void SendSkillAttackTest(float dirY, int skillNumber)
	{
		if (!IsDungeonPlaying) return;

		// The fields go into the SFSObject directly under keys "1" to "4".
		SFSObject tempObject = SFSObject.NewInstance();
		tempObject.PutInt("1", SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID);
		tempObject.PutByte("2", (byte)eDungeonRoomProtocol.PlayerSkillAttack_3);
		tempObject.PutFloat("3", dirY);
		tempObject.PutInt("4", skillNumber);

		Protocol.REQUEST_DUNGEONROOM_ALLSEND.Send(null, tempObject);
	}

	public void SendChainComboAttackTest(float dirY, byte attackKey, byte ComboIndex, byte ComboNumber)
	{
		if (!IsDungeonPlaying) return;

		SFSObject tempObject = SFSObject.NewInstance();
		tempObject.PutInt("1", SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID);
		tempObject.PutByte("2", (byte)eDungeonRoomProtocol.PlayerChainComboAttack);
		tempObject.PutFloat("3", dirY);
		tempObject.PutByte("4", attackKey);
		tempObject.PutByte("5", ComboIndex);
		tempObject.PutByte("6", ComboNumber);

		Protocol.REQUEST_DUNGEONROOM_ALLSEND.Send(null, tempObject);
	}

	private void onDungunRoomSkillAttack(MultiCharacter data, SFSObject sfsobject)
	{
		if (data == null) return;

		// Keyed fields "3" to "7" are read, with the position in X, Z, Y order.
		float dirY = sfsobject.GetFloat("3");
		int skillNumber = sfsobject.GetInt("4");
		
		float posX = sfsobject.GetFloat("5");
		float posZ = sfsobject.GetFloat("6");
		float posY = 0;
		posY = sfsobject.GetFloat("7");

		data.mMulti.OnSkillAttackEvent(dirY, posX, posZ, posY, skillNumber);
	}

	private void onDungunRoomChainComboAttak(MultiCharacter data, SFSObject sfsobject)
	{
		if (data == null) return;

		// Keys "3" to "6" carry the direction and combo data, and keys "7" to "9" carry the
		// position in X, Z, Y order.
		float dirY = sfsobject.GetFloat("3");
		byte attackKey = sfsobject.GetByte("4");
		byte comboIndex = sfsobject.GetByte("5");
		byte finalComboNumber = sfsobject.GetByte("6");
		float posX = sfsobject.GetFloat("7");
		float posZ = sfsobject.GetFloat("8");
		float posY = 0;
		posY = sfsobject.GetFloat("9");

		data.mMulti.OnChainComboAttakEvent(dirY, posX, posZ, posY, attackKey, comboIndex, finalComboNumber);
	}

	/*챗메시지*/
	public void SendChatMessage(string message)
	{
		if (!IsDungeonPlaying) return;

		ByteArray byteArray = new ByteArray();
		// The body is the sender's character id, the chat protocol byte and a UTF string.
		byteArray.WriteInt(SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID);
		byteArray.WriteByte((byte)eDungeonRoomProtocol.ChatMessage);
		byteArray.WriteUTF(message);

		SFSObject sfsObject = SFSObject.NewInstance();
		sfsObject.PutByteArray("1", byteArray);
		Protocol.REQUEST_DUNGEONROOM_ALLSEND.Send(null, sfsObject);
	}

	private void onDungunRoomChatMessage(MultiCharacter data, ByteArray byteArray)
	{
		if (data == null) return;

		// The text is shown both as the sender's chat box and as a party chat line with the
		// sender's name and cid.
		string messageText = byteArray.ReadUTF();
		data.mMulti.SetChatBox(messageText);
		NonCreateSingleton<ChattingManager>.Instance.SetChatUIMessage(
			new ChattingManager.ItemLinkChatData(ChattingManager.eChatVariety.Party, messageText, data.CharBattleInfo.name, data.CharBattleInfo.cid));
	}

	public void AddMonsterSendTargetDics(short monIndex, int cid, byte state, int firstCid)
	{
		// An existing entry is updated in place, so each monster holds one pending target and the
		// latest call wins.
		if (monsterSendTargetDics.ContainsKey(monIndex))
		{
			monsterSendTargetDics[monIndex].cid = cid;
			monsterSendTargetDics[monIndex].state = state;
			monsterSendTargetDics[monIndex].firstCid = firstCid;
		}
		else
		{
			monsterSendTargetDics.Add(monIndex, new MonsterTargetData(cid, state, firstCid));
		}
	}

	public void SendDungeonMonsterTargetChange(Transform trans, Transform target, byte state, Transform firstTarget)
	{
		if (!IsDungeonPlaying) return;

		short monIndex = GetMonsterIndexMonsterList(trans);
		if (monIndex == -1) return;

		// In Event dungeons an unresolved target or first target cancels the update. Other dungeon
		// types store -1.
		int cid = getCIDPlayerTransform(target);
		if (DGType == DungeonType.Event && cid == -1) return;

		int firstCid = getCIDPlayerTransform(firstTarget);
		if (DGType == DungeonType.Event && firstCid == -1) return;
		
		AddMonsterSendTargetDics(monIndex, cid, state, firstCid);
	}

	IEnumerator SendDungeonMonsterTargerChange()
	{
		while (true)
		{
			// Waits 3.5 seconds before each call to the parameterless
			// SendDungeonMonsterTargetChange, so the first send comes after one full interval.
			yield return new WaitForSeconds(3.5f);
			SendDungeonMonsterTargetChange();
		}
	}
}
