/*
 * Runs the option popup, which holds five option windows and shows one of them when opened.
 * FindObject finds the windows by panel name and registers them with the base window list. Init
 * picks the window: the controller window when the static flag from ShowControllerType is set,
 * otherwise town, pause or battle options depending on the level and the battle HUD's pause state.
 * Destroy undoes Init's battle HUD changes, or clears the controller flag.
 */
using UnityEngine;

public sealed class OptionUIManager : UIManagerBase<OptionUIManager>
{
	private Window.BattleOptionWindow m_battleOptionWindow;
	public  Window.BattleOptionWindow m_BattleOptionWindow	{ get { return m_battleOptionWindow; } }

	private Window.GiveUpOption m_giveUpOption;
	public  Window.GiveUpOption m_GiveUpOption				{ get { return m_giveUpOption; } }

	private Window.TownOption m_townOption;
	public  Window.TownOption m_TownOption					{ get { return m_townOption; } }

	private Window.ControllerOption m_controllerOption;
	public  Window.ControllerOption m_ControllerOption		{ get { return m_controllerOption; } }

	private Window.PauseOptionWindow m_pauseOptionWindow;
	public  Window.PauseOptionWindow m_PauseOptionWindow	{ get { return m_pauseOptionWindow; } }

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

		// The flag is static, so it must be set before ShowUI, as ShowControllerType does; it
		// stays set until Destroy clears it.
		if( isShowControllerType == false )
		{
			if( UIManagerBase<BattleUIManager>.Instance != null )
			{
				// The battle camera is switched off while options are open and switched back on in
				// Destroy.
				UIManagerBase<BattleUIManager>.Instance.BattleCamera = false;
			}

			if( LoadingManager.LevelIsTown )
			{
				m_townOption.ShowWindow( true );
			}
			else if( UIManagerBase<BattleUIManager>.Instance.m_BattleStatusWindow.isStop == true )
			{
				m_pauseOptionWindow.ShowWindow( true );
			}
			else
			{
				m_battleOptionWindow.ShowWindow( true );
			}
		}
		else
		{
			m_controllerOption.ShowTypeWindow();
		}
	}

	protected override void Destroy()
	{
		base.Destroy();

		if( isShowControllerType == false )
		{
			// Clears the pause flag when closing, so the battle resumes (the HUD may be gone
			// already, as when the title is loaded).
			if( UIManagerBase<BattleUIManager>.Instance != null )
			{
				UIManagerBase<BattleUIManager>.Instance.BattleCamera = true;
				UIManagerBase<BattleUIManager>.Instance.m_BattleStatusWindow.isStop = false;
			}

			// Hides the town window if it was showing.
			if( this.m_TownOption.IsShow )
			{
				this.m_TownOption.ShowWindow( false );
			}
		}
		else
		{
			// Resets the controller flag so the next ordinary open shows the usual option windows.
			isShowControllerType = false;
		}
	}

	protected override void FindObject()
	{
		GameObject goGiveUpOption = null;
		GameObject goTownOption = null;
		GameObject goBattleOption = null;
		GameObject goControllerOption = null;
		GameObject goPauseOption = null;

		// Windows are matched by panel name; panels with other names are ignored.
		UIPanel[] mWindowList = base.GetComponentsInChildren<UIPanel>();
		for( int i = 0; i < mWindowList.Length; ++i )
		{
			switch( mWindowList[i].name )
			{
				case "Option GiveUp":		goGiveUpOption = mWindowList[i].gameObject; break;
				// Town options use the panel's first child rather than the panel itself.
				case "Option Town":			goTownOption = mWindowList[i].transform.GetChild(0).gameObject; break;
				case "Option Battle":		goBattleOption = mWindowList[i].gameObject; break;
				case "Option Controller Change": goControllerOption = mWindowList[i].gameObject; break;
				case "Option Pause":		goPauseOption = mWindowList[i].gameObject; break;
			}
		}

		m_giveUpOption = new Window.GiveUpOption( goGiveUpOption );
		m_townOption = new Window.TownOption( goTownOption );
		m_battleOptionWindow = new Window.BattleOptionWindow( goBattleOption );
		m_controllerOption = new Window.ControllerOption( goControllerOption );
		m_pauseOptionWindow = new Window.PauseOptionWindow( goPauseOption );

		// The base list is cleared first so repeated FindObject calls do not register windows
		// twice.
		windowList.Clear();

		windowList.Add( m_giveUpOption );
		windowList.Add( m_townOption );
		windowList.Add( m_battleOptionWindow );
		windowList.Add( m_controllerOption );
		windowList.Add( m_pauseOptionWindow );
	}
	
	public override void UpdateData()
	{
		base.UpdateData();
	}

	static bool isShowControllerType = false;
	public static void ShowControllerType()
	{
		isShowControllerType = true;

		UIManagerBase<OptionUIManager>.ShowUI( true );
	}

	void OnLocalize()
	{
		// Passes the localize message on to the town option window only.
		m_TownOption.OnLocalize();
	}
}
