/*
 * Drives the character select and create screen. FindObject scans the UIPanel children of this
 * object by name, builds the five windows from them and fills windowList. Init then hides the
 * "armor" child of the Player-tagged object and the "Char Card" object. It either opens the
 * windows or calls GlobalLoadingPig.Show(true), depending on the login state. UpdateData reads the
 * tab window's job, delete and state values to choose which of the armor, the default player and
 * the card is visible, and PlayAnimation plays the matching UI and camera clips.
 */
using UnityEngine;
using Window;

public sealed class CharacterUIManager : UIManagerBase<CharacterUIManager>
{
    Window.CharacterContentWindow m_characterContentWindow;
    Window.CharacterTabWindow m_characterTabWindow;
    Window.CharacterWindow m_characterWindow;
    Window.CharacterInfoWindow m_characterInfowindow;
    Window.CharacterPopupWindow m_characterPopupWindow;

    GameObject goPlayer = null;
    GameObject goDefaultPlayer = null;
    GameObject goArmor = null;
    GameObject goDefaultArmor = null;
    GameObject goCharCard = null;

    Animation aniCamera;
    Animation ani;

    
    
    internal CharacterContentWindow mCharacterContentWindow { get { return this.m_characterContentWindow; } }
    internal CharacterTabWindow mCharacterTabWindow { get { return this.m_characterTabWindow; } }
    internal CharacterWindow mCharacterWindow { get { return this.m_characterWindow; } }
    internal CharacterInfoWindow mCharacterInfowindow { get { return this.m_characterInfowindow; } }
    internal CharacterPopupWindow mCharacterPopupWindow { get { return this.m_characterPopupWindow; } }

    /// <summary>
    /// Finds the object tagged "Player" and its "armor" child on first use and caches both. If
    /// either is missing, the setter does nothing and searches again on the next set. SetActive is
    /// only called when the active state differs from the requested value.
    /// </summary>
    bool activePlayer
    {
        set
        {

            if (goPlayer == null)
                goPlayer = GameObject.FindWithTag("Player");

            if (goPlayer)
            {
                if (!goArmor)
                {
                    Transform tf = goPlayer.transform.FindChild("armor");
                    if (tf)
                        goArmor = tf.gameObject;
                }

                if (goArmor)
                {
                    if (goArmor.activeSelf == value)
                        return;
                    goArmor.SetActive(value);
                }
            }
        }
    }

    /// <summary>
    /// Uses the same lazy lookup as activePlayer, but for the object tagged "PlayerPosition" and
    /// its child named "Defalut Player".
    /// </summary>
    bool activeDefaultPlayer
    {
        set
        {

            if (goDefaultPlayer == null)
                goDefaultPlayer = GameObject.FindWithTag("PlayerPosition");

            if (goDefaultPlayer)
            {
                if (!goDefaultArmor)
                {
                    Transform tf = goDefaultPlayer.transform.FindChild("Defalut Player");
                    if (tf)
                        goDefaultArmor = tf.gameObject;
                }

                if (goDefaultArmor)
                {
                    if (goDefaultArmor.activeSelf == value)
                        return;
                    goDefaultArmor.SetActive(value);
                }
            }
        }
    }

    
    /// <summary>
    /// goCharCard is only looked up in FindObject, so before that call, or when no "Char Card"
    /// object exists, setting this has no effect.
    /// </summary>
    bool activeCharCard
    {
        set
        {
            if (goCharCard)
            {
                if (goCharCard.activeSelf == value)
                    return;
                goCharCard.SetActive(value);
            }
        }
    }

    protected override void Awake()
    {
        base.Awake();

    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }


    protected override void Destroy()
    {
        base.Destroy();
    }


    /// <summary>
    /// Panels are matched by exact object name. A panel that is not found stays null and is handed
    /// to its window as null. With duplicate names, the last match in GetComponentsInChildren order
    /// wins.
    /// </summary>
    protected override void FindObject()
    {
        goCharCard = GameObject.Find("Char Card");
        aniCamera = GameObject.FindWithTag("MainCamera").GetComponent<Animation>();
        ani = this.GetComponent<Animation>();

        GameObject uiPanelCreatePopup = null;
        GameObject uiPanelDeletepopup = null;
        GameObject uiPanelJobPopup = null;
        GameObject uiPanelInfo = null;
        GameObject uiPanelCreatePanel = null;
        GameObject uiPanelStartPanel = null;
        GameObject uiPanelCharSelectBgPanel = null;
        GameObject uiPanelCharSelectBgTopPanel = null;
        GameObject uiEventPanel = null;

        foreach (UIPanel uiPanel in base.gameObject.GetComponentsInChildren<UIPanel>())
        {
            switch (uiPanel.name)
            {
                case "JobSelectPanel":
                    uiPanelJobPopup = uiPanel.gameObject;
                    break;
                case "UI Create Popup":
                    uiPanelCreatePopup = uiPanel.gameObject;
                    break;
                case "Delete Panel":
                    uiPanelDeletepopup = uiPanel.gameObject;
                    break;
                case "Info Panel":
                    uiPanelInfo = uiPanel.gameObject;
                    break;
                case "Create Panel":
                    uiPanelCreatePanel = uiPanel.gameObject;
                    break;
                case "Start Panel":
                    uiPanelStartPanel = uiPanel.gameObject;
                    break;
                case "CharSelectBgPanel":
                    uiPanelCharSelectBgPanel = uiPanel.gameObject;
                    break;
                case "CharSelectBgTopPanel":
                    uiPanelCharSelectBgTopPanel = uiPanel.gameObject;
                    break;
                case "Event Panel":
                    uiEventPanel = uiPanel.gameObject;
                    break;
            }
        }

        m_characterContentWindow = new CharacterContentWindow(uiPanelCharSelectBgTopPanel, uiPanelCreatePanel, uiPanelDeletepopup);
        m_characterTabWindow = new CharacterTabWindow(uiPanelJobPopup, uiPanelCharSelectBgPanel);
        m_characterWindow = new CharacterWindow(uiPanelStartPanel, uiEventPanel);
        m_characterInfowindow = new CharacterInfoWindow(uiPanelInfo);
        m_characterPopupWindow = new CharacterPopupWindow(uiPanelCreatePopup);

        // Clearing first keeps a repeated FindObject call from registering the windows twice.
        windowList.Clear();
        windowList.Add(m_characterContentWindow);
        windowList.Add(m_characterTabWindow);
        windowList.Add(m_characterWindow);
        windowList.Add(m_characterInfowindow);
        windowList.Add(m_characterPopupWindow);
    }

    protected override void Init()
    {
        base.Init();

        // Both start hidden, and UpdateData later turns them on from the tab window's state.
        activePlayer = false;
        activeCharCard = false;

        // Only the Enter and TownEnter login states open the windows here. Any other state only
        // calls GlobalLoadingPig.Show(true) and leaves the windows closed until InitWindow is
        // called.
        if (NonCreateSingleton<NetworkManager>.Instance.mLoginState == NetworkManager.LoginState.Enter ||
            NonCreateSingleton<NetworkManager>.Instance.mLoginState == NetworkManager.LoginState.TownEnter)
            InitWindow();
        else
            GlobalLoadingPig.Show(true);

        // The town name is only cleared when a ChatUIManager instance exists.
        if (UIManagerBase<ChatUIManager>.Instance != null)
        {
            UIManagerBase<ChatUIManager>.Instance.m_ChatBaseWindow.SetTownName(null);
        }
    }

    public void InitWindow()
    {
        // The saved list is emptied before any window is shown, so the windows open against an
        // empty list.
        SaveDataManager.Instance.SaveData.SaveDataList.Clear();

        mCharacterContentWindow.ShowWindow(true);
        mCharacterTabWindow.ShowWindow(true);
        mCharacterWindow.ShowWindow(true);
        mCharacterInfowindow.ShowWindow(true);
        // The popup window is not shown here; it only receives the callback that runs after a
        // blank slot is bought.
        mCharacterPopupWindow.onBuyBlankSlot = onBuyBlankSlot;

        // A positive login bonus count also opens the login check UI.
        if (SaveDataManager.Instance.SaveData.LoginBonusCount > 0)
        {
            UIManagerBase<LoginCheckUIManager>.ShowUI(true, null);
        }
    }

    public override void UpdateData()
    {
        base.UpdateData();

        // Worked case: with a job chosen, no delete pending and state Select, the armor is shown
        // and the default player is hidden. With state Create the two swap. With state BlankSlot
        // both player flags are false and only the card is shown.
        activePlayer = mCharacterTabWindow.CurrentJobClass != CreateCharacterJobType.None &&
            mCharacterTabWindow.CurrentDeleteType == CharacterDeleteWrapperClass.E_DeleteType.None &&
            mCharacterTabWindow.CurrentState == CharacterJobSelectData.E_State.Select;

        activeDefaultPlayer = mCharacterTabWindow.CurrentJobClass != CreateCharacterJobType.None &&
            mCharacterTabWindow.CurrentDeleteType == CharacterDeleteWrapperClass.E_DeleteType.None &&
            mCharacterTabWindow.CurrentState == CharacterJobSelectData.E_State.Create;

        activeCharCard = mCharacterTabWindow.CurrentState == CharacterJobSelectData.E_State.BlankSlot;

        // This is the same condition as activePlayer, so each time the selected character is
        // shown, the battle experience window is reset.
        if (mCharacterTabWindow.CurrentJobClass != CreateCharacterJobType.None &&
            mCharacterTabWindow.CurrentDeleteType == CharacterDeleteWrapperClass.E_DeleteType.None &&
            mCharacterTabWindow.CurrentState == CharacterJobSelectData.E_State.Select)
        {
            UIManagerBase<BattleUIManager>.Instance.m_BattleExpWindow.Reset();
        }
    }

    public void PlayAnimation(CharacterTabWindow.E_Mode mode)
    {
        // Both animations are stopped first so a new clip starts from its beginning. Any mode
        // other than Select or Create leaves both stopped.
        ani.Stop();
        aniCamera.Stop();

        switch (mode)
        {
            case CharacterTabWindow.E_Mode.Select:
                ani.Play("UI Select");
                aniCamera.Play("UI Select Camera");
                break;
            case CharacterTabWindow.E_Mode.Create:
                ani.Play("UI Create");
                aniCamera.Play("UI Create Camera");
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// isSuccess is not read. The page count, current data and cash are refreshed in that order,
    /// and then UpdateData recomputes visibility from the refreshed tab state.
    /// </summary>
    private void onBuyBlankSlot(bool isSuccess)
    {
        mCharacterTabWindow.UpdateMaxPage();
        mCharacterTabWindow.ResetCurrentData();
        mCharacterContentWindow.UpdateCash();

        UpdateData();
    }
}
