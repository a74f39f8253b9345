/*
 * Drives the daily quest board screen. FindObject finds its panels by name and builds the single
 * DailyQuestWindow. Init shows that window and switches off the battle UI manager's two cameras,
 * and Destroy switches them back on. The exit button hides the screen through the base class's
 * static ShowUI.
 */
using UnityEngine;
using Window;

/// <summary>
/// 일일퀘스트 게시판 UI 관리 매니저
/// </summary>
public sealed class DailyQuestBoardUIManager : UIManagerBase<DailyQuestBoardUIManager>
{
	public const string PrefabBarPath = "Public/UI/DailyQuest/Quest Board Bar UI";
	
	private DailyQuestWindow m_dailyQuestWindow;
	internal DailyQuestWindow m_DailyQuestWindow
	{ get { return this.m_dailyQuestWindow; } }
	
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

		// m_dailyQuestWindow is only assigned in FindObject, so FindObject must have run before
		// Init.
		this.m_dailyQuestWindow.ShowWindow(true);
		
		if(BattleUIManager.Instance != null)
		{
			BattleUIManager.Instance.MainCamera = false;
			BattleUIManager.Instance.BattleCamera = false;
		}
	}

	protected override void Destroy()
	{
		base.Destroy();
		
		// The cameras are restored only when IsDestory is false; when it is true they stay off.
		if(BattleUIManager.Instance != null && !this.IsDestory)
		{
			BattleUIManager.Instance.MainCamera = true;
			BattleUIManager.Instance.BattleCamera = true;
		}
	}
	
	protected override void FindObject()
	{
		GameObject uiQuestBoard = null;
		GameObject uiQuestReset = null;
		
		// Panels are matched by exact GameObject name. A panel missing from the hierarchy leaves
		// its variable null, and that null is passed on to the DailyQuestWindow constructor.
		foreach(var item in this.gameObject.GetComponentsInChildren<UIPanel>())
		{
			switch(item.name)
			{
				case "Back Button":
					// The click handler is attached to the panel's first child, not to the panel
					// itself.
					UIEventListener.Get(item.transform.GetChild(0).gameObject).onClick = this.onClickedButtonExit;
					break;
					
				case "Quest Board":		uiQuestBoard = item.gameObject;		break;
				case "UI Skill Reset":	uiQuestReset = item.gameObject;		break;
			}
		}

		this.m_dailyQuestWindow = new DailyQuestWindow(uiQuestBoard, uiQuestReset);

		this.windowList.Clear();
		this.windowList.Add(this.m_dailyQuestWindow);
	}
	
	public override void UpdateData()
	{ }
	
	#region [Event Method]
	private void onClickedButtonExit(GameObject go)
	{
		UIManagerBase<DailyQuestBoardUIManager>.ShowUI(false);
		SoundManager.Instance.PlayEffect("Effect/UI/button(server)", 0.0f);
	}
	#endregion
}
