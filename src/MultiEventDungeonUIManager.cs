/*
 * Opens and runs the multi-event dungeon screen for one join request taken from chat. ShowUI
 * stores that request in the static MultiDungeonData and then opens the manager. FindObject builds
 * the dungeon and rank windows from child panels, and Init then shows the dungeon window in event
 * mode and sends an infinity enter type to MultiTownManager. Destroy turns event mode off and
 * sends the town enter type. OnDestroy clears the stored request.
 */
using UnityEngine;
using System;
using Window;

public sealed class MultiEventDungeonUIManager : UIManagerBase<MultiEventDungeonUIManager>
{
	#region member
	private MultiEventDungeonWindow		m_multiEventDungeonWindow;
	private MultiEventRankWindow		m_multiEventRankWindow;
	#endregion

	// property
	public MultiEventDungeonWindow mMultiEventDungeonWindow { get { return m_multiEventDungeonWindow; } }
	public MultiEventRankWindow mMultiEventRankWindow { get { return m_multiEventRankWindow; } }

	/// <summary>
	/// Static, so it outlives any one manager object; inside this class it is set only by ShowUI
	/// and cleared only by InitMultiData.
	/// </summary>
	public static ChattingManager.MultiDungeonJoinChatData MultiDungeonData { get; private set; }

	// protected ---------
	protected override void Awake()
	{
		base.Awake();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		// Clearing the join data here means a later ShowUI never sees the request of a destroyed
		// screen.
		InitMultiData();
	}

	protected override void Init()
	{
		isDelayTouch = false;

		base.Init();
		// Init uses the window that FindObject creates, so FindObject must have run before this
		// point.
		m_multiEventDungeonWindow.SetMultiDungeonEvent(true);
		m_multiEventDungeonWindow.ShowWindow(true);

		if (MultiDungeonData != null && MultiDungeonData.QuestID.ToString().StartsWith(31.ToString()))
		{
			NonCreateSingleton<MultiTownManager>.Instance.SendCharacterEnterTypeInfo(MultiTownManager.eEnterType.ENTERTYPE_INFINITY);
		}
		else
		{
			NonCreateSingleton<MultiTownManager>.Instance.SendCharacterEnterTypeInfo(MultiTownManager.eEnterType.ENTERTYPE_INFINITY);
		}
	}

	protected override void Destroy()
	{
		base.Destroy();
		
		// Undoes the event mode set in Init before the town enter type is sent.
		m_multiEventDungeonWindow.SetMultiDungeonEvent(false);
		NonCreateSingleton<MultiTownManager>.Instance.SendCharacterEnterTypeInfo(MultiTownManager.eEnterType.ENTERTYPE_TOWN);
	}
	// ------------------

	//---------------------------------------------------------------------------------------------
	//	virtual methods
	//---------------------------------------------------------------------------------------------
	protected override void FindObject()
	{
		GameObject startPopup = null;
		GameObject waitPopup = null;
		GameObject timeRankPopup = null;

		UIPanel[] panels = gameObject.GetComponentsInChildren<UIPanel>();
		foreach (var panel in panels)
		{
			switch (panel.name)
			{
				case "UI Start Popup":
					startPopup = panel.gameObject;
					break;
				case "UI Wait Popup":
					waitPopup = panel.gameObject;
					break;
				case "UI Rank Popup":
					timeRankPopup = panel.gameObject;
					break;
				default:
					break;
			}
		}

		// A panel whose name is not found leaves its variable null, and that null goes to the
		// window constructor.
		m_multiEventDungeonWindow = new MultiEventDungeonWindow(startPopup, waitPopup);
		m_multiEventRankWindow = new MultiEventRankWindow(timeRankPopup);
	

		windowList.Clear();
		windowList.Add(m_multiEventDungeonWindow);
		windowList.Add(m_multiEventRankWindow);
	}

	public override void UpdateData()
	{
		base.UpdateData();
	}

	void OnApplicationPause(bool pause)
	{
		if (pause)
		{
			// When the app pauses, only a dungeon window outside the Normal state is closed; in
			// Normal state it is left open.
			if (m_multiEventDungeonWindow.mState != MultiEventDungeonWindow.E_State.Normal)
			{
				m_multiEventDungeonWindow.CloseUI();
			}
		}
	}

	#region static method
	public static void ShowUI(ChattingManager.MultiDungeonJoinChatData multiDungeonData)
	{
		if (multiDungeonData == null)
			return;

		if (IsVisible)
		{
			return;
		}

		if (MissionWaitUIManager.IsVisible)
		{
			// Shows the message box and aborts, so the mission wait screen and this screen are
			// never opened together through this path.
			GlobalMessageBox.Show("이미 대기중인 미션이 존재합니다.", string.Empty);
			return;
		}

		MultiDungeonData = multiDungeonData;
		ShowUI(true);
	}
	#endregion

	public void InitMultiData()
	{
		MultiDungeonData = null;
	}
}
