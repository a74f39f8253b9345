/*
 * Encodes the local player's attacks and movement into server packets, and decodes the server's
 * attack replies into damage on monsters or, in PvP, on player characters. It also runs the end of
 * a PvP tag match. Each send path picks the attacker's transform and ID: in PvP the active tag
 * character, otherwise the saved character ID. It then writes a fixed header with
 * writeDungeonRoomAttack, followed by target indices from writeDungeonRoomDamage, and stores the
 * bytes under key "3" in PvP or "1" otherwise. Ball attacks outside PvP are buffered in
 * ballAttackMonsterDamageDic and flushed in batches. The reply handlers read back the same header
 * fields in order before walking the per-target entries.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Sfs2X.Util;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Multi.Object;

public partial class MultiDungeonManager : NonCreateSingleton<MultiDungeonManager>
{
    #region 디멘젼 태그매치

    /// <summary>
    /// On success, reads the character ID, room ID and buff index, type and value from keys "1" to
    /// "5" into locals. On failure, shows the server's message in a message box.
    /// </summary>
    private void onChoiseRandItemPvPTagMatch(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
    {
        if (isSuccess)
        {
            int charID	= sfsobject.GetInt( "1" );
			int roomId	= sfsobject.GetInt( "2" );
            int attackBuffIndex = sfsobject.GetInt("3");
            short attackBuffType = sfsobject.GetShort("4");
            short attackBuffValue = sfsobject.GetShort("5");
        }
        else
        {
            GlobalMessageBox.Show(rCode.Message);
        }
    }

    /// <summary>
    /// Asks the server to end the PvP room. The request carries no payload.
    /// </summary>
    public void SendDungeonRoomEndPvPTagMatch()
    {
        Protocol.REQUEST_DUNGEONROOM_END_PVP.Send(null);
    }

    /// <summary>
    /// Buff items are reset only for a plain success, a win/defeat result or a draw. Any other
    /// result code leaves buffs alone but still raises OnTagMatchOutRoom at once, then starts
    /// DungeonPvPTagMatchEnd, which raises OnTagMatchOutRoomDelay later.
    /// </summary>
    private void onSendDungeonRoomEndPvPTagMatch(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
    {
        if (rCode == ResultCode.SUCCESS || rCode == ResultCode.RESULT_PVP_WINDEFEAT || rCode == ResultCode.RESULT_PVP_DRAW)
        {
            BuffManager.Instance.ResetBuffItem();
        }

		if (OnTagMatchOutRoom != null)
		{
			OnTagMatchOutRoom( rCode, sfsobject );
		}

		// Started for every result code, so the delayed event fires after the wait whatever the
		// outcome.
		StartCoroutine(DungeonPvPTagMatchEnd(sfsobject, rCode));
    }

	/// <summary>
	/// Polls every 0.1 s until one active tag character is missing or dead, then waits 1.2 s more.
	/// It then forces the DungeonPlayingEnd state. In PvP it also puts the player's own tag
	/// character where the active one stood, and finally raises OnTagMatchOutRoomDelay. The death
	/// check is skipped for draws, for fewer than two active characters and after giving up. A tick
	/// limit caps the whole wait.
	/// </summary>
	private IEnumerator DungeonPvPTagMatchEnd( SFSObject sfsobject, ResultCode rCode )
	{
		// Captured once, before the loop. Characters that become active later are not seen by the
		// loop.
		List<PvPTagCharInfo> activeInfos	= GetPvPTagCharInfoActives();
		PlayerHealth health	= null;

		// Carries a break out of the foreach. A break there alone would only stop scanning
		// characters, and the while loop would keep polling.
		bool loopBrezk = false;

		int timeCount = 0;
		while(true)
		{
			yield return new WaitForSeconds(.1f);

			// A draw, or fewer than two active characters, has no loser to wait for, so the result
			// follows after only the 1.2 s delay.
			if (activeInfos.Count < 2 || rCode == ResultCode.RESULT_PVP_DRAW)
			{
				break;
			}

			// The post-increment compares the old count. With a limit of L, the loop exits on tick
			// L+2, about (L+2) × 0.1 s after the start. For L = 0 that means the second tick, 0.2
			// s.
			if (timeCount++ > RESULT_LIMIT_TIME)
			{
				break;
			}

            if(this.IsDungeonPlay_GiveUp)
            {
                break;
            }

			foreach( PvPTagCharInfo info in activeInfos )
			{
				// The local player's own tag character reads health from CharacterManager. Every
				// other character reads it from its MultiCharacter.
				if (PlayerPvPTagCharInfo != null && info.CharIndex == PlayerPvPTagCharInfo.CharIndex)
				{
					health = CharacterManager.Instance.m_PlayerHealth;
				}
				else
				{
					Multi.Object.MultiCharacter multiChar = GetMultiCharacterData(info.CharIndex);

					// A character that can no longer be found counts as gone and ends the wait,
					// just like a death.
					if (multiChar == null)
					{
						loopBrezk = true;
						break;
					}

					health = multiChar.mMultiHealth;
				}

				if (health == null || health.IsDie == true)
				{
					loopBrezk = true;
					break;
				}
			}

			if (loopBrezk)
			{
				break;
			}
		}

		// Grace delay before the end state, so the last hit or death can play out on screen.
		yield return new WaitForSeconds(1.2f);

		if (DGState != DungeonState.DungeonPlayingEnd)
		{
			DGState = DungeonState.DungeonPlayingEnd;
		}

		if (DGType == DungeonType.PvP)
		{
			// Runs only when the active tag character is the partner, not the player's own
			// character.
			if (ActivePlayerPvPTagCharInfo.CharIndex != PlayerPvPTagCharInfo.CharIndex)
			{
				Transform activedMultiTrans = getTransfromPlayerCID(ActivePlayerPvPTagCharInfo.CharIndex);
				Transform activeMultiTrans = getTransfromPlayerCID(PlayerPvPTagCharInfo.CharIndex);
				Transform tempTrans = activedMultiTrans;
				// Setting Transform.parent keeps the world position. Briefly parenting to the
				// active character, zeroing the local position with a 0.02 lift and clearing the
				// rotation, then reparenting to that character's parent leaves the own character
				// at the active one's spot, under the same parent.
				activeMultiTrans.parent = tempTrans;
				activeMultiTrans.localPosition = new Vector3(0, 0.02f, 0);
				activeMultiTrans.localRotation = Quaternion.identity;
				activeMultiTrans.parent = tempTrans.parent;

				// Moves the previously active character far out of view. The follow camera is
				// pointed back at the player's transform.
				activedMultiTrans.position = new Vector3(-5000, -5000, -5000);
				activedMultiTrans.localRotation = Quaternion.identity;
				mPlayerFllowCamera.Target = CharacterManager.Instance.PlayerTransform;
			}
		}

		if (OnTagMatchOutRoomDelay != null)
		{
			OnTagMatchOutRoomDelay( rCode, sfsobject );
		}
	}

    #endregion

    #region DungeonMove

    /// <summary>
    /// Returns false and sends nothing when no dungeon is playing or the list is empty. Only the
    /// first two elements of each move are sent. Each is scaled by 1000 and truncated toward zero
    /// into a flat int array. For example, (1.2345, -0.5678) becomes 1234, -567, so precision below
    /// 0.001 is lost.
    /// </summary>
    public bool SendDungeonMoveData(List<float[]> moves, Transform trans)
    {
        if (!IsDungeonPlaying) return false;
        if (moves.Count == 0) return false;
        int[] msgVal = new int[moves.Count * 2];
        int pos = 0;
        for (int i = 0; i < moves.Count; i++) 
        {
            pos = i * 2;
            msgVal[pos] = (int)(moves[i][0] * 1000.0f);
            msgVal[pos + 1] = (int)(moves[i][1] * 1000.0f);
        }
        SFSObject sendData = SFSObject.NewInstance();
        int playerCID = -1;
        // For the player's own transform, PvP sends the player's own tag character index, not the
        // active one. Other dungeons send the saved character ID. Any other transform is resolved
        // through getCIDPlayerTransform.
        if (trans == CharacterManager.Instance.PlayerTransform)
        {
            if (DGType == DungeonType.PvP)
            {
                playerCID = PlayerPvPTagCharInfo.CharIndex;
            }
            else
            {
                playerCID = SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID;
            }
        }
        else
        {
            playerCID = getCIDPlayerTransform(trans);
        }
        sendData.PutInt("1", playerCID);
        sendData.PutIntArray("2", msgVal);
        Protocol.REQUEST_DUNGEONROOM_MOVE_USER.Send(null, sendData);
        return true;
    }

    /// <summary>
    /// Reverses the SendDungeonMoveData encoding without checking isSuccess or rCode. Moves for
    /// unknown characters, or characters without a multi component, are dropped.
    /// </summary>
    private void onDungeonRoomMoveUser(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
    {
        int charID = sfsobject.GetInt("1");
        MultiCharacter character = GetMultiCharacterData(charID);
        if (character == null)
        {
            return;
        }

        if (character.mMulti == null)
        {
            return;
        }

        int[] moveVal = sfsobject.GetIntArray("2");
        if (moveVal != null)
        {
            List<float[]> movePos = new List<float[]>();
            // Reads the array in pairs and expects an even length, as the sender produces. For
            // example, 1234 and -567 become 1.234 and -0.567.
            for (int i = 0; i < moveVal.Length; i +=2)
            {
                movePos.Add(new float[] { (float)moveVal[i] / 1000.0f, (float)moveVal[i + 1] / 1000.0f });
            }
            character.mMulti.SetMultiMoves(movePos);
        }    
    }

    private IEnumerator checkCharacterMoveCorrection()
    {
        yield return null;
    }

    #endregion

    #region ChainCombo
    /// <summary>
    /// Builds a chain combo attack ID: 1000 for Fighter and any other class, 2000 for Magician,
    /// 3000 for Thief, plus comboNumber × 10, plus comboIndex. For example, Magician with
    /// comboIndex 3 and comboNumber 2 gives 2023. onChainComboAttack reads the thousands back as
    /// the class, the tens as its comboIndex and the units as its attackKey. The ID only decodes
    /// correctly while comboIndex stays within 0–9 and comboNumber × 10 stays below 1000.
    /// </summary>
    public int GetAttackIDChainCombo(Constants.ChainComboEnum.E_Class mClass, int comboIndex, int comboNumber)
    {
        int attackID = 1000;

        if (mClass == Constants.ChainComboEnum.E_Class.Magician)
        {
            attackID = 2000;
        }
        else if(mClass == Constants.ChainComboEnum.E_Class.Thief)
        {
            attackID = 3000;
        }

        // The short and byte casts truncate. A comboIndex of 256, for example, adds 0.
        attackID += (short)comboNumber * 10;
        attackID += (byte)comboIndex;

        return attackID;
    }

    /// <summary>
    /// Converts class, index and number to the attack ID, then defers to the ID-based overload.
    /// dirY and attackKey pass through unchanged.
    /// </summary>
    public void SendChainComboAttack(float dirY, byte attackKey, int comboIndex, int comboNumber, Constants.ChainComboEnum.E_Class eClass)
    {
        if (!IsDungeonPlaying) return;

        Constants.Log("comboIndex:", comboIndex, " comboNumber:", comboNumber);

        int attackID = GetAttackIDChainCombo(eClass, comboIndex, comboNumber);
        SendChainComboAttack(attackID, dirY, attackKey);
    }

    /// <summary>
    /// Positive IDs look up the attack data and compute the hit target indices from the attacker's
    /// transform. An ID of zero or below is a ball attack against damageTransform. In PvP it is
    /// sent at once against the character on that transform. Outside PvP its monster index is
    /// queued for the batched flush, and nothing is queued when the monster isn't found (-1).
    /// </summary>
    public void SendChainComboAttack(int attackID, float dirY = 0, byte attackKey = 0, Transform damageTransform = null)
    {
        if (!IsDungeonPlaying) return;

        Constants.Log("AttackID : ", attackID);

        Transform trans = playerTransfrom;
        if (DGType == DungeonType.PvP)
        {
            trans = getTransfromPlayerCID(ActivePlayerPvPTagCharInfo.CharIndex);
        }

        // In a completed mission, every chain combo attack also hits any ResultBox in the scene.
        if (DGType == DungeonType.Mission && missionDataInfo.IsComplete)
        {
            ResultBox box = Object.FindObjectOfType<ResultBox>();
            if (box != null)
            {
                box.Damage(null, null);
            }
        }

        short[] damage = null;
        if (attackID > 0)
        {
            AttackInfo attackInfo = CharAttackInfoDataManager.Instance.GetCharAttackInfoData(attackID);
            damage = calcDungeonMonstersDamage(trans, attackInfo);
        }
        else
        {
            if (DGType == DungeonType.PvP)
            {
                short damageCid = (short)GetPlayerAndMultiCID(damageTransform);
                SendDungeonBallAttackDamageDirect(ActivePlayerPvPTagCharInfo.CharIndex,
                                                    attackID,
                                                    damageCid);
            }
            else
            {
                short damageCid = GetMonsterIndexMonsterList(damageTransform);
                if (damageCid == -1) return;
                AddPlayerBallAttack(attackID, damageCid);
            }
            return;
        }

        Constants.Log("damage.Count:", damage.Count());
        if (damage.Count() > 0)
        {
            Constants.Log("damage[0]:", damage[0].ToString());
        }

        ByteArray byteArray = new ByteArray();

        int playerCID = SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID;
        if (DGType == DungeonType.PvP)
        {
            playerCID = ActivePlayerPvPTagCharInfo.CharIndex;
        }

        // The position is written in x, z, y order. The header is 4 + 4 + 1 + 4 × 4 = 25 bytes,
        // followed by 2 bytes per target index.
        writeDungeonRoomAttack(byteArray,
                                    playerCID,
                                    attackID,
                                    attackKey,
                                    dirY,
                                    trans.localPosition.x,
                                    trans.localPosition.z,
                                    trans.localPosition.y);

        writeDungeonRoomDamage(byteArray, damage);
        SFSObject sendData = SFSObject.NewInstance();
        // The same byte layout goes under key "3" in PvP and key "1" otherwise.
        if (DGType == DungeonType.PvP)
        {
            sendData.PutByteArray("3", byteArray);
        }
        else
        {
            sendData.PutByteArray("1", byteArray);
        }

        Protocol.REQUEST_DUNGEONROOM_ATTACK.Send(null, sendData);

        Constants.LogWarning("체인콤보 공격 보냄: ", System.DateTime.Now.Hour, ":", System.DateTime.Now.Minute, ":", System.DateTime.Now.Second, ".", System.DateTime.Now.Millisecond);
    }
    #endregion

    #region Skill
    /// <summary>
    /// Follows the same flow as the ID-based SendChainComboAttack, with the skill number as the
    /// attack ID. The mission ResultBox step is not included.
    /// </summary>
    public void SendSkillAttack(int skillNum, float dirY = 0, byte attackKey = 0, Transform damageTransform = null
        )
    {
        if (!IsDungeonPlaying) return;

        Transform trans = playerTransfrom;    
        if (DGType == DungeonType.PvP)
        {
            trans = getTransfromPlayerCID(ActivePlayerPvPTagCharInfo.CharIndex);
        }

        int attackID = skillNum;

        short[] damage = null;
        if (attackID > 0)
        {
            Constants.Log("SendSkillAttack.skillNumber:", skillNum);

            AttackInfo attackInfo = CharAttackInfoDataManager.Instance.GetCharAttackInfoData(attackID);
            damage = calcDungeonMonstersDamage(trans, attackInfo);
        }
        else
        {
            if (DGType == DungeonType.PvP)
            {
                short damageCid = (short)GetPlayerAndMultiCID(damageTransform);
                SendDungeonBallAttackDamageDirect(ActivePlayerPvPTagCharInfo.CharIndex,
                                                    attackID,
                                                    damageCid);
            }
            else
            {
                short damageCid = GetMonsterIndexMonsterList(damageTransform);
                if (damageCid == -1) return;
                AddPlayerBallAttack(attackID, damageCid);
            }
            return;
        }

        Constants.Log("SendSkillAttack.damage.Count:", damage.Count());

        ByteArray byteArray = new ByteArray();

        int playerCID = SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID;
        if (DGType == DungeonType.PvP)
        {
            playerCID = ActivePlayerPvPTagCharInfo.CharIndex;
        }

        writeDungeonRoomAttack(byteArray,
                                    playerCID,
                                    skillNum,
                                    attackKey,
                                    dirY,
                                    trans.localPosition.x,
                                    trans.localPosition.z,
                                    trans.localPosition.y);


        writeDungeonRoomDamage(byteArray, damage);
        SFSObject sendData = SFSObject.NewInstance();
        if (DGType == DungeonType.PvP)
        {
            sendData.PutByteArray("3", byteArray);
        }
        else
        {
            sendData.PutByteArray("1", byteArray);
        }

        Protocol.REQUEST_DUNGEONROOM_ATTACK.Send(null, sendData);

        Constants.LogWarning("스킬 공격 보냄: ", System.DateTime.Now.Hour, ":", System.DateTime.Now.Minute, ":", System.DateTime.Now.Second, ".", System.DateTime.Now.Millisecond);
    }

    /// <summary>
    /// 볼 공격: 실시간으로 보내기위해
    /// </summary>
    private void SendDungeonBallAttackDamageDirect(int attackCid, int attackID, 
                                                    short damageIndex)
    {
        // Sends one packet immediately for a single target. Direction, attack key and position are
        // written as zero because only the hit matters.
        if (!IsDungeonPlaying) return;

        ByteArray byteArray = new ByteArray();
        writeDungeonRoomAttack(byteArray,
                                    attackCid,
                                    attackID,
                                    0,
                                    0,
                                    0,
                                    0,
                                    0);

        // A one-element array, so the packet ends two bytes after the 25-byte header.
        writeDungeonRoomDamage(byteArray, new short[] { damageIndex });
        Constants.Log("[", attackID, "]damageCid:", damageIndex);

        SFSObject sendData = SFSObject.NewInstance();
        if (DGType == DungeonType.PvP)
        {
            sendData.PutByteArray("3", byteArray);
        }
        else
        {
            sendData.PutByteArray("1", byteArray);
        }

        Protocol.REQUEST_DUNGEONROOM_ATTACK.Send(null, sendData);

        Constants.LogWarning("볼 공격 다이렉트 보냄: ", System.DateTime.Now.Hour, ":", System.DateTime.Now.Minute, ":", System.DateTime.Now.Second, ".", System.DateTime.Now.Millisecond);
    }

    /// <summary>
    /// 볼 공격
    /// </summary>
    private void SendDungeonBallAttackDamage()
    {
        // Sends one packet per buffered attack ID, each listing that ID's distinct monster
        // indices, always under key "1". Each ID's entry is cleared and removed once sent. Returns
        // early when no dungeon is playing or nothing is queued.
        if (!IsDungeonPlaying || ballAttackMonsterDamageDic.Count == 0) return;

        int playerCID = SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID;
        Transform trans = playerTransfrom;
        if (DGType == DungeonType.PvP)
        {
            playerCID = ActivePlayerPvPTagCharInfo.CharIndex;
            trans = getTransfromPlayerCID(ActivePlayerPvPTagCharInfo.CharIndex);
        }
        // Iterates a key snapshot because entries are removed inside the loop. Enumerating Keys
        // directly while removing would throw InvalidOperationException.
        foreach (int atkID in ballAttackMonsterDamageDic.Keys.ToList())
        {
            ByteArray byteArray = new ByteArray();
            writeDungeonRoomAttack(byteArray, 
                                        playerCID, 
                                        atkID, 
                                        (byte)0, 
                                        0, 
                                        trans.localPosition.x, 
                                        trans.localPosition.z, 
                                        trans.localPosition.y);
            writeDungeonRoomDamage(byteArray, ballAttackMonsterDamageDic[atkID].ToArray());

            Constants.Log("[", atkID, "]SendDungeonBallAttackDamage.count:", ballAttackMonsterDamageDic[atkID].Count);

            SFSObject sendData = SFSObject.NewInstance();
            sendData.PutByteArray("1", byteArray);
            Protocol.REQUEST_DUNGEONROOM_ATTACK.Send(null, sendData);

            Constants.LogWarning("볼 공격 대미지 보냄: ", System.DateTime.Now.Hour, ":", System.DateTime.Now.Minute, ":", System.DateTime.Now.Second, ".", System.DateTime.Now.Millisecond);
            ballAttackMonsterDamageDic[atkID].Clear();
            ballAttackMonsterDamageDic.Remove(atkID);
        }
    }

    /// <summary>
    /// Loops until the coroutine is stopped, checking the queue every 0.7 s. Ball hits gathered in
    /// one window go out together, and resetPlayerBallAttack then empties anything left.
    /// </summary>
    private IEnumerator checkSendDungeonBallAttackDamage()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.7f);
            if (ballAttackMonsterDamageDic.Count == 0)
            {
                continue;
            }
            SendDungeonBallAttackDamage();
            resetPlayerBallAttack();
        }
    }

    /// <summary>
    /// Creates the list for a new attack ID on first use, and ignores a monster already listed. For
    /// example, ball attack -5 hitting monster 7 three times within one window is sent once as [7].
    /// </summary>
    private void AddPlayerBallAttack(int attackID, short monsterID)
    {
        if (!ballAttackMonsterDamageDic.ContainsKey(attackID))
        {
            ballAttackMonsterDamageDic.Add(attackID, new List<short>());
        }
        if (!ballAttackMonsterDamageDic[attackID].Contains(monsterID))
        {
            ballAttackMonsterDamageDic[attackID].Add(monsterID);
        }
    }

    private void resetPlayerBallAttack()
    {
        foreach (var key in ballAttackMonsterDamageDic.Keys.ToList())
        {
            ballAttackMonsterDamageDic[key].Clear();
        }
        ballAttackMonsterDamageDic.Clear();
    }

    /// <summary>
    /// 공격 패킷 작성
    /// </summary>
    public void writeDungeonRoomAttack(ByteArray byteArray,
                                        int atkCID,
                                       int attackID,
                                        byte attackKey,
                                        float atkDrs, 
                                        float atkX,
                                        float atkZ,
                                        float atkY)
    {
        // The replies are read back in this field order: onSkillAttack reads the key, direction,
        // x, z and then y into fTemp.
        byteArray.WriteInt(atkCID);                 //공격CID
        byteArray.WriteInt(attackID);               //공격ID
        byteArray.WriteByte(attackKey);              //공격키
        byteArray.WriteFloat(atkDrs);                //공격방향
        byteArray.WriteFloat(atkX);                  //공격위치 x
        byteArray.WriteFloat(atkZ);                  //공격위치 z
        byteArray.WriteFloat(atkY);                  //공격위치 y
    }

    /// <summary>
    /// 공격 패킷 작성: 대미지
    /// </summary>
    private void writeDungeonRoomDamage(ByteArray byteArray, short[] damages)
    {
        // A null array writes nothing, leaving only the header.
        if (damages == null) return;
        for (int i = 0; i < damages.Length; i++)
        {
            byteArray.WriteShort(damages[i]);                       //몬스터 CID
        }
    }
    #endregion

    #region 체인콤보

    /// <summary>
    /// Parses a chain combo reply: the header, then 8-byte entries of short target index, int
    /// damage and short condition. A positive attack ID marks an awakened attack that remote
    /// clients replay, and its absolute value is the real ID. The ID is split as
    /// GetAttackIDChainCombo built it. For example, 2023 gives class 2 (Magician), comboIndex 2 and
    /// attackKey 3, selecting comboList[1].keyList[2] for the down-attack flag and extra speed.
    /// </summary>
    private void onChainComboAttack(ByteArray byteArray)
    {
        Constants.LogWarning("체인 콤보 공격 응답: ", System.DateTime.Now.Hour, ":", System.DateTime.Now.Minute, ":", System.DateTime.Now.Second, ".", System.DateTime.Now.Millisecond);

        int atkCID = byteArray.ReadInt();
        Transform attackTransform = null;
        int atkFuncID = byteArray.ReadInt();
		bool hasAwakening = atkFuncID > 0;
		int atkID = System.Math.Abs(atkFuncID);

        byte atkDrs = 0;
        float atkX = 0f;
        float atkZ = 0f;
        float atkY = 0f;

        AttackInfo attackData = CharAttackInfoDataManager.Instance.GetCharAttackInfoData(atkID);
        Constants.Log("atkCID : ", atkCID, " atkID:", atkFuncID, " attackID:", atkID);

        byte comboNum = (byte)(atkID / 1000);
        short comboIndex = (short)((atkID % 1000) / 10);
        byte attackKey = (byte)(atkID % 10);

        Constants.ChainComboEnum.E_Class eClass = Constants.ChainComboEnum.E_Class.Fighter;
        if (comboNum == 2)
        {
            eClass = Constants.ChainComboEnum.E_Class.Magician;
        }
        else if (comboNum == 3)
        {
            eClass = Constants.ChainComboEnum.E_Class.Thief;
        }
        List<ComboContent> comboList;
        int ChenCombolimitTime;
        ChainComboManager.Instance.GetClassVal(out comboList, out ChenCombolimitTime, eClass);

        // Both parts are 1-based, so each must be at least 1 to index the lists.
        ComboKey comboKey = comboList[comboIndex - 1].keyList[attackKey - 1];
        bool isDownAttack = comboKey.isDownAttack;		//인덱스랑 다운어택 여부체크.
        float plusSpeed = comboKey.plusSpeed;

        int playerCID = SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID;
        if (DGType == DungeonType.PvP)
        {
            playerCID = ActivePlayerPvPTagCharInfo.CharIndex;
        }

		// When the attacker is the local active character, the 17 bytes of one byte plus four
		// floats are skipped, because the local client already played the attack. Other attackers'
		// values are read for the replay.
		if (atkCID == playerCID)
		{
			// 1 + 4 + 4 + 4 + 4 = 17 bytes.
			int transPack		= sizeof(byte) + sizeof(float) + sizeof(float) + sizeof(float) + sizeof(float);
			byteArray.Position += transPack;
                                          
			if (DGType == DungeonType.PvP)
			{
				// In PvP, when the player's own character is the active one, the local transform
				// is used. Otherwise the active partner's multi character transform is used.
				if (PlayerPvPTagCharInfo.CharIndex == playerCID)
				{
					attackTransform = playerTransfrom;
				}    
				else
				{
					Multi.Object.MultiCharacter characterPlayer = GetMultiCharacterData(playerCID);
					if (characterPlayer == null) return;
					FriendData dataPlayer = characterPlayer.FriendData;
					if (dataPlayer == null) return;

					attackTransform = characterPlayer.mMulti.transform;
				}
			}
			else
			{
				attackTransform = playerTransfrom;
			}
		}
		else
		{
			atkDrs = byteArray.ReadByte();
			atkX = byteArray.ReadFloat();
			atkZ = byteArray.ReadFloat();
			atkY = byteArray.ReadFloat();
			float fTemp = 0;
			fTemp = byteArray.ReadFloat();

			Multi.Object.MultiCharacter character = GetMultiCharacterData(atkCID);
			if (character == null) return;
			FriendData data = character.FriendData;
			if (data == null) return;
			attackTransform = character.mMulti.transform;

			// Only awakened attacks replay the combo animation on the remote character. Damage
			// below is applied either way.
			if (hasAwakening == true)
			{
				character.mMulti.OnChainComboAttakEvent(atkX, atkZ, fTemp, atkY, atkDrs, attackKey, comboIndex);
			}
		}
		// A reply with no target entries ends here.
		if (byteArray.Position == byteArray.Length) return;

		while (byteArray.Position != byteArray.Length)
		{
			short monsterIndex	= byteArray.ReadShort();
			int damage			= byteArray.ReadInt();
			short condition		= byteArray.ReadShort();
			Constants.Log("onChainComboAttack.damage:", damage);
			Constants.Log("onChainComboAttack.monsterIndex:", monsterIndex);
			Constants.Log("onChainComboAttack.condition : ", condition);

			// In PvP the index names a character. The player's own tag character maps to the local
			// player transform, and any other maps to its FriendData transform. Characters that
			// aren't found are skipped.
			if (DGType == DungeonType.PvP)
			{
				eDamageCondition eCondition = Constants.ToEnum<eDamageCondition>( condition );
				Constants.Log("onChainComboAttack.eCondition : ", eCondition);
				Transform playerTransform = null;
			
				if (monsterIndex == PlayerPvPTagCharInfo.CharIndex)
				{
					playerTransform = CharacterManager.Instance.PlayerTransform;
				}
				else
				{
					Multi.Object.MultiCharacter character = GetMultiCharacterData(monsterIndex);
					if (character == null || character.FriendData == null) continue;
					playerTransform = character.FriendData.transform;
				}
				processPlayerDamage(playerTransform, attackTransform, new List<int> { damage }, attackData, eCondition, monsterIndex);
			}
			else
			{
				// Outside PvP, a monster that is not in the list is skipped, so hits on
				// already-removed monsters are ignored.
				eDamageCondition eCondition = Constants.ToEnum<eDamageCondition>( condition );
				Constants.Log("onChainComboAttack.eCondition : ", eCondition);
				Transform monsterTrans = GetMonsterIndexMonsterList(monsterIndex);
				if (monsterTrans == null) continue;
				processMonsterDamage(monsterTrans, atkCID, attackTransform, new List<int> { damage }, attackData, eCondition, isDownAttack, plusSpeed, monsterIndex);
			}
		}
    }

    /// <summary>
    /// Treats the condition as a bit set and passes each tested flag as a separate bool to
    /// EnemyAttack.MultiDamage. Null attack data gives a zero damage delay, and a null attacker
    /// gives a zero attack position. For example, Critical | Dead hits as critical and then removes
    /// the monster.
    /// </summary>
    private void processMonsterDamage(Transform trans,
                                    int atkCID,
                                    Transform attackTrans,
                                    List<int> damageList,
                                    AttackInfo attackData,
                                    eDamageCondition eCondition,
                                    bool isDownAttack,
                                    float plusSpeed,
                                    short monsterIndex,
									float totalTime = 0.0f)
    {
        EnemyAttack enemyAttack = trans.GetComponent<EnemyAttack>();
        Vector3 attackPos = (attackTrans == null) ? Vector3.zero : attackTrans.localPosition;

        enemyAttack.MultiDamage(attackTrans,
                                atkCID,
                                damageList,
                                (attackData == null) ? 0 : attackData.damageDelay,
                                (eCondition & eDamageCondition.Critical) != 0,
                                attackPos,
                                (eCondition & eDamageCondition.Blow) != 0,
                                isDownAttack,
                                (eCondition & eDamageCondition.Stun) != 0,
                                (eCondition & eDamageCondition.Frozen) != 0,
                                (eCondition & eDamageCondition.Burn) != 0,
                                (eCondition & eDamageCondition.Slow) != 0,
                                (eCondition & eDamageCondition.Dead) != 0,
                                (eCondition & eDamageCondition.Deaded) != 0,
                                plusSpeed,
                                1.0f,
                                true,
                                0,
                                totalTime);

        // Dead or Deaded removes the monster from the AI list and the monster list. Later replies
        // naming it are then skipped by the lookups in the callers.
        if ((eCondition & eDamageCondition.Dead) != 0 || (eCondition & eDamageCondition.Deaded) != 0)
        {
            RemoveMonsterAIList(monsterIndex);
            RemoveMonsterList(monsterIndex);
            Constants.Log("MonsterTotalCount:", monsterDics.Count);
        }
    }
    #endregion

    #region Skill
    /// <summary>
    /// Parses a skill reply. The full 17-byte header is always read, unlike the chain combo reply.
    /// The body starts with a damage-type byte. BARRIER carries one int that is added to the
    /// attacker's barrier. Otherwise a target-count byte follows, and each target has a short index
    /// and a short condition. NORMAL then gives one int of damage, and MULTI gives a repeat-count
    /// byte and that many ints. Any other type reads no damage values.
    /// </summary>
    private void onSkillAttack(ByteArray byteArray)
    {
        Constants.LogWarning("스킬 공격 응답: ", System.DateTime.Now.Hour, ":", System.DateTime.Now.Minute, ":", System.DateTime.Now.Second, ".", System.DateTime.Now.Millisecond);

        int atkCID = byteArray.ReadInt();
        Transform attackTransform = null;
        int atkSkillID = byteArray.ReadInt();
        bool hasAwakening = atkSkillID > 0;
        int atkID = System.Math.Abs(atkSkillID);

        float atkX = 0f;
        float atkZ = 0f;
        float fTemp = 0f;
        bool isMultiDownAttack = false;
        float plusSpeed = 0f;
        AttackInfo attackData = CharAttackInfoDataManager.Instance.GetCharAttackInfoData(atkID);

        // These reads consume exactly what writeDungeonRoomAttack writes after the two ints: the
        // key, the direction, x, z, and y into fTemp.
        byte attackKey = byteArray.ReadByte();
        float atkDrs = byteArray.ReadFloat();
        atkX = byteArray.ReadFloat();
        atkZ = byteArray.ReadFloat();
        fTemp = byteArray.ReadFloat();


        Constants.Log("onSkillAttack atkCID : ", atkCID, " sklID:", atkSkillID, " skillID:", atkID);

        int playerCID = SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID;
        if (DGType == DungeonType.PvP)
        {
            playerCID = ActivePlayerPvPTagCharInfo.CharIndex;
        }

        if (atkCID == playerCID)
        {
            if (DGType == DungeonType.PvP)
            {
                if (PlayerPvPTagCharInfo.CharIndex == playerCID)
                {
                    attackTransform = playerTransfrom;
                }
                else
                {
                    Multi.Object.MultiCharacter characterPlayer = GetMultiCharacterData(playerCID);
                    if (characterPlayer == null) return;
                    FriendData dataPlayer = characterPlayer.FriendData;
                    if (dataPlayer == null) return;

                    attackTransform = characterPlayer.FriendData.transform;
                }
            }
            else
            {
                attackTransform = playerTransfrom;
            }
        }
        else
        {
            Multi.Object.MultiCharacter character = GetMultiCharacterData(atkCID);
            if (character == null) return;
            FriendData data = character.FriendData;
            if (data == null) return;
            attackTransform = character.mMulti.transform;
        }

        // Stops before any damage is read when no attacker transform could be found.
        if (attackTransform == null) return;

        SkillAnimation skillHandler = attackTransform.GetComponent<SkillAnimation>();
        int skillIndex = 0;
        SkillData.Active active = skillHandler.GetActiveSkillNum(atkID, out skillIndex);
        SkillManager.SkillSettingData skillData = null;
        bool isShootingSkill = false;
		bool isWarriorGatherToEnemy = false;
        // Skill kinds are chosen from the active skill's icon name, and only when setting data
        // exists. Icons containing "Acv_07" are shooting skills, and the two named icons gather
        // enemies. Both flags stay false otherwise, so skillData is always set whenever the gather
        // flag is true.
        if (active != null)
        {
            Constants.Log("skillIndex:", skillIndex);

            if (SkillManager.Instance.GetSkillSettingData(active.Icon, out skillData))
            {
				isShootingSkill = active.Icon.Contains("Acv_07");
				isWarriorGatherToEnemy = (active.Icon.Equals("Thi_Acv_08") || active.Icon.Equals("Fig_Acv_04"));
            }
        }

        // For an awakened reply, the local attacker replays only shooting skills. A remote
        // attacker starts the skill event when no skill is running. If one is running, it is only
        // snapped to the reported x and z, keeping its own height.
        if (hasAwakening)
        {
            if (atkCID == playerCID)
            {
                // 각성
                if (isShootingSkill == true)
                {
                    skillHandler.skillAttack(active, skillIndex, skillData);
                }
                else
                {
                    Constants.Log("onSkillAttack ERROR!!");
                }
            }
            else
            {                
                if (skillHandler.IsSkillActive == false)
                {
                    // Passes direction, x, then y (read into fTemp), then z, and the positive
                    // skill ID.
                    skillHandler.GetComponent<PlayerMulti>().OnSkillAttackEvent(atkDrs, atkX, fTemp, atkZ, atkID);
                }
                else
                {
                    attackTransform.localPosition = new Vector3(atkX, attackTransform.localPosition.y, atkZ);
                }
            }
        }

        if (byteArray.Position == byteArray.Length) return;


        // The damage section starts right after the header.
        byte skillDamageType = byteArray.ReadByte();
        Constants.Log("skillDamageType:", skillDamageType);
        if (skillDamageType == (byte)PlayerCombo.SKILL_DAMAGE_TYPE.BARRIER)
        {
            int addBarrier = byteArray.ReadInt();

            PlayerHealth playerHealth = attackTransform.GetComponent<PlayerHealth>();
            playerHealth.BarrierHealth += addBarrier;
            Constants.Log("BarrierHealth:", playerHealth.BarrierHealth, " add:", addBarrier);
            return;
        }


        byte monsterCount = byteArray.ReadByte();
        Constants.Log("onSkillAttack.monCount:", monsterCount);

        List<int> damageList = new List<int>();
        List<Transform> monsterList = new List<Transform>();
        //damage 계산
        for (int i = 0; i < monsterCount; ++i)
        {
            short monsterIndex = byteArray.ReadShort();
            short condition = byteArray.ReadShort();
            int repeatCount = 0;

            // For example, a NORMAL target takes 2 + 2 + 4 = 8 bytes. A MULTI target with repeat
            // count 3 takes 2 + 2 + 1 + 3 × 4 = 17 bytes.
            if (skillDamageType == (byte)PlayerCombo.SKILL_DAMAGE_TYPE.NORMAL)
            {
                repeatCount = 1;
            }    
            else if (skillDamageType == (byte)PlayerCombo.SKILL_DAMAGE_TYPE.MULTI)
            {
                repeatCount = byteArray.ReadByte();
            }

            // One list is reused for every target and cleared before each target's damages are
            // read.
            damageList.Clear();
            for (int multi = 0; multi < repeatCount; multi++)
            {
                damageList.Add(byteArray.ReadInt());
                Constants.Log("onSkillAttack.Damage[", multi, "]:", damageList[multi]);
            }
            Constants.Log("onSkillAttack.condition : ", condition);

            //몬스터 찾기
            //몬스터 해당 데미지 주기
            if (DGType == DungeonType.PvP)
            {
                eDamageCondition eCondition = Constants.ToEnum<eDamageCondition>( condition );
                Constants.Log("onSkillAttack.eCondition : ", eCondition);

                Transform playerTransform = null;
                if (monsterIndex == PlayerPvPTagCharInfo.CharIndex)
                {
                    playerTransform = CharacterManager.Instance.PlayerTransform;
                }
                else
                {
                    Multi.Object.MultiCharacter character = GetMultiCharacterData(monsterIndex);
                    if (character == null || character.FriendData == null) continue;
                    playerTransform = character.FriendData.transform;
                }
                // The skill's active time is passed as the total damage time, or 0 without setting
                // data. Each found character is also collected for the gather step.
                processPlayerDamage(playerTransform, attackTransform, damageList, attackData, eCondition, monsterIndex, skillData == null ? 0 : skillData.SkillActiveTime);
                monsterList.Add(playerTransform);
            }
            else
            {
                eDamageCondition eCondition = Constants.ToEnum<eDamageCondition>( condition );
                Transform monsterTrans = GetMonsterIndexMonsterList(monsterIndex);
                if (monsterTrans == null) continue;
                // Monster hits from skills never use the down-attack flag or extra speed, since
                // both stay at their initial false and 0.
                processMonsterDamage(monsterTrans, atkCID, attackTransform, damageList, attackData, eCondition, isMultiDownAttack, plusSpeed, monsterIndex, skillData == null ? 0 : skillData.SkillActiveTime);
                monsterList.Add(monsterTrans);
            }
        }
		// Pulls every target found in this reply toward the attacker over the skill's active time.
		// Targets that were skipped are not included.
		if (isWarriorGatherToEnemy)
        {
			active.DrawGatherEnemyStartCoroutine(attackTransform.GetComponent<PlayerAnimation>(), skillData.SkillActiveTime, monsterList);
        }
    }
    #endregion
}
