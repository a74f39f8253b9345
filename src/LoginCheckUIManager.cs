/*
 * Login check screen manager that links its two inspector-assigned windows, so the reward popup
 * opens when the check animation ends.
 */
using UnityEngine;

public sealed class LoginCheckUIManager : UIManagerBase<LoginCheckUIManager>
{
    #region 변수
    // Window
    [SerializeField]
    private Window.LoginCheckWindow loginCheckWindow = null;
    [SerializeField]
    private Window.LoginCheckPopupWindow loginCheckPopupWindow = null;
    #endregion

    protected override void FindObject()
    {

    }

    protected override void Init()
    {
        base.Init();

        // From now on, each finished check hands its bonus data to the popup's SetData.
        loginCheckWindow.onAniEnd = loginCheckPopupWindow.SetData;
    }
}
