/*
 * Drives the mission map screen: it builds its popup windows from named child panels, and it shows
 * or hides the whole screen behind a white screen fade. The static ShowUI checks and updates
 * IsVisible, then hands showUI to the fade. showUI creates or reactivates the singleton, then
 * initialises it, or returns it to its hidden state. After a show, resetStage tears down the
 * leftover stage objects and may offer a review prompt. The review flow runs across
 * sendReviewProtocol, the server response and OnApplicationPause, which share the isClick, isPause
 * and isGetReviewCash flags.
 */
using UnityEngine;
using System;
using Window;
using static Constants;
using static Constants.Localize;
using Sfs2X.Entities.Data;
using static Protocol;
using DungeonDataNamespace;

public sealed class MissionUIManager : UIManagerBase<MissionUIManager>
{
    #region Const

    public const string MapTexturePath = "Public/UI/Mission/Map/";
    public const string PreviewTexturePath = "Public/UI/Mission/Map Preview/";
    public const string MapChapterPath = "Public/UI/Mission/";

    #endregion

    #region Window

    /// <summary>
    /// Hidden from the inspector because FindObject assigns it from the "New Mark" child under "UI
    /// Menu"/"Skill".
    /// </summary>
    [HideInInspector]
    public GameObject skillNewMark;
    [HideInInspector]
    public GameObject achieveNewMark;

    private StageIconWindow m_iconWindow;
    private MissionStartWindow m_startWindow;
    private MissionMapWindow m_mapWindow;
    private MissionExitWindow m_exitWindow;
    private MissionClearWindow m_clearWindow;
    private MissionExpWindow m_expWindow;
    private AccompanyWindow m_accompanyWindow;
    /// <summary>
    /// Taken from the children in FindObject; it stays null when the prefab has no
    /// MissionPartyMode, and IsSingleMode handles that case.
    /// </summary>
    public MissionPartyMode mMissionPartyMode
    {
        get;
        private set;
    }

    #endregion

    #region Callback

    /// <summary>
    /// Both are one-shot hooks. ShowUI folds onShowUI into the fade-end callback and then clears
    /// it. showUI(true) invokes onShowUI2 and then clears it.
    /// </summary>
    public static Action onShowUI;
    public static Action onShowUI2;

    #endregion

    private UILabel labelInventory;
    private UILabel labelSkill;
    private UILabel labelAchievement;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null between instances and after a scene
    /// unload.
    /// </summary>
    private static MissionUIManager UIManager = null;

    /// <summary>
    /// Static, so the last mission type survives when the manager is destroyed and recreated. Only
    /// ShowUI writes it, and only when it switches from hidden to visible.
    /// </summary>
    private static DungeonType dungeonType;
    /// <summary>
    /// Set when the player accepts the review prompt, and cleared once the reward message has been
    /// handled by either OnApplicationPause or the response handler.
    /// </summary>
    private static bool isClick = false;
    /// <summary>
    /// These two flags settle which of two events arrives first after the store page opens. isPause
    /// means the app resumed before the server answered; isGetReviewCash means the answer came
    /// first.
    /// </summary>
    private bool isPause = false;
    private bool isGetReviewCash = false;

    #region Property

    public static MissionUIManager Instance
    {
        get { return UIManager; }
    }

    /// <summary>
    /// Kept true while the mission screen is showing; ShowUI uses it to ignore a repeated show or
    /// hide.
    /// </summary>
    public static bool IsVisible
    {
        get;
        private set;
    }

    public static bool IsHide
    {
        get;
        private set;
    }

    /// <summary>
    /// A missing party mode component counts as single mode.
    /// </summary>
    public bool IsSingleMode
    {
        get 
        {
            if (mMissionPartyMode == null)
            {
                return true;
            }
            return mMissionPartyMode.IsSingleMode;
        }
    }

    public StageIconWindow m_IconWindow
    {
        get { return m_iconWindow; }
    }

    public MissionStartWindow m_StartWindow
    {
        get { return m_startWindow; }
    }

    public MissionMapWindow m_MapWindow
    {
        get { return m_mapWindow; }
    }

    public MissionExitWindow m_ExitWindow
    {
        get { return m_exitWindow; }
    }

    public MissionClearWindow m_ClearWindow
    {
        get { return m_clearWindow; }
    }

    public MissionExpWindow m_ExpWindow
    {
        get { return m_expWindow; }
    }

    public AccompanyWindow m_AccompanyWindow
    {
        get { return m_accompanyWindow; }
    }


    public DungeonType mDungeonType
    {
        get { return dungeonType; }
    }
    #endregion

    /// <summary>
    /// Builds the manager ahead of time. Instantiating the prefab runs Awake, which fills
    /// UIManager. FindObject then builds the windows, and Init2 leaves the object inactive until
    /// showUI reactivates it.
    /// </summary>
    public static void PreLoad()
    {
        if (UIManager == null)
        {
            BundlePatchManager.Instance.ResourcesLoadAndInstantiate<GameObject>
                (MissionUIManager.PrefabPath);
        }

        if (UIManager != null)
        {
            UIManager.FindObject();
            UIManager.Init2();
        }

    }

    /// <summary>
    /// Calls base.Init rather than the override, so the exit, map, icon and exp windows are not
    /// shown. The object is then deactivated and the accompany friend list is cleared, which
    /// returns the screen to its idle state.
    /// </summary>
    public void Init2()
    {
        base.Init();
        gameObject.SetActive(false);

        m_accompanyWindow.DeleteAccompanyFriends();
    }

    /// <summary>
    /// Unity runs OnEnable right after Awake, before PreLoad calls FindObject. At that point the
    /// labels are still null, which is why updateBtnLabel checks each one.
    /// </summary>
    private void OnEnable()
    {
        OnLocalize();
    }

    private void Awake()
    {
        UIManager = this;
        base.Awake();
    }

    private void OnDestroy()
    {
        IsVisible = false;
        IsHide = false;

        UIManager = null;

        base.OnDestroy();
    }

    /// <summary>
    /// Shows the four always-on windows and turns auto attack off while the map is open. showUI
    /// calls this on every show.
    /// </summary>
    protected override void Init()
    {
        base.Init();
        m_ExitWindow.ShowWindow(true);
        m_MapWindow.ShowWindow(true);
        m_iconWindow.ShowWindow(true);
        m_expWindow.ShowWindow(true);

        OptionManager.Instance.IsAutoAttack = false;
    }

    protected override void Destroy()
    {
        base.Destroy();
    }

    /// <summary>
    /// Finds each window by matching the exact names of its child UIPanels. A panel name that is
    /// missing leaves that variable null, and the null goes on to the window constructor. In the
    /// shown paths this runs once per instance, because showUI skips it when the manager already
    /// existed.
    /// </summary>
    protected override void FindObject()
    {
        GameObject startWindow = null;
        GameObject mapWindow = null;
        GameObject exitWindow = null;
        GameObject clearWindow = null;
        GameObject iconWindow = null;
        GameObject questInfoWindow = null;
        GameObject expWindow = null;
        GameObject accompanyWindow = null;
        GameObject goFriendOffset = null;
        GameObject goGMOffset = null;


        GameObject pausePopup = null;

        // Panels whose names match no case are ignored. If two panels share a name, the last one
        // found wins.
        foreach (UIPanel uip in this.gameObject.GetComponentsInChildren<UIPanel>())
        {
            switch (uip.name)
            {
                case "UI Start Popup":
                    startWindow = uip.gameObject;
                    break;
                case "UI Map":
                    mapWindow = uip.gameObject;
                    break;
                case "UI Exit":
                    exitWindow = uip.gameObject;
                    break;
                case "Clear Panel":
                    clearWindow = uip.gameObject;
                    break;
                case "Quest Icon Panel":
                    iconWindow = uip.gameObject;
                    break;
                case "Quest Info Panel":
                    questInfoWindow = uip.gameObject;
                    break;
                case "Exp":
                    expWindow = uip.gameObject;
                    break;
                case "UI Accompany Popup":
                    accompanyWindow = uip.gameObject;
                    break;
                case "Offset(Friend)":
                    goFriendOffset = uip.gameObject;
                    break;
                case "Offset(GM)":
                    goGMOffset = uip.gameObject;
                    break;
                case "UI Menu":
                    // "UI Menu" is not wrapped as a window. Only its button labels and new marks
                    // are kept, for updateBtnLabel and UpdateIcon.
                    this.labelInventory = uip.transform.FindChild("Inven").FindChild("Label").GetComponent<UILabel>();
                    this.labelSkill = uip.transform.FindChild("Skill").FindChild("Label").GetComponent<UILabel>();
                    this.labelAchievement = uip.transform.FindChild("Achieve").FindChild("Label").GetComponent<UILabel>();
                    this.achieveNewMark = uip.transform.FindChild("Achieve").FindChild("New Mark").gameObject;
                    this.skillNewMark = uip.transform.FindChild("Skill").FindChild("New Mark").gameObject;
                    break;
                case "UI Wait Popup":
                    pausePopup = uip.gameObject;
                    break;
            }
        }

        // Adds a component on every call, which is another reason this method must not run twice
        // on one instance.
        this.transform.FindChild("Player UI").gameObject.AddComponent<MissionUIPlayerManager>();

        m_startWindow = new MissionStartWindow(startWindow, pausePopup);
        m_mapWindow = new MissionMapWindow(mapWindow);
        m_exitWindow = new MissionExitWindow(exitWindow);
        m_clearWindow = new MissionClearWindow(clearWindow);
        m_iconWindow = new StageIconWindow(iconWindow, questInfoWindow);
        m_expWindow = new MissionExpWindow(expWindow);
        m_accompanyWindow = new AccompanyWindow(accompanyWindow, goFriendOffset, goGMOffset);

        // Cleared first so a repeated call does not register the same windows twice. The order
        // here is the order OnLocalize visits them.
        windowList.Clear();
        windowList.Add(m_startWindow);
        windowList.Add(m_mapWindow);
        windowList.Add(m_exitWindow);
        windowList.Add(m_clearWindow);
        windowList.Add(m_iconWindow);
        windowList.Add(m_expWindow);
        windowList.Add(m_accompanyWindow);

        this.mMissionPartyMode = this.gameObject.GetComponentInChildren<MissionPartyMode>();

        updateBtnLabel();
    }

    public override void UpdateData()
    {
        base.UpdateData();
    }

    /// <summary>
    /// The guards make this a toggle. A show while visible returns early, and so does a hide while
    /// hidden. Only a real change runs the fade. On show, the mission type is recorded before the
    /// fade starts.
    /// </summary>
    public static void ShowUI(bool show, DungeonType misisonType_ = DungeonType.Stage, Action onFadeOutEnd = null)
    {
        if (show)
        {
            if (IsVisible == false)
            {
                IsVisible = true;
                IsHide = false;
                dungeonType = misisonType_;
            }
            else
            {
                return;
            }
        }
        else
        {
            if (IsVisible == false)
            {
                return;
            }
        }

        // Delegates are immutable, so combining here copies the current onShowUI into
        // onFadeOutEnd. Clearing onShowUI afterwards does not remove it from this fade's callback.
        // resetStage is added only on show.
        onFadeOutEnd += onShowUI;
        if (show) onFadeOutEnd += resetStage;
        
        WhiteScreenManager.StartAnimation(true, show, 1f, 1f, 0.5f, showUI, onFadeOutEnd);

        onShowUI = null;
    }

    /// <summary>
    /// Invoked with the show flag by the fade. isAlreadyExists records whether the instance was
    /// reused; a fresh instance still needs FindObject.
    /// </summary>
    private static void showUI(bool show)
    {
        bool isAlreadyExists = false;
        if (show)
        {
            // Instantiating runs Awake synchronously, so UIManager is set by the time of the null
            // check further down. A reused instance is reactivated instead, and its collider is
            // re-enabled because resetStage disables it.
            if (UIManager == null)
            {
                BundlePatchManager.Instance.ResourcesLoadAndInstantiate<GameObject>
                    (MissionUIManager.PrefabPath);
            }
            else
            {
                isAlreadyExists = true;
                UIManager.gameObject.SetActive(true);
                UIManager.GetComponent<Collider>().enabled = true;
            }

            // The event package popup is offered only when no stage is loaded, and only if the
            // event item lookup returns data.
            if (StageManager.Instance == null)
            {
                ItemData.Item item;
                byte index;
                if (EventItemDataManager.Instance.GetEventItemData(out index, out item))
                {
                    EventPackageUIManager.ShowUI(index, item);
                }
            }
        }

        if (UIManager != null)
        {
            if (show)
            {
                IsVisible = true;
                IsHide = false;
                if (BattleUIManager.Instance != null)
                {
                    BattleUIManager.Instance.MainCamera = false;
                    BattleUIManager.Instance.BattleCamera = false;
                }

                // Init runs every time, even for a reused instance. It re-shows the windows and
                // resets auto attack.
                if (isAlreadyExists == false)
                    UIManager.FindObject();
                UIManager.Init();

                UIManager.m_iconWindow.HideBoard();
                BattleUIManager.Instance.m_BattleExpWindow.Reset();

                CharacterManager.Instance.m_CharacterStatus.ReadStatus(true);

                SoundManager.Instance.PlayBgm("BGM/BGM_WorldMap_01");

                if (null != onShowUI2)
                {
                    onShowUI2();
                    onShowUI2 = null;
                }

                UIManager.m_ExitWindow.SetEvent(true);

                // The auto battle tutorial starts once the SecondTown tutorial is saved and the
                // auto battle tutorial is not yet saved. Once saved, it is not offered again.
                if (SaveDataManager.Instance.IsTutorialSave(Constants.TutorialEnum.SecondTown) &&
                    !SaveDataManager.Instance.IsTutorialSave(Constants.TutorialEnum.TutorialAutoBattle))
                {
                    TutorialManager.Instance.ShowTutorial(Constants.TutorialEnum.TutorialAutoBattle);
                }
            }
            else
            {
                // Hiding turns the town cameras back on only in town, and only if the manager is
                // not being destroyed. It then refreshes the VIP buff and hands off to Init2,
                // which deactivates the object.
                UIManager.m_ExitWindow.SetEvent(false);
                IsVisible = false;
                IsHide = false;
                if (BattleUIManager.Instance != null && LoadingManager.LevelIsTown && UIManager.IsDestory == false)
                {
                    BattleUIManager.Instance.MainCamera = true;
                    BattleUIManager.Instance.BattleCamera = true;
                }

                BattleUIManager.Instance.m_BattleBuffWindow.UpdateVIPBuff();

                UIManager.Init2();
            }
        }
        else
        {
            Constants.LogError("UI is null");
        }
    }

    /// <summary>
    /// Runs when the show fade ends. It first refreshes the new marks, then destroys what the
    /// previous stage left behind. Each object is destroyed only if it is found, and the whole
    /// teardown is skipped when StageManager is gone.
    /// </summary>
    private static void resetStage()
    {
        Instance.achieveNewMark.SetActive(AchievementManager.Instance.IsBrandNew(Constants.AchievementEnum.E_Category.NONE));
        Instance.skillNewMark.SetActive(SkillDataManager.Instance.IsBrandNew());
        
        if (StageManager.Instance)
        {
            GameObject.Destroy(StageManager.Instance.gameObject);
            GameObject blockManager = GameObject.Find("BlockManager");
            if (blockManager)
            {
                GameObject.Destroy(blockManager);
            }

            GameObject direct = GameObject.Find("/Direct");
            if (direct)
            {
                GameObject.Destroy(direct);
            }

            if (CharacterManager.Instance.Player)
            {
                GameObject.Destroy(CharacterManager.Instance.Player.GetComponent<Rigidbody>());
            }

            GameObject gameObj = GameObject.Find(LoadingManager.loadedLevelName);
            if (gameObj)
            {
                GameObject.Destroy(gameObj);
            }

            if (EnemyManager.Instance)
            {
                EnemyManager.Instance.DestroyAllMonster();
            }

            GameObject ai = GameObject.FindWithTag("AIPlayer");
            GameObject.Destroy(ai);
        }

        isClick = false;
        bool showReview;
        // The review prompt depends on the saved state. In Init it appears once quest 2010 is
        // cleared, and in Later once quest 3010 is cleared. Any other state never prompts.
        switch (SaveDataManager.Instance.SaveData.mReviewState)
        {
            case SaveData.E_ReviewState.Init:
                showReview = QuestDataManager.Instance.IsClearQuest(2010);
                break;
            case SaveData.E_ReviewState.Later:
                showReview = QuestDataManager.Instance.IsClearQuest(3010);
                break;
            default:
                showReview = false;
                break;
        }

        if (showReview)
        {
            GlobalMessageBox.ButtonColorYes = GlobalMessageBox.E_ButtonColor.BtnGreen;
            GlobalMessageBox.ButtonColorNo = GlobalMessageBox.E_ButtonColor.BtnRed;
            // The yes button routes to sendReviewProtocol(true) and the no button to
            // sendReviewProtocol(false). Both go through the static UIManager.
            GlobalMessageBox.Show(NGUILocalization.instance.Get(E_LocalizeKey.A375),
                                    NGUILocalization.instance.Get(E_LocalizeKey.A376), NGUILocalization.instance.Get(E_LocalizeKey.A377),
                                    goReview => UIManager.sendReviewProtocol(true),
                                    goNoReview => UIManager.sendReviewProtocol(false), null,
                                    NGUILocalization.instance.Get(E_LocalizeKey.A376));
        }
        
        // The collider stays off until the next reuse in showUI.
        Instance.GetComponent<Collider>().enabled = false;

        if (InfinityTowerBattleUIManager.Instance)
        {
            GameObject.Destroy(InfinityTowerBattleUIManager.Instance.gameObject);
        }

        PetManager.Instance.InitChangePet();
    }

    /// <summary>
    /// Sends the choice as byte 1 or 0 under key "1". Only an acceptance sets isClick and opens the
    /// store page, so only an acceptance leads to the later reward message.
    /// </summary>
    private void sendReviewProtocol(bool isReview)
    {
        isClick = isReview;
        SFSObject sfsObject = SFSObject.NewInstance();
        sfsObject.PutByte("1", (byte)(isReview ? 1 : 0));
        USER_REVIEW_CASH.Send(onResponseUserReviewCash, sfsObject);
        if(isReview)
            NetworkManager.Instance.mStoreManager.OpenURL();
    }

    /// <summary>
    /// The player comes back from the store page while isClick is set. If the server reply has
    /// already arrived, the reward message shows now. Otherwise isPause is set and
    /// onResponseUserReviewCash shows it on arrival. Either way the message appears once, and only
    /// when the state is Finished.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (isClick == true && pause == false)
        {
            if (isGetReviewCash == true)
            {
                isClick = false;
                isGetReviewCash = false;
                if (SaveDataManager.Instance.SaveData.mReviewState == SaveData.E_ReviewState.Finished)
                {
                    GlobalMessageBox.ButtonColorOK = GlobalMessageBox.E_ButtonColor.BtnGreen;
                    GlobalMessageBox.Show(NGUILocalization.instance.Get(E_LocalizeKey.A378),
                                            NGUILocalization.instance.Get(E_LocalizeKey.A23),
                                            goYes => UIManager.m_ExitWindow.UpdateData(), null,
                                            NGUILocalization.instance.Get(E_LocalizeKey.A376));
                }
            }
            else
            {
                isPause = true;
            }
        }
    }

    /// <summary>
    /// IsVisible always becomes the opposite of hide. With changeIsHide false, IsHide keeps its
    /// value, so a temporary hide can leave the flag untouched. Unhiding refreshes the exit window
    /// data and the new marks.
    /// </summary>
    public override void HideUI(bool hide, bool changeIsHide = true)
    {
        base.HideUI(hide);
        if(changeIsHide)
        IsHide = hide;
        IsVisible = !hide;
        if (hide == false)
        {
            m_exitWindow.UpdateData();
            UpdateIcon();
        }
    }

    public void UpdateIcon()
    {
        achieveNewMark.SetActive(AchievementManager.Instance.IsBrandNew(Constants.AchievementEnum.E_Category.NONE));
        skillNewMark.SetActive(SkillDataManager.Instance.IsBrandNew());
    }

    /// <summary>
    /// On success, key "1" becomes the new review state. The cash update and the reward message
    /// handshake run only when key "2" is present. Without it, isClick stays set and neither flag
    /// changes. On failure, the result code's message is shown.
    /// </summary>
    private void onResponseUserReviewCash(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
    {
        if (isSuccess)
        {
            byte state = sfsObject.GetByte("1");
            SaveDataManager.Instance.SaveData.mReviewState = Constants.ToEnum<SaveData.E_ReviewState>(state);

            if (sfsObject.ContainsKey("2"))
            {
                int cash = sfsObject.GetInt("2");
                SaveDataManager.Instance.SaveData.Cash = cash;
                if (isPause == true)
                {
                    isClick = false;
                    isPause = false;
                    if (SaveDataManager.Instance.SaveData.mReviewState == SaveData.E_ReviewState.Finished)
                    {
                        GlobalMessageBox.ButtonColorOK = GlobalMessageBox.E_ButtonColor.BtnGreen;
                        GlobalMessageBox.Show(NGUILocalization.instance.Get(E_LocalizeKey.A378),
                                                NGUILocalization.instance.Get(E_LocalizeKey.A23),
                                                goYes => UIManager.m_ExitWindow.UpdateData(), null,
                                                NGUILocalization.instance.Get(E_LocalizeKey.A376));
                    }
                }
                else
                {
                    isGetReviewCash = true;
                }
                
            }
        }
        else
        {
            GlobalMessageBox.Show(rCode.Message, string.Empty, null, null, null);
        }
    }

    /// <summary>
    /// Relocalizes every registered window, then the menu labels. If windowList is still empty,
    /// only the labels are tried.
    /// </summary>
    private void OnLocalize()
    {
        for (int i = 0; i < windowList.Count; i++)
        {
            windowList[i].OnLocalize();
        }
        updateBtnLabel();
    }

    /// <summary>
    /// Each label is skipped while still null, which is the case before FindObject has found "UI
    /// Menu".
    /// </summary>
    private void updateBtnLabel()
    {
        if (labelInventory != null)
        {
            this.labelInventory.text = LanguageUtil.ToText(E_LocalizeKey.A182);
        }
        if (labelSkill != null)
        {
            this.labelSkill.text = LanguageUtil.ToText(E_LocalizeKey.A436);
        }
        if (labelAchievement != null)
        {
            labelAchievement.text = LanguageUtil.ToText(E_LocalizeKey.A493);
        }
    }
}
