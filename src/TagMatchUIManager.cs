/*
 * Runs the tag match screen as a small state machine. Normal shows rank and character info,
 * SendMatch shows a wait popup, and Matching shows the opponent and league item panels. FindObject
 * builds every window from named child panels. Init shows the fixed windows, enters Normal and
 * subscribes to matchmaking events on MultiDungeonManager, and Destroy removes those handlers and
 * restores the battle cameras. Matchmaking events move the state, while the exit button and match
 * results decide whether to go back to town, go back to the PvP menu, or leave the match room.
 */
using Sfs2X.Entities.Data;
using UnityEngine;

public class TagMatchUIManager : UIManagerBase<TagMatchUIManager>
{
	public enum E_State
	{
		None,
		Normal,
		SendMatch,
		Matching
	}

	/// <summary>
	/// Starts at None, so the first assignment of Normal in Init passes the change check and shows
	/// the panels.
	/// </summary>
	private E_State state;

	private Window.TabBarWindow m_tabBarWindow;

	private Window.MoneyInfoWindow m_moneyInfoWindow;

	private Window.TagMatchTabWindow m_tabWindow;

	private Window.TagMatchRankInfoWindow m_rankInfoWindow;

	private Window.TagMatchCharacterInfoWindow m_characterInfoWindow;

	private Window.TagMatchEnemyInfoWindow m_enemyInfoWindow;

	private Window.TagMatchLeagueItemWindow m_leagueItemWindow;

	private Window.TagMatchWaitPopupWindow m_waitpopupWindow;

	private Window.TagMatchRewardInfoPopupWindow m_rewardInfoPopup;

	private Window.AccompanyWindow m_accompanyWindow;

	public E_State mState
	{
		set
		{
			// Setting the current state again does nothing; window visibility is recomputed only
			// on a real change.
			if (state != value)
			{
				state = value;
				m_rankInfoWindow.ShowWindow(state == E_State.Normal);
				m_characterInfoWindow.ShowWindow(state == E_State.Normal);
				m_waitpopupWindow.ShowWindow(state == E_State.SendMatch);
				m_enemyInfoWindow.ShowWindow(state == E_State.Matching);
				m_leagueItemWindow.ShowWindow(state == E_State.Matching);
				// The money window is locked in every state except Normal.
				m_MoneyInfoWindow.SetLock(state != E_State.Normal);
			}
		}
	}

	/// <summary>
	/// Set only through SetQuestID; it stays unchanged when that method receives an id of zero or
	/// below.
	/// </summary>
	public QuestData mQuestData { get; private set; }

	public int RankType { get; set; }

	public Window.TabBarWindow m_TabBarWindow
	{
		get
		{
			return m_tabBarWindow;
		}
	}

	public Window.MoneyInfoWindow m_MoneyInfoWindow
	{
		get
		{
			return m_moneyInfoWindow;
		}
	}

	public Window.TagMatchTabWindow m_TabWindow
	{
		get
		{
			return m_tabWindow;
		}
	}

	public Window.TagMatchRankInfoWindow m_RankInfoWindow
	{
		get
		{
			return m_rankInfoWindow;
		}
	}

	public Window.TagMatchCharacterInfoWindow m_CharacterInfoWindow
	{
		get
		{
			return m_characterInfoWindow;
		}
	}

	public Window.TagMatchEnemyInfoWindow m_EnemyInfoWindow
	{
		get
		{
			return m_enemyInfoWindow;
		}
	}

	public Window.TagMatchLeagueItemWindow m_LeagueItemWindow
	{
		get
		{
			return m_leagueItemWindow;
		}
	}

	public Window.TagMatchWaitPopupWindow m_WaitpopupWindow
	{
		get
		{
			return m_waitpopupWindow;
		}
	}

	public Window.TagMatchRewardInfoPopupWindow m_RewardInfoPopup
	{
		get
		{
			return m_rewardInfoPopup;
		}
	}

	public Window.AccompanyWindow m_AccompanyWindow
	{
		get
		{
			return m_accompanyWindow;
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
		isDelayTouch = false;
		base.Init();
		m_tabBarWindow.ShowWindow(true);
		m_moneyInfoWindow.ShowWindow(true);
		m_tabWindow.ShowWindow(true);
		// Must follow the ShowWindow calls and FindObject, because the setter touches windows that
		// FindObject created.
		mState = E_State.Normal;
		m_moneyInfoWindow.SetEvent(true);
		// Each handler added here is removed in Destroy. The two lists must stay paired, or
		// handlers would outlive the screen or stack up on the next Init.
		NonCreateSingleton<MultiDungeonManager>.Instance.OnMatchDungeonDailyEvent += onMatchDungeonDailyEvent;
		NonCreateSingleton<MultiDungeonManager>.Instance.OnMatchCancelEvent += onMatchCancelEvent;
		NonCreateSingleton<MultiDungeonManager>.Instance.OnTagMatchFinished += onTagMatchFinished;
		NonCreateSingleton<MultiDungeonManager>.Instance.OnTagMatchOutRoom += onTagMatchOutRoom;
		NonCreateSingleton<MultiDungeonManager>.Instance.OnTagMatchFail += onTagMatchFail;
		NonCreateSingleton<MultiDungeonManager>.Instance.OnDungeonRoomOutEvent += onDungeonRoomOutEvent;
		// Turns off the battle scene cameras while this screen is open; Destroy turns them back
		// on.
		if (UIManagerBase<BattleUIManager>.Instance != null)
		{
			UIManagerBase<BattleUIManager>.Instance.MainCamera = false;
			UIManagerBase<BattleUIManager>.Instance.BattleCamera = false;
		}
		if (UIManagerBase<FriendInfoUIManager>.Instance == null)
		{
			UIManagerBase<FriendInfoUIManager>.ShowUI(true, null);
		}
		if (LoadingManager.IsPvPDungeon)
		{
			// In a PvP dungeon, the character status is read again when the screen opens.
			CharacterManager.Instance.m_CharacterStatus.ReadStatus(true, false);
		}
	}

	protected override void Destroy()
	{
		base.Destroy();
		m_moneyInfoWindow.SetEvent(false);
		NonCreateSingleton<MultiDungeonManager>.Instance.OnMatchDungeonDailyEvent -= onMatchDungeonDailyEvent;
		NonCreateSingleton<MultiDungeonManager>.Instance.OnMatchCancelEvent -= onMatchCancelEvent;
		NonCreateSingleton<MultiDungeonManager>.Instance.OnTagMatchFinished -= onTagMatchFinished;
		NonCreateSingleton<MultiDungeonManager>.Instance.OnTagMatchOutRoom -= onTagMatchOutRoom;
		NonCreateSingleton<MultiDungeonManager>.Instance.OnTagMatchFail -= onTagMatchFail;
		NonCreateSingleton<MultiDungeonManager>.Instance.OnDungeonRoomOutEvent -= onDungeonRoomOutEvent;
		// While the screen is still visible, this returns before the camera and friend panel
		// cleanup, although the handlers above are already detached.
		if (UIManagerBase<TagMatchUIManager>.IsVisible)
		{
			return;
		}
		if (LoadingManager.IsPvPDungeon)
		{
			// The cameras are switched back on only when the battle UI still exists and IsDestory
			// is false.
			if (UIManagerBase<BattleUIManager>.Instance != null && !IsDestory)
			{
				UIManagerBase<BattleUIManager>.Instance.MainCamera = true;
				UIManagerBase<BattleUIManager>.Instance.BattleCamera = true;
			}
			GlobalMessageBox.Hide();
		}
		if (UIManagerBase<FriendInfoUIManager>.Instance != null)
		{
			UIManagerBase<FriendInfoUIManager>.ShowUI(false, null);
		}
	}

	protected override void FindObject()
	{
		GameObject tabObject = null;
		GameObject tabBarObject = null;
		GameObject rankInfoObject = null;
		GameObject rankingListObject = null;
		GameObject characterInfoObject = null;
		GameObject enemyInfoObject = null;
		GameObject leagueItemObject = null;
		GameObject waitPopupObject = null;
		GameObject accompanyObject = null;
		GameObject friendObject = null;
		GameObject gmObject = null;
		GameObject rewardInfoObject = null;
		// Panels are matched by exact name. A missing panel leaves its variable null, and that
		// null is passed to the window constructor.
		UIPanel[] panels = GetComponentsInChildren<UIPanel>();
		foreach (UIPanel panel in panels)
		{
			switch (panel.name)
			{
			case "UI Tab Bar":
				tabBarObject = panel.gameObject;
				break;
			case "UI Tab":
				tabObject = panel.gameObject;
				break;
			case "Rank Info UI":
				rankInfoObject = panel.gameObject;
				break;
			case "Ranking List UI":
				rankingListObject = panel.gameObject;
				break;
			case "Character Info UI":
				characterInfoObject = panel.gameObject;
				break;
			case "Enemy Info UI":
				enemyInfoObject = panel.gameObject;
				break;
			case "League Item UI":
				leagueItemObject = panel.gameObject;
				break;
			case "UI Wait Popup":
				waitPopupObject = panel.gameObject;
				break;
			case "UI RewardInfo Popup":
				rewardInfoObject = panel.gameObject;
				break;
			case "UI Accompany Popup":
				accompanyObject = panel.gameObject;
				break;
			case "Offset(Friend)":
				friendObject = panel.gameObject;
				break;
			case "Offset(GM)":
				gmObject = panel.gameObject;
				break;
			}
		}
		m_tabBarWindow = new Window.TabBarWindow(tabBarObject);
		// The money info window reads the same tab bar panel as the tab bar window.
		m_moneyInfoWindow = new Window.MoneyInfoWindow(tabBarObject);
		m_tabWindow = new Window.TagMatchTabWindow(tabObject);
		m_rankInfoWindow = new Window.TagMatchRankInfoWindow(rankInfoObject, rankingListObject);
		m_characterInfoWindow = new Window.TagMatchCharacterInfoWindow(characterInfoObject);
		m_enemyInfoWindow = new Window.TagMatchEnemyInfoWindow(enemyInfoObject);
		m_leagueItemWindow = new Window.TagMatchLeagueItemWindow(leagueItemObject);
		m_waitpopupWindow = new Window.TagMatchWaitPopupWindow(waitPopupObject);
		m_rewardInfoPopup = new Window.TagMatchRewardInfoPopupWindow(rewardInfoObject);
		m_accompanyWindow = new Window.AccompanyWindow(accompanyObject, friendObject, gmObject);
		windowList.Clear();
		windowList.Add(m_tabBarWindow);
		windowList.Add(m_moneyInfoWindow);
		windowList.Add(m_tabWindow);
		windowList.Add(m_rankInfoWindow);
		windowList.Add(m_characterInfoWindow);
		windowList.Add(m_enemyInfoWindow);
		windowList.Add(m_leagueItemWindow);
		windowList.Add(m_waitpopupWindow);
		windowList.Add(m_accompanyWindow);
		windowList.Add(m_rewardInfoPopup);
		// This hook connects the tab bar's exit button to onClickedBtnExit.
		if (m_tabBarWindow != null)
		{
			m_tabBarWindow.onClickedExit = onClickedBtnExit;
		}
	}

	public override void UpdateData()
	{
		base.UpdateData();
	}

	public void SetActive(bool isEnable)
	{
		if (myGameObject.activeSelf != isEnable)
		{
			myGameObject.SetActive(isEnable);
		}
	}

	private void onClickedBtnExit(GameObject go)
	{
		// Exit works in Normal, and in Matching while the enemy timer is nonzero; SendMatch
		// ignores it.
		if (state == E_State.Normal)
		{
			SoundManager.Instance.PlayEffect("Effect/UI/button(server)");
			// Inside a PvP dungeon, exit loads the town and hides this screen. Elsewhere it
			// destroys this screen, reopens the PvP menu once destruction completes, and switches
			// to town music.
			if (LoadingManager.IsPvPDungeon)
			{
				LoadingManager.Instance.LoadTown();
				UIManagerBase<TagMatchUIManager>.ShowUI(false, null);
			}
			else
			{
				UIManagerBase<TagMatchUIManager>.DestoryUI(delegate
				{
					UIManagerBase<PvPUIManager>.ShowUI(true, null);
				}, null, null);
				SoundManager.Instance.PlayBgm("BGM/BGM_Town_01");
			}
		}
		else if (state == E_State.Matching && m_EnemyInfoWindow.GetTIme() != 0)
		{
			SoundManager.Instance.PlayEffect("Effect/UI/button(server)");
			GlobalMessageBox.Show(Constants.Localize.E_LocalizeKey.A1119, Constants.Localize.E_LocalizeKey.A23, Constants.Localize.E_LocalizeKey.A174, delegate(GameObject goYes)
			{
				// The timer is checked again on confirm because it may have run out while the
				// dialog was open; in that case nothing is sent.
				if (m_EnemyInfoWindow.GetTIme() > 0)
				{
					NonCreateSingleton<MultiDungeonManager>.Instance.SendOutDungeonDaily();
				}
			}, null);
		}
	}

	public void SetQuestID(int questID)
	{
		// Ids of zero or below are ignored. An unknown id sets mQuestData to null and skips the AP
		// requirement update.
		if (questID > 0)
		{
			mQuestData = QuestDataManager.Instance.GetQuest(questID);
			if (mQuestData != null)
			{
				m_CharacterInfoWindow.SetReqAP();
			}
		}
	}

	private void onMatchDungeonDailyEvent(ResultCode mResultCode, int queueNumber)
	{
		// Only a failed match request returns the screen to Normal; a success leaves the state as
		// it is.
		if (mResultCode != ResultCode.SUCCESS)
		{
			mState = E_State.Normal;
		}
	}

	private void onMatchCancelEvent(bool isSuccess)
	{
		if (isSuccess)
		{
			mState = E_State.Normal;
		}
	}

	private void onTagMatchFinished()
	{
		// The match being found moves straight to Matching, which hides the wait popup shown in
		// SendMatch.
		mState = E_State.Matching;
	}

	private void onTagMatchOutRoom(ResultCode mResultCode, SFSObject sfsObject)
	{
		// The enemy countdown is stopped for every result code before the code is examined.
		StopCount();
		if (mResultCode == ResultCode.SUCCESS)
		{
			mState = E_State.Normal;
		}
		else if (mResultCode == ResultCode.RESULT_PVP_WINDEFEAT || mResultCode == ResultCode.RESULT_PVP_DRAW)
		{
			// Win/loss and draw results carry both fighters. Keys "1" and "8" each name one
			// fighter, and the local player's values are read from whichever slot holds their
			// character ID.
			int firstPoint = 0;
			int secondPoint = 0;
			int playerValue1 = 0;
			int playerValue2 = 0;
			int playerValue3 = 0;
			string message = string.Empty;
			int characterID = sfsObject.GetInt("1");
			if (characterID == SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID)
			{
				playerValue1 = sfsObject.GetInt("2");
				playerValue2 = sfsObject.GetInt("3");
				playerValue3 = sfsObject.GetInt("4");
				// Optional keys update character data and action points. The CharUpdateData
				// instance is discarded, so any effect comes from its constructor.
				if (sfsObject.ContainsKey("5"))
				{
					new CharUpdateData(sfsObject.GetSFSObject("5"));
				}
				if (sfsObject.ContainsKey("6"))
				{
					ActionPointManager.Instance.ActionPoint = sfsObject.GetInt("6");
				}
				if (sfsObject.ContainsKey("7"))
				{
					ActionPointManager.Instance.ActionPointTime = sfsObject.GetLong("7");
				}
				message = Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A1264);
				// The win achievement, like the loss achievement, is counted only on WINDEFEAT.
				if (mResultCode == ResultCode.RESULT_PVP_WINDEFEAT)
				{
					AchievementManager.Instance.UpdateAchievement(Constants.AchievementEnum.E_CompletionCategory.PVP_WIN);
				}
			}
			else if (sfsObject.ContainsKey("8"))
			{
				characterID = sfsObject.GetInt("8");
				if (characterID == SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID)
				{
					playerValue1 = sfsObject.GetInt("9");
					playerValue2 = sfsObject.GetInt("10");
					playerValue3 = sfsObject.GetInt("11");
					if (sfsObject.ContainsKey("12"))
					{
						new CharUpdateData(sfsObject.GetSFSObject("12"));
					}
					if (sfsObject.ContainsKey("13"))
					{
						ActionPointManager.Instance.ActionPoint = sfsObject.GetInt("13");
					}
					if (sfsObject.ContainsKey("14"))
					{
						ActionPointManager.Instance.ActionPointTime = sfsObject.GetLong("14");
					}
					// A player in the second slot gets the A1267 text and, only on WINDEFEAT, the
					// loss achievement.
					message = Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A1267);
					if (mResultCode == ResultCode.RESULT_PVP_WINDEFEAT)
					{
						AchievementManager.Instance.UpdateAchievement(Constants.AchievementEnum.E_CompletionCategory.PVP_LOSE);
					}
				}
			}
			// Key "15" fills the second point line (A1269) and "16" fills the first (A1268). If
			// neither slot matches the local player, the message starts with the two blank lines.
			secondPoint = sfsObject.GetInt("15");
			firstPoint = sfsObject.GetInt("16");
			m_MoneyInfoWindow.UpdateData();
			message = message + "\n\n" + string.Format(Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A1268), firstPoint) + "\n" + string.Format(Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A1269), secondPoint);
			// Leaving the room is requested before the box is shown; the state is not changed
			// here.
			NonCreateSingleton<MultiDungeonManager>.Instance.SendOutDungeonDaily();
			GlobalMessageBox.Show(message, Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A23), delegate(GameObject ok)
			{
				SoundManager.Instance.PlayEffect("Effect/Etc/06.crystal");
			}, null, null);
		}
		else
		{
			// Any other result code hides the screen.
			UIManagerBase<TagMatchUIManager>.ShowUI(false, null);
		}
	}

	private void onTagMatchFail()
	{
		mState = E_State.Normal;
	}

	private void onDungeonRoomOutEvent(MultiDungeonManager.DungeonType dgType)
	{
		mState = E_State.Normal;
		// Besides returning the screen to Normal, this resets the shared dungeon state to None.
		NonCreateSingleton<MultiDungeonManager>.Instance.DGState = MultiDungeonManager.DungeonState.None;
	}

	public void StopCount()
	{
		// Also called by the room-out handler to halt the enemy countdown.
		m_EnemyInfoWindow.StopCount();
	}
}
