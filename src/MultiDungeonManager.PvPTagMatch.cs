/*
 * Keeps the tag-match roster, a table of teams keyed by each team's main character ID that holds
 * each team's characters by char index, and answers lookups on it: the active character, the main
 * character, the opposing team, or all entries. Server responses drive the changes. A tag swap
 * response flips the active flag and moves the incoming character into the outgoing one's place;
 * for the local team it also hands over input and camera, and for every swap it rebuilds the pet.
 * The same part of the manager builds and tears down the placeholder objects for remote players,
 * parses the event dungeon list and chat invites, and sends and handles mission fork and zone
 * portal requests, where a zone response loads the next scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using Multi.Object;
using Sfs2X.Util;
using Sfs2X.Entities;
using System.Linq;

public partial class MultiDungeonManager : NonCreateSingleton<MultiDungeonManager> {

    //pvp

    /// <summary>
    /// active인 char의 PvPTagCharInfo 리스트를 받는다.
    /// </summary>
    public List<PvPTagCharInfo> GetPvPTagCharInfoActives()
    {
        // Walks every team and every char index over key snapshots, collecting each entry whose
        // IsActive is set in dictionary order; with no teams loaded the list comes back empty.
        List<PvPTagCharInfo> result = new List<PvPTagCharInfo>();
        foreach (int team in pvpTagCharInfoTeams.Keys.ToList())
        {
            foreach (int charIndex in pvpTagCharInfoTeams[team].Keys.ToList())
            {
                if (pvpTagCharInfoTeams[team][charIndex].IsActive)
                {
                    result.Add(pvpTagCharInfoTeams[team][charIndex]);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// mainCid = key팀을 제외한 active인 char의 PvPTagCharInfo 리스트를 받는다.
    /// </summary>
    public List<PvPTagCharInfo> GetPvPTagCharInfoActiveOthersforMainCid(int mainCid)
    {
        List<PvPTagCharInfo> result = new List<PvPTagCharInfo>();
        foreach (int team in pvpTagCharInfoTeams.Keys.ToList())
        {
            // The team keyed by mainCid is skipped, so only other teams' active characters remain;
            // an unknown mainCid skips nothing and every team's active entries are returned.
            if (mainCid == team) continue;
            foreach (int charIndex in pvpTagCharInfoTeams[team].Keys.ToList())
            {
                if (pvpTagCharInfoTeams[team][charIndex].IsActive)
                {
                    result.Add(pvpTagCharInfoTeams[team][charIndex]);
                }
            }
        }
        return result;
    }


    /// <summary>
    /// mainCid팀의 main char를 받는다. 없다면 null
    /// </summary>
    public PvPTagCharInfo GetPvPTagCharInfoforMainCid(int mainCid)
    {
        if (!pvpTagCharInfoTeams.ContainsKey(mainCid)) return null;

        // Returns the first entry with IsMain set in enumeration order; if a team held two, the
        // later one would never be returned.
        foreach (int indexs in pvpTagCharInfoTeams[mainCid].Keys.ToList())
        {
            if (pvpTagCharInfoTeams[mainCid][indexs].IsMain == true) return pvpTagCharInfoTeams[mainCid][indexs];
        }
        return null;
    }

    /// <summary>
    /// 모든 팀의 main char 리스트를 받는다.
    /// </summary>
    public List<PvPTagCharInfo> GetMainPvPTagCharInfos()
    {
        // A team adds one entry here only if exactly one of its members has IsMain set; a team
        // with none adds nothing and a team with several adds all of them.
        List<PvPTagCharInfo> result = new List<PvPTagCharInfo>();
        foreach (int team in pvpTagCharInfoTeams.Keys.ToList())
        {
            foreach (int indexs in pvpTagCharInfoTeams[team].Keys.ToList())
            {
                if (pvpTagCharInfoTeams[team][indexs].IsMain == true)
                {
                    result.Add(pvpTagCharInfoTeams[team][indexs]);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// mainCid팀에서 cid로 char를 받는다. 없다면 null
    /// </summary>
    public PvPTagCharInfo GetPvPTagCharInfoforMainCidCid(int mainCid,int cid)
    {
        if (!pvpTagCharInfoTeams.ContainsKey(mainCid)) return null;

        // Matches on the entry's Cid field rather than on the dictionary key, so this is a linear
        // scan of the one team.
        foreach (int indexs in pvpTagCharInfoTeams[mainCid].Keys.ToList())
        {
            if (cid == pvpTagCharInfoTeams[mainCid][indexs].Cid) return pvpTagCharInfoTeams[mainCid][indexs];
        }
        return null;
    }



    /// <summary>
    /// 모든 char에서 charindex로 해당 값을 받는다. 없다면 null
    /// </summary>
    public PvPTagCharInfo GetPvPTagCharInfoforCIndex(int cIndex)
    {
        // Char indexes are searched across all teams and the first hit wins, so if two teams
        // shared an index the result would depend on enumeration order; the two-argument overload
        // below checks one team only.
        foreach (int team in pvpTagCharInfoTeams.Keys.ToList())
        {
            foreach (int charIndex in pvpTagCharInfoTeams[team].Keys.ToList())
            {
                if (charIndex == cIndex) return pvpTagCharInfoTeams[team][charIndex];
            }
        }
        return null;
    }

    /// <summary>
    /// Direct two-level lookup; a missing team or a missing char index yields null instead of
    /// throwing KeyNotFoundException.
    /// </summary>
    public PvPTagCharInfo GetPvPTagCharInfoforCIndex(int mainCid,int charIndex)
    {
        if (!pvpTagCharInfoTeams.ContainsKey(mainCid)) return null;
        if (!pvpTagCharInfoTeams[mainCid].ContainsKey(charIndex)) return null;
        return pvpTagCharInfoTeams[mainCid][charIndex];
    }


    /// <summary>
    /// 주어진 MainCid로 active인 char를 알려준다,없다면 null
    /// </summary>
    public PvPTagCharInfo GetPvPTagCharInfoActive(int MainCid)
    {
        if (!pvpTagCharInfoTeams.ContainsKey(MainCid)) return null;

        // After SetChangeActivePvPTagchar has run on this team, at most one entry is active, so
        // this returns that one.
        foreach (int charIndex in pvpTagCharInfoTeams[MainCid].Keys.ToList())
        {
            if (pvpTagCharInfoTeams[MainCid][charIndex].IsActive) return pvpTagCharInfoTeams[MainCid][charIndex];
        }
        return null;
    }

    /// <summary>
    /// main으로 올라온 pvptag 팀에 있는 항목을 찾아본다 ,입력한 index는 abled를 active 나머지는 disable상태로
    /// </summary>
    public void SetChangeActivePvPTagchar(int MainCid, int activeCharIndex)
    {
        if (!pvpTagCharInfoTeams.ContainsKey(MainCid)) { return; }

        // Every entry in the team is written, so afterwards at most one is active; an
        // activeCharIndex not in the team leaves the whole team inactive.
        foreach (int charIndex in pvpTagCharInfoTeams[MainCid].Keys.ToList())
        {
            if (charIndex == activeCharIndex) pvpTagCharInfoTeams[MainCid][charIndex].IsActive = true;
            else pvpTagCharInfoTeams[MainCid][charIndex].IsActive = false;
        }
    }

    /// <summary>
    /// 모든 char의 PvPTagCharInfo 리스트를 받는다.
    /// </summary>
    public List<PvPTagCharInfo> GetPvPTagCharInfoAll()
    {
        List<PvPTagCharInfo> result = new List<PvPTagCharInfo>();
        foreach (int team in pvpTagCharInfoTeams.Keys.ToList())
        {
            foreach (int charIndex in pvpTagCharInfoTeams[team].Keys.ToList())
            {
                result.Add(pvpTagCharInfoTeams[team][charIndex]);
            }
        }
        return result;
    }

    /// <summary>
    /// Returns the first team key that is not the local character's ID, or -1 when the table is
    /// empty or holds only that ID; with two teams this is the opponent's main cid.
    /// </summary>
    public int GetOppMainCid()
    {
        foreach (int mainCid in pvpTagCharInfoTeams.Keys)
        {
            if (mainCid == SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID) continue;
            return mainCid;
        }
        return -1;
    }

    /// <summary>
    /// mainCid팀에서 IsMain 값이 isMain과 같은 char의 charIndex를 찾아낸다. 없다면 -1
    /// </summary>
    public int GetPvPTagInfoForCharIndex(int mainCid, bool isMain)
    {
        // An unknown team and a team with no entry matching isMain both give -1; with isMain false
        // this returns the first non-main char index in enumeration order.
        if (pvpTagCharInfoTeams.ContainsKey(mainCid))
        {
            foreach (int charIndex in pvpTagCharInfoTeams[mainCid].Keys.ToList())
            {
                if (pvpTagCharInfoTeams[mainCid][charIndex].IsMain == isMain)
                {
                    return charIndex;
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// Same test as above but collects every matching char index, e.g. all non-main tag members
    /// when isMain is false; an unknown team gives an empty list.
    /// </summary>
    public List<int> GetPvPTagInfoForCharIndexList(int mainCid, bool isMain)
    {
        List<int> result = new List<int>();
        if (pvpTagCharInfoTeams.ContainsKey(mainCid))
        {
            foreach (int charIndex in pvpTagCharInfoTeams[mainCid].Keys.ToList())
            {
                if (pvpTagCharInfoTeams[mainCid][charIndex].IsMain == isMain)
                {
                    result.Add(charIndex);
                }
            }
        }
        return result;
    }

    public void SetActivePvPTagInfosPause(bool isStop)
    {
        // Only applies while a PvP dungeon is playing; in any other state the call does nothing.
        if (!IsDungeonPlaying || DGType != DungeonType.PvP) return;

        List<PvPTagCharInfo> pvpTagCharInfoActives = GetPvPTagCharInfoActives();

        foreach (PvPTagCharInfo charInfo in pvpTagCharInfoActives)
        {
            Transform playeroff = GetPlayerAndMultiTransform(charInfo.CharIndex);
            // isStop true makes each active character uncontrollable and false restores control;
            // inactive tag members are not touched.
            playeroff.GetComponent<PlayerMovement>().isControllable = !isStop;
        }
    }

    public void DestroyAllPvPTagCharInfo()
    {
        if (pvpTagCharInfoTeams == null) return;
        // Key lists are snapshots, which is what lets entries be removed from both dictionaries
        // inside these loops without breaking enumeration.
        foreach (int mainCid in pvpTagCharInfoTeams.Keys.ToList())
        {
            foreach (short charIndex in pvpTagCharInfoTeams[mainCid].Keys.ToList())
            {
                pvpTagCharInfoTeams[mainCid][charIndex] = null;
                pvpTagCharInfoTeams[mainCid].Remove(charIndex);
            }
            pvpTagCharInfoTeams[mainCid].Clear();
            pvpTagCharInfoTeams.Remove(mainCid);
        }
        // After the loops the table is empty but still allocated, so later lookups return null, -1
        // or empty lists rather than throwing.
        pvpTagCharInfoTeams.Clear();
    }



    //PvPTag char 변경요청
    public void SendChangePvPTagChar()
    {
        // Passes no callback and no payload, so the roster is not changed here.
        Protocol.REQUEST_CHANGE_PVPTAG_CHAR.Send(null);
    }

    void onRequestChangePvPTagChar(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
    {
        // A failed response is ignored; nothing in the roster or the scene changes.
        if (isSuccess)
        {
            int mainCid = sfsobject.GetInt(SFSWordNetTable.word_1);
            bool isResuscitation = sfsobject.GetBool(SFSWordNetTable.word_2);
            short charIndex =
            sfsobject.GetShort(SFSWordNetTable.word_4);


            //charIndex1에서  charIndex2로 변경한다.
            PvPTagCharInfo pvpTagCharInfo = GetPvPTagCharInfoActive(mainCid);
            // pvpTagCharInfo is read before SetChangeActivePvPTagchar runs, so it still names the
            // outgoing character; from and to are then looked up by char index.
            Transform from = getTransfromPlayerCID(pvpTagCharInfo.CharIndex);
            Transform to = getTransfromPlayerCID(charIndex);


            to.GetComponent<PlayerMulti>().ResetData();
            from.GetComponent<PlayerMulti>().ResetData();



            // Briefly parenting to the outgoing character lets localPosition and localRotation be
            // set in its space: the incoming one ends 0.02 local units above it along its up axis
            // with its rotation, and reparenting to its old parent keeps that world pose because
            // the parent setter preserves world position.
            Transform baseTr = from;
            to.parent = baseTr;
            to.localPosition = new Vector3(0, 0.02f, 0);
            to.localRotation = Quaternion.identity;
            to.parent = baseTr.parent;

            //기존 on인 케릭 회수
            from.position = new Vector3(-5000, -5000, -5000);
            // The outgoing character stays in the scene at the far-off point set above with its
            // rotation reset; it is hidden by distance, not deactivated.
            from.localRotation = Quaternion.identity;

            // Must come after the outgoing entry was captured and before
            // ActivePlayerPvPTagCharInfo is read below, which relies on the new character already
            // being active.
            SetChangeActivePvPTagchar(mainCid, charIndex);

            // Input, camera and combo handover happen only when the swapping team is the local
            // player's.
            if (mainCid == SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID)
            {
                PlayerInput fromInput = from.GetComponent<PlayerInput>();
                PlayerInput toInput = to.GetComponent<PlayerInput>();

                // The outgoing body switches to queued movement and the incoming one takes the
                // joystick, so only one character answers the local stick.
                fromInput.eInputType = PlayerInput.InputType.MoveQueue;
                toInput.eInputType = PlayerInput.InputType.JoystickForPlayer;

                mPlayerFllowCamera.Target = to;

                CharacterManager.Instance.playerInput = toInput;

                this.ActivePlayerPvPTagCharInfo = GetPvPTagCharInfoActive(mainCid);

                from.GetComponent<ChainComboAnimation>().ResetCombo(true);
                to.GetComponent<ChainComboAnimation>().ResetCombo(true);
            }

            bool isPlayCharMovie = mainCid == SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID;


            // isPlayCharMovie is true only for the local team's swap; isResuscitation is passed on
            // as the server sent it.
            if (OnTagMatchChangeCharacter != null) OnTagMatchChangeCharacter(isPlayCharMovie, isResuscitation);

            // The outgoing character's pet is removed on every swap; the new pet's index comes
            // from the local PetManager when the incoming char index is the local player's tag
            // character, otherwise from that remote character's battle info.
            DestroyPetPvPTagMatch(pvpTagCharInfo);
            if (PlayerPvPTagCharInfo.CharIndex == charIndex)//원래 player의 PetPvPTagMatch 를 만든다.
            {
                CreatePetPvPTagMatch(charIndex, PetManager.Instance.SelectedPetIndex, false);
            }
            else//multiPetPvpTagMatch create한다,
            {
                MultiCharacter multiCharacter = GetMultiCharacterData(charIndex);
                CreatePetPvPTagMatch(charIndex, multiCharacter.CharBattleInfo.SelectedPetIndex, false);
            }
        }
    }

    /// <summary>
    /// Request LeftTime
    /// </summary>
    public void SendCheckLeftTime()
    {
        // No request is sent before a dungeon starts or after it has ended.
        if (DGState == DungeonState.None || DGState == DungeonState.DungeonPlayingEnd) return;

        Protocol.REQUEST_CHECK_LEFTTIME.Send(null);
    }
    void onRequestCheckLeftTime(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
    {
        if (isSuccess)
        {
            // The remaining time arrives as a long and is forwarded unchanged to
            // OnTagMatchLeftTime; failed responses raise nothing.
            long leftTime = sfsobject.GetLong(SFSWordNetTable.word_1);
            if (OnTagMatchLeftTime != null) OnTagMatchLeftTime(leftTime);
        }
    }



    /// <summary>
    /// 첫 spawn시 CreateMultPlayerGo 처리 시킨다.
    /// </summary>
    public void CreateMultiPlayerGoAllPvPTagMatch()
    {
        // Every remote entry gets its placeholder at once (isNowCreate true, so no delay) at the
        // default start position; the local tag character is skipped, and entries that already
        // have FriendData return early inside CreateMultiPlayerEmptyGO.
        foreach (int charIndex in multiCharDatas.Keys.ToList())
        {
            if (charIndex == PlayerPvPTagCharInfo.CharIndex) continue;
            CreateMultiPlayerEmptyGO(multiCharDatas[charIndex], true);
        }
    }

    private void SetPositionMultiPlayerGOAll(Vector3 charRotate = default(Vector3), bool bWidth = true)
    {
        // With no remote characters there is nothing to place.
        if (multiCharDatas.Count == 0) return;
        // A zero vector is not a usable look direction, so the default, or an explicit zero,
        // becomes forward.
        if (charRotate == default(Vector3)) charRotate = Vector3.forward;
        // The local character ID is added and the keys are sorted ascending, the same ordering
        // CreateMultiPlayerGOAll uses.
        List<int> sortedPosKeys = multiCharDatas.Keys.ToList();
        sortedPosKeys.Add(SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID);



        sortedPosKeys.Sort((a, b) =>
        {
            if (a > b) return 1;
            else if (a < b) return -1;
            else return 0;
        });

        // The correction is (1 - n) / n along the chosen axis, where n counts the local ID too;
        // e.g. three characters give -0.667.
        float correctionX = bWidth ? (1f - (float)sortedPosKeys.Count) / (float)sortedPosKeys.Count : 0;
        float correctionZ = bWidth ? 0 : (1f - (float)sortedPosKeys.Count) / (float)sortedPosKeys.Count;
        Vector3 recordPos = new Vector3(playerTransfrom.localPosition.x + correctionX, playerTransfrom.localPosition.y, playerTransfrom.localPosition.z + correctionZ);
        int iPlusPosXZ = 0;
        int iPluseposZ = 0;
        foreach (int charIndex in sortedPosKeys)
        {
            // Each remote placeholder is moved onto the player's own local position and turned to
            // face charRotate, so all of them stack on the player.
            if (charIndex == SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID) continue;

            MultiCharacter mt = GetMultiCharacterData(charIndex);

            if (mt != null && mt.FriendData != null)
            {
                mt.FriendData.transform.localPosition = playerTransfrom.localPosition;
                mt.FriendData.transform.localRotation = Quaternion.LookRotation(charRotate);

                mt.FriendData.transform.localRotation = Quaternion.LookRotation(charRotate);
            }

            if (bWidth) iPlusPosXZ++;
            else iPluseposZ++;
        }

        // A second pass clears each character's queued movement and resets its multi state, so
        // movement queued before the teleport is dropped; keys with no multi data or no FriendData
        // are skipped.
        foreach (int charIndex in sortedPosKeys)
        {
            MultiCharacter mt = GetMultiCharacterData(charIndex);
            if (mt != null && mt.FriendData != null)
            {
                mt.mMulti.transform.GetComponent<PlayerInput>().ClearMoveQueueData();
                mt.mMulti.transform.GetComponent<PlayerMulti>().ResetData();
            }
        }
    }

    /// <summary>
    /// 멀티 플레이어 생성시 위치 셋팅을 던전 입장시와 마을저장 입장시가 달라서 로직 다시 손봄
    /// </summary>
    public void CreateMultiPlayerGOAll1()
    {
        if (multiCharDatas.Count == 0) return;
        List<int> sortedPosKeys = multiCharDatas.Keys.ToList();
        // Every remote placeholder starts at the player's current local position with no spread;
        // the local ID is skipped if it appears among the keys.
        Vector3 recordPos = new Vector3(playerTransfrom.localPosition.x, playerTransfrom.localPosition.y, playerTransfrom.localPosition.z);
        foreach (int charIndex in sortedPosKeys)
        {
            if (charIndex != SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID)
            {
                CreateMultiPlayerEmptyGO(multiCharDatas[charIndex], true, new Vector3(recordPos.x, recordPos.y, recordPos.z));
            }
        }
    }

    /// <summary>
    /// 첫 spawn시 CreateMultPlayerGo 처리 시킨다.
    /// </summary>
    public void CreateMultiPlayerGOAll()
    {
        if (multiCharDatas.Count == 0) return;
        List<int> sortedPosKeys = multiCharDatas.Keys.ToList();
        // Sorting the local ID in with the remote ones gives every character a fixed slot by
        // ascending ID, one unit apart along x.
        sortedPosKeys.Add(SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID);

        sortedPosKeys.Sort((a, b) =>
        {
            if (a > b) return 1;
            else if (a < b) return -1;
            else return 0;
        });

        // Worked example: three characters and player x = 0 give correctionX = -2/3, so the slots
        // are x = -0.667, 0.333 and 1.333 in ascending ID order.
        float correctionX = (1f - (float)sortedPosKeys.Count) / (float)sortedPosKeys.Count;
        Vector3 recordPos = new Vector3(playerTransfrom.localPosition.x + correctionX, playerTransfrom.localPosition.y, playerTransfrom.localPosition.z);
        int iPlayerPos = 0;
        foreach (int charIndex in sortedPosKeys)
        {
            // The local player is moved into its slot and faced forward; each remote character is
            // created at its slot immediately.
            if (charIndex == SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID)
            {
                playerTransfrom.localPosition = new Vector3(recordPos.x + iPlayerPos, recordPos.y, recordPos.z);
                playerTransfrom.localRotation = Quaternion.LookRotation(Vector3.forward);
            }
            else
            {
                CreateMultiPlayerEmptyGO(multiCharDatas[charIndex], true, new Vector3(recordPos.x + iPlayerPos, recordPos.y, recordPos.z));
            }
            // The slot counter also advances for the local player, so no remote slot lands on its
            // position.
            iPlayerPos++;
        }
    }

    /// <summary>
    /// 멀티DB정보로 가상의 GameObject를 만들고 MultiChar데이터를 보관한다.
    /// </summary>
    public void CreateMultiPlayerEmptyGO(MultiCharacter mtCharacter, bool isNowCreate = false, Vector3 startV3 = default(Vector3))
    {
        // Returning early when FriendData is already set makes repeat calls harmless for
        // characters that have a placeholder.
        if (mtCharacter.FriendData != null) return; //null이 아니라면 만들 필요가 없다 .

        FriendData friendData;
        GameObject friendObj;

        // Creates the object at startV3 facing forward; the emoticon and name displays on mMulti
        // are hidden right after.
        CharacterManager.Instance.CreateMultiPlayer(out friendData, out friendObj, startV3, Quaternion.LookRotation(Vector3.forward), "Multi Player2", false);
        mtCharacter.FriendData = friendData;
        mtCharacter.mMulti.SetActiveEmoticonGO(false);
        mtCharacter.mMulti.SetActiveCharNameGO(false);

        // Battle info is applied before the coroutine below starts, so it is in place when
        // CreateMultiPlayerNexting receives FriendData.
        friendData.SettingBattleInfo(mtCharacter.CharBattleInfo); //밖에서  friendData에 fullsetting 을 시킨다 .

        // Finishing in a coroutine allows the optional delay; the tag passed here overrides the
        // coroutine's default.
        StartCoroutine(CreateMultiPlayerExtend(mtCharacter, mtCharacter.mMulti, isNowCreate, "Multi Player2"));
    }
    IEnumerator CreateMultiPlayerExtend(MultiCharacter mtCharacter, PlayerMulti multi, bool isNowCreate, string tag = "Multi Player")
    {
        // Without isNowCreate the final step waits 1.3 seconds of scaled game time.
        if (!isNowCreate)
        {
            yield return new WaitForSeconds(1.3f);
            /*소환 게이지 차는 시간*/
        }

        // Only the MultiCharacter itself is null-checked; multi is the reference captured when the
        // coroutine started, while FriendData is read after the wait.
        if (mtCharacter != null) CharacterManager.Instance.CreateMultiPlayerNexting(mtCharacter.FriendData, multi, tag);
    }

    /// <summary>
    /// 멀티DB정보로 가상의 GameObject를 만든다. 
    /// </summary>
    public void CreateMultiPlayerGO(MultiCharacter mtCharacter)
    {
        if (mtCharacter.FriendData != null) return; //null이 아니라면 만들 필요가 없다 .

        FriendData friendData;
        GameObject friendObj;

        // Spawns at (fX, 2, fY): fY is used as the z coordinate and height is fixed at 2; unlike
        // CreateMultiPlayerEmptyGO this finishes synchronously through CreateMultiPlayerNext.
        CharacterManager.Instance.CreateMultiPlayer(out friendData, out friendObj, new Vector3(mtCharacter.fX, 2, mtCharacter.fY), Quaternion.LookRotation(Vector3.forward), "Multi Player2", false);
        mtCharacter.FriendData = friendData;

        friendData.SettingBattleInfo(mtCharacter.CharBattleInfo); //밖에서  friendData에 fullsetting 을 시킨다 .

        PlayerMulti multi = mtCharacter.mMulti;

        CharacterManager.Instance.CreateMultiPlayerNext(friendData, friendObj, "Multi Player2");
    }

    /// <summary>
    /// 멀티DB정보로 가상의 GameObject를 Destroy시킨다.
    /// </summary>
    public void DestroyMultiPlayerGOs()
    {
        // A null or empty table makes this a no-op; the key list is a snapshot taken before any
        // destruction.
        if (multiCharDatas == null) return;
        if (multiCharDatas.Count == 0) return;
        foreach (int index in multiCharDatas.Keys.ToList())
        {
            DestroyMultiPlayerGO(multiCharDatas[index]);
        }
    }

    public void DestroyMultiPlayerGO(MultiCharacter mtCharacter)
    {
        // Nothing happens for a null character, one without FriendData, or when
        // CharacterManager.Instance is null.
        if (mtCharacter == null) return;
        if (mtCharacter.FriendData == null) return;
        if (CharacterManager.Instance != null)
        {
            CharacterManager.Instance.DestroyMultiPlayer(mtCharacter.FriendData);
        }
    }

    IEnumerator destroyMultiPlayerGO(FriendData data)
    {
        // Waits for the next fixed update before destroying, so the object outlives the current
        // physics step.
        yield return new WaitForFixedUpdate();
        CharacterManager.Instance.DestroyMultiPlayer(data);
    }

    /// <summary>
    /// 모든 멀티캐릭 정보 리스트를 파괴한다. 
    /// </summary>
    public void DestroyMultiPlayerAll()
    {
        // Objects are destroyed while the table still holds their FriendData; clearing first would
        // lose those references.
        DestroyMultiPlayerGOs();
        multiCharDatas.Clear();
    }


    /// <summary>
    /// Request EventList
    /// </summary>
    public void SendGetEventDungeonList()
    {
        Protocol.REQUEST_DUNGEON_LIST.Send(null);
    }

    void onGetEventDungeonList(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
    {
        // Both counters start at zero and the list is cleared before the success check, so a
        // failed request still reaches OnDungeonInfoData with zeros and an empty list.
        long enterNum = 0;
        double massImage = 0;
        dungeonInfoDataList.Clear();
        if (isSuccess)
        {
            if (sfsObject.ContainsKey(SFSWordNetTable.word_1))
            {
                // The word_1 object is written by SFSObjectUtil into the saved player data's event
                // dungeon info.
                SFSObjectUtil.setSFSObjectToObjectData(sfsObject.GetSFSObject(SFSWordNetTable.word_1), SaveDataManager.Instance.m_PlayerData.m_EventDungeonInfo);
            }
            if (sfsObject.ContainsKey(SFSWordNetTable.word_2))
            {
                ISFSArray infoList = sfsObject.GetSFSArray(SFSWordNetTable.word_2);
                for (int a = 0; a < infoList.Count; a++)
                {
                    ISFSObject Data = infoList.GetSFSObject(a);
                    DungeonInfoData dungeonInfoData = new DungeonInfoData();
                    dungeonInfoData.Seq = Data.GetInt(SFSWordNetTable.word_1);                                  //난이도 순차 SEQ
                    dungeonInfoData.DungeonName = Data.GetUtfString(SFSWordNetTable.word_2);
                    dungeonInfoData.DungeonDesc = Data.GetUtfString(SFSWordNetTable.word_3);                    //난이도 설명
                    dungeonInfoData.StartTime = Data.GetLong(SFSWordNetTable.word_4);                           //난이도 시작시간
                    dungeonInfoData.EndTime = Data.GetLong(SFSWordNetTable.word_5);                             //난이도 종료시간 
                    // Five quest IDs are read from word_6 through word_10 in that order, so each
                    // entry's QuestIDList gains five items.
                    dungeonInfoData.QuestIDList.Add(Data.GetShort(SFSWordNetTable.word_6));                     //난이도 문제 ID 리스트  
                    dungeonInfoData.QuestIDList.Add(Data.GetShort(SFSWordNetTable.word_7));                     //난이도 문제 ID 리스트  
                    dungeonInfoData.QuestIDList.Add(Data.GetShort(SFSWordNetTable.word_8));                     //난이도 문제 ID 리스트  
                    dungeonInfoData.QuestIDList.Add(Data.GetShort(SFSWordNetTable.word_9));                     //난이도 문제 ID 리스트  
                    dungeonInfoData.QuestIDList.Add(Data.GetShort(SFSWordNetTable.word_10));                    //난이도 문제 ID 리스트  
                    dungeonInfoData.RankSeq = Data.GetInt(SFSWordNetTable.word_11);                      //난이도 순위 SEQ
                    dungeonInfoDataList.Add(dungeonInfoData);
                }

            }
            if (sfsObject.ContainsKey(SFSWordNetTable.word_r))
            {
                enterNum = sfsObject.GetLong(SFSWordNetTable.word_r);   //투기장 입장횟수 
            }
            if (sfsObject.ContainsKey(SFSWordNetTable.word_s))
            {
                massImage = sfsObject.GetDouble(SFSWordNetTable.word_s);  //투기장 현재 수치
            }
        }
        else
        {
            GlobalMessageBox.Show(rCode.Message, string.Empty);
        }

        // dungeonInfoDataList is the manager's own list, so listeners receive the same instance
        // that the next response clears.
        if (OnDungeonInfoData != null)
        {
            OnDungeonInfoData(enterNum, massImage, dungeonInfoDataList);
        }
    }


    void onResultNetDungeonActive(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
    {
        // isSuccess is not checked; the flag is acted on whenever word_1 is present, and the log
        // line is written whether the flag is true or false.
        if (sfsobject.ContainsKey(SFSWordNetTable.word_1))
        {
            bool isActive = sfsobject.GetBool(SFSWordNetTable.word_1);
            Constants.Log("멀티던전 OPEN");
            if (OnNetworkDungeonActiveEvent != null) OnNetworkDungeonActiveEvent(isActive);
        }
    }

    //----------------------멀티 던전에 초대-------------------------


    public void SendInviteRoomByChatting(int questID)
    {
        // Invites go out only while matching; the town flag is sent as 1 or 0.
        if (this.DGState != DungeonState.Matching) return;

        SFSObject sfsObject = SFSObject.NewInstance();
        sfsObject.PutInt(SFSWordNetTable.word_1, questID);
        sfsObject.PutInt(SFSWordNetTable.word_2, isTownMultiDungeon == true ? 1 : 0);
        Protocol.REQUEST_INVITEROOM_BYCHATTING.Send(null, sfsObject);
    }

    void onInviteRoomByChatting(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
    {

        // isSuccess is ignored; a payload without word_1 is dropped, otherwise all eight fields
        // are read and posted to chat as a join message.
        if (!sfsObject.ContainsKey(SFSWordNetTable.word_1)) return;

        int questID = sfsObject.GetInt(SFSWordNetTable.word_1);
        string masterNickname = sfsObject.GetUtfString(SFSWordNetTable.word_2);
        int charIndex = sfsObject.GetInt(SFSWordNetTable.word_3);
        int cid = sfsObject.GetInt(SFSWordNetTable.word_4);
        int level = sfsObject.GetInt(SFSWordNetTable.word_5);
        int curHp = sfsObject.GetInt(SFSWordNetTable.word_6);
        int maxHp = sfsObject.GetInt(SFSWordNetTable.word_7);
        string userId = sfsObject.GetUtfString(SFSWordNetTable.word_8);

        ChattingManager.Instance.SetChatUIMessage(new ChattingManager.MultiDungeonJoinChatData(ChattingManager.eChatVariety.MultiDungeonJoin, questID, masterNickname, charIndex, cid, level, curHp, maxHp, userId));
    }

    /// <summary>
    /// 미션 확장 추가 소스 
    /// </summary>

    public void SendMissionNewWorkChoiceFork(BlockEvent blockRoot, BlockEvent blockCheck)
    {
        // Resolves the road from the current zone's data for the two block events; a missing zone
        // or road sends nothing.
        MissionZoneInfo missionZoneInfo = missionDataInfo.GetCurrentZoneInfoData();

        if (missionZoneInfo == null) return;
        Multi.Object.MissionRoadGO roadGO = missionZoneInfo.GetRoadInfoGO(blockRoot, blockCheck);
        if (roadGO == null) return;



        SendMissionNewWorkChoiceFork((int)roadGO.Index);
    }

    public void SendMissionNewWorkChoiceFork(int loadIndex)
    {
        Debug.Log("SendMissionNewWorkChoiceFork.index:" + loadIndex);

        ByteArray bytes = new ByteArray();

        // Position is packed as x, z, y; onMissionNewWorkChoiceFork reads the floats in the same
        // order and rebuilds the vector as (first, third, second).
        bytes.WriteFloat(playerTransfrom.position.x);
        bytes.WriteFloat(playerTransfrom.position.z);
        bytes.WriteFloat(playerTransfrom.position.y);

        SFSObject sfsObject = SFSObject.NewInstance();
        sfsObject.PutInt(SFSWordNetTable.word_1, loadIndex);
        sfsObject.PutByteArray(SFSWordNetTable.word_2, bytes);

        Protocol.MISSION_NEWTWORK_CHOICEFORK.Send(onMissionNewWorkChoiceFork, sfsObject);
    }

    void onMissionNewWorkChoiceFork(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
    {
        Debug.Log("onMissionNewWorkChoiceFork:" + sfsObject.GetDump());
        // The handler acts only when word_1 is present, whatever isSuccess says.
        if (sfsObject.ContainsKey(SFSWordNetTable.word_1))
        {
            int iCurForkIndex = sfsObject.GetInt(SFSWordNetTable.word_1);
            ByteArray bytes = sfsObject.GetByteArray(SFSWordNetTable.word_2);

            float f1, f2, f3;

            // Example: floats 10, 20, 1 read as f1, f2, f3 become the position (10, 1, 20).
            f1 = bytes.ReadFloat();
            f2 = bytes.ReadFloat();
            f3 = bytes.ReadFloat();

            Debug.Log("onMissionNewWorkChoiceFork.Index:" + iCurForkIndex);

            MissionZoneInfo missionZoneInfo = missionDataInfo.GetCurrentZoneInfoData();
            if (missionZoneInfo == null) return;
            Multi.Object.MissionRoadGO curRoad = missionZoneInfo.GetRoadInfoGO(iCurForkIndex);
            Debug.Log("RoadInfo:" + curRoad);
            if (curRoad == null) return;
            // On the chosen road, the first block event's collider stops being a trigger, and its
            // sibling EF_Wall is shown and animated through BlockManager's BlockAppear coroutine,
            // started by name.
            curRoad.blockEventList[0].GetComponent<Collider>().isTrigger = false;
            GameObject wallGO = (curRoad.blockEventList[0].transform.parent.FindChild("EF_Wall")).gameObject;
            wallGO.SetActive(true);
            //wall appear
            FindObjectOfType<BlockManager>().StartCoroutine("BlockAppear", wallGO);

            // The other branch's Road object is hidden, leaving only the chosen path.
            Multi.Object.MissionRoadGO otherRoad = missionZoneInfo.GetRoadInfoOtherGO(iCurForkIndex);
            Debug.Log("OtherRoadInfo:" + otherRoad);
            (otherRoad.blockEventList[0].transform.parent.FindChild("Road")).gameObject.SetActive(false);


            // The player and every remote placeholder are moved to the same server-sent point;
            // entries without FriendData are skipped.
            playerTransfrom.position = new Vector3(f1, f3, f2);

            foreach (int charIndex in multiCharDatas.Keys.ToList())
            {
                if (multiCharDatas[charIndex].FriendData == null) continue;
                multiCharDatas[charIndex].FriendData.transform.position = new Vector3(f1, f3, f2);
            }
        }
    }

    /// <summary>
    ///  미션 추가된 -미션 ( 텔레포터 구동식 ) 
    /// </summary>
    public void SendMissionNewtrokNextZone(Transform portalTransform)
    {
        // A null transform, missing zone or unknown portal sends nothing; otherwise the portal
        // index, next flag true and the current zone index are sent.
        if (portalTransform == null) return;
        MissionZoneInfo missionZoneInfo = missionDataInfo.GetCurrentZoneInfoData();

        if (missionZoneInfo == null) return;
        Multi.Object.MissionPortalGO portalGO = missionZoneInfo.GetPortalInfoGo(portalTransform);
        if (portalGO == null) return;


        SendMissionNewtrokNextZone((int)portalGO.Index, true, (int)missionZoneInfo.Index);
    }

    public void SendMissionNewtrokNextZone(int iPortalIndex, bool bNextFlag, int iZoneKey)
    {
        SFSObject sfsObject = SFSObject.NewInstance();
        sfsObject.PutInt(SFSWordNetTable.word_1, iPortalIndex);
        sfsObject.PutBool(SFSWordNetTable.word_2, bNextFlag);
        sfsObject.PutInt(SFSWordNetTable.word_3, iZoneKey);

        Protocol.MISSION_NEWTWORK_NEXT_ZONE.Send(null, sfsObject);
    }

    void onMissionNewtworkNextZone(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
    {
        if (isSuccess)
        {
            // word_2 must be present; word_3 and the word_1 byte array are then read without
            // further checks.
            if (!sfsObject.ContainsKey(SFSWordNetTable.word_2)) return;
            int zoneKey = sfsObject.GetInt(SFSWordNetTable.word_2);
            int iPortalKey = sfsObject.GetInt(SFSWordNetTable.word_3);



            Debug.Log("ZoneKey : " + zoneKey);
            ByteArray byteArray = sfsObject.GetByteArray(SFSWordNetTable.word_1);

            // The portal is looked up in the current zone before SetZone switches it, so Next
            // names the scene that portal leads to.
            MissionZoneInfo missionZoneInfo = missionDataInfo.GetCurrentZoneInfoData();
            Multi.Object.MissionPortalGO portalGO = missionZoneInfo.GetPortalInfoGo(iPortalKey);
            string zoneMissionName = portalGO.Next;




            //포탈 정보에서 가져온다.
            missionDataInfo.SetZone((short)zoneKey);
            // Zone data is read from the byte array only after the new zone key is set.
            missionDataInfo.Read(byteArray);

            // The AI manager list is rebuilt from a colon-separated string, e.g. 3:7 yields [3,
            // 7]; a non-numeric segment makes int.Parse throw.
            missionAIManagerList.Clear();
            string missionAIManager = sfsObject.GetUtfString(SFSWordNetTable.word_z1);
            string[] missionAIManagerString = missionAIManager.Split(':');

            for (int i = 0; i < missionAIManagerString.Length; i++)
            {
                int missionId = int.Parse(missionAIManagerString[i]);
                missionAIManagerList.Add(missionId);
            }

            Constants.Log(missionDataInfo.ToString());
            Debug.Log("zoneMissionName:" + zoneMissionName);

            // The scene load comes last, after the zone data and the AI list are in place.
            LoadingManager.Instance.LoadLevel(zoneMissionName, E_FADE_EFFECT.FadeInOut, true, false);

        }
        else
        {
            // Failure only shows the server's message; zone data and the AI list stay as they
            // were.
            GlobalMessageBox.Show(rCode.Message, string.Empty);
        }
    }

    public void SendMissionNewtworkNextZoneReady(bool first = true)
    {
        SFSObject sfsObject = SFSObject.NewInstance();
        // The current zone key is sent as an int with no callback.
        sfsObject.PutInt(SFSWordNetTable.word_1, (int)missionDataInfo.CurrentZone);



        Protocol.MISSION_NEWTWORK_NEXT_ZONE_READY.Send(null, sfsObject);
    }
}
