/*
 * Builds the PvP entry screen. FindObject sorts child UIPanels by name into a tab bar, which is
 * shared by the tab and money windows, and league, tag match and guild panels for the enter
 * window. Init shows all three windows, wires the exit button and money events, turns off the
 * battle cameras and starts the league BGM. Destroy reverses the money events and the cameras.
 * Leaving through the exit button hides the UI and switches to the town BGM.
 */
using System.Collections.Generic;
using UnityEngine;

public class PvPUIManager : UIManagerBase<PvPUIManager>
{	
	private Window.TabBarWindow m_tabBarWindow;
	private Window.MoneyInfoWindow m_moneyInfoWindow;

	private Window.PvPEnterWindow m_enterWindow;

	public Window.TabBarWindow mTabBarWindow { get { return m_tabBarWindow; } }
	public Window.MoneyInfoWindow mMoneyInfoWindow { get { return m_moneyInfoWindow; } }

	public Window.PvPEnterWindow m_EnterWindow { get { return m_enterWindow; } }

	#region Override Method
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
		#region UI Panel
		GameObject uiTabBar = null;
		GameObject uiLeague = null;
		GameObject uiTagMatch = null;
		GameObject uiGuild = null;

		var panel = GetComponentsInChildren<UIPanel>();
		for (int i = 0; i < panel.Length; i++)
		{
			switch (panel[i].name)
			{
			case "UI Tab Bar":
				uiTabBar = panel[i].gameObject;
				break;
			case "League UI":
				uiLeague = panel[i].gameObject;
				break;
			case "TagMach UI":
				uiTagMatch = panel[i].gameObject;
				break;
			case "Guild UI":
				uiGuild = panel[i].gameObject;
				break;
			}
		}
		#endregion
		
		m_tabBarWindow = new Window.TabBarWindow(uiTabBar);
		// The tab bar and money display are built on the same panel object.
		m_moneyInfoWindow = new Window.MoneyInfoWindow(uiTabBar);
		m_enterWindow = new Window.PvPEnterWindow(uiLeague, uiTagMatch, uiGuild);

		#region Window Add List
		windowList.Clear();
		windowList.Add(m_tabBarWindow);
		windowList.Add(m_moneyInfoWindow);
		windowList.Add(m_enterWindow);
		#endregion
	}

	protected override void Init()
	{
		base.Init();

		#region Start Windows
		m_tabBarWindow.ShowWindow(true);
		m_moneyInfoWindow.ShowWindow(true);
		m_enterWindow.ShowWindow(true);
		#endregion

		#region Window Init
		m_tabBarWindow.onClickedExit = onClickedBtnExit;
		m_moneyInfoWindow.SetEvent(true);
		#endregion

		if (BattleUIManager.Instance != null)
		{
			BattleUIManager.Instance.MainCamera = false;
			BattleUIManager.Instance.BattleCamera = false;
		}

		SoundManager.Instance.PlayBgm("BGM/BGM_League_02");
	}

	protected override void Destroy()
	{
		base.Destroy();

		m_moneyInfoWindow.SetEvent(false);
		
		// When the tag match UI is visible, the early return leaves the battle cameras off.
		if (TagMatchUIManager.IsVisible)
		{
			return ;
		}

		// The cameras are restored only while the manager itself is not being destroyed.
		if (BattleUIManager.Instance != null && !IsDestory)
		{
			BattleUIManager.Instance.MainCamera = true;
			BattleUIManager.Instance.BattleCamera = true;
		}
	}
	#endregion


	#region Method
	public override void UpdateData()
	{
	}
	#endregion

	#region UI Event

	private void onClickedBtnExit(GameObject go)
	{
		ShowUI(false);

		SoundManager.Instance.PlayEffect("Effect/UI/button(server)");
		
		SoundManager.Instance.PlayBgm("BGM/BGM_Town_01");
	}
	#endregion
}
