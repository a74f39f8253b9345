/*
 * Builds and shows the event dungeon selection screen. FindObject finds child UIPanels by name,
 * wraps them in the dungeon start window and the companion hire window, and registers both in
 * windowList. Init then opens the dungeon start window. Init reads m_eventDungeonWindow, so
 * FindObject must have run before it.
 */
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// 이벤트 던전 선택 화면의 UI 매니저
/// </summary>
public sealed class EventDungeonUIManager : UIManagerBase<EventDungeonUIManager>
{
    #region 변수
    // 윈도우들
    private Window.EventDungeonWindow m_eventDungeonWindow = null;
    private Window.AccompanyWindow m_accompanyWindow = null;

    private static Dictionary<string, int> ash;
    #endregion
    #region 프로퍼티
    public Window.EventDungeonWindow m_EventDungeonWindow { get { return m_eventDungeonWindow; } }
    public Window.AccompanyWindow m_AccompanyWindow { get { return m_accompanyWindow; } }
    #endregion

    #region Unity Function
    protected override void Awake()
    {
        base.Awake();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    // 게임 오브젝트를 화면에 표시 하였을때 출력되는 코드.
    protected override void Init()
    {
        // Set before base.Init so the value is already in place when the base initialisation runs.
        isDelayTouch = false;

        base.Init();

        // UI 표시
        m_eventDungeonWindow.ShowWindow(true);
    }

    protected override void Destroy()
    {
        base.Destroy();
    }
    #endregion

    #region 초기화
    // 게임이 실행되고 최초로 호출 된다.
    protected override void FindObject()
    {
        GameObject goEventDungeonWindow = null;
        GameObject goAccompanyWindow = null;
        GameObject goOffset = null;
        GameObject goOffsetGm = null;

        // Panels are matched by exact GameObject name. If two panels share a name, the last one
        // found is kept. A name that is not found leaves its variable null, and that null is
        // passed on to the window constructor.
        foreach(UIPanel a_obj in gameObject.GetComponentsInChildren<UIPanel>())
        {
            switch(a_obj.name)
            {
                case "UI Start Popup":
                    goEventDungeonWindow = a_obj.gameObject;
                    break;
                case "UI Accompany Popup":
                    goAccompanyWindow = a_obj.gameObject;
                    break;
                case "Offset(Friend)":
                    goOffset = a_obj.gameObject;
                    break;
                case "Offset(GM)":
                    goOffsetGm = a_obj.gameObject;
                    break;
            }
        }

        #region 창
        // 이벤트 던전 시작화면
        m_eventDungeonWindow = new Window.EventDungeonWindow(goEventDungeonWindow);
        // 동료 고용 화면
        m_accompanyWindow = new Window.AccompanyWindow(goAccompanyWindow, goOffset, goOffsetGm);

        // 윈도우 리스트
        windowList.Clear();
        // The list is cleared first so a repeated FindObject does not register the same windows
        // twice. The dungeon window is added before the companion window.
        windowList.Add(m_eventDungeonWindow);
        windowList.Add(m_accompanyWindow);
        #endregion
    }

    public override void UpdateData()
    {
        base.UpdateData();
    }
    #endregion
}
