/*
 * Runs the party screen. FindObject wraps five named child panels in windows and registers them in
 * windowList. Init shows the chat window and wires its buttons to open the level and friend-list
 * popups or to close. CloseUI blocks input, plays the chat window's closing animation in a
 * coroutine and then hides the whole UI.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Window;

public sealed class PartyUIManager : UIManagerBase<PartyUIManager>
{
	#region member
	private	PartyChatWindow			m_partyChatWindow;
	private	PartyEnterWindow		m_partyEnterWindow;
	private	PartyFriendInfoWindow	m_partyFriendInfoWindow;
	private	PartyFriendListWindow	m_partyFriendListWindow;
	private PartyLevelWindow		m_partyLevelWindow;
	#endregion

	// property
	public PartyChatWindow mPartyChatWindow { get { return m_partyChatWindow; } }
	public PartyEnterWindow mPartyEnterWindow { get { return m_partyEnterWindow; } }
	public PartyFriendInfoWindow mPartyFriendInfoWindow { get { return m_partyFriendInfoWindow; } }
	public PartyFriendListWindow mPartyFriendListWindow { get {return m_partyFriendListWindow;} }
	public PartyLevelWindow	mPartyLevelWindow {get{return m_partyLevelWindow;}}

	// - protected ------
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
		GameObject m_PartyBase = null;
		GameObject m_PartyJoin = null;
		GameObject m_PartyFriend = null;
		GameObject m_FriendList = null;
		GameObject m_PartyLevel = null;

		UIPanel[] panels = GetComponentsInChildren<UIPanel>();
		foreach (var panel in panels)
		{
			switch (panel.name)
			{
				case "UI Party Base":
					m_PartyBase = panel.gameObject;
					break;
				case "UI Popup Party Enter":
					m_PartyJoin = panel.gameObject;
					break;
				case "UI Popup Friend Info":
					m_PartyFriend = panel.gameObject;
					break;
				case "UI Popup FriendList":
					m_FriendList = panel.gameObject;
					break;
				case "UI Popup Dungeon Level":
					m_PartyLevel = panel.gameObject;
					break;
				default:
					break;
			}
		}

		// Any panel name not matched in the loop leaves a null GameObject for its window.
		m_partyChatWindow = new PartyChatWindow(m_PartyBase);
		m_partyEnterWindow = new PartyEnterWindow(m_PartyJoin);
		m_partyFriendInfoWindow = new PartyFriendInfoWindow(m_PartyFriend);
		m_partyFriendListWindow = new PartyFriendListWindow(m_FriendList);
		m_partyLevelWindow = new PartyLevelWindow(m_PartyLevel);

		windowList.Clear();
		windowList.Add(m_partyChatWindow);
		windowList.Add(m_partyEnterWindow);
		windowList.Add(m_partyFriendInfoWindow);
		windowList.Add(m_partyFriendListWindow);
		windowList.Add(m_partyLevelWindow);
	}

	protected override void Init()
	{
		base.Init();
		m_partyChatWindow.ShowWindow(true);

		// The handlers are assigned, not added, so running Init again replaces them instead of
		// stacking them.
		m_partyChatWindow.mBtnSelectLevel.onClick = (go) =>
		{
			m_partyLevelWindow.ShowWindow(true);
		};

		// CloseUI takes a GameObject, which lets it be assigned directly as the onClick handler.
		m_partyChatWindow.mBtnExit.onClick = CloseUI;

		m_partyChatWindow.mBtnInvite.onClick = (go) =>
		{
			m_partyFriendListWindow.ShowWindow(true);
		};
	}

	protected override void Destroy()
	{
		base.Destroy();
	}
	// --------------------

	//---------------------------------------------------------------------------------------------
	//	virtual methods
	//---------------------------------------------------------------------------------------------
	public override void UpdateData()
	{
	}

	//---------------------------------------------------------------------------------------------
	//	UI Events
	//---------------------------------------------------------------------------------------------

	public void CloseUI(GameObject go)
	{
		// Turning off every child collider stops further taps on the screen while the closing
		// animation plays.
		foreach(Collider col in GetComponentsInChildren<Collider>())
		{
			col.enabled = false;
		}

		// Stopping by name first keeps only one closing coroutine alive when CloseUI is called
		// repeatedly. The string must match the method name closeUI.
		StopCoroutine ("closeUI");
		StartCoroutine ("closeUI");
	}

	private IEnumerator closeUI()
	{
		m_partyChatWindow.ShowWindow (false);

		// Waits one frame at a time until the chat window reports that its closing animation has
		// finished, and only then hides the whole UI.
		while(!m_partyChatWindow.IsFinishedAniClosing) 
		yield return null;

		ShowUI (false);
	}
}
