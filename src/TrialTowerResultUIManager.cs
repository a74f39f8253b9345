/*
 * Sets up the trial tower result screen. FindObject searches child panels for "UI Result Popup",
 * takes the "Effect" child and the Animation from that panel's parent, and builds the result popup
 * window from them. The window list is cleared and holds only that popup, which callers reach
 * through m_ResultPopupWindow.
 */
using UnityEngine;

public class TrialTowerResultUIManager : UIManagerBase<TrialTowerResultUIManager>
{
    Window.TrialTowewrResultPopupWindow m_resultPopupWindow;

    public Window.TrialTowewrResultPopupWindow m_ResultPopupWindow { get { return m_resultPopupWindow; } }

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    protected override void FindObject()
    {
        GameObject result = null;
        // If several panels share the name, the last one found wins.
        foreach (UIPanel item in gameObject.GetComponentsInChildren<UIPanel>())
        {
            switch (item.name)
            {
                case "UI Result Popup":
                    result = item.gameObject;
                    break;
            }
        }

        GameObject effect = result.transform.parent.FindChild("Effect").gameObject;

        Animation effectAnim = result.transform.parent.GetComponent<Animation>();

        m_resultPopupWindow = new Window.TrialTowewrResultPopupWindow(result, effect, effectAnim);

        windowList.Clear();
        windowList.Add(m_resultPopupWindow);
    }

    protected override void Init()
    {
        base.Init();
    }

    protected override void Destroy()
    {
        base.Destroy();
    }

    public override void UpdateData()
    {
        base.UpdateData();
    }
}
