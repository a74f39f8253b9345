/*
 * Keeps the roster of other players in a shared town channel and shows their presence, movement,
 * equipment, level and actions as spawned character objects. Server responses arrive through
 * handlers registered with NetworkManager in Start. Join and town-enter responses rebuild the
 * cid-keyed multiCharDatas dictionary, while per-user messages add, replace, update or remove
 * single entries and their objects. Outgoing sends for moves, dash, attacks and enter type go out
 * only while connected and inside a town. LoadingManager scene events drive the lifecycle: leaving
 * a town saves the player's pose and tears down remote characters, and arriving restores the pose
 * and joins or re-enters a channel.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Sfs2X.Entities.Data;

public class MultiTownManager : NonCreateSingleton<MultiTownManager>
{
    /// <summary>
    /// Carries a character id, or null when the local player itself left the channel (see
    /// onOutChannelRoom).
    /// </summary>
    public delegate void MultiCharCID(int? cid);
    public delegate void MultiDCharBattleInfo(DCharBattleInfo battleInfo);
    public delegate void MultiDCharBattleInfoList(List<DCharBattleInfo> battleInfoList);
    /// <summary>
    /// Values travel as an int in SendCharacterEnterTypeInfo and go to PlayerEmoticon on receivers.
    /// OnSceneChangeStart derives the chapter entries as chapter number plus 10, so chapter 3 gives
    /// 13.
    /// </summary>
    public enum eEnterType
    {
        ENTERTYPE_SELECT_CHAR = -1,
        ENTERTYPE_TOWN = 0,                     // 마을
        ENTERTYPE_DUNGEON = 1,                  // 던전
        ENTERTYPE_EVENTDUNGEON = 2,             // 이벤트 던전
        ENTERTYPE_LEAGUE = 3,                   // 연맹 던전
        ENTERTYPE_WORLDBOSS = 4,                // 월드 보스
        ENTERTYPE_KAKAOBATTLE = 5,              // 카카오 대전
        ENTERTYPE_CHAPTER01 = 11,               // 고난의 시작, 클리프 맵
        ENTERTYPE_CHAPTER02 = 12,               // 폐성 카펠른
        ENTERTYPE_CHAPTER03 = 13,               // 용들의 무덤
        ENTERTYPE_CHAPTER04 = 14,               // 이단심판소
        ENTERTYPE_CHAPTER05 = 15,               // 이단심판소-2
        ENTERTYPE_CHAPTER06 = 16,               // 잠들지 않는 기사도
        ENTERTYPE_CHAPTER07 = 17,               // 드워프공방 제작의 시련
        ENTERTYPE_INFINITY = 30,                // 무한의 탑
        ENTERTYPE_PETSHOP = 31,
        ENTERTYPE_WEAPONSHOP = 50,          // 무기상점 
        ENTERTYPE_ENCHANT = 51,             // 장비강화(인챈트) 
        ENTERTYPE_ARMORSHOP = 52,           // 방어구상점
        ENTERTYPE_USABLESHOP = 53,          // 낚시터(소모품샵)
        ENTERTYPE_MAKING = 54,              // 아이템제작
        ENTERTYPE_DISASSEMBLE = 55,         // 아이템분해(채집소)
        ENTERTYPE_CASHSHOP = 56,            // 캐쉬샵
        ENTERTYPE_ACCESSORYSHOP = 57,       // 장신구 상점 
        ENTERTYPE_LETTER = 58,              // 편지함
        ENTERTYPE_COSTUME = 59,             // 망토
        ENTERTYPE_INVENTORY = 60,           // 캐릭창
        ENTERTYPE_SKILL = 61,               // 스킬
        ENTERTYPE_CHATTING = 62,            // 채팅
        ENTERTYPE_NETWORKERROR = 71,        // 네트워크 연결 끊김
        ENTERTYPE_WAIT = 72,                //대기중 (마을->캐릭터씬)
    }

    /// <summary>
    /// Gates both scene-change handlers; while false, scene changes neither save poses nor join a
    /// channel.
    /// </summary>
    public bool IsActive = false;

    [HideInInspector]
    public bool IsConnected = false;
    /// <summary>
    /// Blocks a second random-join request while one is pending; cleared when the join response
    /// arrives or by Init.
    /// </summary>
    private bool isChannelConnecting = false;
    private int channelNo = 0;
    private string channelName = "";
    public int ChannaleNo { get { return this.channelNo; } }
    public string ChannelName { get { return this.channelName; } }
    /// <summary>
    /// True only when roomName equals the current channel name, which stays empty until a join
    /// succeeds.
    /// </summary>
    public bool isTownRoomForName(string roomName)
    {
        if (channelName == roomName)
            return true;

        return false;
    }

    /// <summary>
    /// True only between arriving in a town scene (OnSceneChangeEnd) and leaving for a non-town
    /// scene; the per-user handlers and the send methods check it.
    /// </summary>
    public bool IsPlayerBeTown = false;
    /// <summary>
    /// First spawn position seen in the "Town" scene, raised 0.1 on y; Vector3.zero means not yet
    /// recorded, so a spawn exactly at the origin is never kept.
    /// </summary>
    private Vector3 initTownMyPosition = Vector3.zero;
    /// <summary>
    /// Same as initTownMyPosition, but for the "Town_Destroyed" scene.
    /// </summary>
    private Vector3 initTownDestroyedMyPosition = Vector3.zero;
    /// <summary>
    /// Pose captured when leaving a town scene and reapplied on the next town arrival; zero means
    /// nothing to restore.
    /// </summary>
    private Vector3 preTownMyPosition = Vector3.zero;
    private Quaternion preTownMyRotation = Quaternion.identity;

    // key : cid
    private Dictionary<int, Multi.Object.MultiCharacter> multiCharDatas = null;
    public Dictionary<int, Multi.Object.MultiCharacter> MultiCharDatas { get { return multiCharDatas; } }

    /// <summary>
    /// Linear scan of the roster by display name; entries with a null value are skipped. An empty
    /// roster returns false.
    /// </summary>
    public bool isTownRoomMultiInMultiCharacter(string characterName)
    {
        foreach (KeyValuePair<int, Multi.Object.MultiCharacter> element in multiCharDatas)
        {
            if (element.Value == null)
                continue;

            Multi.Object.MultiCharacter character = element.Value;
            if (character.FriendData.CharacterName == characterName)
                return true;
        }

        return false;
    }

    #region Callback Event

    /// <summary>
    /// Raised for each user added by onJoinRoomUser and again when onCharLevelupInfo changes a
    /// level.
    /// </summary>
    public MultiDCharBattleInfo OnJoinRoomUserBattleInfoEvent = null;
    /// <summary> JoinChannelRoomEvent Info List </summary>
    public MultiDCharBattleInfoList OnJoinChannelRoomBattleInfoEvent = null;
    /// <summary> JoinChannerRoomEvent </summary>
    public Action OnJoinChannelRoomEvent = null;
    /// <summary> OutChannelRoom Event </summary>
    public MultiCharCID OnOutChannelRoomEvent = null;
    /// <summary> Disconnect Event </summary>
    public Action OnDisconnectEvent = null;

    #endregion


    #region isntance function

    /// <summary>
    /// Returns null rather than throwing when the cid is not in the roster, so callers test the
    /// result.
    /// </summary>
    public Multi.Object.MultiCharacter GetMultiCharacterData(int cid)
    {
        if (!multiCharDatas.ContainsKey(cid))
            return null;

        return multiCharDatas[cid];
    }

    // 외관 정보에 진입 형태 추가 정보 추가
    private Multi.Object.MultiCharacter GetMultiCharacterData(ISFSObject isfs)
    {
        string name = isfs.GetUtfString("n");

        float x = isfs.GetFloat("x");
        float y = isfs.GetFloat("y");
        float d = isfs.GetFloat("D");
        byte t = isfs.GetByte("e");         // EnterType
        string guildName = isfs.GetUtfString("g");
        byte trialTower = isfs.ContainsKey("t") ? isfs.GetByte("t") : (byte)0;       // trial_tower_char
        string fbImgUrl = isfs.GetUtfString("i");        // imgurl

        int[] appearance = isfs.GetIntArray("app");

        DCharBattleInfo battleInfo = new DCharBattleInfo();
        Multi.Object.MultiCharacter data = new Multi.Object.MultiCharacter();
        data.CharBattleInfo = battleInfo;

        battleInfo.cid = appearance[0];
        battleInfo.job = (byte)appearance[1];
        data.HP = appearance[2];
        data.SP = appearance[3];
        data.STATE = appearance[4];

        battleInfo.level = (byte)appearance[5];
        battleInfo.face = appearance[6];
        battleInfo.hair = appearance[7];
        battleInfo.hair_color = (byte)appearance[8];
        battleInfo.weapon = appearance[9];
        battleInfo.shield = appearance[10];
        battleInfo.armor = appearance[11];

        battleInfo.c_weapon = appearance[12];
        battleInfo.c_helmet = appearance[13];
        battleInfo.c_cape = appearance[14];
        battleInfo.c_armor = appearance[15];

        battleInfo.sid1 = appearance[16];
        battleInfo.sid2 = appearance[17];
        battleInfo.sid3 = appearance[18];
        battleInfo.sid4 = appearance[19];

        battleInfo.name = name;
        battleInfo.GuildName = guildName;
        battleInfo.trial_tower_char = trialTower;

        data.ImgURL = fbImgUrl;

        data.fX = x;
        data.fY = y;
        data.DIR = d;
        data.EnterType = t;
        
        // Pet appearance is passed to SetPetData as the raw short array, with no length check
        // here.
        short[] shortPetAppearance = isfs.GetShortArray("petapp");
        battleInfo.SetPetData(shortPetAppearance);

        return data;
    }

    #endregion


    #region  private function

    /// <summary>
    /// Fixed world height for every spawned remote character; the server's x and y become world x
    /// and z.
    /// </summary>
    private float fcreateCharacterY = 2.0f;

    /// <summary>
    /// The pending flag stops duplicate join requests; it is cleared in OnJoinChannelRoom, so a
    /// response that never arrives leaves it set until Init runs.
    /// </summary>
    public void SendJoinChannelRoomRand()
    {
        if (isChannelConnecting)
            return;

        // Answered through OnJoinChannelRoom, which AddEvent registers for REQUEST_JOIN_TOWN_ROOM.
        Protocol.REQUEST_JOIN_TOWN_ROOM.Send(null);
        isChannelConnecting = true;
    }

    /// <summary>
    /// Called only when leaving a town for the character-creation scene; the reply goes to
    /// onOutChannelRoom.
    /// </summary>
    private void SendOutChannelRoom()
    {
        Protocol.REQUEST_OUT_TOWN_ROOM.Send(null);
    }

    #region Town Protocol

    /// <summary>
    /// Used when arriving in a town while already connected; the answer goes to
    /// OnJoinChannelRoomEvent's sibling handler OnTownEnter, which rebuilds the roster.
    /// </summary>
    private void SendTownEnter()
    {
        Protocol.REQUEST_TOWN_ROOM_ENTER.Send(null);
    }

    /// <summary>
    /// 체널 채팅 보내기
    /// </summary>
    /// <param name="msg"></param>
    public void SendChannelChatMessage(string msg)
    {
        // Key "c" is the byte 1, "1" the local character id, "2" the player name and "3" the text;
        // onChannelRoomChat reads the same numbered keys back.
        SFSObject sendData = SFSObject.NewInstance();
        sendData.PutByte("c", (byte)1); // 채팅 구분
        sendData.PutInt("1", SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID);
        sendData.PutUtfString("2", SaveDataManager.Instance.m_PlayerName);
        sendData.PutUtfString("3", msg);

        Protocol.REQUEST_TOWN_ROOM_CHAT.Send(null, sendData);

    }



    /// <summary>
    /// When the server reports JOIN_TOWNROOM_FAIL, falls back to a random-channel join before
    /// forwarding the result to NetworkManager, which happens in every case.
    /// </summary>
    void onChangeChannelRoomWithName(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
    {
        if (isSuccess == false)
        {
            if (rCode == ResultCode.JOIN_TOWNROOM_FAIL)
                SendJoinChannelRoomRand();
        }

        NonCreateSingleton<NetworkManager>.Instance.OnChangeChannelRoomWithName(isSuccess, sfsobject, rCode);
    }
    void onChannelRoomChat(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
    {
        // Passes the values of keys "3", "2" and "1" to the chat-data constructor in that order.
        ChattingManager.ChatData chatdata = new ChattingManager.ItemLinkChatData(
                            ChattingManager.eChatVariety.Town,
                            sfsobject.GetUtfString("3"),
                            sfsobject.GetUtfString("2"),
                            sfsobject.GetInt("1"));

        NonCreateSingleton<ChattingManager>.Instance.SetChatUIMessage(chatdata);
    }
    /// <summary>
    /// Handles both REQUEST_JOIN_ROOM and REQUEST_JOIN_TOWN_ROOM. On success it restores the saved
    /// spawn point for the current town scene, rebuilds the roster from the user array, spawns
    /// every entry at once, posts a system chat line with the channel name and raises both join
    /// events. On failure it shows the server message in chat and in a message box. NetworkManager
    /// is told about the result last, either way.
    /// </summary>
    void OnJoinChannelRoom(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
    {
        // Cleared before anything else so that any retry scheduled below, or started by a
        // listener, is not blocked.
        isChannelConnecting = false;

        if (isSuccess == true)
        {
            IsConnected = true;
            
            if (LoadingManager.loadedLevelName == "Town")
            {
                if (initTownMyPosition != Vector3.zero)
                    CharacterManager.Instance.SetPosition = initTownMyPosition;
            }
            else if (LoadingManager.loadedLevelName == "Town_Destroyed")
            {
                if (initTownDestroyedMyPosition != Vector3.zero)
                    CharacterManager.Instance.SetPosition = initTownDestroyedMyPosition;
            }


            // Clears old remote characters before filling the roster, so a rejoin does not keep
            // players from the previous channel.
            DestroyMultiPlayerAll();

            int channelNo = sfsobject.GetInt("1");

            ISFSObject out_sfsobject = sfsobject.GetSFSObject("2");
            ISFSArray multiArray = out_sfsobject.GetSFSArray("in");

            string channelName = sfsobject.GetUtfString("3");
            int count = multiArray.Count;

            for (int i = 0; i < count; i++)
            {
                ISFSObject user = multiArray.GetSFSObject(i);
                Multi.Object.MultiCharacter data = GetMultiCharacterData(user);

                // A cid already present keeps its first entry; later duplicates in the same array
                // are dropped.
                if (multiCharDatas.ContainsKey(data.CharBattleInfo.cid) == false)
                    multiCharDatas.Add(data.CharBattleInfo.cid, data);
            }

            this.channelNo = channelNo;
            this.channelName = channelName;

            // Spawns with isNowCreate true, so no 1.3-second delay applies to these characters.
            CreateMultiPlayerGOAll();

            NonCreateSingleton<ChattingManager>.Instance.SetChatUIMessage(new ChattingManager.ChatData(ChattingManager.eChatVariety.TownSystem, string.Format(Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A1323), this.channelName), string.Empty, 0));

            // The list is built from the whole roster after the loop, so listeners receive every
            // current user, not only the ones in this response.
            List<DCharBattleInfo> li = new List<DCharBattleInfo>();
            foreach (KeyValuePair<int, Multi.Object.MultiCharacter> element in multiCharDatas)
            {
                li.Add(element.Value.CharBattleInfo);
            }

            // Event Invoke
            if (OnJoinChannelRoomBattleInfoEvent != null)
                OnJoinChannelRoomBattleInfoEvent(li);
            // Event Invoke
            if (OnJoinChannelRoomEvent != null)
                OnJoinChannelRoomEvent();
            
            NonCreateSingleton<ChattingManager>.Instance.CheckSendJoinChannelChat();
        }
        else
        {
            string msg = string.Format(Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A1324), rCode.Message);
            NonCreateSingleton<ChattingManager>.Instance.SetChatUIMessage(new ChattingManager.ChatData(ChattingManager.eChatVariety.TownSystem, msg, string.Empty, 0));
            GlobalMessageBox.Show(msg, string.Empty, null);
        }

        // Invoke resolves the method by its string name, so renaming SendJoinChannelRoomRand
        // breaks this 30-second retry without a compile error.
        if (rCode == ResultCode.FAIL)
            Invoke("SendJoinChannelRoomRand", 30f);
        NonCreateSingleton<NetworkManager>.Instance.OnJoinChannelRoom(isSuccess, sfsobject, rCode);
    }
    /// <summary>
    /// Ignored unless connected and in a town. Each incoming user replaces any existing entry with
    /// the same cid: the old object is destroyed first, then the new entry is added and spawned
    /// with the delayed path (isNowCreate false, 1.3 s).
    /// </summary>
    void onJoinRoomUser(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
    {
        if (IsConnected == false)
            return;

        if (IsPlayerBeTown == false)
            return;

        ISFSObject out_sfsobject = sfsobject.GetSFSObject("1");
        ISFSArray multiArray = out_sfsobject.GetSFSArray("in");

        int count = multiArray.Count;

        for (int i = 0; i < count; i++)
        {
            ISFSObject user = multiArray.GetSFSObject(i);
            Multi.Object.MultiCharacter data = GetMultiCharacterData(user);

            if (multiCharDatas.ContainsKey(data.CharBattleInfo.cid))
            {
                DestroyMultiPlayerGO(multiCharDatas[data.CharBattleInfo.cid]);
                multiCharDatas.Remove(data.CharBattleInfo.cid);
            }

            multiCharDatas.Add(data.CharBattleInfo.cid, data);
            CreateMultiPlayerEmptyGO(data);

            // Event Invoke
            if (OnJoinRoomUserBattleInfoEvent != null)
                OnJoinRoomUserBattleInfoEvent(data.CharBattleInfo);
        }
    }

    /// <summary>
    /// isSuccess true means the local player left: Init wipes all state and listeners get a null
    /// cid. Otherwise the OUT_CHROOM_OK code reports another user leaving, whose object and entry
    /// are removed before listeners get that cid. Other codes show the server message, except
    /// OUT_ROOM_DISCONNECT, which stays silent.
    /// </summary>
    void onOutChannelRoom(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
    {
        if (IsConnected == false)
            return;

        if (isSuccess == true)
        {
            Init();
            // Event Invoke
            if (OnOutChannelRoomEvent != null)
                OnOutChannelRoomEvent(null);
        }
        else
        {
            if (rCode == ResultCode.OUT_CHROOM_OK)
            {
                if (IsPlayerBeTown == false)
                    return;

                int cid = sfsobject.GetInt("1");

                Multi.Object.MultiCharacter data = GetMultiCharacterData(cid);
                if (data != null)
                {
                    DestroyMultiPlayerGO(data);
                    multiCharDatas.Remove(data.CharBattleInfo.cid);
                }

                // Event Invoke
                if (OnOutChannelRoomEvent != null)
                    OnOutChannelRoomEvent(cid);
            }
            else if (rCode != ResultCode.OUT_ROOM_DISCONNECT)
                GlobalMessageBox.Show(rCode.Message, string.Empty, null);
        }

    }

    /// <summary>
    /// Rebuild used on re-entering a town while still connected. Unlike OnJoinChannelRoom it calls
    /// Dictionary.Add with no duplicate check, so it relies on DestroyMultiPlayerAll having emptied
    /// the roster; a repeated cid in the array would throw. Failure is ignored.
    /// </summary>
    void OnTownEnter(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
    {
        if (isSuccess == true)
        {
            DestroyMultiPlayerAll();

            ISFSObject out_sfsobject = sfsobject.GetSFSObject("1");
            ISFSArray multiArray = out_sfsobject.GetSFSArray("in");

            int count = multiArray.Count;

            for (int i = 0; i < count; i++)
            {
                ISFSObject user = multiArray.GetSFSObject(i);
                Multi.Object.MultiCharacter data = GetMultiCharacterData(user);

                multiCharDatas.Add(data.CharBattleInfo.cid, data);
            }
            
            CreateMultiPlayerGOAll();

            // Event Invoke
           if (OnJoinChannelRoomEvent != null)
               OnJoinChannelRoomEvent();
        }
        
    }
    /// <summary>
    /// Shows the server message on failure; success needs no action. AddEvent does not register it
    /// in the shown code.
    /// </summary>
    void OnTownOut(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
    {
        if (isSuccess == false)
        {
            GlobalMessageBox.Show(rCode.Message, string.Empty, null);
        }
    }


    #endregion



    #region ALLSEND Protocol

    /// <summary>
    /// Updates a known user's emoticon from a byte enter type. A type of 1 is ignored and keeps the
    /// previous value, and unknown cids are dropped.
    /// </summary>
    void OnEnterType(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
    {
        int cid = sfsobject.GetInt("1");
        int type = sfsobject.GetByte("2");
        Multi.Object.MultiCharacter data = GetMultiCharacterData(cid);
        if (data == null)
            return;

        if (type == 1)
            return;

        data.EnterType = type;
        if (data.mMulti != null)
            data.mMulti.PlayerEmoticon(data.EnterType);
    }


    /// <summary>
    /// Parses a full appearance record and applies it to the matching roster entry. The old model
    /// is destroyed, each parsed field is copied over, equipment is cleared and refilled from the
    /// new battle info, and CreateMultiPlayerNext rebuilds the model on the same GameObject. The
    /// entry object itself stays in the dictionary, so references to it held elsewhere remain
    /// valid.
    /// </summary>
    void onChangeCharEquip(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
    {
        Multi.Object.MultiCharacter ChangeData = GetMultiCharacterData(sfsobject);
        Multi.Object.MultiCharacter data = GetMultiCharacterData(ChangeData.CharBattleInfo.cid);
        if (data != null)
        {
            CharacterManager.Instance.DestroyMultiPlayerCharacter(data.FriendData);

            data.CharBattleInfo = ChangeData.CharBattleInfo;
            data.DIR = ChangeData.DIR;
            data.EnterType = ChangeData.EnterType;
            data.HP = ChangeData.HP;
            data.ImgURL = ChangeData.ImgURL;
            data.SP = ChangeData.SP;
            data.STATE = ChangeData.STATE;
            data.fX = ChangeData.fX;
            data.fY = ChangeData.fY;

            data.FriendData.ClearEquipItem();
            data.FriendData.SettingBattleInfo(data.CharBattleInfo);

            CharacterManager.Instance.CreateMultiPlayerNext(data.FriendData, data.FriendData.gameObject, "Multi Player");

            data.mMulti.PlayerEmoticon(data.EnterType);
        }
    }

    /// <summary>
    /// Same fallback as onChangeChannelRoomWithName: a JOIN_TOWNROOM_FAIL triggers a random join,
    /// and the result is still forwarded to NetworkManager.
    /// </summary>
    void onChangeChannelRoom(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
    {
        if (isSuccess == false)
        {
            if (rCode == ResultCode.JOIN_TOWNROOM_FAIL)
                SendJoinChannelRoomRand();
        }
        NonCreateSingleton<NetworkManager>.Instance.OnChangeChannelRoom(isSuccess, sfsobject, rCode);
    }

    /// <summary>
    /// The level arrives as an int and is cast to byte, so values above 255 wrap. After reapplying
    /// the battle info, the join-user event is raised so listeners refresh that player.
    /// </summary>
    void onCharLevelupInfo(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
    {
        int cid = sfsobject.GetInt("1");
        int level = sfsobject.GetInt("2");
        

        Multi.Object.MultiCharacter data = GetMultiCharacterData(cid);
        
        if (data == null)
            return;

        data.CharBattleInfo.level = (byte)level;
        data.FriendData.SettingBattleInfo(data.CharBattleInfo);

        // Event Invoke
        if (OnJoinRoomUserBattleInfoEvent != null)
            OnJoinRoomUserBattleInfoEvent(data.CharBattleInfo);
    }

    #endregion

    #region Gamemanager event

    /// <summary>
    /// Runs as a scene load begins, with loadedLevelName already naming the target scene. Names
    /// starting with "Ch" must have a two-digit number at positions 2–3: "Ch03" gives 3, sent as
    /// enter type 13 (CHAPTER03), and "Ch60" sends INFINITY. Numbers outside 1–10 and not 60 send
    /// nothing, though the log line still prints the raw sum. The name must be at least two
    /// characters for the first Substring.
    /// </summary>
    void OnSceneChangeStart()
    {
        if (IsActive == false)
            return;

        String lvlType = LoadingManager.loadedLevelName.Substring(0, 2);
        if (lvlType.Equals("Ch"))
        {
            String lvlNumber = LoadingManager.loadedLevelName.Substring(2, 2);

            Int16 i = 0;
            if (Int16.TryParse(lvlNumber, out i))
            {
                Constants.Log("LvlNumber : ", (eEnterType)(i + 10));
                if (i > 0 && i < 11)
                {
                    SendCharacterEnterTypeInfo((eEnterType)(i + 10));
                }
                else if (i == 60)
                {
                    SendCharacterEnterTypeInfo(eEnterType.ENTERTYPE_INFINITY);
                }
            }
        }


        // Only when the previous scene was a town: save the player's pose, raised 0.1 on y, for
        // OnSceneChangeEnd to restore, then tear down remote characters.
        if (LoadingManager.IsTownName(LoadingManager.preLoadedLevelName) == true)
        {
            preTownMyPosition = CharacterManager.Instance.Player.transform.localPosition;
            preTownMyPosition.y += 0.1f;
            preTownMyRotation = CharacterManager.Instance.Player.transform.localRotation;

            // Leaving for character creation also tells the server the player left the channel;
            // other destinations keep the channel membership.
            if (LoadingManager.loadedLevelName == "Char_Create")
            {
                SendOutChannelRoom();
                DestroyMultiPlayerAll();
            }
            else
            {
                DestroyMultiPlayerAll();
            }

            // Moving between two town scenes keeps IsPlayerBeTown set.
            if (LoadingManager.LevelIsTown == false)
            {
                IsPlayerBeTown = false;
            }
        }
    }

    /// <summary>
    /// On arriving in any town scene, restores the pose saved when the player left a town,
    /// schedules capture of the first spawn point, marks the player as in town, and then joins a
    /// channel when not connected or asks for a roster refresh when already connected.
    /// </summary>
    void OnSceneChangeEnd()
    {
        if (IsActive == false)
            return;

        if (LoadingManager.LevelIsTown)
        {
            if (preTownMyPosition != Vector3.zero)
            {
                CharacterManager.Instance.SetPosition = preTownMyPosition;
                CharacterManager.Instance.SetRotation = preTownMyRotation;
            }

            StartCoroutine(waitForSavePostion());

            IsPlayerBeTown = true;
            if (IsConnected == false)
            {
                SendJoinChannelRoomRand();
            }
            else
            {
                SendTownEnter();
            }
        }
    }

    /// <summary>
    /// Waits 0.2 s, letting the player settle after the scene loads, then records the first spawn
    /// position per town scene once. Later visits keep the stored value until Init resets it to
    /// zero.
    /// </summary>
    IEnumerator waitForSavePostion()
    {
        yield return new WaitForSeconds(0.2f);
        if (LoadingManager.loadedLevelName == "Town")
        {
            if (initTownMyPosition == Vector3.zero)
            {
                initTownMyPosition = CharacterManager.Instance.Player.transform.localPosition;
                initTownMyPosition.y += 0.1f;
            }
        }
        else if (LoadingManager.loadedLevelName == "Town_Destroyed")
        {
            if (initTownDestroyedMyPosition == Vector3.zero)
            {
                initTownDestroyedMyPosition = CharacterManager.Instance.Player.transform.localPosition;
                initTownDestroyedMyPosition.y += 0.1f;
            }
        }
    }

    #endregion

    #region Event Listener

    /// <summary>
    /// A dropped connection resets all state through Init before listeners are notified, so
    /// handlers see an empty roster.
    /// </summary>
    void OnEventDisconnect()
    {
        Init();
        // Event Invoke
        if (OnDisconnectEvent != null)
            OnDisconnectEvent();
    }

    #endregion

    #region MultiPlayerGO Callback

    /// <summary>
    /// Spawns every roster entry immediately (isNowCreate true); entries that already have a
    /// FriendData are skipped by CreateMultiPlayerEmptyGO.
    /// </summary>
    public void CreateMultiPlayerGOAll()
    {
        if (multiCharDatas.Count == 0)
            return;
        Dictionary<int, Multi.Object.MultiCharacter>.Enumerator multiCharDataIt = multiCharDatas.GetEnumerator();
        while (multiCharDataIt.MoveNext())
        {
            Multi.Object.MultiCharacter data = multiCharDataIt.Current.Value;
            
            CreateMultiPlayerEmptyGO(data, true);
        }
    }

    /// <summary>
    /// Two-step spawn. It creates the character shell at the entry's position and links FriendData,
    /// hides the emoticon and name objects, applies battle info, and then lets
    /// CreateMultiPlayerExtend finish the build at once or after a delay. An entry that already has
    /// FriendData is left untouched, so repeat calls do nothing.
    /// </summary>
    public void CreateMultiPlayerEmptyGO(Multi.Object.MultiCharacter mtCharacter, bool isNowCreate = false)
    {
        if (mtCharacter.FriendData != null)
            return;
        FriendData friendData;
        GameObject multiPlayerGO;
        string tag = "Multi Player";

        CharacterManager.Instance.CreateMultiPlayer(
            out friendData, out multiPlayerGO,
            new Vector3(mtCharacter.fX, fcreateCharacterY, mtCharacter.fY),
            Quaternion.LookRotation(Vector3.forward),
            tag, false);

        mtCharacter.FriendData = friendData;

        // mMulti is used right after FriendData is assigned, so this order must stay.
        mtCharacter.mMulti.PlayerEmoticon(mtCharacter.EnterType);
        mtCharacter.mMulti.SetActiveEmoticonGO(false);
        mtCharacter.mMulti.SetActiveCharNameGO(false);

        friendData.SettingBattleInfo(mtCharacter.CharBattleInfo);

        StartCoroutine(CreateMultiPlayerExtend(mtCharacter, mtCharacter.mMulti, isNowCreate, tag));
    }

    /// <summary>
    /// When isNowCreate is false, waits 1.3 s before finishing the build. The entry and its
    /// FriendData are checked again after the wait, and the step is skipped if either is null.
    /// </summary>
    private IEnumerator CreateMultiPlayerExtend(Multi.Object.MultiCharacter mtCharacter, PlayerMulti multi, bool isNowCreate, string tag = "Multi Player")
    {
        if (!isNowCreate)
            yield return new WaitForSeconds(1.3f);

        if(mtCharacter != null && mtCharacter.FriendData != null)
            CharacterManager.Instance.CreateMultiPlayerNexting(mtCharacter.FriendData, multi, tag);
    }

    /// <summary>
    /// Single-step version of CreateMultiPlayerEmptyGO: it finishes the build at once with
    /// CreateMultiPlayerNext and leaves the emoticon and name objects as they are.
    /// </summary>
    public void CreateMultiPlayerGO(Multi.Object.MultiCharacter mtCharacter)
    {
        if (mtCharacter.FriendData != null)
            return;
        FriendData friendData;
        GameObject multiPlayerGO;
        string tag = "Multi Player";

        CharacterManager.Instance.CreateMultiPlayer(
            out friendData, out multiPlayerGO,
            new Vector3(mtCharacter.fX, fcreateCharacterY, mtCharacter.fY),
            Quaternion.LookRotation(Vector3.forward),
            tag, false);

        mtCharacter.FriendData = friendData;

        friendData.SettingBattleInfo(mtCharacter.CharBattleInfo);
        mtCharacter.mMulti.PlayerEmoticon(mtCharacter.EnterType);

        CharacterManager.Instance.CreateMultiPlayerNext(friendData, multiPlayerGO, tag);
    }

    /// <summary>
    /// Destroys spawned objects but keeps the roster entries; DestroyMultiPlayerAll also clears the
    /// roster.
    /// </summary>
    public void DestroyMultiPlayerGOs()
    {
        if (multiCharDatas == null ||
            multiCharDatas.Count == 0)
            return;
        Dictionary<int, Multi.Object.MultiCharacter>.Enumerator multiCharDataIt = multiCharDatas.GetEnumerator();
        while (multiCharDataIt.MoveNext())
        {
            DestroyMultiPlayerGO(multiCharDataIt.Current.Value);
        }
    }

    /// <summary>
    /// Skips entries without a FriendData, and skips everything when CharacterManager.Instance
    /// tests false, which Unity's object bool check also gives for a destroyed instance.
    /// </summary>
    public void DestroyMultiPlayerGO(Multi.Object.MultiCharacter mtCharacter)
    {
        if (mtCharacter == null || mtCharacter.FriendData == null)
            return;

        if (CharacterManager.Instance)
        {
            
            CharacterManager.Instance.DestroyMultiPlayer(mtCharacter.FriendData);
            
        }
            
    }

    /// <summary>
    /// Coroutine form that destroys after the next fixed update; nothing in the shown code starts
    /// it.
    /// </summary>
    private IEnumerator destroyMultiPlayerGO(FriendData data)
    {
        yield return new WaitForFixedUpdate();
        CharacterManager.Instance.DestroyMultiPlayer(data);
    }

    /// <summary>
    /// Objects are destroyed before the roster is cleared, because DestroyMultiPlayerGOs walks the
    /// dictionary to find them.
    /// </summary>
    public void DestroyMultiPlayerAll()
    {
        DestroyMultiPlayerGOs();
        multiCharDatas.Clear();
    }

    #endregion


    #region Callback Event Map Move

    /// <summary>
    /// Flattens each point's first two values into one float array: [[1,2],[3,4]] becomes
    /// [1,2,3,4], with length moves.Count shifted left by one (count × 2). Returns false without
    /// sending when outside a town, when the list is empty or when not connected.
    /// </summary>
    public bool SendMoveData(List<float[]> moves)
    {
        if (IsPlayerBeTown == false)
            return false;
        if (moves.Count == 0)
            return false;
        if (IsConnected == false)
            return false;


        float[] MovePointArr = new float[(moves.Count) <<1];
        int count = 0;
        for (int i = 0; i < moves.Count; i++)
        {
            count = i * 2;
            MovePointArr[count] = moves[i][0];
            MovePointArr[count + 1] = moves[i][1];
        }

        SFSObject sendData = SFSObject.NewInstance();
        sendData.PutInt("1", SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID);
        sendData.PutFloatArray("2", MovePointArr);

        Protocol.REQUEST_TOWN_ROOM_MOVE_USER.Send(null, sendData);

        return true;
    }
    /// <summary>
    /// Reverse of SendMoveData: the float array is cut into consecutive pairs, [1,2,3,4] becomes
    /// [[1,2],[3,4]], and handed to the character's SetMultiMoves. An odd-length array would index
    /// past the end on its last pair. AddEvent does not register it; onChannelRoomMoveUser handles
    /// the move protocol.
    /// </summary>
    void onMoveUser(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
    {
        int cid = sfsobject.GetInt("1");
        Multi.Object.MultiCharacter data = GetMultiCharacterData(cid);
        if (data == null)
            return;

        if (data.mMulti == null)
            return;

        float[] MovePointArr = sfsobject.GetFloatArray("2");
        if (MovePointArr != null)
        {
            List<float[]> move = new List<float[]>();
            for (int i = 0; i < MovePointArr.Length; i += 2)
            {
                move.Add(new float[2] { MovePointArr[i], MovePointArr[i + 1] });
            }

            data.mMulti.SetMultiMoves(move);
        }
    }

    /// <summary>
    /// Fixed-point variant: each value is scaled by 1000 and cast to short, so 12.3456 becomes
    /// 12345 and the fraction beyond three decimals is cut. Coordinates need to stay within about
    /// ±32.767 to fit in a short.
    /// </summary>
    public bool SendMoveDataShort(List<float[]> moves)
    {
        if (IsPlayerBeTown == false)
            return false;
        if (moves.Count == 0)
            return false;
        if (IsConnected == false)
            return false;

        short[] MovePointArr = new short[(moves.Count) << 1];
        int count = 0;
        for (int i = 0; i < moves.Count; i++)
        {
            count = i * 2;
            MovePointArr[count] = (short)(moves[i][0] * 1000);
            MovePointArr[count + 1] = (short)(moves[i][1] * 1000);
        }

        SFSObject sendData = SFSObject.NewInstance();
        sendData.PutInt("1", SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID);
        sendData.PutShortArray("2", MovePointArr);

        Protocol.REQUEST_TOWN_ROOM_MOVE_USER.Send(null, sendData);

        return true;
    }
    /// <summary>
    /// Handler registered for REQUEST_TOWN_ROOM_MOVE_USER. It undoes SendMoveDataShort's scaling by
    /// dividing each short by 1000f, so 12345 becomes 12.345, and passes the pairs to
    /// SetMultiMoves. Unknown cids and entries without mMulti are ignored.
    /// </summary>
    void onChannelRoomMoveUser(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
    {
        int cid = sfsobject.GetInt("1");
        Multi.Object.MultiCharacter data = GetMultiCharacterData(cid);
        if (data == null)
            return;

        if (data.mMulti == null)
            return;

        short[] MovePointArr = sfsobject.GetShortArray("2");
        if (MovePointArr != null)
        {
            List<float[]> move = new List<float[]>();
            for (int i = 0; i < MovePointArr.Length; i += 2)
            {
                move.Add(new float[2] { MovePointArr[i] / 1000f, MovePointArr[i + 1] / 1000f });
            }

            data.mMulti.SetMultiMoves(move);
        }
    }
    #endregion


    #region Callback Event Dash

    /// <summary>
    /// Sent over the shared ALLSEND protocol with type DUNGEON_DASH in key "2"; keys "3" to "6"
    /// carry direction, duration, speed and delay, which onChannelRoomDash reads back in the same
    /// slots.
    /// </summary>
    public void SendDash(float dirY, float duration = 0.4f, float speed = 9f, float delay = 0f)
    {
        if (IsPlayerBeTown == false)
            return;
        if (IsConnected == false)
            return;

        SFSObject sendData = SFSObject.NewInstance();
        sendData.PutInt("1", SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID);
        sendData.PutByte("2", (byte)ANIM_SEND_TYPE.DUNGEON_DASH);

        sendData.PutFloat("3", dirY);
        sendData.PutFloat("4", duration);
        sendData.PutFloat("5", speed);
        sendData.PutFloat("6", delay);

        Protocol.REQUEST_TOWN_ROOM_ALLSEND.Send(null, sendData);
    }

    /// <summary>
    /// Callers pass an entry that onChannelRoomAllSend has already checked for a FriendData.
    /// </summary>
    void onChannelRoomDash(Multi.Object.MultiCharacter data, SFSObject sfsobject)
    {
        if (data == null)
            return;

        float dirY = sfsobject.GetFloat("3");
        float duration = sfsobject.GetFloat("4");
        float speed = sfsobject.GetFloat("5");
        float delay = sfsobject.GetFloat("6");

        data.mMulti.OnDashEvent(dirY, duration, speed, delay);
    }

    #endregion


    #region Callback Event All Send

    /// <summary>
    /// Single entry point for broadcast actions. It drops messages when not in town, for unknown
    /// cids and for entries not yet spawned, then dispatches on the type byte in key "2". Types not
    /// listed below are ignored.
    /// </summary>
    void onChannelRoomAllSend(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
    {
        if (IsPlayerBeTown == false)
            return;

        int cid = sfsobject.GetInt("1");
        byte sendType = sfsobject.GetByte("2");

        Multi.Object.MultiCharacter data = GetMultiCharacterData(cid);
        if (data == null)
            return;

        FriendData friendData = data.FriendData;

        if (friendData == null)
            return;

        if (sendType == (byte)ANIM_SEND_TYPE.DUNGEON_DASH)
        {
            onChannelRoomDash(data, sfsobject);
        }
        else if (sendType == (byte)ANIM_SEND_TYPE.CHARACTER_ENTERTYPE_INFO)
        {
            onChannelRoomCharacterEnterTypeInfo(data, sfsobject);
        }
        else if (sendType == (byte)ANIM_SEND_TYPE.DUNGEON_CHAIN_COMBO_ATTACK)
        {
            onDungunRoomChainComboAttak(data, sfsobject);
        }
        else if (sendType == (byte)ANIM_SEND_TYPE.DUNGEON_SKILL_ATTACK)
        {
            onDungunRoomSkillAttack(data, sfsobject);
        }
    }

    /// <summary>
    /// Keys "5", "6" and "7" are optional and default to 0; SendSkillAttack fills only keys "3" and
    /// "4", so messages from it arrive with zero speed, exposure time and y value.
    /// </summary>
    void onDungunRoomSkillAttack(Multi.Object.MultiCharacter data, SFSObject sfsobject)
    {
        if (data == null)
            return;

        float dirY = sfsobject.GetFloat("3");
        int skillNumber = sfsobject.GetInt("4");
        float speed = sfsobject.ContainsKey("5") ? sfsobject.GetFloat("5") : 0f;
        float exposureTime = sfsobject.ContainsKey("6") ? sfsobject.GetFloat("6") : 0f;

        float valueY = 0;
        if (sfsobject.ContainsKey("7"))
            valueY = sfsobject.GetFloat("7");

        data.mMulti.OnSkillAttackEvent(dirY, speed, valueY, exposureTime, skillNumber);
    }

    /// <summary>
    /// Keys "7", "8" and "9" are optional and default to 0; SendChainComboAttack fills only keys
    /// "3" to "6".
    /// </summary>
    void onDungunRoomChainComboAttak(Multi.Object.MultiCharacter data, SFSObject sfsobject)
    {
        if (data == null)
            return;

        float dirY = sfsobject.GetFloat("3");
        byte attackKey = sfsobject.GetByte("4");
        byte ComboIndex = sfsobject.GetByte("5");
        byte ComboNumber = sfsobject.GetByte("6");
        float speed = sfsobject.ContainsKey("7") ? sfsobject.GetFloat("7") : 0f;
        float exposureTime = sfsobject.ContainsKey("8") ? sfsobject.GetFloat("8") : 0f;
        
        float valueY = 0;
        if (sfsobject.ContainsKey("9"))
            valueY = sfsobject.GetFloat("9");

        data.mMulti.OnChainComboAttakEvent(dirY, speed, valueY, exposureTime, attackKey, ComboIndex, ComboNumber);
    }

    /// <summary>
    /// Direction and skill number go into keys "3" and "4" under the DUNGEON_SKILL_ATTACK type;
    /// receivers read them in onDungunRoomSkillAttack.
    /// </summary>
    public void SendSkillAttack(float dirY, int skillNumber)
    {
        if (IsPlayerBeTown == false)
            return;
        if (IsConnected == false)
            return;

        SFSObject sendData = SFSObject.NewInstance();
        sendData.PutInt("1", SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID);
        sendData.PutByte("2", (byte)ANIM_SEND_TYPE.DUNGEON_SKILL_ATTACK);

        sendData.PutFloat("3", dirY);
        sendData.PutInt("4", skillNumber);

        Protocol.REQUEST_TOWN_ROOM_ALLSEND.Send(null, sendData);
    }

    /// <summary>
    /// Direction and the three combo bytes go into keys "3" to "6" under the
    /// DUNGEON_CHAIN_COMBO_ATTACK type, matching onDungunRoomChainComboAttak.
    /// </summary>
    public void SendChainComboAttack(float dirY, byte attackKey, byte ComboIndex, byte ComboNumber)
    {
        if (IsPlayerBeTown == false)
            return;
        if (IsConnected == false)
            return;

        SFSObject sendData = SFSObject.NewInstance();
        sendData.PutInt("1", SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID);
        sendData.PutByte("2", (byte)ANIM_SEND_TYPE.DUNGEON_CHAIN_COMBO_ATTACK);

        sendData.PutFloat("3", dirY);
        sendData.PutByte("4", attackKey);
        sendData.PutByte("5", ComboIndex);
        sendData.PutByte("6", ComboNumber);

        Protocol.REQUEST_TOWN_ROOM_ALLSEND.Send(null, sendData);
    }

    #endregion


    #region Callback Event Sned Emotion

    /// <summary>
    /// Broadcasts the enum as an int in key "3". It is sent only when connected and in town, so
    /// OnSceneChangeStart's call goes through only while IsPlayerBeTown is still set.
    /// </summary>
    public void SendCharacterEnterTypeInfo(eEnterType type)
    {
        if (IsPlayerBeTown == false)
            return;
        if (IsConnected == false)
            return;

        SFSObject sendData = SFSObject.NewInstance();
        sendData.PutInt("1", SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID);
        sendData.PutByte("2", (byte)ANIM_SEND_TYPE.CHARACTER_ENTERTYPE_INFO);
        sendData.PutInt("3", (int)type);

        Protocol.REQUEST_TOWN_ROOM_ALLSEND.Send(null, sendData);
    }

    /// <summary>
    /// Enum.ToObject accepts ints outside the defined members without error, and the converted
    /// value is only logged; the raw int goes to PlayerEmoticon.
    /// </summary>
    void onChannelRoomCharacterEnterTypeInfo(Multi.Object.MultiCharacter data, SFSObject sfsobject)
    {
        int EnumType = sfsobject.GetInt("3");
        eEnterType type = (eEnterType)Enum.ToObject(typeof(eEnterType), EnumType);
        Constants.Log("eEnterType : ", type);

        if (data != null)
        {
            data.mMulti.PlayerEmoticon(EnumType);
        }
    }
    #endregion
    /// <summary>
    /// Called from Start. Both the generic and the town join/out protocols go to the same handlers.
    /// When NetworkManager has no instance, no network handlers are registered, but the
    /// scene-change hooks still are.
    /// </summary>
    private void AddEvent()
    {
        if (NonCreateSingleton<NetworkManager>.Instance != null)
        {
            NonCreateSingleton<NetworkManager>.Instance.AddEvent(Protocol.REQUEST_JOIN_ROOM, OnJoinChannelRoom);
            NonCreateSingleton<NetworkManager>.Instance.AddEvent(Protocol.REQUEST_OUT_ROOM, onOutChannelRoom);
            NonCreateSingleton<NetworkManager>.Instance.AddEvent(Protocol.REQUEST_JOIN_ROOM_USER, onJoinRoomUser);

            NonCreateSingleton<NetworkManager>.Instance.AddEvent(Protocol.REQUEST_JOIN_TOWN_ROOM, OnJoinChannelRoom);
            NonCreateSingleton<NetworkManager>.Instance.AddEvent(Protocol.REQUEST_OUT_TOWN_ROOM, onOutChannelRoom);

            NonCreateSingleton<NetworkManager>.Instance.AddEvent(Protocol.REQUEST_TOWN_ROOM_ALLSEND, onChannelRoomAllSend);
            NonCreateSingleton<NetworkManager>.Instance.AddEvent(Protocol.RESULT_ENTER_TYPE, OnEnterType);
            NonCreateSingleton<NetworkManager>.Instance.AddEvent(Protocol.REQUEST_TOWN_ROOM_ENTER, OnTownEnter);

            NonCreateSingleton<NetworkManager>.Instance.AddEvent(Protocol.RESULT_CHANGE_CHAR_EQUIP, onChangeCharEquip);
            NonCreateSingleton<NetworkManager>.Instance.AddEvent(Protocol.REQUEST_TOWN_ROOM_MOVE_USER, onChannelRoomMoveUser);

            NonCreateSingleton<NetworkManager>.Instance.AddEvent(Protocol.REQUEST_TOWN_ROOM_CHAT, onChannelRoomChat);

            NonCreateSingleton<NetworkManager>.Instance.AddEvent(Protocol.REQUEST_CHANGE_TOWN_ROOM, onChangeChannelRoom);
            NonCreateSingleton<NetworkManager>.Instance.AddEvent(Protocol.REQUEST_CHANGE_TOWN_ROOM_WITHNAME, onChangeChannelRoomWithName);
            NonCreateSingleton<NetworkManager>.Instance.AddEvent(Protocol.REQUEST_CHAR_LEVELUP_INFO, onCharLevelupInfo);

            NonCreateSingleton<NetworkManager>.Instance.EventDisConnect += OnEventDisconnect;
        }

        LoadingManager.OnSceneChangeEnd += OnSceneChangeEnd;
        LoadingManager.OnSceneChangeStart += OnSceneChangeStart;
    }

    /// <summary>
    /// Mirrors AddEvent from OnDestroy. Protocol handlers are removed by protocol key alone, and
    /// the static scene events are unsubscribed so a destroyed instance is not called.
    /// </summary>
    private void RemoveEvent()
    {
        if (NonCreateSingleton<NetworkManager>.Instance != null)
        {
            NonCreateSingleton<NetworkManager>.Instance.RemoveEvent(Protocol.REQUEST_JOIN_ROOM);
            NonCreateSingleton<NetworkManager>.Instance.RemoveEvent(Protocol.REQUEST_OUT_ROOM);
            NonCreateSingleton<NetworkManager>.Instance.RemoveEvent(Protocol.REQUEST_JOIN_ROOM_USER);

            NonCreateSingleton<NetworkManager>.Instance.RemoveEvent(Protocol.REQUEST_JOIN_TOWN_ROOM);
            NonCreateSingleton<NetworkManager>.Instance.RemoveEvent(Protocol.REQUEST_OUT_TOWN_ROOM);

            NonCreateSingleton<NetworkManager>.Instance.RemoveEvent(Protocol.REQUEST_TOWN_ROOM_ALLSEND);
            NonCreateSingleton<NetworkManager>.Instance.RemoveEvent(Protocol.RESULT_ENTER_TYPE);
            NonCreateSingleton<NetworkManager>.Instance.RemoveEvent(Protocol.REQUEST_TOWN_ROOM_ENTER);

            NonCreateSingleton<NetworkManager>.Instance.RemoveEvent(Protocol.RESULT_CHANGE_CHAR_EQUIP);
            NonCreateSingleton<NetworkManager>.Instance.RemoveEvent(Protocol.REQUEST_TOWN_ROOM_MOVE_USER);

            NonCreateSingleton<NetworkManager>.Instance.RemoveEvent(Protocol.REQUEST_TOWN_ROOM_CHAT);

            NonCreateSingleton<NetworkManager>.Instance.RemoveEvent(Protocol.REQUEST_CHANGE_TOWN_ROOM);
            NonCreateSingleton<NetworkManager>.Instance.RemoveEvent(Protocol.REQUEST_CHANGE_TOWN_ROOM_WITHNAME);
            NonCreateSingleton<NetworkManager>.Instance.RemoveEvent(Protocol.REQUEST_CHAR_LEVELUP_INFO);

            NonCreateSingleton<NetworkManager>.Instance.EventDisConnect -= OnEventDisconnect;
        }

        LoadingManager.OnSceneChangeEnd -= OnSceneChangeEnd;
        LoadingManager.OnSceneChangeStart -= OnSceneChangeStart;
    }

    #endregion



    public void ResetData()
    {

    }
    /// <summary>
    /// 초기화 데이터
    /// </summary>
    public void Init()
    {
        IsConnected = false;
        isChannelConnecting = false;

        IsPlayerBeTown = false;
        initTownMyPosition = Vector3.zero;
        initTownDestroyedMyPosition = Vector3.zero;
        preTownMyPosition = Vector3.zero;
        preTownMyRotation = Quaternion.identity;

        DestroyMultiPlayerAll();
    }

    #region Unity Function

    /// <summary>
    /// The dictionary is created here, before Init clears it, because Init's DestroyMultiPlayerAll
    /// calls Clear on it.
    /// </summary>
    void Awake()
    {
        multiCharDatas = new Dictionary<int, Multi.Object.MultiCharacter>();
        Init();
    }

    void Start()
    {
        AddEvent();
    }

    void OnDestroy()
    {
        RemoveEvent();
    }

    #endregion
}
