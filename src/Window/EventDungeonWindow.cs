/*
 * Drives the event dungeon popup through three flags. missionNum is the chosen tab, isReceived
 * says both info replies are in, and isSending is set while a request waits. UpdateData either
 * starts the info requests or redraws everything from questData, which it looks up again each
 * time. The reply handlers write into the player's shared DCharEventDungeon and then redraw.
 * Starting a mission takes two steps: the Start button only opens the companion window, and that
 * window calls StartMission, which hands the send to MissionHelper.
 */
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using UnityEngine;

namespace Window
{
	/// <summary>
	/// The event dungeon's start popup (chapter 30). The running event is one stage of five
	/// missions; the tabs "1" to "5" choose the mission. The popup shows the event's time, the
	/// chosen mission's rewards (its first reward, or its second once cleared; the items that may
	/// drop), how the player enters (free entries, the event ticket or action points) and, when a
	/// cleared mission's reward waits, the button that takes it.
	///
	/// Opening it asks for the events (EVENT_DUNGEON_INFO, reply "1": DEventDungeonInfo rows) and
	/// then for the player's state in the running one (EVENT_DUNGEON_CHAR_INFO "1" event seq, reply
	/// "1": DCharEventDungeon). Start opens the companion choice, whose enter button calls
	/// StartMission: EVENT_DUNGEON_START ("1" event seq, "2" mission, "3" VIP, "4"/"5" companion uid
	/// and cid; reply "1" action points, "2" their refill time, "3" used items, "4" the companion's
	/// battle info, "5" DCharEventDungeon, "6" cash) and the stage starts. The reward button sends
	/// EVENT_DUNGEON_REWARD ("1" event seq, "2" mission; reply "1" DCharEventDungeon, "2" the
	/// character's update, "3"/"4" action points and their refill time).
	/// </summary>
	public class EventDungeonWindow : WindowObject
	{
		/// <summary>Chapter of the event dungeon's stages.</summary>
		public const int EVENT_DUNGEON_CHAPTER = 30;
		/// <summary>
		/// Item code of the event ticket. Its bag count picks the entry display, and it is passed
		/// to MissionHelper.StartMission.
		/// </summary>
		private const int EVENT_DUNGEON_TICKET = 311100004;
		/// <summary>
		/// onClickedTab ignores tab numbers outside 1 to MISSION_COUNT.
		/// </summary>
		private const int MISSION_COUNT = 5;

		#region Controls
		private GameObject uiStartPopup;

		private UILabel labelName;
		private UILabel labelTime;
		private UILabel labelMissionReward;
		private UILabel labelMissionRewardName;
		private UILabel labelExp;
		private UILabel labelGold;
		private UILabel labelFreeEnter;
		private UILabel labelInvite;
		private UILabel labelActionPoint;
		private UITexture spriteStagePreview;

		private GameObject goFreeEnter;
		private GameObject goLabelFreeEnter;
		private GameObject goActionPoint;
		/// <summary>
		/// Holds up to three named children of "freeEnter". setEnter shows them only when no free
		/// entry is left.
		/// </summary>
		private List<GameObject> enterList = new List<GameObject>();

		private ButtonAdvancedHelper btnStart;
		private ButtonAdvancedHelper btnClose;
		private ButtonAdvancedHelper btnComplete;

		private Reward rewardItem;
		private List<Reward> rewardList = new List<Reward>();
		private Dictionary<int, GameObject> tabDic = new Dictionary<int, GameObject>();
		#endregion

		#region Values
		/// <summary>
		/// Only onClickedTab changes this, and always to a value from 1 to MISSION_COUNT.
		/// </summary>
		private int missionNum = 1;
		private QuestData questData;
		/// <summary>False until both replies are in; the first showing asks for them.</summary>
		private bool isReceived;
		/// <summary>
		/// Set while any request waits for its reply. It disables the start and reward buttons and
		/// turns a repeated requestEventInfo, StartMission or reward click into a no-op.
		/// </summary>
		private bool isSending;
		#endregion

		public EventDungeonWindow(GameObject uiStartPopup)
		{
			this.uiStartPopup = uiStartPopup;
			Transform tf_Base = uiStartPopup.transform;

			// Labels are matched by exact name, inactive ones included. The two description labels
			// get their text here once and aren't kept.
			foreach (UILabel label in tf_Base.GetComponentsInChildren<UILabel>(true))
			{
				switch (label.name)
				{
					case "Label Boss Name": labelName = label; break;
					case "Label Boss Time": labelTime = label; break;
					case "Label Mission Reward": labelMissionReward = label; break;
					case "Label Mission Reward Name": labelMissionRewardName = label; break;
					case "Label Exp": labelExp = label; break;
					case "Label Gold": labelGold = label; break;
					case "labelRemainFreeEnter": labelFreeEnter = label; break;
					case "labelInviteLetter": labelInvite = label; break;
					case "labelActionPoint": labelActionPoint = label; break;
					case "Label Mission Description": label.text = _getText(Constants.Localize.E_LocalizeKey.A728); break;
					case "Label Basic Reward": label.text = _getText(Constants.Localize.E_LocalizeKey.A608); break;
				}
			}

			Transform freeEnter = findChild(tf_Base, "freeEnter");
			if (freeEnter != null)
			{
				goFreeEnter = freeEnter.gameObject;
				// Kept as a separate object so setEnter can hide the free-entry label while
				// showing the ticket count.
				goLabelFreeEnter = labelFreeEnter != null ? labelFreeEnter.gameObject : null;
				// Shown when an entry costs a ticket (no free entry left).
				foreach (string name in new string[] { "labelInviteLetter", "spriteIconInviteLetter", "labelTextInviteLetter" })
				{
					Transform tf = freeEnter.FindChild(name);
					if (tf != null)
						enterList.Add(tf.gameObject);
				}
			}
			Transform actionPoint = findChild(tf_Base, "actionPoint");
			goActionPoint = actionPoint != null ? actionPoint.gameObject : null;

			foreach (UITexture texture in tf_Base.GetComponentsInChildren<UITexture>(true))
			{
				// If several textures share this name, the last one found is kept.
				if (texture.name == "Sprite Stage Preview")
					spriteStagePreview = texture;
			}

			foreach (UIButtonAdvanced button in tf_Base.GetComponentsInChildren<UIButtonAdvanced>(true))
			{
				switch (button.name)
				{
					case "Btn Start":
						btnStart = new ButtonAdvancedHelper(button.gameObject);
						btnStart.ButtonText = _getText(Constants.Localize.E_LocalizeKey.A286);
						btnStart.onClick = onClickedStart;
						break;
					case "Btn Cancel":
						btnClose = new ButtonAdvancedHelper(button.gameObject);
						btnClose.ButtonText = _getText(Constants.Localize.E_LocalizeKey.A137);
						btnClose.onClick = onClickedClose;
						break;
					case "Btn Complete":
						btnComplete = new ButtonAdvancedHelper(button.gameObject);
						btnComplete.ButtonText = _getText(Constants.Localize.E_LocalizeKey.A610);
						btnComplete.onClick = onClickedRewardGet;
						break;
				}
			}

			Transform tab = findChild(tf_Base, "Tab");
			if (tab != null)
			{
				foreach (Transform child in tab)
				{
					int number;
					if (int.TryParse(child.name, out number))
					{
						tabDic[number] = child.gameObject;
						UIEventListener.Get(child.gameObject).onClick = onClickedTab;
					}
				}
			}

			Transform mission = findChild(tf_Base, "Mission");
			if (mission != null)
			{
				Transform item = mission.FindChild("Item");
				if (item != null)
				{
					rewardItem = new Reward(item, Reward.E_Mode.RewardItem);
					rewardItem.IsVisible = false;
				}
				Transform preview = mission.FindChild("Item Preview");
				if (preview != null)
				{
					foreach (Transform child in preview)
					{
						Transform icon = child.FindChild("Icon");
						// Each child of "Item Preview" is one drop slot. Its "Icon" child is used
						// when present, otherwise the child itself.
						Reward reward = new Reward(icon != null ? icon : child, Reward.E_Mode.RewardItem);
						reward.IsVisible = false;
						rewardList.Add(reward);
					}
				}
			}
		}

		#region Properties
		private DCharEventDungeon eventInfo
		{
			// Read from the player data on each use. The reply handlers fill this same object in
			// place.
			get { return SaveDataManager.Instance.m_PlayerData.m_EventDungeonInfo; }
		}

		/// <summary>The mission chosen, 1 to 5.</summary>
		public int MissionNum
		{
			get { return missionNum; }
		}

		/// <summary>The chosen mission's quest, null before the event is known.</summary>
		public QuestData mQuestData
		{
			get { return questData; }
		}
		#endregion

		#region WindowObject
		public override void Destroy()
		{
		}

		public override void ShowWindow(bool show)
		{
			_goSetActive(uiStartPopup, show);
			base.ShowWindow(show);
		}

		public override void UpdateData()
		{
			// Before both replies are in, a call only starts the requests. requestEventInfo
			// ignores repeats while one is sending, and onResponseEventDungeonCharInfo calls
			// UpdateData again once the data has arrived.
			if (!isReceived)
			{
				requestEventInfo();
				return;
			}

			DEventDungeonInfo info = SaveDataManager.Instance.SaveData.CurrentEventDungeonInfo;
			// Recomputed on every call, so a tab change or a new running event is picked up. For
			// example, event_stage 2 with mission 3 looks up GetQuest(30, 2, 3).
			questData = info != null ? QuestDataManager.Instance.GetQuest(EVENT_DUNGEON_CHAPTER, info.event_stage, missionNum) : null;

			System.DateTime startTime;
			System.DateTime endTime;
			// The label is rewritten only when the save data yields both times, shown as hours and
			// minutes.
			if (labelTime != null && SaveDataManager.Instance.SaveData.GetEventDungeonTime(out startTime, out endTime))
				labelTime.text = string.Format(_getText(Constants.Localize.E_LocalizeKey.A902), startTime.ToString("HH:mm"), endTime.ToString("HH:mm"));

			// Without a quest, both buttons are disabled and the rest of the popup keeps its last
			// contents.
			if (questData == null)
			{
				if (btnStart != null)
					btnStart.SetButtonEnable(false);
				if (btnComplete != null)
					btnComplete.SetButtonEnable(false);
				return;
			}

			if (labelName != null)
				labelName.text = questData.QuestName;
			if (labelExp != null)
				labelExp.text = questData.RewardExp.ToString();
			if (labelGold != null)
				labelGold.text = questData.RewardGold.ToString();
			// For example, ChapterNumber 30 gives "Ch30".
			setStagePreview("Ch" + questData.ChapterNumber.ToString("00"));
			setRewardItems(EventDungeonRewardDataManager.Instance.GetEventDungeonRewardData(questData.ChapterNumber, questData.StageNumber, missionNum));

			// A cleared mission offers its second reward.
			bool isClear = eventInfo.IsClearMission(missionNum);
			if (labelMissionReward != null)
				labelMissionReward.text = _getText(isClear ? Constants.Localize.E_LocalizeKey.A384 : Constants.Localize.E_LocalizeKey.A385);
			setCompleteItem(isClear ? questData.RewardItem2 : questData.RewardItem1,
				isClear ? questData.RewardItem2Size : questData.RewardItem1Size,
				isClear ? questData.GiftType2 : questData.GiftType1);

			// free_join counts the free entries left; any positive value picks the free-entry
			// display.
			setEnter(eventInfo.free_join > 0);

			if (btnStart != null)
				btnStart.SetButtonEnable(!isSending && questData.QuestLimitLevel <= SaveDataManager.Instance.m_PlayerLevel);
			if (btnComplete != null)
				btnComplete.SetButtonEnable(!isSending && eventInfo.reward_squest_no == missionNum);
		}
		#endregion

		#region Public
		/// <summary>
		/// Starts the chosen mission (the companion window's enter button): the entry checks of
		/// MissionHelper, then EVENT_DUNGEON_START.
		/// </summary>
		public void StartMission()
		{
			if (questData == null || isSending)
				return;

			// Supplies the chosen friend's ids, sent as "4" and "5".
			AccompanyWindow accompanyWindow = UIManagerBase<EventDungeonUIManager>.Instance.m_AccompanyWindow;

			// A reward still waiting blocks the start; on another mission it gets its own message.
			bool existClearStage = eventInfo.reward_squest_no != 0;
			// For example, with a reward waiting on mission 2, choosing mission 4 makes both flags
			// true. Choosing mission 2 makes only existClearStage true.
			bool exceptClear = existClearStage && eventInfo.reward_squest_no != missionNum;

			MissionHelper.StartMission(EVENT_DUNGEON_TICKET, true, questData, accompanyWindow, delegate
			{
				// isSending is set only inside the delegate, so nothing is locked until
				// MissionHelper calls it.
				isSending = true;
				updateButtons();

				// Stored before sending: the start reply keeps it across its overwrite of
				// eventInfo, and a failed reply clears it.
				eventInfo.CurrentQuestData = questData;

				SFSObject sfsObject = SFSObject.NewInstance();
				sfsObject.PutInt("1", SaveDataManager.Instance.SaveData.CurrentEventDungeonSeq);
				// Mission and VIP flag are sent as bytes; missionNum is always from 1 to 5 here.
				sfsObject.PutByte("2", (byte)missionNum);
				sfsObject.PutByte("3", (byte)(SaveDataManager.Instance.SaveData.IsVIP ? 1 : 0));
				sfsObject.PutInt("4", accompanyWindow.GetAccompanyFUID);
				sfsObject.PutInt("5", accompanyWindow.GetAccompanyFCID);
				Protocol.EVENT_DUNGEON_START.Send(onResponseEventDungeonStart, sfsObject);
			}, existClearStage, exceptClear, true);
		}
		#endregion

		#region Requests
		private void requestEventInfo()
		{
			if (isSending)
				return;

			isSending = true;
			updateButtons();
			Protocol.EVENT_DUNGEON_INFO.Send(onResponseEventDungeonInfo);
		}

		private void onResponseEventDungeonInfo(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
		{
			if (!isSuccess)
			{
				isSending = false;
				// A failed info request closes the popup once its message is dismissed.
				closeWithMessage(rCode != null ? rCode.Message : _getText(Constants.Localize.E_LocalizeKey.A763));
				return;
			}

			if (sfsObject.ContainsKey("1"))
			{
				Dictionary<int, DEventDungeonInfo> infoDic = SaveDataManager.Instance.SaveData.EventDungeonInfoDic;
				// Only done when "1" is present. The table is rebuilt from the reply, and for a
				// repeated event_seq the first row is kept.
				infoDic.Clear();
				ISFSArray list = sfsObject.GetSFSArray("1");
				for (int i = 0; i < list.Count; i++)
				{
					DEventDungeonInfo info = new DEventDungeonInfo();
					SFSObjectUtil.setSFSObjectToObjectData(list.GetSFSObject(i), info);
					if (!infoDic.ContainsKey(info.event_seq))
						infoDic.Add(info.event_seq, info);
				}
			}

			// If the check fails, the popup closes and the battle notice's event dungeon display
			// is turned off. Otherwise the second request goes out with isSending still true.
			if (!SaveDataManager.Instance.SaveData.IsCheckCurrentEventDungeonSeq())
			{
				isSending = false;
				closeWithMessage(_getText(Constants.Localize.E_LocalizeKey.A763));
				if (UIManagerBase<BattleUIManager>.Instance != null)
					UIManagerBase<BattleUIManager>.Instance.m_BattleNoticeWindow.ShowEventDungeon(false);
				return;
			}

			SFSObject sendObject = SFSObject.NewInstance();
			sendObject.PutInt("1", SaveDataManager.Instance.SaveData.CurrentEventDungeonSeq);
			Protocol.EVENT_DUNGEON_CHAR_INFO.Send(onResponseEventDungeonCharInfo, sendObject);
		}

		private void onResponseEventDungeonCharInfo(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
		{
			// Cleared before the failure check, so a failed reply also frees the buttons before
			// the popup closes.
			isSending = false;
			if (!isSuccess)
			{
				closeWithMessage(rCode != null ? rCode.Message : string.Empty);
				return;
			}

			if (sfsObject.ContainsKey("1"))
				SFSObjectUtil.setSFSObjectToObjectData(sfsObject.GetSFSObject("1"), eventInfo);

			isReceived = true;
			// If the window was hidden meanwhile, the redraw waits for the next UpdateData.
			if (IsShow)
				UpdateData();
		}

		private void onResponseEventDungeonStart(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
		{
			isSending = false;
			if (!isSuccess)
			{
				// Undoes the CurrentQuestData that StartMission's delegate set.
				eventInfo.ClearCurrentQuestData();
				GlobalMessageBox.Show(rCode != null ? rCode.Message : string.Empty, string.Empty);
				UpdateData();
				return;
			}

			ApplyStartReply(sfsObject, UIManagerBase<EventDungeonUIManager>.Instance.m_AccompanyWindow);
			if (sfsObject.ContainsKey("5"))
			{
				// "5" is written over eventInfo, so the quest set before sending is saved around
				// the overwrite and put back.
				QuestData current = eventInfo.CurrentQuestData;
				SFSObjectUtil.setSFSObjectToObjectData(sfsObject.GetSFSObject("5"), eventInfo);
				eventInfo.CurrentQuestData = current;
			}
			if (sfsObject.ContainsKey("6"))
			{
				SaveDataManager.Instance.SaveData.Cash = sfsObject.GetInt("6");
			}

			Stage.StageData stageData = StageDataManager.Instance.GetStageData(questData.ChapterNumber, questData.StageNumber);
			MissionHelper.ResultStartStage(stageData, questData, missionNum);
		}

		/// <summary>
		/// A start reply's shared keys (the event dungeon's and the world boss's): "1" action points, "2"
		/// their refill time, "3" used items, "4" the companion's battle info, made an AI beside the player.
		/// </summary>
		public static void ApplyStartReply(SFSObject sfsObject, AccompanyWindow accompanyWindow)
		{
			// Each key is applied only when present. The method is static so another start reply
			// can reuse it with its own companion window.
			if (sfsObject.ContainsKey("1"))
			{
				int ap = sfsObject.GetInt("1");
				Constants.DSLog.AddDebug("actionPoint", ap);
				ActionPointManager.Instance.ActionPoint = ap;
			}
			if (sfsObject.ContainsKey("2"))
			{
				long apt = sfsObject.GetLong("2");
				Constants.DSLog.AddDebug("actionPointTime", apt);
				ActionPointManager.Instance.ActionPointTime = apt;
			}
			if (sfsObject.ContainsKey("3"))
			{
				ISFSArray usedItems = sfsObject.GetSFSArray("3");
				for (int i = 0; i < usedItems.Count; i++)
				{
					DItemUpdate itemUpdate = new DItemUpdate();
					SFSObjectUtil.setSFSObjectToObjectData(usedItems.GetSFSObject(i), itemUpdate);
					itemUpdate.UpdateHelper();
				}
			}
			if (sfsObject.ContainsKey("4"))
			{
				// The companion fights beside the player as an AI.
				DCharBattleInfo cInfo = new DCharBattleInfo();
				SFSObjectUtil.setSFSObjectToObjectData(sfsObject.GetSFSObject("4"), cInfo);

				FriendData ai;
				GameObject aiGo;
				// The AI is built in two calls with SettingBattleInfo between them, so the battle
				// info is set before CreateAIPlayerNext runs.
				CharacterManager.Instance.CreateAIPlayer(out ai, out aiGo, true);
				ai.SettingBattleInfo(cInfo);
				CharacterManager.Instance.CreateAIPlayerNext(ai, aiGo);
				aiGo.GetComponent<PlayerAI>().Init(true);

				// The battle companion window takes its image URL from the friend chosen in the
				// companion window.
				UIManagerBase<BattleUIManager>.Instance.m_BattleAccompanyWindow.mAIPlyerURL
					= accompanyWindow.GetAccompanyFriendImageURL;
			}
		}

		private void onResponseEventDungeonReward(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
		{
			isSending = false;
			if (!isSuccess)
			{
				GlobalMessageBox.Show(rCode != null ? rCode.Message : string.Empty, string.Empty);
				UpdateData();
				return;
			}

			if (sfsObject.ContainsKey("1"))
				SFSObjectUtil.setSFSObjectToObjectData(sfsObject.GetSFSObject("1"), eventInfo);
			if (sfsObject.ContainsKey("2"))
				new CharUpdateData(sfsObject.GetSFSObject("2"));
			if (sfsObject.ContainsKey("3"))
			{
				int ap = sfsObject.GetInt("3");
				Constants.DSLog.AddDebug("actionPoint", ap);
				ActionPointManager.Instance.ActionPoint = ap;
			}
			if (sfsObject.ContainsKey("4"))
			{
				long apt = sfsObject.GetLong("4");
				Constants.DSLog.AddDebug("actionPointTime", apt);
				ActionPointManager.Instance.ActionPointTime = apt;
			}

			// The screen is redrawn once the message is closed.
			GlobalMessageBox.Show(Constants.Localize.E_LocalizeKey.A701, Constants.Localize.E_LocalizeKey.A23, delegate(GameObject go)
			{
				UpdateData();
			}, rewardItem);
		}
		#endregion

		#region Events
		private void onClickedStart(GameObject go)
		{
			if (questData == null)
				return;

			SoundManager.Instance.PlayEffect("Effect/UI/button(deny)", 0f);
			// Start only opens the companion window; the request is sent when that window calls
			// StartMission.
			UIManagerBase<EventDungeonUIManager>.Instance.m_AccompanyWindow.ShowWindow(true);
		}

		private void onClickedClose(GameObject go)
		{
			SoundManager.Instance.PlayEffect("Effect/UI/button(server)", 0f);
			UIManagerBase<EventDungeonUIManager>.ShowUI(false);
		}

		private void onClickedRewardGet(GameObject go)
		{
			// Repeats the button's own check, so a click while sending, or on another mission's
			// tab, does nothing.
			if (isSending || eventInfo.reward_squest_no != missionNum)
				return;

			SoundManager.Instance.PlayEffect("Effect/UI/button(deny)", 0f);
			isSending = true;
			updateButtons();

			SFSObject sfsObject = SFSObject.NewInstance();
			sfsObject.PutInt("1", SaveDataManager.Instance.SaveData.CurrentEventDungeonSeq);
			sfsObject.PutByte("2", (byte)missionNum);
			Protocol.EVENT_DUNGEON_REWARD.Send(onResponseEventDungeonReward, sfsObject);
		}

		private void onClickedTab(GameObject go)
		{
			int number;
			// Names outside 1 to 5, such as "0" or "6", are ignored.
			if (!int.TryParse(go.name, out number) || number < 1 || number > MISSION_COUNT)
				return;

			SoundManager.Instance.PlayEffect("Effect/UI/button(click)", 0f);
			missionNum = number;
			UpdateData();
		}
		#endregion

		#region Private
		/// <summary>
		/// Called right after isSending changes, to refresh only the buttons without a full redraw.
		/// </summary>
		private void updateButtons()
		{
			if (btnStart != null)
				btnStart.SetButtonEnable(!isSending && questData != null);
			if (btnComplete != null)
				btnComplete.SetButtonEnable(!isSending && questData != null && eventInfo.reward_squest_no == missionNum);
		}

		/// <summary>
		/// Free entries first; with none, the event ticket (its count shows); with neither, the
		/// action points the mission costs.
		/// </summary>
		private void setEnter(bool isFreeJoin)
		{
			// For example, with no free entry and 2 tickets, freeEnter shows the ticket items and
			// "x 2" and the action point panel hides. With neither, only the action point panel
			// shows, such as "- 10" from NeedActionPoint, or NeedVIPActionPoint for a VIP.
			int ticketCount = InventoryManager.Instance.GetItemSize(EVENT_DUNGEON_TICKET, Constants.InvenEnum.E_InvenItemMode.Common);
			bool isFreeOrTicket = isFreeJoin || ticketCount > 0;
			_goSetActive(goFreeEnter, isFreeOrTicket);
			_goSetActive(goActionPoint, !isFreeOrTicket);

			// These show whenever no free entry is left. With no ticket either, their parent
			// freeEnter is hidden, so they don't appear.
			foreach (GameObject go in enterList)
				_goSetActive(go, !isFreeJoin);

			if (isFreeJoin)
			{
				_goSetActive(goLabelFreeEnter, true);
				if (labelFreeEnter != null)
					labelFreeEnter.text = string.Format(_getText(Constants.Localize.E_LocalizeKey.A708), eventInfo.free_join);
			}
			else if (ticketCount > 0)
			{
				_goSetActive(goLabelFreeEnter, false);
				if (labelInvite != null)
					labelInvite.text = "x " + ticketCount;
			}
			else if (labelActionPoint != null)
			{
				labelActionPoint.text = "- " + (SaveDataManager.Instance.SaveData.IsVIP ? questData.NeedVIPActionPoint : questData.NeedActionPoint);
			}
		}

		private void setCompleteItem(string itemCode, int itemSize, Constants.QuestEnum.E_GiftType giftType)
		{
			if (rewardItem == null)
				return;

			string itemName;
			// SetItem returns the item name through the out parameter, which is shown beside the
			// item.
			rewardItem.SetItem(itemCode, itemSize, giftType, out itemName);
			if (labelMissionRewardName != null)
				labelMissionRewardName.text = itemName;
		}

		private void setRewardItems(List<int> itemCodeList)
		{
			for (int i = 0; i < rewardList.Count; i++)
			{
				// Each shown slot gets one of its item. Slots past the list's end, or all slots
				// when the list is null, are hidden: for example, 3 codes fill slots 1 to 3 and
				// hide slots 4 and 5.
				if (itemCodeList != null && i < itemCodeList.Count)
					rewardList[i].SetItem(itemCodeList[i], 1, Constants.QuestEnum.E_GiftType.Item);
				else
					rewardList[i].IsVisible = false;
			}
		}

		private void setStagePreview(string filename)
		{
			// Loads only while the texture is empty, so the first preview loaded stays for every
			// later call.
			if (spriteStagePreview != null && spriteStagePreview.mainTexture == null)
				spriteStagePreview.mainTexture = Singleton<BundlePatchManager>.Instance.ResourcesLoad<Texture>("Public/UI/Mission/Map Preview/" + filename);
		}

		private void closeWithMessage(string message)
		{
			// The popup closes only when the message box's callback runs.
			GlobalMessageBox.Show(message, _getText(Constants.Localize.E_LocalizeKey.A23), delegate(GameObject go)
			{
				UIManagerBase<EventDungeonUIManager>.ShowUI(false);
			});
		}

		private static Transform findChild(Transform root, string name)
		{
			// Searches the root itself and all descendants, inactive ones included, and returns
			// the first name match.
			foreach (Transform tf in root.GetComponentsInChildren<Transform>(true))
			{
				if (tf.name == name)
					return tf;
			}
			return null;
		}
		#endregion
	}
}
