using System.Collections.Generic;
using Sfs2X.Entities.Data;
using UnityEngine;
using Window;

/// <summary>
/// The world boss screen, opened from the town's world boss notice. Opening it asks for the boss
/// (WORLDBOSS_INFO); its tabs show the entrance with the ranking, the reward table and the reward
/// box. The entrance's start button picks a companion and starts the run
/// (WorldBossInfoData.StartWorldBoss sends WORLDBOSS_START); the start's reply, handled here,
/// makes the fight's WorldBossManager and loads the boss's scene.
///
/// WORLDBOSS_INFO reply: "1" the running boss (none when no boss runs, or result
/// WORLD_BOSS_FINISH), "2" the previous boss, "3" the player's own record of the running boss
/// (the free entries left), all DWorldBoss.
/// WORLDBOSS_START reply: "1" action points, "2" their refill time, "3" used items (DItemUpdate),
/// "4" the companion's battle info (DCharBattleInfo), "5" the share of the boss's life left
/// (0 to 1), "6" the seconds the run lasts.
/// </summary>
public sealed class WorldBossUIManager : UIManagerBase<WorldBossUIManager>
{
	public const string WorldBossSceneName = "Level_Test(WorldBoss)";

	public enum E_Tab
	{
		Info,
		RewardExample,
		Reward,
	}

	#region Windows
	private WorldBossEntranceWindow m_worldBossEntranceWindow;
	private WorldBossRankingWindow m_worldBossRankingWindow;
	private WorldBossRewardExampleWindow m_worldBossRewardExampleWindow;
	private WorldBossRewardWindow m_worldBossRewardWindow;
	private AccompanyWindow m_accompanyWindow;
	private MoneyInfoWindow m_moneyInfoWindow;
	private TabBarWindow m_tabBarWindow;

	public WorldBossEntranceWindow m_WorldBossEntranceWindow { get { return m_worldBossEntranceWindow; } }
	public WorldBossRankingWindow m_WorldBossRankingWindow { get { return m_worldBossRankingWindow; } }
	public WorldBossRewardExampleWindow m_WorldBossRewardExampleWindow { get { return m_worldBossRewardExampleWindow; } }
	public WorldBossRewardWindow m_WorldBossRewardWindow { get { return m_worldBossRewardWindow; } }
	public AccompanyWindow m_AccompanyWindow { get { return m_accompanyWindow; } }
	public MoneyInfoWindow m_MoneyInfoWindow { get { return m_moneyInfoWindow; } }
	public TabBarWindow m_TabBarWindow { get { return m_tabBarWindow; } }
	#endregion

	private Dictionary<E_Tab, GameObject> tabButtonDic = new Dictionary<E_Tab, GameObject>();
	private E_Tab tab = E_Tab.Info;
	private DWorldBoss preData;
	private bool isInfoReceived;

	#region Boss data
	private WorldBossInfoData infoData
	{
		get
		{
			if (SaveDataManager.Instance == null || SaveDataManager.Instance.m_PlayerData == null)
				return null;
			return SaveDataManager.Instance.m_PlayerData.m_WorldBossInfoData;
		}
	}

	/// <summary>SUCCESS while a boss runs, else why not.</summary>
	public WorldBossErrorType ErrorType
	{
		get { return infoData != null ? infoData.ErrorType : WorldBossErrorType.DOES_NOT_EXSITED_WORLDBOSS_INFO; }
	}

	/// <summary>The running boss as the player sees it (with the player's free entries).</summary>
	public DWorldBoss CurData
	{
		get
		{
			if (infoData == null)
				return null;
			return infoData.UserWorldBoss ?? infoData.WorldBoss;
		}
	}

	/// <summary>The previous boss, shown while none runs.</summary>
	public DWorldBoss PreData
	{
		get { return preData; }
	}

	public E_Tab Tab
	{
		get { return tab; }
	}
	#endregion

	#region Unity
	protected override void Awake()
	{
		base.Awake();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}
	#endregion

	#region UIManagerBase
	protected override void Init()
	{
		base.Init();

		m_tabBarWindow.ShowWindow(true);
		m_moneyInfoWindow.ShowWindow(true);
		m_moneyInfoWindow.SetEvent(true);

		if (UIManagerBase<BattleUIManager>.Instance != null)
		{
			UIManagerBase<BattleUIManager>.Instance.MainCamera = false;
			UIManagerBase<BattleUIManager>.Instance.BattleCamera = false;
		}

		if (NetworkManager.Instance != null)
			NetworkManager.Instance.AddEvent(Protocol.WORLDBOSS_START, onResponseWorldBossStart);

		isInfoReceived = false;
		Protocol.WORLDBOSS_INFO.Send(onResponseWorldBossInfo);
	}

	protected override void Destroy()
	{
		base.Destroy();

		m_moneyInfoWindow.SetEvent(false);

		if (NetworkManager.Instance != null)
			NetworkManager.Instance.RemoveEvent(Protocol.WORLDBOSS_START);

		if (UIManagerBase<BattleUIManager>.Instance != null && !IsDestory)
		{
			UIManagerBase<BattleUIManager>.Instance.MainCamera = true;
			UIManagerBase<BattleUIManager>.Instance.BattleCamera = true;
		}
	}

	protected override void FindObject()
	{
		GameObject goEntrance = null;
		GameObject goRanking = null;
		GameObject goRewardExample = null;
		GameObject goReward = null;
		GameObject goTab = null;
		GameObject goTabBar = null;
		GameObject goAccompany = null;
		GameObject goOffset = null;
		GameObject goOffsetGm = null;

		foreach (UIPanel panel in gameObject.GetComponentsInChildren<UIPanel>(true))
		{
			switch (panel.name)
			{
				case "UI Entrance": goEntrance = panel.gameObject; break;
				case "UI Ranking": goRanking = panel.gameObject; break;
				case "UI Reward Example": goRewardExample = panel.gameObject; break;
				case "UI Reward": goReward = panel.gameObject; break;
				case "UI Tab": goTab = panel.gameObject; break;
				case "UI Tab Bar": goTabBar = panel.gameObject; break;
				case "UI Accompany Popup": goAccompany = panel.gameObject; break;
				case "Offset(Friend)": goOffset = panel.gameObject; break;
				case "Offset(GM)": goOffsetGm = panel.gameObject; break;
			}
		}

		m_worldBossEntranceWindow = new WorldBossEntranceWindow(goEntrance);
		m_worldBossRankingWindow = new WorldBossRankingWindow(goRanking);
		m_worldBossRewardExampleWindow = new WorldBossRewardExampleWindow(goRewardExample);
		m_worldBossRewardWindow = new WorldBossRewardWindow(goReward);
		m_accompanyWindow = new AccompanyWindow(goAccompany, goOffset, goOffsetGm);

		m_tabBarWindow = new TabBarWindow(goTabBar);
		m_tabBarWindow.onClickedExit = onClickedExit;
		// The money display shares the tab bar's panel.
		m_moneyInfoWindow = new MoneyInfoWindow(goTabBar);

		// Tab buttons: "Btn Info", "Btn Reward Example" and "Btn Reward" under "UI Tab".
		tabButtonDic.Clear();
		if (goTab != null)
		{
			foreach (UIButtonAdvanced button in goTab.GetComponentsInChildren<UIButtonAdvanced>(true))
			{
				switch (button.name)
				{
					case "Btn Info": addTabButton(E_Tab.Info, button.gameObject); break;
					case "Btn Reward Example": addTabButton(E_Tab.RewardExample, button.gameObject); break;
					case "Btn Reward": addTabButton(E_Tab.Reward, button.gameObject); break;
				}
			}
		}

		windowList.Clear();
		windowList.Add(m_worldBossEntranceWindow);
		windowList.Add(m_worldBossRankingWindow);
		windowList.Add(m_worldBossRewardExampleWindow);
		windowList.Add(m_worldBossRewardWindow);
		windowList.Add(m_accompanyWindow);
		windowList.Add(m_tabBarWindow);
		windowList.Add(m_moneyInfoWindow);
	}

	public override void UpdateData()
	{
		base.UpdateData();
	}
	#endregion

	#region Public
	/// <summary>The message for a world boss check that failed.</summary>
	public void ShowErrorMessage(WorldBossErrorType errorType)
	{
		if (errorType == null || errorType == WorldBossErrorType.SUCCESS)
			return;

		GlobalMessageBox.Show(errorType.Value, Constants.Localize.OK);
	}

	/// <summary>Shows a tab's windows; the info tab needs the boss first.</summary>
	public void ShowTab(E_Tab newTab)
	{
		tab = newTab;

		// The info windows show the running boss, or the previous one while none runs.
		bool hasBoss = ErrorType == WorldBossErrorType.SUCCESS ? CurData != null : preData != null;
		bool isInfo = tab == E_Tab.Info && isInfoReceived && hasBoss;
		m_worldBossEntranceWindow.ShowWindow(isInfo);
		m_worldBossRankingWindow.ShowWindow(isInfo);
		m_worldBossRewardExampleWindow.ShowWindow(tab == E_Tab.RewardExample);
		m_worldBossRewardWindow.ShowWindow(tab == E_Tab.Reward);

		foreach (KeyValuePair<E_Tab, GameObject> pair in tabButtonDic)
		{
			UICheckboxAdvanced checkbox = pair.Value.GetComponent<UICheckboxAdvanced>();
			if (checkbox != null && pair.Key == tab)
				checkbox.isChecked = true;
		}
	}
	#endregion

	#region Private
	private void addTabButton(E_Tab buttonTab, GameObject go)
	{
		tabButtonDic[buttonTab] = go;
		UIEventListener.Get(go).onClick = delegate(GameObject clicked)
		{
			if (tab == buttonTab)
				return;
			SoundManager.Instance.PlayEffect("Effect/UI/button(click)", 0f);
			ShowTab(buttonTab);
		};
	}

	private void onClickedExit(GameObject go)
	{
		SoundManager.Instance.PlayEffect("Effect/UI/button(server)", 0f);
		UIManagerBase<WorldBossUIManager>.ShowUI(false);
	}

	private static DWorldBoss readBoss(SFSObject sfsObject, string key)
	{
		if (!sfsObject.ContainsKey(key))
			return null;

		DWorldBoss boss = new DWorldBoss();
		SFSObjectUtil.setSFSObjectToObjectData(sfsObject.GetSFSObject(key), boss);
		Constants.DSLog.AddDebug(boss);
		return boss;
	}

	private void onResponseWorldBossInfo(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
	{
		if (isSuccess || rCode == ResultCode.WORLD_BOSS_FINISH)
		{
			DWorldBoss current = isSuccess ? readBoss(sfsObject, "1") : null;
			DWorldBoss user = isSuccess ? readBoss(sfsObject, "3") : null;
			preData = readBoss(sfsObject, "2");

			WorldBossErrorType errorType = current != null ? WorldBossErrorType.SUCCESS : WorldBossErrorType.DOES_NOT_EXSITED_WORLDBOSS_INFO;
			if (infoData != null)
				infoData.SetData(current, user, errorType);

			isInfoReceived = true;
			ShowTab(tab);

			if (errorType != WorldBossErrorType.SUCCESS && preData == null)
				ShowErrorMessage(errorType);
		}
		else
		{
			GlobalMessageBox.Show(rCode != null ? rCode.Message : string.Empty, Constants.Localize.OK, delegate(GameObject go)
			{
				UIManagerBase<WorldBossUIManager>.ShowUI(false);
			});
		}
	}

	/// <summary>
	/// The run may start: the stamina and items spent are applied, the companion is made, and the
	/// fight's manager takes the boss into its scene.
	/// </summary>
	private void onResponseWorldBossStart(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
	{
		if (!isSuccess)
		{
			GlobalMessageBox.Show(rCode != null ? rCode.Message : string.Empty, Constants.Localize.OK);
			m_worldBossEntranceWindow.UpdateData();
			return;
		}

		EventDungeonWindow.ApplyStartReply(sfsObject, m_accompanyWindow);

		float hpRatio = sfsObject.ContainsKey("5") ? sfsObject.GetFloat("5") : 1f;
		int limitTime = sfsObject.ContainsKey("6") ? sfsObject.GetInt("6") : 0;

		DWorldBoss boss = CurData;
		WorldBossManager.StartWorldBoss(boss != null ? boss.boss_seq : 0, boss != null ? boss.boss_type : (byte)0, hpRatio, limitTime);

		UIManagerBase<WorldBossUIManager>.DestoryUI(delegate
		{
			LoadingManager.Instance.LoadLevel(WorldBossSceneName, E_FADE_EFFECT.FadeInOut, true, false);
		});
	}
	#endregion
}
