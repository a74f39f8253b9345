/*
 * Runs the infinity tower battle HUD. FindObject wraps four child panels (result number, limit
 * time, floor, wave) into window objects listed in windowList. Init keeps the manager alive across
 * scene loads and hooks the wave window and a load-complete handler to MultiDungeonManager events,
 * which Destroy unhooks. A town level load hides the whole UI, and a successful dungeon load
 * resets the wave display to round 0.
 */
using UnityEngine;
using Window;


public sealed class InfinityTowerBattleUIManager : UIManagerBase<InfinityTowerBattleUIManager>
{
	private InfinityBattleResultNumberWindow   m_battleResultNumberWindow;		// "Result Number" Window
	
	private InfinityBattleLimitTimeWindow   m_battleLimitTimeWindow;			// "Limit Time" Window
	
	private InfinityBattleFloorWindow  m_battleFloorWindow;						// "Floor" Window
	
	private InfinityBattleWaveWindow   m_battleWaveWindow;						// "Wave" Window
	
	
	public InfinityBattleResultNumberWindow m_BattleResultNumberWindow
	{
		get
		{
			return m_battleResultNumberWindow;
		}
	}
	
	
	public InfinityBattleLimitTimeWindow m_BattleLimitTimeWindow
	{
		get
		{
			return m_battleLimitTimeWindow;
		}
	}
	
	
	public InfinityBattleFloorWindow m_BattleFloorWindow
	{
		get
		{
			return m_battleFloorWindow;
		}
	}
		
	
	public InfinityBattleWaveWindow m_BattleWaveWindow
	{
		get
		{
			return m_battleWaveWindow;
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
		
		// Keeps the manager's object across scene loads, which is why OnLevelWasLoaded has to hide
		// it once a town is loaded.
		DontDestroyOnLoad(UIManagerBase<InfinityTowerBattleUIManager>.Instance);
		
		// The wave window's SetRound becomes the round-change handler. Destroy removes the same
		// method group, which matches because delegates to the same method on the same instance
		// compare equal.
		NonCreateSingleton<MultiDungeonManager>.Instance.OnDungeonStageRoundChangeEvent += m_battleWaveWindow.SetRound;
		
		NonCreateSingleton<MultiDungeonManager>.Instance.OnDungeonLoadCompleteEvent += onDungeonLoadEnd;
	}
	
	
	protected override void Destroy()
	{
		base.Destroy();
		
		NonCreateSingleton<MultiDungeonManager>.Instance.OnDungeonStageRoundChangeEvent -= m_battleWaveWindow.SetRound;
		
		NonCreateSingleton<MultiDungeonManager>.Instance.OnDungeonLoadCompleteEvent -= onDungeonLoadEnd;
	}
	
	
	/// <summary>
	/// Unity calls this after each scene load; only town levels hide the UI, and other levels leave
	/// it as it is.
	/// </summary>
	private void OnLevelWasLoaded(int level)
	{
		if (LoadingManager.LevelIsTown)
		{
			UIManagerBase<InfinityTowerBattleUIManager>.ShowUI(false, null);
		}
	}
	
	
	protected override void FindObject()
	{
		UIPanel[] panelList = gameObject.GetComponentsInChildren<UIPanel>();
		
		GameObject uiResultNumber = null;
		GameObject uiFloor = null;
		GameObject uiLimitTime = null;
		GameObject uiWave = null;
		
		foreach (UIPanel p in panelList)
		{
			switch ( p.name )
			{
				case "Result Number Panel" :  uiResultNumber = p.gameObject;	break;
				case "Floor Panel" :  uiFloor = p.gameObject;	break;
				case "Limit Time Panel" :  uiLimitTime = p.gameObject;	break;
				case "Wave Panel" :  uiWave = p.gameObject;	break;
			}
		}
		
		m_battleResultNumberWindow = new InfinityBattleResultNumberWindow(uiResultNumber);
		m_battleLimitTimeWindow = new InfinityBattleLimitTimeWindow(uiLimitTime);
		m_battleFloorWindow = new InfinityBattleFloorWindow(uiFloor);
		m_battleWaveWindow = new InfinityBattleWaveWindow(uiWave);
		
		windowList.Clear();
		windowList.Add(m_battleResultNumberWindow);
		windowList.Add(m_battleLimitTimeWindow);
		windowList.Add(m_battleFloorWindow);
		windowList.Add(m_battleWaveWindow);
	}
	
	
	public override void UpdateData()
	{
		base.UpdateData();
	}

	/// <summary>
	/// Hides every window registered in windowList without hiding the manager itself.
	/// </summary>
	public void HideAll()
	{
		foreach(var window in windowList)
			window.ShowWindow(false);
	}

	/// <summary>
	/// Only SUCCESS resets the wave display. While the loading screen is up, the reset is deferred
	/// to LoadingManager.OnLoadingEnd so it happens after loading ends.
	/// </summary>
	private void onDungeonLoadEnd(ResultCode mResultCode)
	{
		if (mResultCode == ResultCode.SUCCESS)
		{
			if(LoadingManager.IsVisible)
			{
				LoadingManager.OnLoadingEnd += () => m_battleWaveWindow.SetRound(0);
			}
			else
			{
				m_battleWaveWindow.SetRound(0);
			}
		}
	}
}
