/*
 * Shows a waiting popup for a multiplayer mission match and drives its request flow. The static
 * ShowUI checks for clashing screens, looks up the quest, opens the popup, and in the open
 * callback stores the quest and runs UpdateData. UpdateData runs the entry checks, including an
 * action point check. If they pass, it closes other open screens and sends the mission start
 * request; if one fails, it cancels the match and closes the popup. The buttons stay disabled
 * until the dungeon manager raises a match event, and a cancel event or an app pause closes the
 * popup. Opening and closing the popup also report the player's enter type to the town manager.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionWaitUIManager : UIManagerBase<MissionWaitUIManager>
{
	private UILabel labelTitle;
	private GameObject goBtnCancel;
	private GameObject goBtnParty;

	private ButtonAdvancedHelper btnCancel;
	private ButtonAdvancedHelper btnParty;

	/// <summary>
	/// Quest being waited on. The static ShowUI sets it before UpdateData runs; the entry checks,
	/// the start request and party invites all read it.
	/// </summary>
	QuestData mQuestData;

	/// <summary>
	/// Time.time before which the party button is on cooldown. It starts at 0, so the first click
	/// always passes.
	/// </summary>
	private float limitTime;
	/// <summary>
	/// Cooldown in seconds, added to Time.time each time an invite is sent.
	/// </summary>
	private float defaultTime = 10;

	protected override void Awake()
	{
		base.Awake();

		// Subscribes only if the dungeon manager exists at Awake. OnDestroy removes both handlers,
		// so a destroyed popup gets no more match events.
		if ( NonCreateSingleton<MultiDungeonManager>.Instance != null )
		{
			NonCreateSingleton<MultiDungeonManager>.Instance.OnMatchDungeonDailyEvent += updateMatchPopup;
			NonCreateSingleton<MultiDungeonManager>.Instance.OnMatchCancelEvent += updateCancelMatch;
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		if ( NonCreateSingleton<MultiDungeonManager>.Instance != null )
		{
			NonCreateSingleton<MultiDungeonManager>.Instance.OnMatchDungeonDailyEvent -= updateMatchPopup;
			NonCreateSingleton<MultiDungeonManager>.Instance.OnMatchCancelEvent -= updateCancelMatch;
		}
	}

	private void updateMatchPopup(ResultCode mResultCode, int queueNumber)
	{
		// The match arguments are not read; any match event enables both buttons that Init
		// disabled.
		btnCancel.SetButtonEnable(true);
		btnParty.SetButtonEnable(true);
	}

	private void updateCancelMatch(bool isSuccess)
	{
		// Closes the popup whatever the cancel outcome. This is how the popup finally shuts after
		// the Cancel button, which sends the cancel without closing.
		UIManagerBase<MissionWaitUIManager>.ShowUI(false);
	}
    
	protected override void Init()
	{
		isDelayTouch = false;
		base.Init();

		if ( UIManagerBase<BattleUIManager>.Instance != null )
		{
			// Registers both button objects with the battle HUD's click handling, only when the
			// HUD exists.
			UIManagerBase<BattleUIManager>.Instance.AddMonoClick( goBtnCancel );
			UIManagerBase<BattleUIManager>.Instance.AddMonoClick( goBtnParty );
		}

		// Both buttons start disabled, and only updateMatchPopup turns them back on when a match
		// event arrives.
		btnCancel.SetButtonEnable(false);
		btnParty.SetButtonEnable(false);

		// Reports the infinity enter type while the popup is open; Destroy reports town again, so
		// the two calls form a pair.
		NonCreateSingleton<MultiTownManager>.Instance.SendCharacterEnterTypeInfo( MultiTownManager.eEnterType.ENTERTYPE_INFINITY );
	}

	protected override void Destroy()
	{
		base.Destroy();

		NonCreateSingleton<MultiTownManager>.Instance.SendCharacterEnterTypeInfo( MultiTownManager.eEnterType.ENTERTYPE_TOWN );
	}
    
	protected override void FindObject()
	{
		// Expects the popup content three first-child levels below this object; the lookups below
		// depend on that hierarchy.
		Transform popupInfo = this.transform.GetChild(0).GetChild(0).GetChild(0);

		// 팝업 타이틀
		labelTitle = popupInfo.FindChild("Base").FindChild("Label").GetComponent<UILabel>();

		// 버튼 리스트
		Transform listBtn = popupInfo.FindChild("Inside");
		// 취소 버튼
		goBtnCancel = listBtn.FindChild("Btn Cancel").gameObject;
		btnCancel = new ButtonAdvancedHelper(goBtnCancel);
		btnCancel.ButtonText = Constants.Localize.CANCEL;
		// Cancel passes false, so the popup stays open with its cancel button disabled until the
		// cancel event closes it.
		btnCancel.onClick = delegate(GameObject go) {
			cancelMatch(false);
		};

		// 파티 버튼
		goBtnParty = listBtn.FindChild("Btn Party").gameObject;
		btnParty = new ButtonAdvancedHelper(goBtnParty);
		btnParty.ButtonText = Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A946);	// 파티초대
		btnParty.onClick = onClickedBtnParty;
	}

	public override void UpdateData()
	{
		// mQuestData must already be set, which the static ShowUI does inside the open callback
		// before calling this.
		labelTitle.text = mQuestData.QuestName;

		// The checks run before any screen is closed. On failure the match is cancelled and the
		// popup closed at once.
		if ( canMultiEventEnter() )
		{
			hideOtherPopup();
		}
		else
		{
			cancelMatch(true);
		}
	}

	// 일단 현재 입장조건에 맞게 호출 같은 조건들을 체크함
	bool canMultiEventEnter()
	{
		// 무기장착확인
		if(SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic.ContainsKey(Constants.InvenEnum.EquipTarget.Weapon) == false)
		{
			// Each failed check shows a message and returns false right away, so later checks,
			// including the action point call, do not run.
			GlobalMessageBox.Show(Constants.Localize.E_LocalizeKey.A366, Constants.Localize.E_LocalizeKey.A23);
			return false;
		}
		
		//이전스테이지 도전 완료 확인
		SaveDataNamespace.ChapterData mInputKey = new SaveDataNamespace.ChapterData(mQuestData.ChapterNumber, mQuestData.StageNumber);

		// These will hold the highest completed chapter and the highest stage within it, found by
		// scanning every completed quest key.
		int chapter = 0;
		int stage = 0;

		foreach(KeyValuePair<SaveDataNamespace.ChapterData, QuestNumberData> kv in SaveDataManager.Instance.m_PlayerData.m_UserQuestData.QuestCompleteDic)
		{
			if(chapter < kv.Key.ChapterNum)
			{
				chapter = kv.Key.ChapterNum;
				// Resetting stage when a higher chapter appears makes the result independent of
				// dictionary order. Example: keys (1,5), (2,1), (2,3) give chapter 2, stage 3.
				stage = 0;
			}

			if(chapter == kv.Key.ChapterNum)
			{
				if(stage < kv.Key.StageNum)
				{
					stage = kv.Key.StageNum;
				}
			}
		}

		// Only the chapter is compared. With highest completed chapter 2, a chapter 3 quest is
		// refused, while chapter 1 or 2 quests pass.
		if (chapter < mQuestData.ChapterNumber)
		{
			GlobalMessageBox.Show("해당 스테이지는 아직 진입이 불가능합니다.", string.Empty);
			return false;
		}

		// 보상유무체크
		if (QuestManager.Instance.IsCleardMainQuest(mInputKey) && SaveDataManager.Instance.m_PlayerData.m_UserQuestData.QuestCompleteDic[mInputKey].IsRemainedReward())
		{
			// Reached only when the quest is cleared and its completion entry reports a remaining
			// reward. The && keeps the dictionary lookup behind the clear check.
			GlobalMessageBox.Show("전의 보상이 남아있습니다.", string.Empty);
			return false;
		}

		// 스태미너 체크
		bool isFreeMission = InventoryManager.Instance.GetItemSize(311100002, Constants.InvenEnum.E_InvenItemMode.Common) > 0;
		
		// Holding any count of item 311100002 in the common inventory skips the action point call
		// entirely.
		if (isFreeMission == false)
		{
			// VIP players are checked against NeedVIPActionPoint, others against NeedActionPoint;
			// a false result from UseAP ends the checks with a message.
			if ( ActionPointManager.Instance.UseAP(SaveDataManager.Instance.SaveData.IsVIP ? mQuestData.NeedVIPActionPoint : mQuestData.NeedActionPoint) == false)
			{
				GlobalMessageBox.Show(Constants.Localize.E_LocalizeKey.A944, Constants.Localize.E_LocalizeKey.A23);
				return false;
			}
		}

		return true;
	}

	// 야매코드의 흔적, 원래 호출하려던건 등록된 팝업을 모두 끄고 판단 및 삭제를 해야하는데
	// 해당 팝업이 열린상태에서 선행으로 팝업이 열리면 작동하지 않는 문제가 있었음 그래서 level 0 팝업을 하나씩 순차적으로 닫고 연결시키는 방식으로 코드를 변경
	void hideOtherPopup()
	{
		// ChatUI
		if ( UIManagerBase<ChatUIManager>.IsVisible &&
		    UIManagerBase<ChatUIManager>.Instance.m_ChatBaseWindow.IsShow )
		{
			// The overlays from here through the option screen are each checked on their own, so
			// one call can close several of them.
			UIManagerBase<ChatUIManager>.Instance.m_ChatBaseWindow.ShowWindow( false );
		}

		// AP충전
		if ( UIManagerBase<GlobalAPPopupUIManager>.IsVisible )
		{
			UIManagerBase<GlobalAPPopupUIManager>.ShowUI( false );
		}

		// 젬충전
		if ( UIManagerBase<GlobalPurchaseUIManager>.IsVisible )
		{
			UIManagerBase<GlobalPurchaseUIManager>.ShowUI( false );
		}

		// VIP
		if ( UIManagerBase<GlobalVIPMessageBox>.IsVisible )
		{
			UIManagerBase<GlobalVIPMessageBox>.ShowUI( false );
		}

		// 일일출석
		if ( UIManagerBase<DailyRewardPopupUIManager>.IsVisible )
		{
			UIManagerBase<DailyRewardPopupUIManager>.ShowUI( false );
		}

		// 연대기
		if ( UIManagerBase<EventPackageUIManager>.IsVisible )
		{
			UIManagerBase<EventPackageUIManager>.ShowUI( false );
		}

		// 설정
		if ( UIManagerBase<OptionUIManager>.IsVisible )
		{
			UIManagerBase<OptionUIManager>.ShowUI( false );
		}

		// 인벤토리
		if ( UIManagerBase<InventoryUIManager>.IsVisible )
		{
			// Only the first visible screen in this else-if chain is torn down. The start request
			// is sent from its destroy callback so it goes out after that teardown; if none is
			// visible, the final else sends it directly.
			UIManagerBase<InventoryUIManager>.DestoryUI(delegate {
				sendProtocol();

				// After sending, this also hides any mission, league, tag match and trial tower
				// screens whose instances still exist; tag match stops its count before hiding.
				if ( (bool)MissionUIManager.Instance )
				{
					MissionUIManager.ShowUI( false, DungeonDataNamespace.DungeonType.Stage );
				}

				if ( (bool)LeagueUIManager.Instance )
				{
					LeagueUIManager.ShowUI( false );
				}

				if( (bool)UIManagerBase<TagMatchUIManager>.Instance )
				{
					UIManagerBase<TagMatchUIManager>.Instance.StopCount();
					UIManagerBase<TagMatchUIManager>.ShowUI( false );
				}

				if ( UIManagerBase<TrialTowerUIManager>.Instance )
				{
					UIManagerBase<TrialTowerUIManager>.ShowUI( false );
				}
			});
		}

		// 업적
		else if ( UIManagerBase<AchievementUIManager>.IsVisible )
		{
			UIManagerBase<AchievementUIManager>.DestoryUI(delegate {
				sendProtocol();

				// Same pattern as the inventory branch, but only the mission and trial tower
				// screens are hidden after sending.
				if ( (bool)MissionUIManager.Instance )
				{
					MissionUIManager.ShowUI( false, DungeonDataNamespace.DungeonType.Stage );
				}

				if ( UIManagerBase<TrialTowerUIManager>.Instance )
				{
					UIManagerBase<TrialTowerUIManager>.ShowUI( false );
				}
			});
		}

		// 스킬
		else if ( UIManagerBase<SkillUIManager>.IsVisible )
		{
			UIManagerBase<SkillUIManager>.DestoryUI(delegate {
				sendProtocol();

				if ( (bool)MissionUIManager.Instance )
				{
					MissionUIManager.ShowUI( false, DungeonDataNamespace.DungeonType.Stage );
				}

				if ( UIManagerBase<TrialTowerUIManager>.Instance )
				{
					UIManagerBase<TrialTowerUIManager>.ShowUI( false );
				}
			});
		}

		// 출전
		else if ( MissionUIManager.IsVisible )
		{
			// The mission screen is hidden without a destroy callback, so the request is sent
			// right after hiding.
			MissionUIManager.Instance.HideUI( true, true );
			sendProtocol();
		}

		// 연맹
		else if ( LeagueUIManager.IsVisible )
		{
			// Closes the League screen, which is the visible one.
			LeagueUIManager.ShowUI( false );
			sendProtocol();
		}

		// 제단
		else if ( UIManagerBase<TrialTowerUIManager>.IsVisible )
		{
			UIManagerBase<TrialTowerUIManager>.DestoryUI(delegate {
				sendProtocol();
			});
		}

		// 창고
		else if ( UIManagerBase<StorageUIManager>.IsVisible )
		{
			UIManagerBase<StorageUIManager>.DestoryUI(delegate {
				sendProtocol();
			});
		}

		// 무기상점
		else if ( UIManagerBase<WeaponShopUIManager>.IsVisible )
		{
			UIManagerBase<WeaponShopUIManager>.DestoryUI(delegate {
				sendProtocol();
			});
		}
		// 방어구상점
		else if ( UIManagerBase<ArmorShopUIManager>.IsVisible )
		{
			UIManagerBase<ArmorShopUIManager>.DestoryUI(delegate {
				sendProtocol();
			});
		}
		// 코스츔상점
		else if ( UIManagerBase<CostumeShopUIManager>.IsVisible )
		{
			UIManagerBase<CostumeShopUIManager>.DestoryUI(delegate {
				sendProtocol();
			});
		}
		// 액세사리상점
		else if ( UIManagerBase<AccessoryShopUIManager>.IsVisible )
		{
			UIManagerBase<AccessoryShopUIManager>.DestoryUI(delegate {
				sendProtocol();
			});
		}
		// 캐쉬상점
		else if ( UIManagerBase<CashShopUIManager>.IsVisible )
		{
			UIManagerBase<CashShopUIManager>.DestoryUI(delegate {
				sendProtocol();
			});
		}
		// 소모품상점
		else if ( UIManagerBase<UsableShopUIManager>.IsVisible )
		{
			UIManagerBase<UsableShopUIManager>.DestoryUI(delegate {
				sendProtocol();
			});
		}
		// 일일 보스
		else if ( UIManagerBase<DailyQuestBoardUIManager>.IsVisible )
		{
			UIManagerBase<DailyQuestBoardUIManager>.DestoryUI(delegate {
				sendProtocol();
			});
		}
		// 우편함
		else if ( UIManagerBase<LetterUIManager>.IsVisible )
		{
			// The letter screen's own destroy hook is cleared before destroying it. A friend
			// screen opened from it is destroyed with no callback, so only the letter callback
			// sends the request.
			UIManagerBase<LetterUIManager>.Instance.SetOnDestroy(null);
			UIManagerBase<LetterUIManager>.DestoryUI(delegate {
				sendProtocol();
			});

			// 우편함에서 친구창을 보여주는 경우 예외처리
			if( UIManagerBase<FriendUIManager>.Instance )
			{
				UIManagerBase<FriendUIManager>.DestoryUI( null );
			}
		}
		// 던전
		else if ( UIManagerBase<DungeonUIManager>.IsVisible )
		{
			UIManagerBase<DungeonUIManager>.DestoryUI(delegate {
				sendProtocol();
			});
		}
		// 친구
		else if ( UIManagerBase<FriendUIManager>.IsVisible )
		{
			UIManagerBase<FriendUIManager>.DestoryUI(delegate {
				sendProtocol();
			});
		}
		// 이벤트 던전
		else if ( UIManagerBase<EventDungeonUIManager>.IsVisible )
		{
			UIManagerBase<EventDungeonUIManager>.DestoryUI(delegate {
				sendProtocol();
			});
		}
		else if ( UIManagerBase<WorldBossUIManager>.IsVisible )
		{
			UIManagerBase<WorldBossUIManager>.DestoryUI(delegate {
				sendProtocol();
			});
		}
		else if ( UIManagerBase<PetShopUIManager>.IsVisible )
		{
			UIManagerBase<PetShopUIManager>.DestoryUI(delegate {
				sendProtocol();
			});
		}
		else if ( UIManagerBase<PvPUIManager>.IsVisible )
		{
			UIManagerBase<PvPUIManager>.DestoryUI(delegate {
				sendProtocol();
			});
		}

		else if( UIManagerBase<TagMatchUIManager>.IsVisible)
		{
			UIManagerBase<TagMatchUIManager>.DestoryUI(()=>
			{
				sendProtocol();
			});
		}

		else if( UIManagerBase<GuildUIManager>.IsVisible)
		{
			UIManagerBase<GuildUIManager>.DestoryUI(()=>
			{
				sendProtocol();
			});
		}
		else
		{
			// No listed screen is visible, so the request goes out at once.
			sendProtocol();
		}
	}

	private void sendProtocol()
	{
		// Sends the quest code as a short together with the player's VIP flag.
		NonCreateSingleton<MultiDungeonManager>.Instance.SendMissionStart((short)mQuestData.QuestCode, SaveDataManager.Instance.SaveData.IsVIP);
	}

	private void cancelMatch(bool isCloseUI = true)
	{
		// Without a dungeon manager nothing is sent and the cancel button is left as is, but the
		// popup still closes when isCloseUI is true.
		if ( NonCreateSingleton<MultiDungeonManager>.Instance != null )
		{
			// Disabling first stops further cancel clicks while this request is out.
			btnCancel.SetButtonEnable(false);
			NonCreateSingleton<MultiDungeonManager>.Instance.SendMatchEungeonDailyDirectCancel();
		}

		if (isCloseUI)
		{
			UIManagerBase<MissionWaitUIManager>.ShowUI(false);
		}
	}

	private void onClickedBtnParty(GameObject go)
	{
		// Example: an invite at t=100 sets limitTime to 110; a click at t=105 shows the cooldown
		// message, and one at t=110.5 sends again.
		if ( limitTime > Time.time )
		{
			// 쿨타임 메세지
			GlobalMessageBox.Show(Constants.Localize.E_LocalizeKey.A947, Constants.Localize.E_LocalizeKey.A23);
			return;
		}

		limitTime = Time.time + defaultTime;

		NonCreateSingleton<MultiDungeonManager>.Instance.SendInviteRoomByChatting( mQuestData.QuestCode );
	}

	private void OnApplicationPause(bool pause)
	{
		// Unity calls this on app pause; the match is cancelled and the popup closed, because
		// isCloseUI defaults to true.
		if (pause)
		{
			cancelMatch();
		}
	}

	public static new void ShowUI(int questCode)
	{
		// Returns if this popup or the mission screen is already open; an open multi event dungeon
		// screen gets a message instead.
		if (UIManagerBase<MissionWaitUIManager>.IsVisible)
			return;

		if (MissionUIManager.IsVisible)
			return;

		if (UIManagerBase<MultiEventDungeonUIManager>.IsVisible)
		{
			GlobalMessageBox.Show("이미 대기중인 미션이 존재합니다.", string.Empty);
			return;
		}

		// An unknown quest code returns without opening anything.
		QuestData mQuestData = QuestDataManager.Instance.GetQuest(questCode);

		if (mQuestData == null)
			return;

		// The quest is assigned inside the open callback before UpdateData, which reads it for the
		// title and every check.
		UIManagerBase<MissionWaitUIManager>.ShowUI(true, delegate {
			UIManagerBase<MissionWaitUIManager>.Instance.mQuestData = mQuestData;
			UIManagerBase<MissionWaitUIManager>.Instance.UpdateData();
		});
	}
}
