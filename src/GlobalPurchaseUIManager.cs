/*
 * Builds the global purchase screen: FindObject takes the child panel named "Global Purchase",
 * wraps its "Tab" and "Content" children in window objects and registers both in windowList, and
 * Init then shows the tab.
 */
using Window.GlobalPurchase;

public sealed class GlobalPurchaseUIManager : UIManagerBase<GlobalPurchaseUIManager>
{
    private TabWindow m_tabWindow;

    public TabWindow m_TabWindow { get { return m_tabWindow; } }

    private ContentWindow m_contentWindow;

    public ContentWindow m_ContentWindow { get { return m_contentWindow; } }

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
        isDelayTouch = false;

        base.Init();

        m_TabWindow.ShowWindow(true);
    }

    protected override void Destroy()
    {
        base.Destroy();

        // onUpdate is static and is set by screens that open this one, so clearing it keeps a
        // later purchase from refreshing a screen chosen on an earlier visit.
        ContentWindow.onUpdate = null;
    }

    protected override void FindObject()
    {
        UnityEngine.GameObject window = null;

        foreach (UIPanel escapeObject in gameObject.GetComponentsInChildren<UIPanel>())
        {
            switch (escapeObject.name)
            {
                case "Global Purchase": { window = escapeObject.gameObject; break; }
                default: break;
            }
        }

        m_tabWindow = new TabWindow(window.transform.FindChild("Tab").gameObject);
        m_contentWindow = new ContentWindow(window.transform.FindChild("Content").gameObject);
        // Init runs after the field is set because each item clone it creates reads
        // m_ContentWindow in its Awake.
        m_contentWindow.Init();

        windowList.Clear();
        windowList.Add(m_tabWindow);
        windowList.Add(m_contentWindow);
    }

    public override void UpdateData()
    {
        base.UpdateData();
    }
}
