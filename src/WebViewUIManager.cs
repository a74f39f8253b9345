/*
 * UI manager for a single web view window. FindObject builds a WebViewWindow over this GameObject
 * and makes it the only entry in windowList. ShowUI opens a URL. Outside the Windows player and
 * editor, it passes the URL to MDNManager's native web view with navigation, history, back and
 * forward enabled and gestures off. On Windows it opens the URL in the system browser instead.
 */
using UnityEngine;

public sealed class WebViewUIManager : UIManagerBase<WebViewUIManager>
{
    public Window.WebViewWindow m_WebViewWindow
    {
        get
        {
            return m_webViewWindow;
        }
    }
    private Window.WebViewWindow m_webViewWindow;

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
    }

    protected override void Destroy()
    {
        base.Destroy();
        // Hides the web view window after the base teardown.
        m_WebViewWindow.ShowWindow(false);
    }

    protected override void FindObject()
    {
        m_webViewWindow = new Window.WebViewWindow(gameObject);
        windowList.Clear();
        windowList.Add(m_webViewWindow);
    }

    public override void UpdateData()
    {
        base.UpdateData();
    }

    public static void ShowUI(string Url, System.Action<string> onDestroyedUI = null)
    {
        if (Application.platform != RuntimePlatform.WindowsPlayer && Application.platform != RuntimePlatform.WindowsEditor)
        {
            // 메서드 정보를 알려준다.
            if (onDestroyedUI != null)
                Constants.Log("Method = ", onDestroyedUI.Method.Name);
			// Only the callback's method name is passed on, as a string, so the delegate's target
			// object is not carried with it.
			MDNManager.Instance.ShowWebView(Url, /*gesture*/false, /*navigation*/true, /*history*/true,
				/*back*/true, /*forward*/true, (onDestroyedUI != null) ? (string)onDestroyedUI.Method.Name : null);
            return;
        }
        Application.OpenURL(Url);
    }
}
