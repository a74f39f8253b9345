/*
 * Runs the client side of a server-run dungeon. It packs monster target changes for the server,
 * and its handlers take the server's replies and apply them to the characters and monsters in the
 * scene: target and aggro changes, a user leaving, HP/MP gains, revival, level-up, stage change
 * and stage end. Four maps hold the shared state: monsterDics maps a monster index to its
 * Transform, playerMonsterAIDics maps a character cid to the monsters that character drives,
 * multiCharDatas maps a cid to another player's parsed data, and pvpTagCharInfoTeams groups PvP
 * tag members under their main cid. Handlers turn a cid into a scene Transform through
 * GetPlayerAndMultiTransform. That method checks the local player first and then multiCharDatas,
 * so SetMultiCharacterDatas has to fill that map before messages about other players can reach
 * their characters.
 */
using Multi;
using Multi.Object;
using Sfs2X.Entities.Data;
using Sfs2X.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;


////////////////////////////////////////////
///서버 던전
////////////////////////////////////////////

/// <summary>
/// 서버 던전 관리
/// </summary>
public partial class MultiDungeonManager : NonCreateSingleton<MultiDungeonManager>
{

    #region 데이터 맴버

    /// <summary>
    /// 퇴장 던전 룸 이벤
    /// </summary>
    public delegate void OutDungeonRoomEvent(int userIndex);

    /// <summary>
    /// 서버 던전 플레이 완료 이벤트
    /// 
    /// double rewardExp, int rewardMoney, int rewardItemIndex
    /// </summary>
    public delegate void dungeonPlayComplete(double rewardExp, int rewardMoney, int rewardItemIndex);

    /// <summary>
    /// 서버 던전 스테이지 라운드 변경 이벤트
    /// 
    /// int dungeonStageRoundIndex
    /// </summary>
    public delegate void dungeonStageRoundChangeEvent(int dungeonStageRoundIndex);

    /// <summary>
    /// 던전 퇴장 이벤트
    /// 
    /// MultiCharacter multiCharacter, DungeonType dungeonGameType
    /// </summary>
    public delegate void OutDungeonUserEvent(MultiCharacter multiCharacter, DungeonType dungeonGameType);

    /// <summary>
    /// 몬스터 타켓을 변경한 정보들을 서버에 보낸다.
    /// </summary>
    public void SendDungeonMonsterTargetChange()
    {
        // Each queued change becomes one fixed 11-byte record: a short monster index (2 bytes), an
        // int cid (4), a byte state (1) and an int first cid (4). onRequestDungeonRoomAllSendAI
        // reads the same layout back.
        ByteArray byteArray = new ByteArray();
        //목표 정보
       
        if (monsterSendTargetDics.Count != 0)
        {
            List<short> keys = monsterSendTargetDics.Keys.ToList();

            // Each record names its own monster, so the order in which keys are written does not
            // matter to the reader.
            foreach (short key in keys)
            {
                byteArray.WriteShort(key);
                byteArray.WriteInt(monsterSendTargetDics[key].cid);
                byteArray.WriteByte(monsterSendTargetDics[key].state);
                byteArray.WriteInt(monsterSendTargetDics[key].firstCid);
            }

            // The queue is cleared only after every entry is serialized, so each change is sent
            // once. Anything queued after this point goes out with the next call.
            monsterSendTargetDics.Clear();
        }

        SFSObject sfsobject = SFSObject.NewInstance();
        // When nothing was queued the request is still sent, just without key "1".
        // onRequestDungeonRoomAllSendAI returns early when that key is missing.
        if (byteArray.Length != 0)
        {
            sfsobject.PutByteArray("1", byteArray);
        }

        Protocol.REQUEST_DUNGEONROOM_ALLSEND_AI.Send(null, sfsobject);



    }

    #endregion


    /// <summary>
    /// Applies target changes: each 11-byte record gives a monster index, a new target cid, a state
    /// byte and a first cid, and is passed to that monster's AI. A record for a monster missing
    /// from monsterDics is skipped only after all four fields are read, so the read position stays
    /// lined up with the next record.
    /// </summary>
    void onRequestDungeonRoomAllSendAI(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
    {
        // Messages that arrive while no dungeon is playing are dropped without reading the
        // payload.
        if (!IsDungeonPlaying)
            return;

        if (!sfsobject.ContainsKey("1")) return;

        ByteArray byteArray = sfsobject.GetByteArray("1");

        if (byteArray.Length == 0) return;
        // Only whole records are counted. A 22-byte payload gives 2 records; a 25-byte payload
        // also gives 25 / 11 = 2, and its last 3 bytes are never read.
        int count = byteArray.Length / 11;

        Constants.Log(new object[] { "onRequestDungeonRoomAllSendAI.Count : ", count });

        //서버로부터 타켓변경이 요청으로 왔을 경우
        for (int i = 0; i < count; i++)
        {
            short monIndex = byteArray.ReadShort();
            int cid = byteArray.ReadInt();
            byte state = byteArray.ReadByte();
            int firstCid = byteArray.ReadInt();
            
            //몹 트라스폼
            Transform monTransform = GetMonsterIndexMonsterList(monIndex);

            //1.몬스터가 타켓 되었는지 체크
            if (monTransform == null) continue;

            // In an Event dungeon, a cid of -1 releases the monster. It is removed from the first
            // player AI list that holds it, and its AI gets no target call.
            if(DGType == DungeonType.Event && cid == -1)
            {
                Constants.Log(new object[] { "onRequestDungeonRoomAllSendAI.Change : ", monIndex });
                RemoveMonsterAIList(monIndex);
            }
            else
            {
                // A monster whose AI is neither NormalAI nor BossAI, including one with no AI
                // component, is left unchanged by the record.
                AI monAI = monTransform.GetComponent<AI>();

                // Both cids are turned into player Transforms before dispatch. The state byte
                // reaches the AI unchanged.
                Transform cidTransfrom = getTransfromPlayerCID(cid);
                Transform firstCIDTransfrom = getTransfromPlayerCID(firstCid);
                if (monAI is NormalAI)
                {
                    Constants.Log(new object[] { "onRequestDungeonRoomAllSendAI : ", monIndex });
                    ((NormalAI)monAI).OnNormalTargetChange(cidTransfrom, state, firstCIDTransfrom);
                }
                else if (monAI is BossAI)
                {
                    ((BossAI)monAI).OnBossTargetChange(cidTransfrom, state, firstCIDTransfrom);
                }
            }
        }
    }


    /// <summary>
    /// Moves aggro for a set of monsters to targetCid. Each index in key "3" is first removed from
    /// whichever player's AI list holds it. Then, if the monster still exists in monsterDics, it is
    /// added under targetCid (key "2"). Removal happens even when the monster is gone, so a dead
    /// index is freed from its old owner and given no new one.
    /// </summary>
    void onResultChangeAgro(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
    {
        // Only key "1" is checked; keys "2" and "3" are read without a check.
        if (!sfsobject.ContainsKey("1")) return;

        int cid = sfsobject.GetInt("1");
        int targetCid = sfsobject.GetInt("2");
        short[] agroMonIndexs = sfsobject.GetShortArray("3");

        Constants.Log(new object[] { "onResultChangeAgro.Count: ", agroMonIndexs.Length });

        for (int i = 0; i < agroMonIndexs.Length; i++)
        {
            // Removal must come before the add. The monster would otherwise stay listed under its
            // old owner, because AddMonsterAIList only checks the target cid's own list for
            // duplicates.
            RemoveMonsterAIList(agroMonIndexs[i]);

            //몹 트라스폼
            Transform monTransform = GetMonsterIndexMonsterList(agroMonIndexs[i]);

            //1.몬스터가 타켓 되었는지 체크
            if (monTransform == null) continue;

            Constants.Log(new object[] { "onResultChangeAgro.targetCID: ", targetCid, " monIndex:", agroMonIndexs[i] });

            AddMonsterAIList(targetCid, agroMonIndexs[i], monTransform);
        }
    }


    /// <summary>
    /// 던전 룸 나감
    /// </summary>
    /// <param name="isSuccess"></param>
    /// <param name="sfsobject"></param>
    /// <param name="rCode"></param>
    private void onDungeonRoomOut(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
    {
        if (!IsDungeonPlaying)
            return;

        // A successful reply only resets DGState. Character cleanup happens only on the
        // failure-path result codes below.
        if (isSuccess)
        {
            DGState = DungeonState.None;
        }
        else
        {
            //자신이 나감으로 발생 한 메세지
            if (rCode == ResultCode.OUT_CHROOM_OK)
            {
                // Key "1" carries the leaving user's cid. In PvP it is looked up as a team main,
                // and the member flagged IsMain supplies the cid that the shared code below uses.
                int currentCid = sfsobject.GetInt("1");

                //멀티 일경우 Tag 한명 이므로 자신만 나머지는 모두 삭제 시킨다.
                if (DGType == DungeonType.PvP)
                {
                    // The list is null when the cid is not a team main, and the PvP step is then
                    // skipped. Otherwise, every member that is not IsMain has its game object
                    // destroyed here.
                    List<Multi.Object.PvPTagCharInfo> outPvPTagCharInfos =  GetPvPTagCharInfosforMainCid(currentCid);
                    if (outPvPTagCharInfos != null)
                    {
                        foreach (Multi.Object.PvPTagCharInfo vo in outPvPTagCharInfos)
                        {
                            if (vo.IsMain)
                            {
                                currentCid = vo.CharIndex;
                            }
                            else
                            {
                                MultiCharacter multiCharacter = GetMultiCharacterData(vo.CharIndex);

                                DestroyMultiPlayerGO(multiCharacter);
                            }
                        }
                    }
                }

                // OnOutDungeonUserEvent fires before the object is destroyed and the entry is
                // removed, so listeners can still read the character. An unknown cid goes straight
                // to the room event.
                MultiCharacter currentMultiCharacter = GetMultiCharacterData(currentCid);
                if (currentMultiCharacter != null)
                {
                    if (OnOutDungeonUserEvent != null)
                        OnOutDungeonUserEvent(currentMultiCharacter, DGType);

                    DestroyMultiPlayerGO(currentMultiCharacter);

                    multiCharDatas.Remove(currentCid);
                }

                // The room event fires with the resolved cid whether or not a character was found
                // for it.
                if (OnOutDungeonRoomEvent != null)
                    OnOutDungeonRoomEvent(currentCid);

            }
            else if (rCode == ResultCode.OUT_ROOM_DISCONNECT)
            {
                // On a disconnect, the PvP cid is resolved through a single tag info for the main
                // cid instead of the whole team list.
                int currentCid = sfsobject.GetInt("1");

                //멀티 일경우 Tag 한명 이므로 자신만 나머지는 모두 삭제 시킨다.
                if (DGType == DungeonType.PvP)
                {
                    PvPTagCharInfo outPvPTagCharInfo = GetPvPTagCharInfoforMainCid(currentCid);
                    if (outPvPTagCharInfo != null)
                    {
                        currentCid = outPvPTagCharInfo.CharIndex;
                    }
                }

                MultiCharacter currentMultiCharacter = GetMultiCharacterData(currentCid);
                
                
            }
            else
            {
                // Any other failure code shows the code's message to the user.
                GlobalMessageBox.Show(rCode.Message);
            }


        }
    }



    /// <summary>
    /// 플레이어 피통, 마나 증가
    /// 
    /// [SFSKeys.CID] = cid;
    /// [SFSKeys.PLUS_MAX_HP] = iPlusMaxHP;
    /// [SFSKeys.PLUS_MAX_MP] = iPlusMaxMP;
    /// [SFSKeys.PLUS_HP] = iPlusHP;
    /// [SFSKeys.PLUS_MP] = iPlusMP;
    /// </summary>
    void onPlayerPlusHPMP(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
    {
        // In PvP one message can carry two characters. One has its cid in short key "6" and
        // amounts in "2" to "5"; the other has its cid in short key "60" and amounts in "20" to
        // "50". Each block that is present is applied on its own.
        if (_DGType == DungeonType.PvP)
        {
            if (sfsobject.ContainsKey("6"))
            {
                setPlayerPlusHPMP(sfsobject.GetShort("6"), sfsobject.GetInt("2"), sfsobject.GetInt("3"), sfsobject.GetInt("4"), sfsobject.GetInt("5"));
            }
            if (sfsobject.ContainsKey("60"))
            {
                setPlayerPlusHPMP(sfsobject.GetShort("60"), sfsobject.GetInt("20"), sfsobject.GetInt("30"), sfsobject.GetInt("40"), sfsobject.GetInt("50"));
            }
        }
        else
        {
            // Outside PvP the cid is an int in key "1". No call here passes curHP or curMP, so
            // both stay 0 and the current-value correction in setPlayerPlusHPMP stays off.
            setPlayerPlusHPMP(sfsobject.GetInt("1"), sfsobject.GetInt("2"), sfsobject.GetInt("3"), sfsobject.GetInt("4"), sfsobject.GetInt("5"));
        }
    }

    /// <summary>
    /// Raises the HP/MP maxima by the given amounts, adds iPlusMP to current mana at once, and
    /// passes iPlusHP to settingPlayerPlusHPMP. It returns without effect when the cid has no
    /// Transform.
    /// </summary>
    void setPlayerPlusHPMP(int currentCid, int iPlusMaxHP, int iPlusMaxMP, int iPlusHP, int iPlusMP, int curHP = 0, int curMP = 0)
    {
        Constants.Log(new object[] { "currentCid:", currentCid,
        " iPlusMaxHP:", iPlusMaxHP,
        " iPlusMaxMP:", iPlusMaxMP,
        " iPlusHP:", iPlusHP,
        " iPlusMP:", iPlusMP });

        Transform characterTransform = GetPlayerAndMultiTransform(currentCid);

        if(characterTransform == null)
        {
            return;
        }
        
        FriendData friendData = characterTransform.GetComponent<FriendData>();
        PlayerHealth playerHealth = characterTransform.GetComponent<PlayerHealth>();
        CharacterStatus characterStatus = characterTransform.GetComponent<CharacterStatus>();


        //pvp에서는 꺽어진 체력으로 보정된 체력에서의 라운드에서의 +피,+마나
        if(_DGType == DungeonType.PvP)
        {
            // In PvP the maxima are changed on PlayerHealth directly. Other dungeons raise
            // FinalStatus and let UpdateStatus(false) rebuild PlayerHealth from it.
            playerHealth.MaxHealth += iPlusMaxHP;
            playerHealth.MaxMana += iPlusMaxMP;
        }
        else
        {
            characterStatus.FinalStatus.HealthPoint += iPlusMaxHP;
            characterStatus.FinalStatus.ManaPoint += iPlusMaxMP;
            playerHealth.UpdateStatus(false);
        }
        // A positive curMP adds the gap to the gain, so mana ends at curMP + iPlusMP. Example:
        // CurMana 40, curMP 50 and iPlusMP 10 give a gain of 10 + 10 = 20, for a final value of
        // 60.
        if (curMP > 0 && playerHealth.CurMana != curMP)
        {
            iPlusMP += (curMP - playerHealth.CurMana);
        }
        playerHealth.AdjustCurrentMana(iPlusMP);

        // Health is applied in a coroutine rather than here, because the gain is held back until
        // it fits under MaxHealth.
        StartCoroutine(settingPlayerPlusHPMP(playerHealth, iPlusHP, curHP, friendData));

    }

    /// <summary>
    /// Applies the HP gain once CurHealth + gain no longer exceeds MaxHealth, checking again every
    /// 0.1 s. plusHP is recomputed on each pass, with the same curHP correction used for mana,
    /// because CurHealth can change while waiting. After 301 waiting passes (about 30 s) it stops
    /// waiting and applies the gain anyway.
    /// </summary>
    IEnumerator settingPlayerPlusHPMP(PlayerHealth playerHealth, int iPlusHP, int curHP, FriendData friendData)
    {
        int plusHP = 0;
        int count = 0;
        while (true)
        {
            //던전에 없거나 주체 없으면 나간다.
            if (!IsDungeonPlaying || playerHealth == null)
            {
                // Leaving here skips the health change entirely. A destroyed PlayerHealth also
                // counts as null under Unity's equality check.
                yield break;
            }

            if (count++ > 300)
                break;

            plusHP = iPlusHP;
            if (curHP > 0 && playerHealth.CurHealth != curHP)
            {
                plusHP += (curHP - playerHealth.CurHealth);
            }

            //현재 체력에서 증가치가 최대치보다 커버리면 코루틴 0.1초 쉰다.
            if (playerHealth.CurHealth + plusHP > playerHealth.MaxHealth)
            {
                yield return new WaitForSeconds(0.1f);
            }
            else
                break;
        }
        // Reached either when the gain fits or when the wait limit runs out. The flags are the
        // same ones the regen, revival and level-up handlers pass.
        playerHealth.AdjustCurrentHealth(plusHP, friendData, true, false, true);



    }


    /// <summary>
    /// 플레이어 깃털
    /// </summary>
    void onPlayerFeathers(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
    {
        // Revives a character. Keys "2" and "3" set the maxima outright rather than adding to
        // them, and keys "4" and "5" are then added to current HP and MP.
        int currentCid = sfsobject.GetInt("1");
        int pcMaxHP = sfsobject.GetInt("2");
        int pcMaxMP = sfsobject.GetInt("3");
        int iplusHP = sfsobject.GetInt("4");
        int iplusMP = sfsobject.GetInt("5");

        Transform characterTransform = GetPlayerAndMultiTransform(currentCid);

        if (characterTransform == null)
        {
            return;
        }

        PlayerAnimation playerAnimation = characterTransform.GetComponent<PlayerAnimation>();
        // Only the local CharacterID takes the player Resurrection path; any other cid plays
        // AIResurrection.
        if (SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID == currentCid)
        {
            playerAnimation.Resurrection();
        }
        else
        {
            playerAnimation.AIResurrection();
        }

        PlayerHealth playerHealth = characterTransform.GetComponent<PlayerHealth>();
        CharacterStatus characterStatus = characterTransform.GetComponent<CharacterStatus>();
        // The maxima are written before UpdateStatus(false) so the rebuild uses them. The HP/MP
        // gains are applied only after that.
        characterStatus.FinalStatus.HealthPoint = pcMaxHP;
        characterStatus.FinalStatus.ManaPoint = pcMaxMP;
        playerHealth.UpdateStatus(false);
        playerHealth.AdjustCurrentHealth(iplusHP, null, true, false, true);
        playerHealth.AdjustCurrentMana(iplusMP);
    }


    /// <summary>
    /// 플레이어 HP, MP 회복
    /// 
    ///  key=1 :  cid
    ///  key=2 :  iplusHP
    ///  key=3 :  iplusMP
    ///  key=4 :  PvP 캐릭터 cid
    /// </summary>
    private void onPlayerRegenHPMP(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
    {
        int currentCid = sfsobject.GetInt("1");
        int iplusHP = sfsobject.GetInt("2");
        int iplusMP = sfsobject.GetInt("3");

        // In PvP an optional short key "4" replaces the cid from key "1". Regen only adds to
        // current HP/MP and leaves the maxima unchanged.
        if(DGType == DungeonType.PvP)
        {
            if(sfsobject.ContainsKey("4"))
                currentCid = sfsobject.GetShort("4");
        }

        Transform characterTransform = GetPlayerAndMultiTransform(currentCid);

        if (characterTransform == null)
        {
            return;
        }

        PlayerHealth playerHealth = characterTransform.GetComponent<PlayerHealth>();
        playerHealth.AdjustCurrentHealth(iplusHP, null, true, false, true);
        playerHealth.AdjustCurrentMana(iplusMP);
    }





    /// <summary>
    /// 플레이어 레벨업 소환술에서 걸림
    /// 
    ///  key=1 :  [SFSKeys.CID] = cid
    ///  key=2 :  [SFSKeys.LEVEL] = level
    ///  key=3 :  [SFSKeys.HP] = pcMaxHP
    ///  key=4 :  [SFSKeys.MP] = pcMaxMP
    ///  key=5 :  [SFSKeys.PLUS_HP] = iplusHP
    ///  key=6 :  [SFSKeys.PLUS_MP] = iplusMP
    ///  key=7 :  [SFSKeys.VIRTUAL_EXP] = virExp
    /// </summary>
    private void onResultCharLevelupInfo(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
    {
        // Key "7" is virtual exp: it is shown in the battle exp window for the local player and
        // stored on CharacterStatus for anyone else.
        int currentCid = sfsobject.GetInt("1");
        int level = sfsobject.GetInt("2");
        int pcMaxHP = sfsobject.GetInt("3");
        int pcMaxMP = sfsobject.GetInt("4");
        int iplusHP = sfsobject.GetInt("5");
        int iplusMP = sfsobject.GetInt("6");
        int virExp = sfsobject.GetInt("7");

        Transform characterTransform = GetPlayerAndMultiTransform(currentCid);
        if (characterTransform == null)
        {
            return;
        }

        CharacterStatus characterStatus = characterTransform.GetComponent<CharacterStatus>();


        // The local player re-reads its own status. Any other character first gets its exp and
        // level written to its components and then re-reads its status from FriendData.
        if (currentCid == SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID)
        {
            UIManagerBase<BattleUIManager>.Instance.m_BattleExpWindow.GainedVirtualExp = virExp;
            characterStatus.ReadStatus(true);
        }
        else
        {
            FriendData friendData = characterTransform.GetComponent<FriendData>();
            // This is fetched from the same Transform, so it is the same component as
            // characterStatus.
            CharacterStatus otherCharacterStatus = characterTransform.GetComponent<CharacterStatus>();
            otherCharacterStatus.Exp = virExp;
            friendData.CharacterLevel = level;
            characterStatus.ReadStatusFriend(friendData);
        }

        PlayerHealth playerHealth = characterTransform.GetComponent<PlayerHealth>();
        // The server's maxima are written after the status re-read, so they are the values
        // UpdateStatus(false) sees. The HP/MP gains are applied last.
        characterStatus.FinalStatus.HealthPoint = pcMaxHP;
        characterStatus.FinalStatus.ManaPoint = pcMaxMP;
        playerHealth.UpdateStatus(false);
        playerHealth.AdjustCurrentHealth(iplusHP, null, true, false, true);
        playerHealth.AdjustCurrentMana(iplusMP);
    }

    #region 몬스터 맴버

    /// <summary>
    /// 몬스터 리스트 추가
    /// </summary>
    /// <param name="trans"></param>
    public void AddMonsterList(short index, Transform trans)
    {
        // A second registration under the same index is ignored, and the first Transform stays.
        if (monsterDics.ContainsKey(index)) return;

        monsterDics.Add(index, trans);
    }

    /// <summary>
    /// 몬스터 리스트 삭제
    /// </summary>
    /// <param name="index"></param>
    public void RemoveMonsterList(short index)
    {
        if (!monsterDics.ContainsKey(index)) return;

        // Removal only forgets the index. The monster's GameObject is left alone, unlike in
        // resetMonsterList.
        monsterDics.Remove(index);

    }

    /// <summary>
    /// 몬스터 리스트
    /// 
    /// key : MonIndex, value : Trasnform
    /// </summary>
    /// <returns></returns>
    public List<Transform> GetMonsterTransformList()
    {
        // Returns a new list, so callers can change it without affecting monsterDics.
        return monsterDics.Values.ToList();
    }

    /// <summary>
    /// 몬스터 리스트에서 특정 트라스폼을 찾아
    /// 몬스터 Index값을 가져온다.
    /// </summary>
    /// <param name="trans"></param>
    /// <returns></returns>
    public short GetMonsterIndexMonsterList(Transform trans)
    {
        // Linear search by reference that returns -1 when the Transform is not registered, so
        // callers have to check for -1 before using the result.
        List<short> keys = monsterDics.Keys.ToList();

        foreach (short key in keys)
        {
            if (monsterDics[key] == trans)
            {
                return key;
            }
        }

        return -1;


    }

    /// <summary>
    /// 몬스터 트라스폼을 가져온다.
    /// 
    /// 대부분 몬스터에서 사용하므로 몬스터 인덱스로 가져온다.
    /// </summary>
    /// <param name="trans"></param>
    /// <returns></returns>
    public Transform GetMonsterIndexMonsterList(short index)
    {
        // Returns null for an unknown index. Both server handlers above skip a record on null.
        if (monsterDics.ContainsKey(index))
        {
            return monsterDics[index];
        }

        return null;
    }

    /// <summary>
    /// 몬스터 리스트 전체 리셋
    /// </summary>
    public void resetMonsterList()
    {
        if (monsterDics == null || monsterDics.Count == 0) return;

        // Keys are copied first because assigning through the indexer while enumerating the live
        // Keys collection would invalidate the enumerator.
        List<short> keys = monsterDics.Keys.ToList();

        foreach (short key in keys)
        {
            // Entries that are already destroyed are skipped. Every live registered monster's
            // GameObject is destroyed before the map is emptied.
            if (monsterDics[key] != null)
                GameObject.Destroy(monsterDics[key].gameObject);

            monsterDics[key] = null;
        }


        monsterDics.Clear();

    }

    /// <summary>
    /// 몬스터 리스트에 몬스터가 잇는지 체크
    /// </summary>
    /// <param name="trans"></param>
    /// <returns></returns>
    public bool IsMonsterList(short index)
    {
        return monsterDics.ContainsKey(index);
    }

    /// <summary>
    /// 몬스터 리스트에 몬스터가 있는지 체크
    /// </summary>
    /// <param name="trans"></param>
    /// <returns></returns>
    public bool IsMonsterList(Transform trans)
    {
        // ContainsValue scans every monster, so its cost grows with the monster count.
        return monsterDics.ContainsValue(trans);
    }
    #endregion
    #region 몬스터  AI 맴버

    /// <summary>
    /// playerIddic를 얻어 온다.
    /// </summary>
    /// <param name="playerCID"></param>
    /// <returns></returns>
    Dictionary<short, Transform> getPlayerMonsterAIDics(int playerCID)
    {
        // Creates an empty list for any cid asked about. Even read-only callers such as
        // IsMonsterAIList therefore leave an entry for that cid in playerMonsterAIDics.
        if (!playerMonsterAIDics.ContainsKey(playerCID))
        {
            playerMonsterAIDics.Add(playerCID, new Dictionary<short, Transform>());
        }

        return playerMonsterAIDics[playerCID];
    }

    /// <summary>
    /// playeriddic를 리셋 시킨다.
    /// </summary>
    /// <param name="playerCID"></param>
    void removePlayerMonsterAIDics(int playerCID)
    {
        if (!playerMonsterAIDics.ContainsKey(playerCID)) return;

        // Keys are copied for the same reason as in resetMonsterList: the loop writes through the
        // indexer.
        List<short> keys = playerMonsterAIDics[playerCID].Keys.ToList();

        foreach (short key in keys)
        {
            playerMonsterAIDics[playerCID][key] = null;
        }

        playerMonsterAIDics[playerCID].Clear();
        // The cid's entry is removed, not left empty; a later getPlayerMonsterAIDics call creates
        // a fresh one.
        playerMonsterAIDics.Remove(playerCID);
    }

    /// <summary>
    /// 몬스터 리스트 추가
    /// 
    /// list는 하나당 따라다니는 캐릭터에 대한 몹 리스트
    /// </summary>
    /// <param name="trans"></param>
    public void AddMonsterAIList(int cid, short index, Transform monTrans)
    {
        // An index already listed for this cid is not added again. Nothing here stops the same
        // index from also being listed under another cid.
        Dictionary<short, Transform> monsterAIDics = getPlayerMonsterAIDics(cid);

        if (monsterAIDics.ContainsKey(index)) return;

        monsterAIDics.Add(index, monTrans);

        Constants.Log(new object[] { "monsterAIDics.Count:", monsterAIDics.Count });
    }

    /// <summary>
    /// 몬스터 리스트 삭제
    /// </summary>
    /// <param name="index"></param>
    public void RemoveMonsterAIList(int cid, short index)
    {
        // Goes through getPlayerMonsterAIDics, so an unknown cid gains an empty entry even though
        // nothing is removed.
        Dictionary<short, Transform> monsterAIDics = getPlayerMonsterAIDics(cid);

        if (!monsterAIDics.ContainsKey(index)) return;

        monsterAIDics.Remove(index);

    }

    /// <summary>
    /// 몬스터 리스트 삭제
    /// CID 없이 index로 몬스터 리스트에서 삭제
    /// </summary>
    /// <param name="index"></param>
    public void RemoveMonsterAIList(short index)
    {
        // Only the first cid found holding the index loses it, because the loop stops at the first
        // match.
        foreach (int cid in playerMonsterAIDics.Keys.ToList())
        {
            if (playerMonsterAIDics[cid].ContainsKey(index))
            {
                playerMonsterAIDics[cid].Remove(index);
                break;
            }
        }

    }

    /// <summary>
    /// 전체 몬스터 AI 리스트 리셋
    /// </summary>
    public void RemoveAllMonsterAIList()
    {
        // Each player's list is nulled and the outer map cleared. The monsters and monsterDics are
        // left as they are.
        if (playerMonsterAIDics == null || playerMonsterAIDics.Count == 0) return;

        List<int> playerKeys = playerMonsterAIDics.Keys.ToList();


        foreach (int cid in playerKeys)
        {
            playerMonsterAIDics[cid] = null;
        }

        playerMonsterAIDics.Clear();

    }

    /// <summary>
    /// 몬스터 리스트에서 몬스터 인덱스를 가져온다.
    /// </summary>
    /// <param name="trans"></param>
    /// <returns></returns>
    public short GetMonsterIndexMonsterAIList(int cid, Transform trans)
    {
        // This call makes sure playerMonsterAIDics has an entry for cid, so the indexer below
        // cannot throw for an unknown cid. The method returns -1 when the Transform is not in that
        // list.
        Dictionary<short, Transform> monsterAIDics = getPlayerMonsterAIDics(cid);

        foreach (short index in playerMonsterAIDics[cid].Keys.ToList())
        {
            if (playerMonsterAIDics[cid][index] == trans)
            {
                return index;
            }
        }

        return -1;

    }

    /// <summary>
    /// 몬스터 리스트에서 몬스터 트래스폼을 가져온다.
    /// </summary>
    /// <param name="monsterIndex"></param>
    /// <returns></returns>
    Transform GetMonsterTransformMonsterAIList(short monsterIndex)
    {

        // Returns the first match in key order, or null when no player controls that index.
        foreach (int cid in playerMonsterAIDics.Keys.ToList())
        {
            if (playerMonsterAIDics[cid].ContainsKey(monsterIndex))
            {
                return playerMonsterAIDics[cid][monsterIndex];
            }
        }
        return null;

    }


    /// <summary>
    /// 몬스터에 있는지 체크, AI에도 있는지 체크
    /// 
    /// 결과적으로 몬스터 CID가 내 CID에 잇는지 체크
    /// </summary>
    /// <param name="cid"></param>
    /// <param name="index"></param>
    /// <returns></returns>
    public bool IsMonsterAIList(int cid, short index)
    {
        // True only when the index is listed under this cid; the lookup may create an empty list
        // for the cid.
        Dictionary<short, Transform> monsterAIDics = getPlayerMonsterAIDics(cid);

        return monsterAIDics.ContainsKey(index);
    }

    /// <summary>
    /// 몬스터 AI 리스트에 자신 캐릭터 컨트롤 컨트롤할 몬스터가 있느지 체크
    /// </summary>
    /// <param name="trans"></param>
    /// <returns></returns>
    public bool IsMyMonsterAIList(Transform trans)
    {
        // Uses the local CharacterID as the owner key.
        return IsMonsterAIList(SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID, trans);
    }

    /// <summary>
    /// 몬스터 리스트에 컨트롤 할 몬스터가 있느지 체크
    /// </summary>
    /// <param name="trans"></param>
    /// <returns></returns>
    public bool IsMonsterAIList(int cid, Transform trans)
    {
        Dictionary<short, Transform> monsterAIDics = getPlayerMonsterAIDics(cid);

        return monsterAIDics.ContainsValue(trans);

    }

    /// <summary>
    /// 플레이어 AI 몬스터 컨트롤 점검
    /// 던전 안에서 자신이 컨트롤 해야할 하고 있을 때 true
    /// 그렇지 않을 때 false
    /// </summary>
    /// <param name="monTrans"></param>
    /// <returns></returns>
    public bool IsMyPlayerAIMonsterControl(Transform monTrans)
    {
        // Outside an active dungeon every monster counts as driven by this client. Inside one,
        // only monsters in the local CharacterID's AI list count.
        if (!IsDungeonPlaying || IsMonsterAIList(SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID, monTrans))
        {
            return true;
        }

        return false;

    }
    #endregion


    #region 스테이지 변경

    /// <summary>
    /// 다음 스테이지로 변경
    /// 
    /// [SFSKeys.RESULT] = successAdded
    /// </summary>
    /// <param name="isSuccess"></param>
    /// <param name="sfsobject"></param>
    /// <param name="rCode"></param>
    private void onResultDungeonChangeStage(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
    {
        if (DGType == DungeonType.Mission)
        {
            // Mission dungeons ignore the payload and show the portal of the current zone.
            MissionZoneInfo missionZoneInfoData = missionDataInfo.GetCurrentZoneInfoData();

            missionZoneInfoData.ShowPortal();
        }
        else
        {
            Constants.Log(new object[] { "onResultDungeonChangeStage" });

            if (sfsobject.ContainsKey("1"))
            {
                float successAdded = sfsobject.GetInt("1");

                Constants.Log(new object[] { "onResultDungeonChangeStage :", successAdded });


                // Without key "1" the round does not advance. With it, the round index goes up by
                // exactly one per message, and the new value is passed to listeners.
                dungeonStageRoundIndex++;

                if (OnDungeonStageRoundChangeEvent != null)
                    OnDungeonStageRoundChangeEvent(dungeonStageRoundIndex);
            }
        }


    }

    /// <summary>
    /// 던전 끝
    /// 
    /// [SFSKeys.result] = successAdded
    /// </summary>
    /// <param name="isSuccess"></param>
    /// <param name="sfsobject"></param>
    /// <param name="rCode"></param>
    void onResultDungeonEndStage(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
    {
        Constants.Log(new object[] { "onResultDungeonEndStage" });

        if (DGType == DungeonType.Mission)
        {
            // A missing key "1" counts as success; only an explicit 0 marks the stage quest as
            // failed.
            int successAdded = 1;

            if (sfsobject.ContainsKey("1"))
            {
                successAdded = sfsobject.GetInt("1");
            }


            if (successAdded == 0)
            {
                Debug.Log("플레이어가 전부 죽은 상태!!!");
                QuestManager.Instance.IsStageQuestSuccessed = false;

            }
            else
            {

                QuestManager.Instance.IsStageQuestSuccessed = true;
            }


            QuestManager.Instance.IsFInishedStage = true;

            // An open failure window and the option UI are closed first; after that the stage is
            // cleared and the mission marked complete.
            if (UIManagerBase<ResultUIManager>.IsVisible && UIManagerBase<ResultUIManager>.Instance.m_ResultFailedWindow.IsShow)
            {
                UIManagerBase<ResultUIManager>.Instance.m_ResultFailedWindow.ShowWindow(false);
            }

            if (UIManagerBase<OptionUIManager>.IsVisible)
            {
                UIManagerBase<OptionUIManager>.ShowUI(false);
            }

            Debug.Log("미션 던전 종료!!!!!!!!!");
            StageManager.Instance.StageClear(false);
            missionDataInfo.IsComplete = true;
        }
        else
        {
            // The rewards stay 0 unless isSuccess is set, but the completion event fires either
            // way, so listeners get 0, 0, 0 on failure. Exp is read as an int and widened to
            // double.
            double rewardAddedExp = 0;
            int rewardAddedMoney = 0;
            int rewardAddedItem = 0;
            
            if (isSuccess)
            {
                int successAdded = sfsobject.GetInt("1");

                rewardAddedExp = sfsobject.GetInt("2");
                rewardAddedMoney = sfsobject.GetInt("3");
                rewardAddedItem = sfsobject.GetInt("4");

            }

            if (OnDungeonPlayerCompleteEvent != null)
                OnDungeonPlayerCompleteEvent(rewardAddedExp, rewardAddedMoney, rewardAddedItem);
        }


    }



    #endregion

    #region 멀티 데이터

    /// <summary>
    /// 멀티 캐릭터 데이터 셋팅
    /// </summary>
    /// <param name="isfs"></param>
    /// <returns></returns>
    public MultiCharacter GetMultiCharacterData(ISFSObject isfs)
    {
        // Builds a MultiCharacter from one user object, taking single values from short keys and
        // most of the battle appearance from the int array "app". Only "t" and "pi" are read
        // conditionally.
        string name = isfs.GetUtfString("n");
        float fX = isfs.GetFloat("x");
        float fY = isfs.GetFloat("y");
        float direction = isfs.GetFloat("D");
        byte petFace = isfs.GetByte("e");
        string guildName = isfs.GetUtfString("g");
        byte trialTowerChar = isfs.ContainsKey("t") ? isfs.GetByte("t") : (byte)0;
        string imgurl = isfs.GetUtfString("i");


        //[CID, JOB, HP, SP, STATE, LV, FACE, HAIR, HAIRCOLOR, 
        //EQ_W, EQ_SHD, EQ_A, 
        //C_W, C_H, C_C, C_A, 
        //(PvP 일 때만) RING_L, RING_R, EARRING_L, EARRING_R,
        //SID1, SID2, SID3, SID4]
        int[] charBattleInfoArray = isfs.GetIntArray("app");


        DCharBattleInfo charBattleInfo = new DCharBattleInfo();

        MultiCharacter multiChar = new MultiCharacter();
        multiChar.CharBattleInfo = charBattleInfo;

        // arrayIndex walks "app" in a fixed order: 20 ints outside PvP and 24 in PvP, where four
        // accessory slots sit between the costume armor and sid1. If the sender's layout does not
        // match DGType, every later field shifts.
        int arrayIndex = 0;
        charBattleInfo.cid = charBattleInfoArray[arrayIndex++];
        // job, level and hair_color are cast to byte, so only their low 8 bits are kept.
        charBattleInfo.job = (byte)charBattleInfoArray[arrayIndex++];

        // The "pi" block reads other keys and does not move arrayIndex, so placing it between job
        // and HP does not disturb the array walk.
        if (isfs.ContainsKey("pi"))
        {
            multiChar.CharIndex = isfs.GetInt("pi");

            Constants.Log(new object[] { "pi : ", multiChar.CharIndex });

            multiChar.RankPoint = isfs.GetInt("r");
            multiChar.AttackInt = isfs.GetInt("a");
            multiChar.DefenseInt = isfs.GetInt("de");
        }

        multiChar.HP = charBattleInfoArray[arrayIndex++];
        multiChar.SP = charBattleInfoArray[arrayIndex++];
        multiChar.STATE = charBattleInfoArray[arrayIndex++];

        charBattleInfo.level = (byte)charBattleInfoArray[arrayIndex++];
        charBattleInfo.face = charBattleInfoArray[arrayIndex++];
        charBattleInfo.hair = charBattleInfoArray[arrayIndex++];
        charBattleInfo.hair_color = (byte)charBattleInfoArray[arrayIndex++];
        charBattleInfo.weapon = charBattleInfoArray[arrayIndex++];
        charBattleInfo.shield = charBattleInfoArray[arrayIndex++];
        charBattleInfo.armor = charBattleInfoArray[arrayIndex++];
        charBattleInfo.c_weapon = charBattleInfoArray[arrayIndex++];
        charBattleInfo.c_helmet = charBattleInfoArray[arrayIndex++];
        charBattleInfo.c_cape = charBattleInfoArray[arrayIndex++];
        charBattleInfo.c_armor = charBattleInfoArray[arrayIndex++];

        if (DGType == DungeonType.PvP)
        {
            charBattleInfo.ring_0 = charBattleInfoArray[arrayIndex++];
            charBattleInfo.ring_1 = charBattleInfoArray[arrayIndex++];
            charBattleInfo.earring_0 = charBattleInfoArray[arrayIndex++];
            charBattleInfo.earring_1 = charBattleInfoArray[arrayIndex++];
        }

        charBattleInfo.sid1 = charBattleInfoArray[arrayIndex++];
        charBattleInfo.sid2 = charBattleInfoArray[arrayIndex++];
        charBattleInfo.sid3 = charBattleInfoArray[arrayIndex++];
        charBattleInfo.sid4 = charBattleInfoArray[arrayIndex++];
        charBattleInfo.name = name;
        charBattleInfo.GuildName = guildName;
        charBattleInfo.trial_tower_char = trialTowerChar;

        multiChar.ImgURL = imgurl;

        multiChar.fX = fX;
        multiChar.fY = fY;
        multiChar.DIR = direction;

        //pet데이터
        short[] charPetData = isfs.GetShortArray("petapp");

        // 펫 데이터 셋팅 하기
        charBattleInfo.SetPetData(charPetData);

        return multiChar;
    }

    /// <summary>
    /// 멀티 캐릭터 데이터들 셋팅
    /// </summary>
    /// <param name="sfsArray"></param>
    public void SetMultiCharacterDatas(ISFSArray sfsArray, bool isPlayerMine = false)
    {
        // Entries whose cid is already present are skipped, so the first data for a cid is kept.
        // With isPlayerMine set, the local CharacterID is never added.
        for (int i = 0; i < sfsArray.Count; i++)
        {
            ISFSObject isfs = sfsArray.GetSFSObject(i);

            MultiCharacter multiChar = GetMultiCharacterData(isfs);

            if (!multiCharDatas.ContainsKey(multiChar.CharBattleInfo.cid))
            {
                if (isPlayerMine)
                {
                    if (multiChar.CharBattleInfo.cid != SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID)
                    {
                        multiCharDatas.Add(multiChar.CharBattleInfo.cid, multiChar);
                    }
                }
                else
                {
                    multiCharDatas.Add(multiChar.CharBattleInfo.cid, multiChar);
                }
            }
        }
    }


    /// <summary>
    /// 멀티 플레이어에 해당 유저가 같은 던전으로 입장해 있는지 체크
    /// </summary>
    /// <param name="characterName"></param>
    /// <returns></returns>
    public bool isDungeonPlayerMultiInMultiCharacter(string characterName)
    {
        // Compares against the name on FriendData, and entries without FriendData are skipped.
        // Matching is exact string equality.
        List<int> keys = multiCharDatas.Keys.ToList();

        foreach (int key in keys)
        {
            if (multiCharDatas[key].FriendData == null)
            {
                continue;
            }
            if (multiCharDatas[key].FriendData.CharacterName == characterName)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 멀티 캐릭터 데이터
    /// </summary>
    /// <param name="cid"></param>
    public MultiCharacter GetMultiCharacterData(int cid)
    {
        if (!multiCharDatas.ContainsKey(cid))
        {
            return null;
        }

        return multiCharDatas[cid];
    }

    /// <summary>
    /// transfom으로 cid 가져오기
    /// </summary>
    /// <param name="cidTrans"></param>
    /// <returns></returns>
    public int GetMultiCharacterTransform(Transform cidTrans)
    {
        // Reverse lookup by FriendData's Transform that returns -1 when no other player matches.
        List<int> keys = multiCharDatas.Keys.ToList();

        foreach (int key in keys)
        {
            if (multiCharDatas[key].FriendData == null)
            {
                continue;
            }
            if (multiCharDatas[key].FriendData.transform == cidTrans)
            {
                return key;
            }
        }

        return -1;
    }


    /// <summary>
    /// 플레이어 cid 가져오기
    /// </summary>
    public int GetPlayerAndMultiCID(Transform cidTrans)
    {
        // The local player's cid is its tag member index in PvP and CharacterID elsewhere. Any
        // other Transform goes through the reverse lookup and can give -1.
        if (playerTransfrom == cidTrans)
        {
            if (DGType == DungeonType.PvP)
            {
                return PlayerPvPTagCharInfo.CharIndex;
            }
            else
                return SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID;
        }
        else
            return GetMultiCharacterTransform(cidTrans);


    }

    /// <summary>
    /// trans로 transform가져오기
    /// </summary>
    /// <param name="cid"></param>
    /// <returns></returns>
    public Transform GetPlayerAndMultiTransform(int cid)
    {
        // In PvP the local player is matched by PlayerPvPTagCharInfo.CharIndex and returned as
        // CharacterManager.Instance.PlayerTransform; elsewhere it is matched by CharacterID and
        // returned as playerTransfrom. The result is null for an unknown cid or when mMulti is
        // null.
        if (DGType == DungeonType.PvP)
        {
            if (cid == PlayerPvPTagCharInfo.CharIndex)
                return CharacterManager.Instance.PlayerTransform;
        }
        else
        {
            if (cid == SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID)
                return playerTransfrom;
        }

        MultiCharacter multiCharcter = GetMultiCharacterData(cid);

        if (multiCharcter == null) return null;

        if (multiCharcter.mMulti == null) return null;

        return multiCharcter.mMulti.transform;
    }

    /// <summary>
    /// transform을 가져온다.
    /// </summary>
    /// <param name="result"></param>
    /// <returns></returns>
    public List<Transform> GetAlivePlayerAndMultiTransform()
    {
        List<Transform> liTrans = new List<Transform>();

        // The local player comes first, then other players in key order, skipping entries without
        // FriendData or whose PlayerHealth reports IsDie.
        if (!playerTransfrom.GetComponent<PlayerHealth>().IsDie)
        {
            liTrans.Add(playerTransfrom);
        }

        List<int> keys = multiCharDatas.Keys.ToList();

        foreach (int key in keys)
        {
            if (multiCharDatas[key].FriendData == null)
            {
                continue;
            }

            if (multiCharDatas[key].FriendData.GetComponent<PlayerHealth>().IsDie)
                continue;

            liTrans.Add(multiCharDatas[key].FriendData.transform);

        }

        return liTrans;
    }

    /// <summary>
    /// 멀티 캐릭터들을 무한대 씬 이동에도 파괴 되지 않게 한다.
    /// </summary>
    public void SetMultiCharacterDontDestroyOnLoad()
    {
        List<int> keys = multiCharDatas.Keys.ToList();

        foreach (int key in keys)
        {
            if (multiCharDatas[key].FriendData != null)
            {
                // Only characters that have FriendData are kept across scene loads.
                GameObject.DontDestroyOnLoad(multiCharDatas[key].FriendData.gameObject);
            }
        }

    }

    /// <summary>
    /// 멀티 캐릭터들을 gravity 루틴에 빠지지 않게 한다.
    /// </summary>
    public void SetMultiCharactersIgnoreGravity(bool isActive)
    {
        List<int> keys = multiCharDatas.Keys.ToList();

        foreach (int key in keys)
        {
            if (multiCharDatas[key].FriendData != null)
            {
                // Each character with FriendData gets IgnoreGravity set to isActive on its
                // PlayerMovement.
                multiCharDatas[key].FriendData.GetComponent<PlayerMovement>().IgnoreGravity = isActive;
            }
        }
    }

    #endregion


    #region pvp마다 사용되는 캐릭터 정보

    /// <summary>
    /// pvp에 입정한 플레이어들의 정보를 셋팅 한다.
    /// </summary>
    /// <param name="splitsIndexUsers"></param>
    public void SetPvPTagCharData(string[] splitsIndexUsers)
    {
        // Entry i becomes a team main when i % UserMaxCount is 0, and the entries after it join
        // that team. With UserMaxCount 3, "10,11,12,20,21,22" gives team 10 with room indexes 1 to
        // 3 and team 20 with room indexes 4 to 6.
        if (splitsIndexUsers == null || splitsIndexUsers.Length == 0) return;

        int currentMainCid = 0;

        for (int i = 0; i < splitsIndexUsers.Length; i++)
        {
            //유저 맥스 숫자로 나눈 나머지가 0번이면 메인
            bool isMain = i % UserMaxCount == 0 ? true : false;

            // The room index is i + 1, so it is 1-based and keeps counting across teams rather
            // than restarting per team.
            int userPlayRoomIndex = i + 1;
            // int.Parse throws on a non-numeric entry, which stops the rest of the list from being
            // read.
            int playerCharacterIndex = int.Parse(splitsIndexUsers[i]);

            // 룸 0번 여부 설정
            if (isMain)
            {
                currentMainCid = playerCharacterIndex;

                //pvp주인인 캐릭터 저장소를 생성
                if (!pvpTagCharInfoTeams.ContainsKey(currentMainCid))
                    pvpTagCharInfoTeams.Add(currentMainCid, new Dictionary<int, PvPTagCharInfo>());
            }


            // A main entry that parses to 0 leaves currentMainCid at 0, so that team's members are
            // dropped too.
            if (currentMainCid == 0) continue;


            // A repeated room index under the same main is logged and skipped, so the first entry
            // stays; this can happen when the same list is passed again.
            if (pvpTagCharInfoTeams[currentMainCid].ContainsKey(userPlayRoomIndex))
            {
                Constants.LogError(new object[] { "ERROR!! MultiDungeonManager.SetPvPTagCharData" });
                continue;
            }
            else
                pvpTagCharInfoTeams[currentMainCid].Add(userPlayRoomIndex, new PvPTagCharInfo(currentMainCid, (short)userPlayRoomIndex, playerCharacterIndex, currentMainCid == playerCharacterIndex));

        }
    }


    /// <summary>
    /// 메인 캐릭터에 매칭된 캐릭터들 리스트 가져오기
    /// </summary>
    /// <param name="mainCid"></param>
    /// <returns></returns>
    public List<PvPTagCharInfo> GetPvPTagCharInfosforMainCid(int mainCid)
    {
        if (!pvpTagCharInfoTeams.ContainsKey(mainCid))
        {
            return null;
        }
        // Returns null for any cid that is not a team main; otherwise returns a new list of that
        // team's members.
        return pvpTagCharInfoTeams[mainCid].Values.ToList<PvPTagCharInfo>();
    }

    /// <summary>
    /// 자신의 태그팀을 제외한 상대팀 정보 가져오기
    /// </summary>
    /// <param name="mainCid"></param>
    /// <returns></returns>
    public List<PvPTagCharInfo> GetPvPTagCharInfoOthersforMainCid(int mainCid)
    {
        // Collects the members of every team other than mainCid's into one list. The list is empty
        // when only that team exists.
        List<PvPTagCharInfo> otherTeams = new List<PvPTagCharInfo>();

        List<int> teamLeaders = pvpTagCharInfoTeams.Keys.ToList();

        foreach (int teamLeaderCid in teamLeaders)
        {
            if (mainCid == teamLeaderCid) continue;

            List<int> eachTeamMembers = pvpTagCharInfoTeams[teamLeaderCid].Keys.ToList();

            foreach (int userPlayRoomIndex in eachTeamMembers)
            {
                otherTeams.Add(pvpTagCharInfoTeams[teamLeaderCid][userPlayRoomIndex]);
            }
        }

        return otherTeams;
    }



    #endregion








}
