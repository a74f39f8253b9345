/*
 * Builds and drives the Infinity Tower lobby screen. FindObject matches child UIPanels by name,
 * wraps them in window objects registered in windowList, and gathers the colliders of the map, tab
 * and tab-bar panels. Init shows every window except the start popup, and gives that popup
 * enableCollider so it can switch the gathered colliders off and on. Init also turns off the
 * battle UI's main and battle cameras and subscribes the money window's events. Destroy
 * unsubscribes those events and restores the cameras unless IsDestory is set, and the tab bar's
 * exit button hides the whole UI.
 */
using UnityEngine;
using System.Collections.Generic;

using Window;

public class InfinityTowerUIManager : UIManagerBase<InfinityTowerUIManager>
{
	/// <summary>
	/// Filled in FindObject; enableCollider switches all of these at once so the lobby can block
	/// clicks behind the start popup.
	/// </summary>
	List<Collider> colliderList = new List<Collider>();

	InfinityTowerWindow m_infinityTowerWindow;
	TabBarWindow m_tabBarWindow;
	MoneyInfoWindow m_moneyInfoWindow;
	InfinityTowerStartWindow m_infinityTowerStartWindow;
	InfinityTowerMapWindow m_infinityTowerMapWindow;

	internal InfinityTowerWindow m_InfinityTowerWindow { get { return m_infinityTowerWindow; } }
	internal TabBarWindow m_TabBarWindow { get { return m_tabBarWindow; } }
	internal MoneyInfoWindow m_MoneyInfoWindow { get { return m_moneyInfoWindow; } }
	internal InfinityTowerStartWindow m_InfinityTowerStartWindow { get { return m_infinityTowerStartWindow; } }
	internal InfinityTowerMapWindow m_InfinityTowerMapWindow { get { return m_infinityTowerMapWindow; } }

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
		m_infinityTowerWindow.ShowWindow(true);
		m_tabBarWindow.ShowWindow(true);
		m_moneyInfoWindow.ShowWindow(true);

		m_infinityTowerMapWindow.ShowWindow(true);
		// The start popup is not shown here; it only receives the callback that controls the lobby
		// colliders.
		m_infinityTowerStartWindow.EnableCollider = enableCollider;

		if( UIManagerBase<BattleUIManager>.Instance != null){
			UIManagerBase<BattleUIManager>.Instance.MainCamera = false;
			UIManagerBase<BattleUIManager>.Instance.BattleCamera = false;
		}

		// Paired with SetEvent(false) in Destroy.
		m_moneyInfoWindow.SetEvent(true);
    }

	protected override void Destroy()
    {
		base.Destroy();
		m_moneyInfoWindow.SetEvent(false);
		// The cameras are switched back on only while IsDestory is false.
		if( UIManagerBase<BattleUIManager>.Instance != null && !IsDestory){
			UIManagerBase<BattleUIManager>.Instance.MainCamera = true;
			UIManagerBase<BattleUIManager>.Instance.BattleCamera = true;
		}
	}

	protected override void FindObject()
	{
		GameObject tabGO = null;
		GameObject tabBarGO = null;
		GameObject mapGO = null;
		GameObject attainmentMapGO = null;
		GameObject acquiredStarsGO = null;
		GameObject startPopupGO = null;
		GameObject startPopupShadowGO = null;

		UIPanel[] panelArray = gameObject.GetComponentsInChildren<UIPanel>();
		foreach(UIPanel panel in panelArray)
		{
			switch (panel.name)
			{
				case "UI Tab": tabGO = panel.gameObject; break;
				case "UI Tab Bar": tabBarGO = panel.gameObject; break;
				case "UI Map": mapGO = panel.gameObject; break;
				case "UI Attainment Map": attainmentMapGO = panel.gameObject; break;
				case "UI Acquired Stars": acquiredStarsGO = panel.gameObject; break;
				case "UI Start Popup": startPopupGO = panel.gameObject; break;
				case "UI Start Popup Shadow": startPopupShadowGO = panel.gameObject; break;

				// This panel is not wrapped in a window; only its child Label gets localized text.
				// The panel must have a child named Label or this line throws.
				case "UI Map Attain Effect": panel.transform.FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get (Constants.Localize.E_LocalizeKey.A558); break;
			}
		}

		m_infinityTowerWindow = new InfinityTowerWindow(acquiredStarsGO);
		
		m_tabBarWindow = new TabBarWindow(tabBarGO);
		m_tabBarWindow.onClickedExit = onClickedExit;
		
		// The money display is built on the same tab-bar panel as the tab bar.
		m_moneyInfoWindow = new MoneyInfoWindow(tabBarGO);

		m_infinityTowerStartWindow = new InfinityTowerStartWindow(startPopupGO, startPopupShadowGO);
		// The map window gets both the floor-select map and the attainment map panels.
		m_infinityTowerMapWindow = new InfinityTowerMapWindow(mapGO, attainmentMapGO);

		windowList.Clear();
		windowList.Add(m_infinityTowerWindow);
		windowList.Add(m_tabBarWindow);
		windowList.Add(m_moneyInfoWindow);
		windowList.Add(m_infinityTowerStartWindow);
		windowList.Add(m_infinityTowerMapWindow);

		//클릭 방지용
		foreach(Collider cd in mapGO.GetComponentsInChildren<Collider>()){
			colliderList.Add(cd);
		}
		foreach(Collider cd in tabGO.GetComponentsInChildren<Collider>()){
			colliderList.Add(cd);
		}
		foreach(Collider cd in tabBarGO.GetComponentsInChildren<Collider>()){
			colliderList.Add(cd);
		}
	}

	//UI UPDATE
	public override void UpdateData()
	{
		base.UpdateData();


	}

	/// <summary>
	/// Ignores the clicked object and hides this whole UI through the static ShowUI.
	/// </summary>
	void onClickedExit(GameObject go)
	{
		UIManagerBase<InfinityTowerUIManager>.ShowUI(false);
	}

	/// <summary>
	/// Sets the same enabled state on every collider gathered in FindObject.
	/// </summary>
	void enableCollider(bool enable){
		foreach(Collider cd in colliderList){
			cd.enabled = enable;
		}
	}
}
