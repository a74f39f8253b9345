/*
 * Drives the one-on-one league battle screen and its tag-match variant. A static ShowUI_League or
 * ShowUI_TagMatch call stores the mode, score and levels on the singleton. DisplayUI then prepares
 * the player and shows the battle, pet and buff windows, and a chain of coroutines runs the ready
 * window, the countdown and endGame. In League mode the countdown ends on a death or the time
 * limit, and the result goes to the server, whose reply fills the result popup. In TagMatch mode
 * the clock is corrected from server left-time replies, and the object survives scene loads until
 * the town level closes it.
 */
using System;
using UnityEngine;
using System.Collections;
using static Constants;
using Sfs2X.Entities.Data;

using SaveDataNamespace;
using static Constants.LeagueEnum;
using System.Collections.Generic;

/// <summary>
/// 대전에서 사용하는 유아이
/// </summary>
public sealed class LeagueBattleUIManager : UIManagerBase<LeagueBattleUIManager>
{
    /// <summary>
    /// Battle length in seconds; the countdown shows BATTLE_TIME minus the whole seconds elapsed
    /// and ends the fight once elapsed time reaches it.
    /// </summary>
    private const int BATTLE_TIME = 99;

    /// <summary> 캐릭터의 액션 체크 매니저 </summary>
    PlayerMovement mPlayerMovement;
    /// <summary> 캐릭터의 패킷 액션 매니저 </summary>
    PlayerAttack mPlayerAttack;
    
    /// <summary> 대전 준비 창이 완료되면 호출 될 콜백 </summary>
    public Action OnReadyFinished;

    /// <summary> 대전 모드</summary>
    public enum E_BattleMode { League, TagMatch };
    public E_BattleMode mBattleMode { get; private set; }

    /// <summary> 자신의 위치 상태</summary>
    public enum E_MyPositionState { Left, Right };
    public E_MyPositionState mMyPosition { get; private set; }         

    /// <summary> 상대방 이름 </summary>
    public string NameOfAI { get; private set; }

    // 상대방 캐릭터의 체력
    public PlayerHealth mAIPlayerHealth { get; set; }
    /// <summary> 상대방 기본 캐릭터 정보 </summary>
    public DCharBattleInfo mAICharBattleInfo { get;  private set; }
    /// <summary> 상대방 펫 데이터 </summary>
    public PetData mAIPetData { get; set; }   
   
    /// <summary> 카카오 아이디</summary>
    public string KakaoID;

    /// <summary>
    /// Score kept only in encrypted form; it is read and written through mMyScore.
    /// </summary>
    private byte[] myScore;

    /// <summary> 자신의 점수 </summary>
    public long mMyScore 
    {
        // Returns 0 when no score has been set yet, and also when decryption throws, after calling
        // PlayerData.showError.
        get 
        {
            if (myScore == null)
            {
               return 0;
            }

            try
            {
                return EncryptDecrypt.DecryptToInt64(myScore);
            }
            catch
            {
                PlayerData.showError();
                return 0;
            }
        }
        set { myScore = EncryptDecrypt.Encrypt(value); }
    }

    /// <summary> 진행 시간</summary>
    public float mTime { get { return time; } }
    /// <summary>
    /// Elapsed battle seconds, reset to 0 by StartCountDown and advanced by Time.deltaTime each
    /// frame, or overwritten from a server left-time reply.
    /// </summary>
    float time;

    int resultKakaoScore;

    /// <summary> 자신의 리그 공격 레벨 </summary>
    public int MyAtkLevel { get; private set; }
    /// <summary> 자신의 리그 방어 레벨 </summary>
    public int MyDefLevel { get; private set; }
    /// <summary> 상대방의 리그 공격 레벨 </summary>
    public int EnemyAtkLevel { get; private set; }
    /// <summary> 상대방의 리그 방어 레벨 </summary>
    public int EnemyDefLevel { get; private set; }
    /// <summary> 리그 등급 모드 </summary>
    public LeagueGradeType mGradeMode { get; private set; }

    /// <summary> 배틀  윈도우</summary>
    Window.LeagueBattleWindow m_battleWindow;  
    /// <summary> 준비 윈도우</summary>
    Window.LeagueBattleReadyWindow m_readyWindow; 
    /// <summary> 결과 팝업 윈도우</summary>   
    Window.LeagueBattleResultPopupWindow m_resultPopupWindow;       
    /// <summary> 버프 윈도우</summary> 
    Window.LeagueBattleBuffWindow m_battleBuffWindow; 
    /// <summary> 펫 윈도우</summary> 
    Window.LeagueBattlePetWindow m_battlePetWindow;

    public Window.LeagueBattleWindow m_BattleWindow { get { return m_battleWindow; } }
    public Window.LeagueBattleReadyWindow m_ReadyWindow { get { return m_readyWindow; } }
    public Window.LeagueBattleResultPopupWindow m_ResultPopupWindow { get { return m_resultPopupWindow; } }
    public Window.LeagueBattleBuffWindow m_BattleBuffWindow { get { return m_battleBuffWindow; } }
    public Window.LeagueBattlePetWindow m_BattlePetWindow { get { return m_battlePetWindow; } }

    /// <summary>
    /// Outcome of the last fight, set by StartCountDown and endGame and read later by the server
    /// response handlers to pick rewards and the win/lose display.
    /// </summary>
    bool win = true;

    #region MonoBehaviour


    protected override void Awake()
    {
        base.Awake();
        // Kept alive across scene loads; OnLevelWasLoaded closes the UI when the town level
        // arrives.
        DontDestroyOnLoad(gameObject);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    #endregion

    #region public virtual method

    protected override void Init()
    {
        // Set before base.Init so the shared battle UI already runs in league mode; Destroy clears
        // the flag again.
        UIManagerBase<BattleUIManager>.Instance.IsLeagueMode = true;
        isDelayTouch = false;
        
        base.Init();

        // Started by name so that StopCoroutine("multiTouch") in Destroy can stop it, because
        // Unity stops string-started coroutines only by that string.
        StartCoroutine("multiTouch");


        PetManager.Instance.InitChangePet();

        // SkillManager를 초기화하여 ManaPoint를 초기화 한다.
        SkillManager.Instance.Reset();
        if (MultiDungeonManager.Instance != null)
        {
            // Subscribes to server left-time replies for the tag-match clock; Destroy removes the
            // same handler so a destroyed manager is no longer called.
            MultiDungeonManager.Instance.OnTagMatchLeftTime += onTagMatchLeftTime;
        }

    }

    /// <summary>
    /// BattleUI 매니저 등록 해제시 필요한 공용 로직.
    /// </summary>
    protected override void Destroy()
    {
        if (BattleUIManager.Instance != null)
        {
            BattleUIManager.Instance.IsLeagueMode = false;
        }
        
        StopCoroutine("multiTouch");

        //멀티터치 해제
        if (UIManagerBase<ChatUIManager>.Instance != null)
        {
            UIManagerBase<ChatUIManager>.Instance.SetUICameraMultitouch(false);
        }
        
        if (MultiDungeonManager.Instance != null)
        {
            MultiDungeonManager.Instance.OnTagMatchLeftTime -= onTagMatchLeftTime;
            // Puts the dungeon state back to None on teardown so the dungeon manager is not left
            // in a non-None state after this UI goes away.
            if (MultiDungeonManager.Instance.DGState != MultiDungeonManager.DungeonState.None)
            {
                MultiDungeonManager.Instance.DGState = MultiDungeonManager.DungeonState.None;
            }
        }


        // Undoes what DisplayUI set: PvP attack mode off and player input disabled.
        if (mPlayerAttack != null)
        {
            mPlayerAttack.IsPVP = false;
        }

        if (mPlayerMovement != null)
        {
            mPlayerMovement.isControllable = false;
        }
        
        base.Destroy();
    }

    protected override void FindObject()
    {
        GameObject goBattle = null;
        GameObject goReady = null;
        GameObject GoResultPopup = null;
        GameObject GoResult = null;
        GameObject GoBuffL = null;
        GameObject GoBuffR = null;
        GameObject GoPetL = null;
        GameObject GoPetR = null;
        GameObject GoLeft = null;
        GameObject GoRight = null;

        // Panels are matched by exact name; a panel that is not found leaves its variable null,
        // and that null is passed to the window constructor.
        foreach (UIPanel pObj in base.gameObject.GetComponentsInChildren<UIPanel>())
        {
            switch (pObj.name)
            {
                case "League Battle Panel":
                    goBattle = pObj.gameObject;
                    break;
                case "UI Ready":
                    goReady = pObj.gameObject;
                    break;
                case "UI Result":
                    GoResult = pObj.gameObject;
                    break;
                case "UI Result Popup":
                    GoResultPopup = pObj.gameObject;
                    break;
                case "UI Player Left":
                    GoLeft = pObj.gameObject;
                    break;
                case "UI Player Right":
                    GoRight = pObj.gameObject;
                    break;
                    
                case "UI Buff Left":
                    GoBuffL = pObj.gameObject;
                    break;
                case "UI Buff Right":
                    GoBuffR = pObj.gameObject;
                    break;
                case "UI Pet Left":
                    GoPetL = pObj.gameObject;
                    break;
                case "UI Pet Right":
                    GoPetR = pObj.gameObject;
                    break;
            }
        }

        this.m_battleWindow = new Window.LeagueBattleWindow(goBattle, GoLeft, GoRight);
        this.m_readyWindow = new Window.LeagueBattleReadyWindow(goReady);
        this.m_resultPopupWindow = new Window.LeagueBattleResultPopupWindow(GoResult, GoResultPopup);
        this.m_battleBuffWindow = new Window.LeagueBattleBuffWindow(GoBuffL, GoBuffR);
        this.m_battlePetWindow = new Window.LeagueBattlePetWindow(GoPetL, GoPetR);


        // windowList holds these five windows, and CloseUI hides them in this order.
        windowList.Clear();
        windowList.Add(this.m_battleWindow);
        windowList.Add(this.m_readyWindow);
        windowList.Add(this.m_resultPopupWindow);
        windowList.Add(this.m_battleBuffWindow);
        windowList.Add(this.m_battlePetWindow);
    }

    public override void UpdateData()
    {
        base.UpdateData();
    }

    #endregion

    #region  public UIManager Set Method

    /// <summary>
    /// 리그 팀대전용. 추후에 Show 메서드가 새로 생길 수 있으니 제너릭 매서드 만들지 말 것
    /// </summary>
    public static void ShowUI_League(DCharBattleInfo data, long myScore, LeagueGradeType gradeMode, int myAtkLevel, int myDefLevel, int enemyAtkLevel, int enemyDefLevel)
    {
        // The delegate copies the match parameters onto the singleton; DisplayUI and
        // StartCountDown read mBattleMode, so these values must be in place before DisplayUI runs.
        ShowUI(true, delegate()
        {
            Instance.mBattleMode = E_BattleMode.League;
            Instance.mAICharBattleInfo = data;
            Instance.mMyScore = myScore;
            Instance.mGradeMode = gradeMode;
            Instance.MyAtkLevel = myAtkLevel;
            Instance.MyDefLevel = myDefLevel;
            Instance.EnemyAtkLevel = enemyAtkLevel;
            Instance.EnemyDefLevel = enemyDefLevel;
        });
    }

    /// <summary>
    /// 멀티 던전용
    /// </summary>
    public static void ShowUI_TagMatch()
    {
        ShowUI(true, delegate()
        {
            // The score is copied only while the tag-match UI is visible; otherwise mMyScore keeps
            // whatever was stored before.
            if (UIManagerBase<TagMatchUIManager>.IsVisible)
            {
                Instance.mMyScore = UIManagerBase<TagMatchUIManager>.Instance.m_CharacterInfoWindow.Score;
            }
            Instance.mBattleMode = E_BattleMode.TagMatch;            
        });
    }
   
    #endregion

    #region UIManager Control Method

    /// <summary>
    /// Call after one of the ShowUI_ methods. It sets up the player for PvP with input locked,
    /// shows the battle, pet and buff windows, then hands off to showReadyWindow, which unlocks
    /// input and starts the countdown.
    /// </summary>
    public void DisplayUI()
    {
        if (mBattleMode == E_BattleMode.TagMatch)
        {
            int firstMyDDingtoriIndex = MultiDungeonManager.Instance.GetPvPTagInfoForCharIndex(SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID, true);
            // A first tag index of 1 puts the player on the left; any other index puts them on the
            // right.
            mMyPosition = firstMyDDingtoriIndex == 1 ? E_MyPositionState.Left : E_MyPositionState.Right;

            int oppMainCid = MultiDungeonManager.Instance.GetOppMainCid();
            int firstAIDDingtoriIndex = MultiDungeonManager.Instance.GetPvPTagInfoForCharIndex(oppMainCid, true);

            //  멀티캐릭터의 ai 캐릭터 정보
            Multi.Object.MultiCharacter multiAICharData = MultiDungeonManager.Instance.GetMultiCharacterData(firstAIDDingtoriIndex);

            // AI 닉네임
            NameOfAI = multiAICharData != null && multiAICharData.CharBattleInfo != null ? multiAICharData.CharBattleInfo.name : string.Empty;
        }

        if (BuffManager.Instance != null)
        {
            var bufItem = BuffManager.Instance.BuffItem;
            // Re-applies a held buff item only when one exists with a nonzero Num.
            if (bufItem != null && bufItem.Num != 0)
                BuffManager.Instance.SetBuffItem(bufItem);
        }

        m_BattleBuffWindow.UpdateIconVIP(SaveDataManager.Instance.SaveData.IsVIP, true);

        // 물약 아이템을 자동 장착 한다.
        InventoryManager.Instance.AutoLinkItem(Constants.InvenEnum.EquipTarget.HPPotion);
        InventoryManager.Instance.AutoLinkItem(Constants.InvenEnum.EquipTarget.MPPotion);
        
        // BasePVPContents
        mPlayerAttack = CharacterManager.Instance.Player.GetComponent<PlayerAttack>();
        mPlayerAttack.IsPVP = true;        

        // 조이스틱 입력을 받아 들여서 캐릭터의 상태에 따라 액션을 수행하기 위한 로직.
        mPlayerMovement = CharacterManager.Instance.Player.GetComponent<PlayerMovement>();
        // Input stays locked during the ready window; showReadyWindow enables it once that window
        // closes.
        mPlayerMovement.isControllable = false;

        m_BattleWindow.ShowWindow(true);
        m_BattlePetWindow.ShowWindow(true);
        m_BattleBuffWindow.ShowWindow(true);

        StartCoroutine("showReadyWindow");
    }

    /// <summary>
    /// 리그 대전 준비창 종료 후 대전 시작
    /// </summary>
    IEnumerator showReadyWindow()
    {
        m_ReadyWindow.ShowWindow(true);
        // Polls once per frame until the ready window hides itself.
        while (m_ReadyWindow.IsShow)
        {
            yield return null;
        }

        // 대전 목표창 종료 후 대전 준비창 종료
        if (OnReadyFinished != null)
        {
            OnReadyFinished();
        }
        // 캐릭터 조작 시작
        if (mPlayerMovement != null)
        {
            mPlayerMovement.isControllable = true;
        }
        
        // The countdown begins only after OnReadyFinished has run and input is enabled.
        StartCoroutine("StartCountDown");
    }

    IEnumerator multiTouch()
    {
        // Reapplies multitouch every frame for as long as the coroutine lives; Destroy stops it.
        while (true)
        {
            UIManagerBase<ChatUIManager>.Instance.SetUICameraMultitouch(true);
            yield return null;
        }
    }

    // 현재 남은 시간 서버에 요청
    private float leftTime;
    /// <summary>
    /// Left-time value waiting to be applied, in the units StartCountDown multiplies by 0.001;
    /// nonzero means pending, and it is reset to 0 once applied.
    /// </summary>
    private float serverLeftTime;
 

    private void sendProtocol_LeftTime()
    {
        // Records the send moment so the reply handler can measure how long the reply took.
        leftTime = Time.realtimeSinceStartup;
        MultiDungeonManager.Instance.SendCheckLeftTime();
    }

     
    private void onTagMatchLeftTime(long leftTime_)
    {
        // Subtracts half of the real seconds elapsed since the request from the server's value, as
        // an estimate of the one-way delay.
        serverLeftTime = leftTime_ - (Time.realtimeSinceStartup - this.leftTime) * 0.5f;
    }


    /// <summary>
    /// 대전 시작.
    /// </summary>
    IEnumerator StartCountDown()
    {
        time = 0f;               
        win = true;

        bool isTagMatch = (mBattleMode == E_BattleMode.TagMatch);

        // Elapsed-second marks at which a tag match asks the server for the remaining time; each
        // mark is removed once used.
        List<int> timeCheckList = new List<int>();
        timeCheckList.Add(0);
        timeCheckList.Add(40);
        timeCheckList.Add(90);

        while (true)
        {
            // BeginTime CheckLeftTime

            if (isTagMatch == true)
            {              
                // At most one mark fires per frame because of the break. The first frame has time
                // 0, and 0 < 0 is false, so the 0 mark fires on the next frame; the 40 and 90
                // marks fire on the first frame after those seconds pass.
                for (int i = 0; i < timeCheckList.Count; i++)
                {
                    if (timeCheckList[i] < time)
                    {                     
                        sendProtocol_LeftTime();
                        timeCheckList.Remove(timeCheckList[i]);
                        break; 
                    }
                }                

            }
            else
            {
                // PC가 죽었으면 사용자 패배
                if (CharacterManager.Instance.m_PlayerHealth.IsDie)
                {
                    win = false;
                    break;
                }

                // AI가 죽었으면 사용자 승리
                if (mAIPlayerHealth.IsDie)
                {
                    win = true;
                    break;
                }
            }

            time += Time.deltaTime;

            

            // Applies a pending server value in place of local time: a value of 60000 gives time =
            // 99 - 60 = 39. A value of exactly 0 is never applied, because 0 also means nothing is
            // pending.
            if (serverLeftTime != 0)
            {
                time = BATTLE_TIME - serverLeftTime * 0.001f;                
                serverLeftTime = 0;
            }

            // Update Time UI
            m_BattleWindow.SetTime(BATTLE_TIME - Mathf.FloorToInt(time));

            // 제한 시간 경과
            if (time >= BATTLE_TIME)
            {            
                win = false;

                break;
            }

            yield return null;
        }

        // 조작불가
        if (mPlayerMovement != null)
        {
            mPlayerMovement.isControllable = false;
        }        
        m_BattleWindow.SetTime(0);
        // The result popup gets the elapsed time in whole seconds.
        m_ResultPopupWindow.ClearTime = Mathf.FloorToInt(time);
                
        if(isTagMatch == true)
        {
            // Tag matches wait one second before endGame.
            yield return new WaitForSeconds(1);
        }

        endGame(win);
    }

    private void endGame(bool win)
    {
        // Stores the outcome so onResponseLeagueBattleEnd can choose the buddy points.
        this.win = win;

        SFSObject data = SFSObject.NewInstance();
        switch (mBattleMode)
        {
            case E_BattleMode.League:
                m_ResultPopupWindow.e_WinLoseMode = win ? Window.LeagueBattleResultPopupWindow.E_WinLoseMode.Win : Window.LeagueBattleResultPopupWindow.E_WinLoseMode.Lose;
                
                bool isUpdateAchievement = AchievementManager.Instance.IsUpdateAchievement(    win ?
			        Constants.AchievementEnum.E_CompletionCategory.LeagueWin : Constants.AchievementEnum.E_CompletionCategory.LeagueLose, 0);
                // Request keys: "1" is the opponent cid, "2" is 1 for a win and 0 for a loss, and
                // "3" is 1 when the achievement check reports an update.
                data.PutInt("1", mAICharBattleInfo.cid);
                data.PutByte("2", (byte)(win ? 1 : 0));
                data.PutByte("3", (byte)(isUpdateAchievement ? 1 : 0));  // 업적이 갱신되는 경우인가? 
                
                Protocol.LEAGUE_BATTLE_END.Send(new Protocol.OnSFSEvent(onResponseLeagueBattleEnd), data);
                break;
            case E_BattleMode.TagMatch:
                // A tag match sends no result here; it only requests the remaining time again.
                sendProtocol_LeftTime();
                break;
        }
    }

    private void onClickedOK(GameObject go)
    {
        // Loads the town after a one-second delay; that load then closes this UI through
        // OnLevelWasLoaded.
        StartCoroutine("DelayEnd");
    }

    IEnumerator DelayEnd()
    {
        yield return new WaitForSeconds(1);
        LoadingManager.Instance.LoadTown(E_FADE_EFFECT.FadeInOut, true, false);
    }

    #endregion

    #region CallBack event
    void onResponseLeagueBattleEnd(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
    {
        if (isSuccess)
        {
            // Reply keys: "1" is the league value and "2" the character update data; the optional
            // "3" action points and "4" action point time are applied only when present.
            int league = sfsObject.GetInt("1");

            ISFSObject charData = sfsObject.GetSFSObject("2");
            CharUpdateData updateData = new CharUpdateData(charData);
            // AP
            if (sfsObject.ContainsKey("3"))
            {
                int AP = sfsObject.GetInt("3");
                ActionPointManager.Instance.ActionPoint = AP;
            }
            // AP TIME
            if (sfsObject.ContainsKey("4"))
            {
                long APTime = sfsObject.GetLong("4");
                ActionPointManager.Instance.ActionPointTime = APTime;
            }

            // Uses the win field set by endGame: 9 for a win, 3 for a loss.
            int buddyPoint = win ? 9 : 3;

            m_resultPopupWindow.SetBattleEndData(updateData.AddedExp, updateData.AddedGold, buddyPoint, league);

            m_resultPopupWindow.ShowWindow(true);

            BuffManager.Instance.ResetBuffItem();

            if (win)
            {
                GoogleAchieveType.LeagueWin1.UpdateAchieve(1);
                GoogleAchieveType.LeagueWin5.UpdateAchieve(1);
                GoogleAchieveType.LeagueWin10.UpdateAchieve(1);
                GoogleAchieveType.LeagueWin50.UpdateAchieve(1);
                GoogleAchieveType.LeagueWin100.UpdateAchieve(1);
                GoogleAchieveType.LeagueWin500.UpdateAchieve(1);
            }
        }
        else
        {
            GlobalMessageBox.Show(rCode.Message, string.Empty, null);
        }
    }

    void onResponseKakaoFriendBattleEnd(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
    {
        if (isSuccess)
        {
            GlobalLoadingPig.Show(false);
            int league = sfsObject.GetInt("1");

            // The delta is taken before the stored value is overwritten: a stored 120 and a
            // received 150 give 30.
            int addedBuddyPoint = league - SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.BuddyPoint;

            SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.BuddyPoint = league;

            // Values are scaled by 100: with mMyScore 5 and a resultKakaoScore of 2, the popup
            // gets 200 and 700.
            m_resultPopupWindow.SetBattleEndData(0, addedBuddyPoint, resultKakaoScore * 100, (mMyScore + resultKakaoScore) * 100L);
            m_ResultPopupWindow.e_WinLoseMode = win ? Window.LeagueBattleResultPopupWindow.E_WinLoseMode.Win : Window.LeagueBattleResultPopupWindow.E_WinLoseMode.Lose;
            m_resultPopupWindow.ShowWindow(true);
            BuffManager.Instance.ResetBuffItem();
        }
        else
        {
            GlobalMessageBox.Show(rCode.Message, string.Empty, null);
        }
    }

    void OnLevelWasLoaded(int level)
    {
        // Any town load closes the battle UI, including the one started by DelayEnd.
        if (LoadingManager.LevelIsTown)
        {
            CloseUI();
        }
    }
    #endregion

    #region UI Method
    /// <summary>
    /// 대전 UI를 닫음.
    /// </summary>
    public void CloseUI()
    {
        // Hides every window registered by FindObject before hiding the manager itself.
        foreach (Window.WindowObject window in windowList)
        {
            window.ShowWindow(false);
        }

        ShowUI(false);
    }
    #endregion
} //LeagueBattleUIManager
