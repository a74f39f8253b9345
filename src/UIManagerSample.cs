/*
 * Sample UI manager that wraps its own GameObject in one SampleWindow and registers it as the only
 * window. Init shows that window and turns off BattleUIManager's main and battle cameras. Destroy
 * turns them back on, but only while IsDestory is false. FindObject must run before Init, because
 * Init uses the window it creates.
 */
using UnityEngine;

public sealed class UIManagerSample : UIManagerBase<UIManagerSample>
{
    private Window.SampleWindow m_sampleWindow;
    public Window.SampleWindow m_SampleWindow
    {
        get { return m_sampleWindow; }
    }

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
        // Of the child panels, only a name of "UI" is matched, and that case takes no action.
        var components = base.gameObject.GetComponentsInChildren<UIPanel>();
        
        foreach (var component in components)
        {
            switch (component.name)
            {
                case "UI":
                    break;
            }
        }
        
        m_sampleWindow = new Window.SampleWindow(base.gameObject);


        //윈도우 리스트 초기화
        windowList.Clear();
        
        windowList.Add(m_sampleWindow);
    }

    protected override void Init()
    {
        base.Init();
        
        m_sampleWindow.ShowWindow(true);
        
        //배틀 카메라 끄기
        if (UIManagerBase<BattleUIManager>.Instance != null)
        {
            // These are switched only when a BattleUIManager instance exists.
            UIManagerBase<BattleUIManager>.Instance.MainCamera = false;
            UIManagerBase<BattleUIManager>.Instance.BattleCamera = false;
        }
    }

    protected override void Destroy()
    {
        base.Destroy();
        
        //배틀 카메라 활성화
        if (UIManagerBase<BattleUIManager>.Instance != null && !IsDestory)
        {
            UIManagerBase<BattleUIManager>.Instance.MainCamera = true;
            UIManagerBase<BattleUIManager>.Instance.BattleCamera = true;
        }
    }

    public override void UpdateData()
    {
        base.UpdateData();
    }
}
