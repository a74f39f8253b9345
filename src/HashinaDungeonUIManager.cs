/*
 * Builds the Hashina dungeon screen. FindObject finds the map and exit panels among child
 * UIPanels, wraps them in window objects and registers them in windowList. Init shows both windows
 * and turns off the battle UI's main and battle cameras, and Destroy turns those cameras back on.
 */
using UnityEngine;
using Window;


public sealed class HashinaDungeonUIManager : UIManagerBase<HashinaDungeonUIManager>
{	
		HashinaMapWindow   		m_hashinaMapWindow;			        // "Map" Window
		
		HashinaExitWindow   	m_hashinaExitWindow;					// "Exit" Window
		
	
		internal HashinaMapWindow m_HashinaMapWindow
		{
			  get
			  {
					return m_hashinaMapWindow;
			  }
		}


		internal HashinaExitWindow m_HashinaExitWindow
		{
			  get
			  {
					return m_hashinaExitWindow;
			  }
		}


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
		
		// Relies on FindObject having already created both windows; until then these fields are
		// null.
		m_hashinaMapWindow.ShowWindow(true);
		m_hashinaExitWindow.ShowWindow(true);

		if (UIManagerBase<BattleUIManager>.Instance != null)
		{
			UIManagerBase<BattleUIManager>.Instance.MainCamera = false;
			UIManagerBase<BattleUIManager>.Instance.BattleCamera = false;
		}
	}


	protected override void Destroy()
	{
		base.Destroy();

		// Cameras come back only when the TrialTower UI is not visible and IsDestory is false, so
		// they stay off while the TrialTower UI is showing.
		if ((UIManagerBase<BattleUIManager>.Instance != null) && 
		    (!UIManagerBase<TrialTowerUIManager>.IsVisible && !IsDestory))
		{
			UIManagerBase<BattleUIManager>.Instance.MainCamera = true;
			UIManagerBase<BattleUIManager>.Instance.BattleCamera = true;
		}
	}


	protected override void FindObject()
	{
		UIPanel[] panelList = gameObject.GetComponentsInChildren<UIPanel>();
		
		GameObject uiMap = null;
		GameObject uiExit = null;

		foreach (UIPanel p in panelList)
		{
			switch ( p.name )
			{
				case "UI Map" : 		uiMap		=	p.gameObject;		break;
				case "UI Exit" : 		uiExit		=	p.gameObject;		break;
			}
		}
		
		// Both panels must exist, since the window constructors read the transform of the object
		// they get; a missing "UI Map" or "UI Exit" panel passes null in.
		m_hashinaMapWindow = new HashinaMapWindow(uiMap);
		m_hashinaExitWindow = new HashinaExitWindow(uiExit);

		windowList.Clear();
		windowList.Add(m_hashinaMapWindow);
		windowList.Add(m_hashinaExitWindow);
	}
	

	public override void UpdateData()
	{
		base.UpdateData();
	}
}
