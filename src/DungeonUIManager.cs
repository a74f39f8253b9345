/*
 * Builds and runs the dungeon screen as a UIManagerBase. FindObject looks up five named UIPanels
 * under this object, wraps them in window objects and registers them in windowList. Init reads
 * those fields, so FindObject has to have run first; it then shows every window, sets up the NPC
 * dialog, hooks the exit button and money events, and switches both BattleUIManager cameras off.
 * Destroy unhooks the money events and switches the cameras back on, and the exit button hides the
 * screen through ShowUI(false).
 */
using UnityEngine;
using Window;



public sealed class DungeonUIManager : UIManagerBase<DungeonUIManager>
{
    #region Get Set
    public TabBarWindow mTabBarWindow { get { return m_tabBarWindow; } }
    private TabBarWindow m_tabBarWindow;
    public MoneyInfoWindow mMoneyInfoWindow { get { return m_moneyInfoWindow; } }
    private MoneyInfoWindow m_moneyInfoWindow;
    public NPCDialog mNPCDialog { get { return m_npcDialog; } }
    private NPCDialog m_npcDialog;
    public DungeonTabWindow mDungeonTabWindow { get { return m_dungeonTabWindow; } }
    private DungeonTabWindow m_dungeonTabWindow;
    public DungeonContentsWindow mDungeonContentsWindow { get { return m_dungeonContentsWindow; } }
    private DungeonContentsWindow m_dungeonContentsWindow;
    #endregion Get Set

    #region Unity
    protected override void Awake()
    {
        base.Awake();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }
    #endregion Unity

    #region Init
    protected override void FindObject()
    {
        GameObject uiNPC = null;
        GameObject uiInven = null;
        GameObject uiDungeonList = null;

        GameObject uiTabBar = null;     //TabBar 오브젝트(나가기)
        GameObject uiTab = null;     //Tab 오브젝트(메인, 펫, 길드, 미궁)

        // GetComponentsInChildren also returns this object's own UIPanel if it has one, and panels
        // are matched by exact GameObject name.
        UIPanel[] uiPanels = GetComponentsInChildren<UIPanel>();

        for (int i = 0; i < uiPanels.Length; ++i)
        {
            switch (uiPanels[i].name)
            {
                case "npc":
                    uiNPC = uiPanels[i].gameObject;
                    break;

                case "UI Inven":
                    uiInven = uiPanels[i].gameObject;
                    break;

                case "dungeonList":
                    uiDungeonList = uiPanels[i].gameObject;
                    break;

                case "UI Tab Bar":
                    uiTabBar = uiPanels[i].gameObject;
                    break;

                case "UI Tab":
                    uiTab = uiPanels[i].gameObject;
                    break;
            }

            // Stops scanning once all five panels are found; a panel that is never found leaves
            // its variable null.
            if (uiNPC && uiInven && uiDungeonList && uiTabBar && uiTab) { break; }
        }

        m_tabBarWindow = new TabBarWindow(uiTabBar);
        // The money display is built from the same tab bar panel as the exit bar.
        m_moneyInfoWindow = new MoneyInfoWindow(uiTabBar);
        m_npcDialog = new NPCDialog(uiNPC);
        m_dungeonTabWindow = new DungeonTabWindow(uiTab);
        m_dungeonContentsWindow = new DungeonContentsWindow(uiInven, uiDungeonList);

        // Cleared first so that running FindObject again does not register the windows twice.
        windowList.Clear();
        windowList.Add(m_tabBarWindow);
        windowList.Add(m_moneyInfoWindow);
        windowList.Add(m_npcDialog);
        windowList.Add(m_dungeonTabWindow);
        windowList.Add(m_dungeonContentsWindow);
    }

    protected override void Init()
    {
        base.Init();

        m_tabBarWindow.ShowWindow(true);
        m_moneyInfoWindow.ShowWindow(true);
        m_npcDialog.ShowWindow(true);
        m_dungeonTabWindow.ShowWindow(true);
        m_dungeonContentsWindow.ShowWindow(true);

        m_npcDialog.SetNPCDialog(NPCDialogData.ShopName.Dungeon, new NPCDialogData.PrintCondition(Constants.ItemEnum.E_ITEM_TYPE.NONE, Constants.ItemEnum.E_ITEM_GRADE.NONE, 0, NPCDialogData.PrintTiming.Everything));
        m_tabBarWindow.onClickedExit = onClickedBtnExit;
        m_moneyInfoWindow.SetEvent(true);

        // A BattleUIManager may not exist at this point, so the camera switch is guarded by a null
        // check.
        if(BattleUIManager.Instance != null)
        {
            BattleUIManager.Instance.MainCamera = false;
            BattleUIManager.Instance.BattleCamera = false;
        }
    }
    protected override void Destroy()
    {
        base.Destroy();
        // Undoes the SetEvent(true) call made in Init.
        m_moneyInfoWindow.SetEvent(false);

        // The cameras are turned back on only when a BattleUIManager exists and IsDestory is
        // false.
        if (BattleUIManager.Instance != null && !IsDestory)
        {
            BattleUIManager.Instance.MainCamera = true;
            BattleUIManager.Instance.BattleCamera = true;
        }
    }

    #endregion Init

    public override void UpdateData()
    {

    }

    #region Event
    //나가기 버튼
    private void onClickedBtnExit(GameObject go)
    {
        SoundManager.Instance.PlayEffect("Effect/UI/button(server)");

        UIManagerBase<DungeonUIManager>.ShowUI(false);
    }
    #endregion Event
}
