/*
 * Runs the event package popup as a UIManagerBase with a single window. FindObject wraps the panel
 * named "UI Event Package Popup" and registers it in windowList, and the static ShowUI opens the
 * manager and hands a step and an item to that window.
 */
using UnityEngine;
using Window;
using ItemData;

public sealed class EventPackageUIManager : UIManagerBase<EventPackageUIManager>
{
    #region Variables

    private EventPackagePopupWindow m_eventPackagePopupWindow;
    internal EventPackagePopupWindow m_EventPackagePopupWindow
    {
        get
        {
            return m_eventPackagePopupWindow;
        }
    }

    #endregion Variables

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
        // Set before base.Init so the base initialisation already sees it as false.
        isDelayTouch = false;
        base.Init();
    }

    protected override void Destroy()
    {
        base.Destroy();
    }

    protected override void FindObject()
    {
        GameObject eventPackagePopupObject = null;

        // FindChild
        UIPanel[] panels = gameObject.GetComponentsInChildren<UIPanel>();
        for (int i = 0; i < panels.Length; ++i)
        {
            switch (panels[i].name)
            {
                case "UI Event Package Popup":                  eventPackagePopupObject = panels[i].gameObject;             break;
            }
        }

        m_eventPackagePopupWindow = new EventPackagePopupWindow(eventPackagePopupObject);

        // Window List
        windowList.Clear();
        windowList.Add(m_eventPackagePopupWindow);
    }

    public override void UpdateData()
    {
        base.UpdateData();
    }

    public static void ShowUI(byte step, ItemData.Item itemData)
    {
        // The window is filled inside the callback given to the base ShowUI, and it reaches the
        // window through Instance rather than through this static method.
        UIManagerBase<EventPackageUIManager>.ShowUI(true
                                                  , delegate
                                                  {
                                                      Instance.m_eventPackagePopupWindow.ShowWindow(step, itemData);
                                                  });
    }
}
