/// <summary>
/// Builds the login bonus screen from its child panels. FindObject matches UIPanel names: "UI Item
/// Popup" becomes the LoginBonusPopup and "UI Login Bonus Popup" becomes the LoginBonusWindow.
/// Panels with any other name are ignored. windowList is then rebuilt with the window first and the
/// popup second. If no panel has one of these names, its field is not assigned here. Init shows the
/// window after the base setup. The other lifecycle overrides only forward to the base class.
/// </summary>
sealed public class LoginBonusUIManager : UIManagerBase<LoginBonusUIManager>
{
    #region member
    public Window.LoginBonusWindow loginBonusWindow;
    private Window.LoginBonusPopup loginBonusPopup;
    #endregion

    #region getter
    internal Window.LoginBonusWindow LoginBonusWindow { get { return this.loginBonusWindow; } }
    internal Window.LoginBonusPopup LoginBonusPopup { get { return this.loginBonusPopup; } }
    #endregion

    #region unity
    protected override void Awake()
    {
        base.Awake();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    protected override void Init()
    {
        base.Init();

        loginBonusWindow.ShowWindow(true);
    }

    protected override void Destroy()
    {
        base.Destroy();
    }
    #endregion

    #region public
    protected override void FindObject()
    {
        UIPanel[] uiPanelArr = this.gameObject.GetComponentsInChildren<UIPanel>();

        foreach (UIPanel uiPanel in uiPanelArr)
        {
            switch (uiPanel.name)
            {
                case "UI Item Popup":
                    this.loginBonusPopup = new Window.LoginBonusPopup(uiPanel.gameObject);
                    break;
                case "UI Login Bonus Popup":
                    this.loginBonusWindow = new Window.LoginBonusWindow(uiPanel.gameObject);
                    break;
                default:
                    break;
            }
        }

        windowList.Clear();
        windowList.Add(this.loginBonusWindow);
        windowList.Add(this.loginBonusPopup);
    }
    
    public override void UpdateData()
    {
        base.UpdateData();
    }
    #endregion
}
