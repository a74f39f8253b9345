/*
 * Shows the league loading screen that sits between scene loads before a league battle. The static
 * ShowUI fills the title window and builds the player and enemy models through a callback passed
 * to the base ShowUI. The manager survives scene changes. After each level load it subscribes
 * closeUI to LoadingManager.OnLoadingEnd, so the screen hides once loading finishes. When this
 * object is destroyed, the league battle UI is shown again if one exists.
 */
using UnityEngine;

public sealed class LeagueLoadingUIManager : UIManagerBase<LeagueLoadingUIManager>
{
	private Window.LeagueLoadingTitleWindow m_loadingTitleWindow;

	public Window.LeagueLoadingTitleWindow m_LoadingTitleWindow { get { return m_loadingTitleWindow; } }
	
	protected override void Awake()
	{
		base.Awake();
		// Without this the manager would be destroyed by the scene load it is meant to cover, and
		// closeUI would never run.
		DontDestroyOnLoad(gameObject);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		if (UIManagerBase<LeagueBattleUIManager>.Instance != null)
		{
			UIManagerBase<LeagueBattleUIManager>.Instance.DisplayUI();
		}
	}

	protected override void Destroy()
	{
		base.Destroy();
	}

	public static void ShowUI(Constants.LeagueEnum.LeagueGradeType e_grade, int myLeagueLevel, int enemyLeagueLevel, DCharBattleInfo data)
	{
		ShowUI(true, () => 
		{
			#region Title Window
			// Set the grade first: its setter writes the league title label and picks the league
			// image. ShowWindow then fills in the player's own level and name.
			Instance.m_loadingTitleWindow.e_GradeMode = e_grade;
			Instance.m_loadingTitleWindow.SetMyData(myLeagueLevel);
			Instance.m_loadingTitleWindow.SetEnemyData(enemyLeagueLevel, data.level, data.name);
			
			Instance.m_loadingTitleWindow.ShowWindow(true);
			#endregion

			#region inset Character

			GameObject go = Instance.transform.FindChild("Player").FindChild("Player").gameObject;
			CharacterManager.Instance.CreateCharacter(go, go.layer, true, true);

			go = Instance.transform.FindChild("Enemy").FindChild("Enemy").gameObject;

			// The enemy's battle info is copied onto a FriendData component, and that component is
			// passed to CreateCharacter. The player model gets no such component.
			FriendData friend = go.AddComponent<FriendData>();
			friend.SettingBattleInfo(data);
			
			CharacterManager.Instance.CreateCharacter(go, go.layer, true, true, friend);
			#endregion
		});
	}
	
	protected override void FindObject()
	{
		#region UI Panel

		GameObject titleGO = null;
		
		var panel = gameObject.GetComponentsInChildren<UIPanel>();
		for (int i = 0; i < panel.Length; i++)
		{
			switch (panel[i].name)
			{
			// If no panel has this name, titleGO stays null and the window constructor below fails
			// when it reads the panel's children.
			case "UI League Title":
				titleGO = panel[i].gameObject;
				break;
			}
		}
		#endregion

		m_loadingTitleWindow = new Window.LeagueLoadingTitleWindow(titleGO);

		#region Window Add List
		windowList.Clear();
		windowList.Add(m_loadingTitleWindow);
		#endregion
	}

	#region Method
	
	public override void UpdateData()
	{
		base.UpdateData();
	}
	#endregion

	#region LoadingLevel Event

	private void OnLevelWasLoaded(int level)
	{
		LoadingManager.OnLoadingEnd += closeUI;
	}

	#endregion

	#region UI Event
	
	private void closeUI()
	{
		ShowUI(false);
	}
	#endregion
}
