/*
 * Manages the Infinity Tower result screen. FindObject finds the child UIPanel named "UI Result"
 * and wraps it in a result window, which becomes the only entry in windowList. Init shows that
 * window and turns off the battle camera, and Destroy turns the battle camera back on. Both camera
 * changes are skipped when no BattleUIManager instance exists.
 */
using UnityEngine;

using Window;

public class InfinityTowerResultUIManager : UIManagerBase<InfinityTowerResultUIManager>
{
	InfinityTowerResultWindow m_resultWindow;
	public InfinityTowerResultWindow m_ResultWindow { get { return m_resultWindow; } }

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
		m_resultWindow.ShowWindow(true);
		if( UIManagerBase<BattleUIManager>.Instance != null){
			UIManagerBase<BattleUIManager>.Instance.BattleCamera = false;
		}
    }

	protected override void Destroy()
    {
		base.Destroy();
		if( UIManagerBase<BattleUIManager>.Instance != null){
			UIManagerBase<BattleUIManager>.Instance.BattleCamera = true;
		}
	}

	protected override void FindObject()
	{
		GameObject resultGO = null;
		
		UIPanel[] panelArray = gameObject.GetComponentsInChildren<UIPanel>();
		foreach(UIPanel panel in panelArray)
		{
			switch (panel.name)
			{
			case "UI Result": resultGO = panel.gameObject; break;
			}
		}
		
		// If no panel has that name, resultGO is still null when it is passed here.
		m_resultWindow = new InfinityTowerResultWindow(resultGO);
		
		windowList.Clear();
		windowList.Add(m_resultWindow);
	}
	
	public override void UpdateData()
	{
		base.UpdateData();

	}
}
