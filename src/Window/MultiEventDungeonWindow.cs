/*
 * Drives the popup for a multiplayer event dungeon: it shows the boss, mission tabs, rewards and
 * entry cost, starts matching, and waits for a match. The constructor finds every widget by child
 * name under the start popup and the wait popup. SetMultiDungeonEvent hooks three
 * MultiDungeonManager events to this window. The first UpdateData call only requests the dungeon
 * list; the reply arrives through updateMultiPopup, which stores rank, score and list and calls
 * UpdateData again to draw them. Start buttons and match results move E_State, whose setter
 * refreshes the buttons and the wait popup. When MultiEventDungeonUIManager.MultiDungeonData is
 * set, UpdateData checks entry, closes other screens and sends a match request with that data
 * automatically.
 */
using Multi;
using Multi.Object;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using System.Collections.Generic;
using UnityEngine;
using Window;

namespace Window
{
    /// <summary>
    /// Owns two popups: uiStartPopup is shown or hidden by ShowWindow and sendAutoProtocol, while
    /// uiWaitPopup is driven only by updateState and is visible whenever state is not Normal.
    /// </summary>
    public class MultiEventDungeonWindow : WindowObject
    {
        /// <summary>
        /// Inventory item code looked up in the Common inventory; a count above zero makes SetEnter
        /// show the invite panel and lets canMultiEventEnter skip the action point charge.
        /// </summary>
        private const int EVENT_DUNGEON_TICKET = 311100004;

        /// <summary>
        /// Each child is found by its exact name, and the result is used at once, so renaming or
        /// removing any named child in the prefab throws here. Both start buttons share
        /// onClickedStart, which tells them apart by whether the clicked object's name contains
        /// "Town".
        /// </summary>
        public MultiEventDungeonWindow(GameObject uiStartPopup, GameObject uiWaitPopup)
        {
            this.uiStartPopup = uiStartPopup;
            Transform tf_Base = uiStartPopup.transform;
            this.btnWorldStart = new ButtonAdvancedHelper(tf_Base.FindChild("Btn World Start").gameObject);
            this.btnWorldStart.ButtonText = Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A891);
            this.btnWorldStart.onClick = this.onClickedStart;

            this.btnTownStart = new ButtonAdvancedHelper(tf_Base.FindChild("Btn Town Start").gameObject);
            this.btnTownStart.ButtonText = Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A936);
            this.btnTownStart.onClick = this.onClickedStart;

            this.btnClose = new ButtonAdvancedHelper(tf_Base.FindChild("Btn Cancel").gameObject);
            // Closing goes through CloseUI so that a running match request is cancelled first.
            this.btnClose.onClick = (obj) => { this.CloseUI(); };

            this.labelBossName = tf_Base.FindChild("Label Boss Name").GetComponent<UILabel>();
            this.labelBossTime = tf_Base.FindChild("Label Boss Time").GetComponent<UILabel>();
            UILabel lb_partyPlayName = tf_Base.FindChild("Label Party Play Name").GetComponent<UILabel>();
            this.labelSeason = tf_Base.FindChild("Label Season").GetComponent<UILabel>();

            // =======================================

            Transform shadow = tf_Base.FindChild("UI Start Popup Shadow");

            Transform freeEnter = shadow.FindChild("freeEnter");
            this.goFreeEnter = freeEnter.gameObject;
            this.labelFreeEnter = freeEnter.FindChild("labelRemainFreeEnter").GetComponent<UILabel>();
            // Depends on labelFreeEnter being assigned on the line before.
            this.goLabelFreeEnter = labelFreeEnter.gameObject;
            this.labelInvite = freeEnter.FindChild("labelInviteLetter").GetComponent<UILabel>();

            Transform actionPoint = shadow.FindChild("actionPoint");
            this.goActionPoint = actionPoint.gameObject;
            this.labelActionPoint = actionPoint.FindChild("labelActionPoint").GetComponent<UILabel>();

            // These three invite-letter objects are toggled together by SetEnter and are hidden
            // whenever a free join is available.
            enterList.Add(freeEnter.FindChild("labelInviteLetter").gameObject);
            enterList.Add(freeEnter.FindChild("spriteIconInviteLetter").gameObject);
            enterList.Add(freeEnter.FindChild("labelTextInviteLetter").gameObject);


            // =======================================
            this.spriteStagePreview = tf_Base.FindChild("Sprite Stage Preview").FindChild("Sprite Stage Preview").GetComponent<UITexture>();

            // Tab children are added in hierarchy order, so tabList[i] is paired with
            // QuestIDList[i] in UpdateData. Each tab's object name must parse as an int, because
            // onClickedTab uses it as the mission number.
            tabList.Clear();
            foreach (Transform child in tf_Base.FindChild("Tab"))
            {
                this.tabList.Add(new TabInfoClass(child));
                UIEventListener.Get(child.gameObject).onClick = this.onClickedTab;
            }

            Transform mission = tf_Base.FindChild("Mission");
            this.btnComplete = new ButtonAdvancedHelper(mission.FindChild("Btn Complete").gameObject);
            this.btnComplete.onClick = this.onClickedRewardGet;

            UILabel lb_missionDescription = mission.FindChild("Label Mission Description").GetComponent<UILabel>();
            this.labelMissionReward = mission.FindChild("Label Mission Reward").GetComponent<UILabel>();
            this.labelMissionRewardName = mission.FindChild("Label Mission Reward Name").GetComponent<UILabel>();


            Transform btn_rankScore = mission.FindChild("Btn RankScore");
            this.labelRank = btn_rankScore.FindChild("Label Rank").GetComponent<UILabel>();
            this.labelScore = btn_rankScore.FindChild("Label Score").GetComponent<UILabel>();
            // Clicking the rank/score area opens the rank window, whose RankSeq is set from the
            // dungeon data in UpdateData.
            UIEventListener.Get(btn_rankScore.gameObject).onClick = (obj) =>
            {
                UIManagerBase<MultiEventDungeonUIManager>.Instance.mMultiEventRankWindow.ShowWindow(true);
            };

            // Stays hidden until setCompleteItem fills it; the same Reward is handed to the
            // message box after a reward claim.
            this.rewardItem = new Reward(mission.FindChild("Item"), Reward.E_Mode.RewardItem);
            this.rewardItem.IsVisible = false;

            // One hidden preview slot per child of "Item Preview"; setRewardItems fills them in
            // the same order.
            foreach (Transform child in mission.FindChild("Item Preview"))
            {
                this.rewardList.Add(new Reward(child.FindChild("Icon"), Reward.E_Mode.RewardItem));
                this.rewardList[this.rewardList.Count - 1].IsVisible = false;
            }

            Transform basicReward = tf_Base.FindChild("Basic Reward");
            this.labelExp = basicReward.FindChild("Exp").FindChild("Label Exp").GetComponent<UILabel>();
            this.labelGold = basicReward.FindChild("Gold").FindChild("Label Gold").GetComponent<UILabel>();
            UILabel lb_basicReward = basicReward.FindChild("Label Basic Reward").GetComponent<UILabel>();
            lb_basicReward.text = Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A608);

            this.btnClose.ButtonText = Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A137);
            this.btnComplete.ButtonText = Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A610);
            lb_missionDescription.text = Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A728);
            lb_partyPlayName.text = Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A893);

            this.uiWaitPopup = uiWaitPopup;
            Transform tf_waitPopup = uiWaitPopup.transform;
            this.goBtnCancel = tf_waitPopup.FindChild("Btn Cancel").gameObject;
            this.btnCancel = new ButtonAdvancedHelper(goBtnCancel);
            this.btnCancel.ButtonText = Constants.Localize.CANCEL;
            // Cancel is enabled by updateState only in the Wait state, so it cannot be pressed
            // while a start or cancel request is still pending.
            this.btnCancel.onClick = (go) => { this.CancelMatch(); };

            this.goBtnParty = tf_waitPopup.FindChild("Btn Party").gameObject;
            this.btnParty = new ButtonAdvancedHelper(goBtnParty);
            this.btnParty.ButtonText = Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A946);
            this.btnParty.onClick = this.onClickedBtnParty;

            // Cancel and party buttons are registered with the battle UI only when a
            // BattleUIManager instance exists.
            if (UIManagerBase<BattleUIManager>.Instance != null)
            {
                UIManagerBase<BattleUIManager>.Instance.AddMonoClick(goBtnCancel);
                UIManagerBase<BattleUIManager>.Instance.AddMonoClick(goBtnParty);
            }

            // The field is set directly and updateState is called by hand, because the enum's
            // default is already Normal and the mState setter skips the refresh when the value
            // does not change.
            this.state = E_State.Normal;
            this.updateState();
        }

        #region Private Variable

        private GameObject uiStartPopup;
        private GameObject uiWaitPopup;

        private UILabel labelBossName;
        private UILabel labelBossTime;

        private Reward rewardItem;
        private UILabel labelFreeEnter;
        private UILabel labelActionPoint;
        private UILabel labelMissionReward;
        private UILabel labelMissionRewardName;
        private UILabel labelScore;
        private UILabel labelRank;
        private UILabel labelExp;
        private UILabel labelGold;
        private UILabel labelSeason;
        private UITexture spriteStagePreview;

        private GameObject goActionPoint;
        private GameObject goFreeEnter;
        private GameObject goLabelFreeEnter;

        private ButtonAdvancedHelper btnComplete;
        private ButtonAdvancedHelper btnWorldStart;
        private ButtonAdvancedHelper btnTownStart;
        private ButtonAdvancedHelper btnClose;

        private GameObject goBtnCancel;
        private GameObject goBtnParty;

        private ButtonAdvancedHelper btnCancel;
        private ButtonAdvancedHelper btnParty;

        private QuestData questData;

        private UILabel labelInvite;

        /// <summary>
        /// One-based mission number taken from the tab name. UpdateData turns it into a quest
        /// index, and RemainRewardCheck compares it with reward_squest_no.
        /// </summary>
        private int missionNum = 1;
        private List<Reward> rewardList = new List<Reward>();
        /// <summary>
        /// True until the first UpdateData call, which then requests the list from the server
        /// instead of drawing.
        /// </summary>
        private bool isFirstNetwork = true;
        private List<GameObject> enterList = new List<GameObject>();

        #region MultiPopup

        /// <summary>
        /// rank, score and multiList are filled only by updateMultiPopup from the server reply.
        /// </summary>
        private long rank;
        private double score;
        private List<DungeonInfoData> multiList = new List<DungeonInfoData>();

        #region Match

        /// <summary>
        /// Time.time value, in seconds, before which another party invite is refused;
        /// onClickedBtnParty moves it defaultTime seconds ahead. Example: an invite sent at 30.0
        /// sets it to 40.0, so a click at 35.0 only shows a message.
        /// </summary>
        private float limitTime;
        private float defaultTime = 10.0f;
        /// <summary>
        /// Set from the start button's name when a match is requested; while true, party invites
        /// are refused.
        /// </summary>
        private bool isTownParty;

        #region State

        private E_State state;

        /// <summary>
        /// Assigning a new value runs updateState; assigning the current value does nothing.
        /// </summary>
        public E_State mState
        {
            set
            {
                if (this.state != value)
                {
                    this.state = value;
                    this.updateState();
                }
            }
            get { return this.state; }
        }

        #endregion State

        #endregion Match

        private static UIEventListener.VoidDelegate avb;

        #region TabInfoClass

        /// <summary>
        /// Wraps one mission tab: its checkbox, "Disable" overlay and icon sprite.
        /// </summary>
        private class TabInfoClass
        {
            private UICheckboxAdvanced checkBox;
            private GameObject goDisable;
            private UISprite spriteIcon;

            public TabInfoClass(Transform tf_Base)
            {
                this.checkBox = tf_Base.GetComponent<UICheckboxAdvanced>();
                this.goDisable = tf_Base.FindChild("Disable").gameObject;
                this.spriteIcon = tf_Base.FindChild("Icon").GetComponent<UISprite>();
            }

            /// <summary>
            /// Shows the "Disable" overlay when true; UpdateData passes true when the player's
            /// level is below the quest's limit level.
            /// </summary>
            public void SetHighLevel(bool isHighLevel)
            {
                this.goSetActive(this.goDisable, isHighLevel);
            }

            public void SetIcon(string iconName)
            {
                this.spriteIcon.spriteName = iconName;
                this.spriteIcon.MakePixelPerfect();
            }

            public void Select()
            {
                if (this.checkBox != null)
                {
                    this.checkBox.isChecked = true;
                }
            }

            /// <summary>
            /// Ignores a null or destroyed object and skips SetActive when the object is already in
            /// the wanted state.
            /// </summary>
            private void goSetActive(GameObject go, bool isActive)
            {
                if (go)
                {
                    if (go.activeSelf == isActive)
                        return;
                    go.SetActive(isActive);
                }
            }
        }

        #endregion TabInfoClass

        #endregion MultiPopup

        private List<TabInfoClass> tabList = new List<TabInfoClass>();
        #endregion Private Variable

        /// <summary>
        /// Static join data held by MultiEventDungeonUIManager. When it is non-null, the window was
        /// reached through a join and UpdateData, ShowWindow, CancelMatch and sendAutoProtocol use
        /// its quest and town values.
        /// </summary>
        private ChattingManager.MultiDungeonJoinChatData multiDungeonData
        {
            get { return MultiEventDungeonUIManager.MultiDungeonData; }
        }

        #region Public Method

        public override void Destroy()
        {
        }

        /// <summary>
        /// The reward button is refreshed before showing. With join data present, the start popup
        /// stays hidden because the automatic path shows it later in sendAutoProtocol.
        /// </summary>
        public override void ShowWindow(bool show)
        {
            this.RemainRewardCheck();
            
            if (this.multiDungeonData == null)
            {
                this._goSetActive(this.uiStartPopup, show);
            }
            else
            {
                this._goSetActive(this.uiStartPopup, false);
            }

            base.ShowWindow(show);
        }

        /// <summary>
        /// Rebuilds the popup from multiList, missionNum and saved player data, and on the join
        /// path continues into the automatic start.
        /// </summary>
        public override void UpdateData()
        {
            // A rank of 0 is shown as "-".
            this.labelRank.text = string.Format(Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A451), this.rank == 0 ? "-" : this.rank.ToString());
            this.labelScore.text = this.score.ToString();
            // Converts the one-based mission to a quest index in 0..4: missionNum 1 gives 0,
            // missionNum 7 gives 4, and missionNum 0 gives 0.
            int questNum = Mathf.Clamp(this.missionNum - 1, 0, 4);
            // Clears the saved current quest and asks for the list; the reply comes back through
            // updateMultiPopup, which calls this method again to draw.
            if (this.isFirstNetwork)
            {
                this.isFirstNetwork = false;
                SaveDataManager.Instance.m_PlayerData.m_EventDungeonInfo.ClearCurrentQuestData();
                NonCreateSingleton<MultiDungeonManager>.Instance.SendGetEventDungeonList();
                return;
            }
            else if (this.multiList.Count == 0)
            {
                GlobalMessageBox.Show(Constants.Localize.E_LocalizeKey.A763, Constants.Localize.E_LocalizeKey.A23, null);
                UIManagerBase<MultiEventDungeonUIManager>.ShowUI(false, null);
                if (UIManagerBase<BattleUIManager>.Instance != null)
                {
                    UIManagerBase<BattleUIManager>.Instance.ShowMultiDungeonEventIcon(false);
                }
                return;
            }
            else
            {
                // The loop breaks after its first pass, so only the first DungeonInfoData is
                // shown.
                foreach (DungeonInfoData data in this.multiList)
                {
                    System.DateTime startTime = Constants.TimeStampToDateTimeUtc(data.StartTime, 10000).ToLocalTime();
                    System.DateTime endTime = Constants.TimeStampToDateTimeUtc(data.EndTime, 10000).ToLocalTime();

                    // "hh" is the 12-hour hour format, so times such as 01:00 and 13:00 look the
                    // same.
                    this.labelBossTime.text = string.Format(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A902), startTime.ToString("hh:mm"), endTime.ToString("hh:mm"));
                    this.labelBossName.text = data.DungeonName;
                    // Turns a literal backslash-n in the description text into a real line break.
                    this.labelSeason.text = data.DungeonDesc.Replace("\\n", "\n");

                    // Tabs past the end of QuestIDList keep whatever icon and overlay they already
                    // had. After this loop questData holds the last tab's quest; the block below
                    // replaces it with the chosen quest only when its index is in range.
                    for (int index = 0; index < this.tabList.Count; ++index)
                    {
                        if (index < data.QuestIDList.Count)
                        {
                            this.questData = QuestDataManager.Instance.GetQuest(data.QuestIDList[index]);
                            if (this.questData != null)
                            {
                                this.tabList[index].SetHighLevel(SaveDataManager.Instance.m_PlayerLevel < this.questData.QuestLimitLevel);
                                this.tabList[index].SetIcon(this.questData.QuestIcon);
                            }
                        }
                    }

                    if (this.multiDungeonData == null)
                    {
                        if (0 <= questNum && questNum < data.QuestIDList.Count)
                        {
                            this.questData = QuestDataManager.Instance.GetQuest(data.QuestIDList[questNum]);
                        }
                    }
                    else
                    {
                        // On the join path the quest comes from the join data, and its QuestNumber
                        // picks which tab is checked, instead of missionNum.
                        this.questData = QuestDataManager.Instance.GetQuest(this.multiDungeonData.QuestID);
                        if (this.questData != null)
                        {
                            questNum = this.questData.QuestNumber;
                            if (0 <= questNum && questNum < this.tabList.Count)
                            {
                                this.tabList[questNum].Select();
                            }
                        }
                    }

                    UIManagerBase<MultiEventDungeonUIManager>.Instance.mMultiEventRankWindow.RankSeq = data.RankSeq;
                    break;
                }
            }

            // Entry display follows the free_join count and the ticket count.
            this.SetEnter(SaveDataManager.Instance.m_PlayerData.m_EventDungeonInfo.free_join > 0);
            bool isOverLevel = false;
            if (questData != null)
            {
                // The chapter number is padded to two digits, so chapter 3 loads "Ch03".
                this.setStagePreview("Ch" + this.questData.ChapterNumber.ToString("00"));
                this.labelExp.text = this.questData.RewardExp.ToString();
                this.labelGold.text = this.questData.RewardGold.ToString();
                // Preview rewards are looked up by the quest's chapter and stage together with the
                // current missionNum.
                this.setRewardItems(EventDungeonRewardDataManager.Instance.GetEventDungeonRewardData(this.questData.ChapterNumber, this.questData.StageNumber, this.missionNum));

                // Equal levels pass: a level 30 player may start a quest whose limit is 30.
                // Without questData the start buttons stay disabled.
                isOverLevel = this.questData.QuestLimitLevel <= SaveDataManager.Instance.m_PlayerLevel;

                // A cleared mission shows the second reward set, and an uncleared one shows the
                // first; the label switches between the two texts.
                bool isClear = SaveDataManager.Instance.m_PlayerData.m_EventDungeonInfo.IsClearMission(this.missionNum);
                this.labelMissionReward.text = NGUILocalization.instance.Get(isClear ? Constants.Localize.E_LocalizeKey.A384 : Constants.Localize.E_LocalizeKey.A385);
                this.setCompleteItem(isClear ? this.questData.RewardItem2 : this.questData.RewardItem1, isClear ? this.questData.RewardItem2Size : this.questData.RewardItem1Size, isClear ? this.questData.GiftType2 : this.questData.GiftType1);

                this.RemainRewardCheck();
            }

            // This overrides the Normal-only enabling from updateState until the next state
            // change.
            this.btnWorldStart.SetButtonEnable(isOverLevel);
            this.btnTownStart.SetButtonEnable(isOverLevel);

            if (this.multiDungeonData != null)
            {
                // canMultiEventEnter may spend action points, so the automatic popup runs only
                // after the charge succeeds; any failure closes the window.
                if (this.canMultiEventEnter())
                {
                    this.showAutoPopup();
                }
                else
                {
                    UIManagerBase<MultiEventDungeonUIManager>.ShowUI(false, null);
                }
            }
        }

        /// <summary>
        /// Three cases. With free_join above 0, the invite objects are hidden and the free-join
        /// count is shown. With no free join and 2 tickets, the invite panel shows "x 2". With
        /// neither, the action point panel shows "- " plus the VIP or normal AP cost of questData.
        /// </summary>
        private void SetEnter(bool isFreeJoin)
        {
            int itemCount = InventoryManager.Instance.GetItemSize(EVENT_DUNGEON_TICKET, Constants.InvenEnum.E_InvenItemMode.Common);
            bool isFreeJoinOrTickets = isFreeJoin || itemCount > 0;
            this.goFreeEnter.SetActive(isFreeJoinOrTickets);
            this.goActionPoint.SetActive(!isFreeJoinOrTickets);

            foreach (GameObject go in this.enterList)
            {
                go.SetActive(!isFreeJoin);
            }

            if (isFreeJoin)
            {
                this.goLabelFreeEnter.SetActive(true);
                this.labelFreeEnter.text = string.Format(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A708), SaveDataManager.Instance.m_PlayerData.m_EventDungeonInfo.free_join);
            }
            else if (itemCount > 0)
            {
                this.goLabelFreeEnter.SetActive(false);
                this.labelInvite.text = "x " + itemCount;
            }
            else
            {
                this.labelActionPoint.text = "- " + (SaveDataManager.Instance.SaveData.IsVIP ? questData.NeedVIPActionPoint : questData.NeedActionPoint);
            }
        }

        /// <summary>
        /// Loads the preview only while none is set, so once one chapter's image is loaded, later
        /// calls with another name keep the first image.
        /// </summary>
        private void setStagePreview(string filename)
        {
            if (this.spriteStagePreview.mainTexture == null)
            {
                this.spriteStagePreview.mainTexture = Singleton<BundlePatchManager>.Instance.ResourcesLoad<Texture>("Public/UI/Mission/Map Preview/" + filename);
            }
        }

        /// <summary>
        /// The claim button is enabled only when the pending reward mission equals the viewed
        /// mission. Example: reward_squest_no 2 enables it on tab 2 only; a value of 0 matches no
        /// tab as long as missionNum comes from positive tab names.
        /// </summary>
        private void RemainRewardCheck()
        {
            if (SaveDataManager.Instance.m_PlayerData.m_EventDungeonInfo.reward_squest_no == this.missionNum)
            {
                this.btnComplete.SetButtonEnable(true);
            }
            else
            {
                this.btnComplete.SetButtonEnable(false);
            }
        }

        #endregion Public Method

        #region Private Method

        /// <summary>
        /// Any state other than Normal, including SendStart and SendCancel, sends a cancel before
        /// the window is hidden.
        /// </summary>
        public void CloseUI()
        {
            if (this.mState != E_State.Normal)
            {
                this.CancelMatch();
            }
            SoundManager.Instance.PlayEffect("Effect/UI/button(server)", 0);
            UIManagerBase<MultiEventDungeonUIManager>.ShowUI(false, null);
        }

        #region State

        /// <summary>
        /// Normal enables start and close and hides the wait popup. SendStart, Wait and SendCancel
        /// disable them and show the wait popup. Only Wait enables the wait popup's cancel button.
        /// </summary>
        private void updateState()
        {
            this.btnWorldStart.SetButtonEnable(this.state == E_State.Normal);
            this.btnTownStart.SetButtonEnable(this.state == E_State.Normal);
            this.btnClose.SetButtonEnable(this.state == E_State.Normal);
            this._goSetActive(this.uiWaitPopup, this.state != E_State.Normal);
            this.btnCancel.SetButtonEnable(this.state == E_State.Wait);
        }

        #endregion State

        private void setCompleteItem(string itemCode, int itemSize, Constants.QuestEnum.E_GiftType giftType)
        {
            string itemName;
            // SetItem also returns the item's display name, which goes into the reward name label.
            this.rewardItem.SetItem(itemCode, itemSize, giftType, out itemName);
            this.labelMissionRewardName.text = itemName;
        }

        /// <summary>
        /// A null list leaves the preview as it was. Otherwise slot i gets item i with quantity 1,
        /// and slots past the list's end are hidden; for example, 2 codes with 4 slots hides slots
        /// 2 and 3.
        /// </summary>
        private void setRewardItems(List<int> itemCodeList)
        {
            if (itemCodeList != null)
            {                
                for (int idx = 0; idx < this.rewardList.Count; idx++)
                {
                    if (idx < itemCodeList.Count)
                    {                        
                        int itemCode = itemCodeList[idx];
                        this.rewardList[idx].SetItem(itemCode, 1, Constants.QuestEnum.E_GiftType.Item);
                    }
                    else
                    {                        
                        this.rewardList[idx].IsVisible = false;
                    }
                }
            }
        }

        #region MultiDungeon

        #region StartButton

        /// <summary>
        /// existClearStage is true when any reward is still unclaimed; exceptClear is true when
        /// that reward belongs to another mission. Example: with reward_squest_no 3 and missionNum
        /// 1 both are true, and with reward_squest_no 0 both are false.
        /// </summary>
        private void onClickedStart(GameObject go)
        {
            bool existClearStage = SaveDataManager.Instance.m_PlayerData.m_EventDungeonInfo.reward_squest_no != 0;
            bool exceptClear = existClearStage && SaveDataManager.Instance.m_PlayerData.m_EventDungeonInfo.reward_squest_no != this.missionNum;

            MissionHelper.StartMission(EVENT_DUNGEON_TICKET, true, this.questData,
                          null, () =>
                          {
                              // Inside the callback given to StartMission: the state moves to
                              // SendStart and the quest is saved before the request, so the match
                              // reply and a later cancel see that state. The request goes to the
                              // town or world queue according to the button's name.
                              this.mState = E_State.SendStart;
                              SaveDataManager.Instance.m_PlayerData.m_EventDungeonInfo.CurrentQuestData = this.questData;
                              this.isTownParty = go.name.Contains("Town");
                              if (isTownParty)
                              {
                                  NonCreateSingleton<MultiDungeonManager>.Instance.SendMatchDungeonTownDailyDirect((short)this.questData.QuestCode,
                                                                                                                   3, SaveDataManager.Instance.SaveData.IsVIP, string.Empty, 0);
                              }
                              else
                              {
                                  NonCreateSingleton<MultiDungeonManager>.Instance.SendMatchDungeonDailyDirect((short)this.questData.QuestCode,
                                                                                                               3, SaveDataManager.Instance.SaveData.IsVIP, 0);
                              }
                          }, existClearStage, exceptClear, true);
        }

        #endregion StartButton

        /// <summary>
        /// Invites need a loaded quest, are refused after a town start, and are limited to one per
        /// defaultTime seconds.
        /// </summary>
        private void onClickedBtnParty(GameObject go)
        {
            if (this.questData == null)
            {
                return;
            }

            if (isTownParty)
            {
                GlobalMessageBox.Show(Constants.Localize.E_LocalizeKey.A1024, Constants.Localize.E_LocalizeKey.A23, null);
                return;
            }

            if (this.limitTime > Time.time)
            {
                GlobalMessageBox.Show(Constants.Localize.E_LocalizeKey.A947, Constants.Localize.E_LocalizeKey.A23, null);
            }
            else
            {
                this.limitTime = Time.time + this.defaultTime;
                NonCreateSingleton<MultiDungeonManager>.Instance.SendInviteRoomByChatting(this.questData.QuestCode);
            }
        }

        /// <summary>
        /// Sends the quest code as a short under key "1"; the reply is handled by
        /// onResponseDungeonReward.
        /// </summary>
        private void onClickedRewardGet(GameObject go)
        {
            SoundManager.Instance.PlayEffect("Effect/UI/button(deny)", 0);
            SFSObject obj = SFSObject.NewInstance();
            obj.PutShort("1", (short)this.questData.QuestCode);
            Protocol.REQUEST_DUNGEON_REWARD.Send(this.onResponseDungeonReward, obj);
        }

        private void onClickedTab(GameObject go)
        {
            SoundManager.Instance.PlayEffect("Effect/UI/button(click)", 0);
            // The tab object's name is parsed as the mission number, so a name that is not a
            // number throws here.
            this.missionNum = int.Parse(go.name);
            this.UpdateData();
        }


        /// <summary>
        /// Subscriptions must be added and removed in pairs: adding twice adds each handler twice,
        /// so each event would run it twice.
        /// </summary>
        public void SetMultiDungeonEvent(bool isAdd)
        {
            if (NonCreateSingleton<MultiDungeonManager>.Instance != null)
            {
                if (isAdd)
                {
                    NonCreateSingleton<MultiDungeonManager>.Instance.OnDungeonInfoData += this.updateMultiPopup;
                    NonCreateSingleton<MultiDungeonManager>.Instance.OnMatchDungeonDailyEvent += this.updateMatchPopup;
                    NonCreateSingleton<MultiDungeonManager>.Instance.OnMatchCancelEvent += this.updateCancelMatch;
                }
                else
                {
                    NonCreateSingleton<MultiDungeonManager>.Instance.OnDungeonInfoData -= this.updateMultiPopup;
                    NonCreateSingleton<MultiDungeonManager>.Instance.OnMatchDungeonDailyEvent -= this.updateMatchPopup;
                    NonCreateSingleton<MultiDungeonManager>.Instance.OnMatchCancelEvent -= this.updateCancelMatch;
                }
            }
        }

        /// <summary>
        /// A null list is stored as empty. After the first request has been sent, the UpdateData
        /// call then shows the no-event message and closes the window.
        /// </summary>
        private void updateMultiPopup(long rank, double score, List<DungeonInfoData> datas)
        {
            this.rank = rank;
            this.score = score;
            this.multiList.Clear();
            if (datas != null)
            {
                this.multiList.AddRange(datas);
            }

            UpdateData();
        }

        #region Match

        /// <summary>
        /// Both success and MATCH_AREADY_FAIL leave the player waiting in the queue. Any other
        /// result goes through CloseUI, which also sends a cancel while the state is not Normal.
        /// </summary>
        private void updateMatchPopup(ResultCode mResultCode, int queueNum)
        {
            if (mResultCode == ResultCode.SUCCESS)
            {
                this.mState = E_State.Wait;
            }
            else if (mResultCode == ResultCode.MATCH_AREADY_FAIL)
            {
                this.mState = E_State.Wait;
            }
            else
            {
                this.CloseUI();
            }
        }

        /// <summary>
        /// A confirmed cancel returns to Normal and has the UI manager reset its join data; a
        /// refused cancel goes back to Wait.
        /// </summary>
        private void updateCancelMatch(bool isSuccess)
        {
            if (isSuccess)
            {
                this.mState = E_State.Normal;
                UIManagerBase<MultiEventDungeonUIManager>.Instance.InitMultiData();
            }
            else
            {
                this.mState = E_State.Wait;
            }
        }

        /// <summary>
        /// The state moves to SendCancel first, so updateState disables the buttons until
        /// updateCancelMatch answers. Town index 0 is sent when there is no join data.
        /// </summary>
        public void CancelMatch()
        {
            this.mState = E_State.SendCancel;
            if (multiDungeonData == null)
            {
                NonCreateSingleton<MultiDungeonManager>.Instance.SendMatchEungeonDailyDirectCancel(0);
            }
            else
            {
                NonCreateSingleton<MultiDungeonManager>.Instance.SendMatchEungeonDailyDirectCancel(this.multiDungeonData.TownIndex);
            }
        }

        #endregion Match

        #endregion MultiDungeon

        #region Auto

        #region SendData

        /// <summary>
        /// Checks run in order: an equipped weapon, then no unclaimed mission reward, then free
        /// join, tickets or action points. Only the last case has a side effect: UseAP spends the
        /// quest's VIP or normal AP cost, and a failed charge shows a message and returns false.
        /// </summary>
        private bool canMultiEventEnter()
        {
            if (!SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic.ContainsKey(Constants.InvenEnum.EquipTarget.Weapon))
            {
                GlobalMessageBox.Show(Constants.Localize.E_LocalizeKey.A366, Constants.Localize.E_LocalizeKey.A23, null);
                return false;
            }

            if (SaveDataManager.Instance.m_PlayerData.m_EventDungeonInfo.reward_squest_no > 0)
            {
                GlobalMessageBox.Show(Constants.Localize.E_LocalizeKey.A945, Constants.Localize.E_LocalizeKey.A23, null);
                return false;
            }

            bool isFreeJoin = SaveDataManager.Instance.m_PlayerData.m_EventDungeonInfo.free_join > 0;
            bool isTickets = InventoryManager.Instance.GetItemSize(EVENT_DUNGEON_TICKET, Constants.InvenEnum.E_InvenItemMode.Common) > 0;

            if (!isFreeJoin && !isTickets)
            {
                if (!ActionPointManager.Instance.UseAP(SaveDataManager.Instance.SaveData.IsVIP ? questData.NeedVIPActionPoint : questData.NeedActionPoint))
                {
                    GlobalMessageBox.Show(Constants.Localize.E_LocalizeKey.A944, Constants.Localize.E_LocalizeKey.A23, null);
                    return false;
                }
            }

            return true;
        }

        #endregion SendData

        /// <summary>
        /// Closes overlay popups first, then handles only the first visible full-screen UI in the
        /// chain below. For most of them the match request is sent from the destroy callback, so it
        /// runs after that UI is torn down; when none is visible it is sent at once.
        /// </summary>
        private void showAutoPopup()
        {
            if (UIManagerBase<ChatUIManager>.IsVisible)
            {
                if (UIManagerBase<ChatUIManager>.Instance.m_ChatBaseWindow.IsShow)
                    UIManagerBase<ChatUIManager>.Instance.m_ChatBaseWindow.ShowWindow(false);
            }

            if (UIManagerBase<GlobalAPPopupUIManager>.IsVisible)
            {
                UIManagerBase<GlobalAPPopupUIManager>.ShowUI(false, null);
            }

            if (UIManagerBase<GlobalPurchaseUIManager>.IsVisible)
            {
                UIManagerBase<GlobalPurchaseUIManager>.ShowUI(false, null);
            }

            if (UIManagerBase<GlobalVIPMessageBox>.IsVisible)
            {
                UIManagerBase<GlobalVIPMessageBox>.ShowUI(false, null);
            }

            if (UIManagerBase<DailyRewardPopupUIManager>.IsVisible)
            {
                UIManagerBase<DailyRewardPopupUIManager>.ShowUI(false, null);
            }


            if (UIManagerBase<EventPackageUIManager>.IsVisible)
            {
                UIManagerBase<EventPackageUIManager>.ShowUI(false, null);
            }

            if (UIManagerBase<OptionUIManager>.IsVisible)
            {
                UIManagerBase<OptionUIManager>.ShowUI(false, null);
            }

            if (UIManagerBase<InventoryUIManager>.IsVisible)
            {
                // The inventory path also hides the mission, league, tag match and trial tower
                // screens, and stops the tag match count, after the request is sent.
                UIManagerBase<InventoryUIManager>.DestoryUI(() =>
                {
                    this.sendAutoProtocol();

                    if (MissionUIManager.Instance)
                    {
                        MissionUIManager.ShowUI(false, DungeonDataNamespace.DungeonType.Stage, null);
                    }

                    if (LeagueUIManager.Instance)
                    {
                        LeagueUIManager.ShowUI(false, null);
                    }

                    if (UIManagerBase<TagMatchUIManager>.Instance)
                    {
                        UIManagerBase<TagMatchUIManager>.Instance.StopCount();
                        UIManagerBase<TagMatchUIManager>.ShowUI(false, null);
                    }

                    if (UIManagerBase<TrialTowerUIManager>.Instance)
                    {
                        UIManagerBase<TrialTowerUIManager>.ShowUI(false, null);
                    }
                });
            }
            else if (UIManagerBase<AchievementUIManager>.IsVisible)
            {
                UIManagerBase<AchievementUIManager>.DestoryUI(() =>
                {
                    this.sendAutoProtocol();

                    if (MissionUIManager.Instance)
                    {
                        MissionUIManager.ShowUI(false, DungeonDataNamespace.DungeonType.Stage, null);
                    }

                    if (UIManagerBase<TrialTowerUIManager>.Instance)
                    {
                        UIManagerBase<TrialTowerUIManager>.ShowUI(false, null);
                    }
                });
            }
            else if (UIManagerBase<SkillUIManager>.IsVisible)
            {
                UIManagerBase<SkillUIManager>.DestoryUI(() =>
                {
                    this.sendAutoProtocol();

                    if (MissionUIManager.Instance)
                    {
                        MissionUIManager.ShowUI(false, DungeonDataNamespace.DungeonType.Stage, null);
                    }

                    if (UIManagerBase<TrialTowerUIManager>.Instance)
                    {
                        UIManagerBase<TrialTowerUIManager>.ShowUI(false, null);
                    }
                });
            }
            else if (MissionUIManager.IsVisible)
            {
                // The mission screen is hidden directly rather than destroyed, so the request is
                // sent right away.
                MissionUIManager.Instance.HideUI(true, true);
                this.sendAutoProtocol();
            }
            else if (LeagueUIManager.IsVisible)
            {
                LeagueUIManager.ShowUI(false, null);
                this.sendAutoProtocol();
            }
            else if (UIManagerBase<TrialTowerUIManager>.IsVisible)
            {
                UIManagerBase<TrialTowerUIManager>.DestoryUI(() =>
                {
                    this.sendAutoProtocol();
                });
            }
            else if (UIManagerBase<StorageUIManager>.IsVisible)
            {
                UIManagerBase<StorageUIManager>.DestoryUI(() =>
                {
                    this.sendAutoProtocol();
                });
            }
            else if (UIManagerBase<WeaponShopUIManager>.IsVisible)
            {
                UIManagerBase<WeaponShopUIManager>.DestoryUI(() =>
                {
                    this.sendAutoProtocol();
                });
            }
            else if (UIManagerBase<ArmorShopUIManager>.IsVisible)
            {
                UIManagerBase<ArmorShopUIManager>.DestoryUI(() =>
                {
                    this.sendAutoProtocol();
                });
            }
            else if (UIManagerBase<CostumeShopUIManager>.IsVisible)
            {
                UIManagerBase<CostumeShopUIManager>.DestoryUI(() =>
                {
                    this.sendAutoProtocol();
                });
            }
            else if (UIManagerBase<AccessoryShopUIManager>.IsVisible)
            {
                UIManagerBase<AccessoryShopUIManager>.DestoryUI(() =>
                {
                    this.sendAutoProtocol();
                });
            }
            else if (UIManagerBase<CashShopUIManager>.IsVisible)
            {
                UIManagerBase<CashShopUIManager>.DestoryUI(() =>
                {
                    this.sendAutoProtocol();
                });
            }
            else if (UIManagerBase<UsableShopUIManager>.IsVisible)
            {
                UIManagerBase<UsableShopUIManager>.DestoryUI(() =>
                {
                    this.sendAutoProtocol();
                });
            }
            else if (UIManagerBase<DailyQuestBoardUIManager>.IsVisible)
            {
                UIManagerBase<DailyQuestBoardUIManager>.DestoryUI(() =>
                {
                    this.sendAutoProtocol();
                });
            }
            else if (UIManagerBase<LetterUIManager>.IsVisible)
            {
                // The letter screen's own destroy callback is cleared before it is destroyed with
                // this one, and any friend screen is destroyed with no callback.
                UIManagerBase<LetterUIManager>.Instance.SetOnDestroy(null);
                UIManagerBase<LetterUIManager>.DestoryUI(() =>
                {
                    this.sendAutoProtocol();
                });

                if (UIManagerBase<FriendUIManager>.Instance)
                {
                    UIManagerBase<FriendUIManager>.DestoryUI(null);
                }
            }
            else if (UIManagerBase<DungeonUIManager>.IsVisible)
            {
                UIManagerBase<DungeonUIManager>.DestoryUI(() =>
                {
                    this.sendAutoProtocol();
                });
            }
            else if (UIManagerBase<FriendUIManager>.IsVisible)
            {
                UIManagerBase<FriendUIManager>.DestoryUI(() =>
                {
                    this.sendAutoProtocol();
                });
            }
            else if (UIManagerBase<EventDungeonUIManager>.IsVisible)
            {
                UIManagerBase<EventDungeonUIManager>.DestoryUI(() =>
                {
                    this.sendAutoProtocol();
                });
            }
            else if (UIManagerBase<WorldBossUIManager>.IsVisible)
            {
                UIManagerBase<WorldBossUIManager>.DestoryUI(() =>
                {
                    this.sendAutoProtocol();
                });
            }
            else if (UIManagerBase<PetShopUIManager>.IsVisible)
            {
                UIManagerBase<PetShopUIManager>.DestoryUI(() =>
                {
                    this.sendAutoProtocol();
                });
            }
            else if (UIManagerBase<PvPUIManager>.IsVisible)
            {
                UIManagerBase<PvPUIManager>.DestoryUI(() =>
                {
                    this.sendAutoProtocol();
                });
            }
            else if (UIManagerBase<TagMatchUIManager>.IsVisible)
            {
                UIManagerBase<TagMatchUIManager>.DestoryUI(() =>
                {
                    this.sendAutoProtocol();
                });
            }
            else if (UIManagerBase<GuildUIManager>.IsVisible)
            {
                UIManagerBase<GuildUIManager>.DestoryUI(() =>
                {
                    this.sendAutoProtocol();
                });
            }
            else
            {
                this.sendAutoProtocol();
            }
        }

        /// <summary>
        /// Turns both battle cameras on, shows the start popup and moves to SendStart before
        /// sending, so the wait popup is up when the reply arrives.
        /// </summary>
        private void sendAutoProtocol()
        {
            if (UIManagerBase<BattleUIManager>.Instance != null)
            {
                UIManagerBase<BattleUIManager>.Instance.MainCamera = true;
                UIManagerBase<BattleUIManager>.Instance.BattleCamera = true;
            }

            this._goSetActive(uiStartPopup, true);
            this.mState = E_State.SendStart;
            SaveDataManager.Instance.m_PlayerData.m_EventDungeonInfo.CurrentQuestData = this.questData;

            string questid = MultiEventDungeonUIManager.MultiDungeonData.QuestID.ToString();
            // A request is sent only when the join data's quest ID starts with "31" in decimal;
            // otherwise nothing is sent and the state stays SendStart.
            bool isSatisfied = questid.StartsWith("31");

            if (isSatisfied)
            {
                // MatchType 1 uses the town queue with the host's account key and cid; other
                // values use the world queue with MatchQueueKey.
                if (MultiEventDungeonUIManager.MultiDungeonData.MatchType == 1)
                {
                    NonCreateSingleton<MultiDungeonManager>.Instance.SendMatchDungeonTownDailyDirect((short)this.multiDungeonData.QuestID, this.multiDungeonData.SomVS, SaveDataManager.Instance.SaveData.IsVIP, this.multiDungeonData.AccountKey, this.multiDungeonData.cid);
                }
                else
                {
                    NonCreateSingleton<MultiDungeonManager>.Instance.SendMatchDungeonDailyDirect((short)this.multiDungeonData.QuestID, this.multiDungeonData.SomVS, SaveDataManager.Instance.SaveData.IsVIP, this.multiDungeonData.MatchQueueKey);
                }
            }
        }

        #endregion Auto

        #region Response

        /// <summary>
        /// On success, key "1" updates the event dungeon info, key "2" updates the character, and
        /// keys "3" and "4", when present, set action points and their timer. Closing the message
        /// box calls UpdateData, so the tabs and claim button show the new reward state.
        /// </summary>
        private void onResponseDungeonReward(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
        {
            if (isSuccess)
            {
                SFSObjectUtil.setSFSObjectToObjectData(sfsObject.GetSFSObject("1"), SaveDataManager.Instance.m_PlayerData.m_EventDungeonInfo);
                new CharUpdateData(sfsObject.GetSFSObject("2"));

                if (sfsObject.ContainsKey("3"))
                {
                    int actionPoint = sfsObject.GetInt("3");
                    Constants.DSLog.AddDebug("actionPoint", actionPoint);
                    ActionPointManager.Instance.ActionPoint = actionPoint;
                }
                if (sfsObject.ContainsKey("4"))
                {
                    long actionPointTime = sfsObject.GetLong("4");
                    Constants.DSLog.AddDebug("actionPointTime", actionPointTime);
                    ActionPointManager.Instance.ActionPointTime = actionPointTime;
                }

                GlobalMessageBox.Show(Constants.Localize.E_LocalizeKey.A701, Constants.Localize.E_LocalizeKey.A23, (go) =>
                {
                    this.UpdateData();
                }, this.rewardItem);
            }
            else
            {
                GlobalMessageBox.Show(rCode.Message, string.Empty, null);
            }
        }

        #endregion Response

        #endregion Private Method

        #region State
        /// <summary>
        /// Normal is idle. SendStart means a match request was sent, Wait means the player is
        /// queued, and SendCancel means a cancel was sent and no reply has come yet.
        /// </summary>
        public enum E_State
        {
            Normal,
            SendStart,
            Wait,
            SendCancel
        }
        #endregion State
    }
}
