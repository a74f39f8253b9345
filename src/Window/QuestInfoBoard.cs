/*
 * Runs the quest detail board. It fills the title, description, progress bar and count text,
 * reward slots and complete button from a QuestData and the player's save data. It also handles
 * the complete, give-up and cancel buttons. An animated UpdateData works as a toggle keyed on
 * questCode: showing the open quest again closes the board. DisplayBoard(false) resets questCode
 * to 0, which the button handlers treat as no quest. The state stored by UpdateData (questType,
 * questCode, count, isComplete, isSecondReward, onReward) is what later clicks and server
 * responses act on. Button clicks send DAILY_QUEST_REWARD, DAILY_QUEST_GIVEUP or
 * QUEST_COMPLETE_REWARD, and each successful response updates managers and closes the board.
 */
using UnityEngine;
using System.Text;
using Sfs2X.Entities.Data;

namespace Window
{
    public class QuestInfoBoard
    {
        //! 애니메이션
        private Animation mAnimation;
        //! 완료 버튼 배경
        private UISprite spriteButtonComplete;
        //! 퀘스트 아이템 스프라이트
        private UISprite spriteQuestImage;
        //! 완료 버튼 라벨
        private UILabel labelButtonComplete;
        //! 퀘스트 완료 메시지
        private UILabel labelQuestDescription;
        //! 퀘스트 설명
        private UILabel labelDescription;
        //! 퀘스트 타이틀
        private UILabel labelTitle;
        //! 퀘스트 진행 표시 라벨
        private UILabel labelProgress;
        //! 퀘스트 진행 숫자 
        private UILabel labelProgressNumber;
        //! 진행도
        private StringBuilder sb = new StringBuilder(4);
        //! 진행도 바 
        private Transform tf_SpriteProgress;
        //! 진행도 바 
        private GameObject objProgress;

        #region Property
        /// <summary>
        /// The progress bar's scale captured at construction. progressLength keeps the original x
        /// as the full bar width. initProgressSize.x is overwritten on each update and reused as
        /// the scale vector.
        /// </summary>
        private Vector3 initProgressSize;
        private float progressLength;
        private QUEST_TYPE questType;
        private Reward mReward1;
        private Reward mReward2;
        private Reward mDailyRewardItem;
        private Reward mMissionRewardItem;
        private int questCode;
        private int count;
        private int maxCount;
        private bool isComplete;
        private bool isSecondReward;
        private System.Action onReward;        
        #endregion Property

        #region Constructor
        public QuestInfoBoard(GameObject objInfo)
        {
            // Every child is looked up by a fixed name. FindChild yields null for a missing name,
            // so a missing child throws here during construction.
            Transform tf_QuestInfoBoard = objInfo.transform;
            mAnimation = tf_QuestInfoBoard.GetComponent<Animation>();

            Transform tf_Progress = tf_QuestInfoBoard.FindChild("Progress");
            tf_SpriteProgress = tf_Progress.FindChild("SlicedSprite Progress");
            initProgressSize = tf_SpriteProgress.localScale;
            progressLength = initProgressSize.x;
            objProgress = tf_SpriteProgress.gameObject;

            Transform tf_ButtonGreen = tf_QuestInfoBoard.FindChild("Btn Complete");
            spriteButtonComplete = tf_ButtonGreen.FindChild("Background").GetComponent<UISprite>();
            labelButtonComplete = tf_ButtonGreen.FindChild("Label Complete").GetComponent<UILabel>();
            labelQuestDescription = tf_QuestInfoBoard.FindChild("Complete Condition").FindChild("Label Quest Description").GetComponent<UILabel>();
            labelDescription = tf_QuestInfoBoard.FindChild("Label Description").GetComponent<UILabel>();
            labelTitle = tf_QuestInfoBoard.FindChild("Label Title").GetComponent<UILabel>();
            labelProgress = tf_Progress.FindChild("Label").GetComponent<UILabel>();
            labelProgressNumber = tf_Progress.FindChild("Label Progress Number").GetComponent<UILabel>();
            spriteQuestImage = tf_QuestInfoBoard.FindChild("Quest Image").GetComponent<UISprite>();

            Transform tf_Reward = tf_QuestInfoBoard.FindChild("Reward");
            Transform tf_RewardDaily = tf_Reward.FindChild("Reward Daily");
            // The two point slots and the daily item slot live under "Reward Daily". The single
            // item slot under "Reward Mission" also shows the Main final reward.
            mReward1 = new Reward(tf_RewardDaily.FindChild("01").GetChild(0), Reward.E_Mode.RewardPoint);
            mReward2 = new Reward(tf_RewardDaily.FindChild("02").GetChild(0), Reward.E_Mode.RewardPoint);
            mDailyRewardItem = new Reward(tf_RewardDaily.FindChild("Item"), Reward.E_Mode.RewardItem);
            mMissionRewardItem = new Reward(tf_Reward.FindChild("Reward Mission").GetChild(0), Reward.E_Mode.RewardItem);

            UIEventListener.Get(tf_ButtonGreen.gameObject).onClick = onClickedButtonComplete;
            UIEventListener.Get(tf_QuestInfoBoard.FindChild("Btn Cancel").gameObject).onClick = onClickedButtonCancel;
        }
        #endregion Constructor

        //! 데이터 업데이트
        public void UpdateData()
        {
            // Refreshes the board in place, reusing the stored type, count, completion flag and
            // onReward. Because isAnimation is false, questCode is neither compared nor replaced.
            // Nothing changes when GetQuest yields null for the stored code.
            QuestData _questData = QuestDataManager.Instance.GetQuest(questCode);
            
            if (_questData == null)
                return;

            UpdateData(questType, _questData, count, isComplete, false, onReward);
        }
        //! 데이터 업데이트
        public void UpdateData(QUEST_TYPE questType_, QuestData questData_, int count_, bool isComplete_, bool isAnimation = true, System.Action onReward = null)
        {
            // onReward is overwritten on every call, so an animated open without a callback clears
            // one set earlier. The parameterless overload passes the stored callback back in to
            // keep it.
            this.onReward = onReward;

            if (isAnimation)
            {
                // Toggle: the open quest's code closes the board and returns before any content
                // changes. Any other code becomes the board's quest.
                if (questCode == questData_.QuestCode)
                {
                    DisplayBoard(false);
                    return;
                }
                else
                {
                    questCode = questData_.QuestCode;
                }
            }

            questType = questType_;
            // A chapter/stage key built from the quest's numbers. It is used below to look up the
            // cleared main quest record.
            SaveDataNamespace.ChapterData _chapterData = new SaveDataNamespace.ChapterData(questData_.ChapterNumber, questData_.StageNumber);
            isComplete = isComplete_;

            FinalQuestData.FinalQuestClass finalQuestData = FinalQuestData.Instance.GetData(SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.QuestStep);
            // For Main, maxCount is CountClearStage of the final entry for the player's QuestStep,
            // or 73 when no entry exists. For other types it is 1 for pass/fail quests, else
            // QuestCompletionValue1. Example: a Daily with QuestCompletionValue1 = 10, count_ = 14
            // and not complete gives count 10 ("10/10"). If that quest is complete, count is 10
            // whatever count_ is. An incomplete pass/fail quest gives "0/1".
            maxCount = questType == QUEST_TYPE.Main ? finalQuestData == null ? 73 : finalQuestData.CountClearStage : QuestManager.Instance.IsPassOrFail(questCode) ? 1 : questData_.QuestCompletionValue1;
            count = questType == QUEST_TYPE.Main ? Mathf.Clamp(count_, 0, maxCount) : isComplete ? maxCount : QuestManager.Instance.IsPassOrFail(questCode) ? 0 : Mathf.Clamp(count_, 0, maxCount);
            
            // 두번째 보상을 받을 수 있는지 Local 채킹
            isSecondReward = false;
            // Daily quests use the second reward when QuestOfDailyRewardDic holds 2 for the code.
            // Other types use it when the event dungeon mission is cleared, or, outside event
            // dungeons, when the cleared chapter/stage record reports 2 for the quest number. The
            // flag also decides which popup variant the daily reward response shows.
            if (questType == QUEST_TYPE.Daily)
            {
                if (SaveDataManager.Instance.m_PlayerData.m_UserQuestData.QuestOfDailyRewardDic.ContainsKey(questCode))
                    isSecondReward = (SaveDataManager.Instance.m_PlayerData.m_UserQuestData.QuestOfDailyRewardDic[questCode] == 2);
            }
            else
            {
                if (LoadingManager.IsEventDungeon)
                    isSecondReward = SaveDataManager.Instance.m_PlayerData.m_EventDungeonInfo.IsClearMission(questData_.QuestNumber);
                else if (QuestManager.Instance.IsCleardMainQuest(_chapterData))
                    isSecondReward = SaveDataManager.Instance.m_PlayerData.m_UserQuestData.QuestCompleteDic[_chapterData].IsReward(questData_.QuestNumber) == 2;
            }

            // Main shows the final-quest texts when a final entry exists and the quest is complete
            // or IsNextReward is false. Every other case shows the quest's own texts.
            if (questType == QUEST_TYPE.Main && finalQuestData != null && (isComplete || !finalQuestData.IsNextReward))
            {
                labelQuestDescription.text = finalQuestData.FinalQuestCompValue;
                labelDescription.text = finalQuestData.FinalQuestDesc;
                labelTitle.text = finalQuestData.FinalQuestTitle;
                spriteQuestImage.spriteName = finalQuestData.FinalQuestIcon;
            }
            else
            {
                labelQuestDescription.text = questData_.QuestOptionText;
                labelDescription.text = questData_.QuestDescription;
                labelTitle.text = questData_.QuestName;
                spriteQuestImage.spriteName = questData_.QuestIcon;
            }

            switch (questType)
            {
                case QUEST_TYPE.Main:
                    // Main shows the item slot only when a final entry exists, filled with its
                    // final reward. Both point slots and the daily item are hidden.
                    if (finalQuestData == null)
                    {
                        labelButtonComplete.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A137);
                        mMissionRewardItem.IsVisible = false;
                    }
                    else
                    {
                        labelButtonComplete.text = NGUILocalization.instance.Get(isComplete ? Constants.Localize.E_LocalizeKey.A136 : Constants.Localize.E_LocalizeKey.A137);
                        mMissionRewardItem.IsVisible = true;
                        mMissionRewardItem.SetItem(finalQuestData.FinalReward, finalQuestData.FinalRewardSize, Constants.QuestEnum.E_GiftType.Item);
                    }
                    labelProgress.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A140);
                    mReward1.IsVisible = false;
                    mReward2.IsVisible = false;
                    mDailyRewardItem.IsVisible = false;
                    break;
                case QUEST_TYPE.Mission:
                    labelButtonComplete.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A137);
                    labelProgress.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A139);
                    mReward1.IsVisible = false;
                    mReward2.IsVisible = false;
                    mDailyRewardItem.IsVisible = false;

                    // The mission item slot shows the second reward set once isSecondReward holds,
                    // otherwise the first.
                    if (isSecondReward)
                        mMissionRewardItem.SetItem(questData_.RewardItem2, questData_.RewardItem2Size, questData_.GiftType2);
                    else
                        mMissionRewardItem.SetItem(questData_.RewardItem1, questData_.RewardItem1Size, questData_.GiftType1);
                    break;
                case QUEST_TYPE.Daily:
                    labelButtonComplete.text = NGUILocalization.instance.Get(isComplete ? Constants.Localize.E_LocalizeKey.A136 : Constants.Localize.E_LocalizeKey.A138);
                    labelProgress.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A139);
                    // Daily always shows exp and gold in the two point slots. Only the item slot
                    // switches between the first and second reward sets.
                    mReward1.SetPoint(questData_.RewardExp, E_PointType.M_Exp);
                    mReward2.SetPoint(questData_.RewardGold, E_PointType.M_Gold);
                    mMissionRewardItem.IsVisible = false;
                    if (isSecondReward)
                        mDailyRewardItem.SetItem(questData_.RewardItem2, questData_.RewardItem2Size, questData_.GiftType2);
                    else
                        mDailyRewardItem.SetItem(questData_.RewardItem1, questData_.RewardItem1Size, questData_.GiftType1);
                    break;
            }

            spriteButtonComplete.spriteName = (isComplete ? "Btn_Complete" : "Btn_Cancel");

            // The bar is hidden at count 0. Otherwise its width is progressLength * count /
            // maxCount, e.g. 200 * 3 / 10 = 60. Every branch above gives count 0 when maxCount is
            // 0, so the division is skipped in that case.
            if (count == 0)
            {
                objProgress.SetActive(false);
            }
            else
            {
                objProgress.SetActive(true);
                initProgressSize.x = progressLength * ((float)count / maxCount);
                tf_SpriteProgress.localScale = initProgressSize;
            }

            // The builder is reused across updates. Resetting Length drops the previous text
            // before writing "count/maxCount", e.g. "3/10".
            sb.Length = 0;
            sb.Append(count).Append("/").Append(maxCount);
            labelProgressNumber.text = sb.ToString();

            // Only animated updates open the board. Refreshes change its content while it stays as
            // it is.
            if(isAnimation)
                DisplayBoard(true);
        }
        //! 보드 보이기/숨기기
        public void DisplayBoard(bool isShow)
        {
            // Closing resets questCode to 0. The next animated UpdateData then opens instead of
            // toggling, and the complete and give-up handlers ignore clicks. Stop before Play
            // restarts the chosen clip from its start.
            if (!isShow)
                questCode = 0;

            mAnimation.Stop();
            //! 보드창 열기
            mAnimation.Play(isShow ? "Quest Info Appear" : "Quest Info Disappear");
        }
        #region Event
        private void onClickedButtonComplete(GameObject go)
        {
            // Does nothing while no quest is set.
            if (questCode == 0)
                return;

            if (questType == QUEST_TYPE.Daily)
            {
                // Complete / Give up
                if (isComplete)
                {
                    // A completed daily reward cannot be claimed during multi-dungeon play. A
                    // message is shown and the board closes instead.
                    if(NonCreateSingleton<MultiDungeonManager>.Instance.IsDungeonPlaying)
                    {
                        UIManagerBase<BattleUIManager>.Instance.m_BattleMessageWindow.SetUIMessage(Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A939));
                        DisplayBoard(false);
                        return;
                    }

                    // Item or job-item rewards need inventory room. Without it the handler returns
                    // and leaves the board open.
                    bool isItem = mDailyRewardItem.GiftType == Constants.QuestEnum.E_GiftType.JobItem || mDailyRewardItem.GiftType == Constants.QuestEnum.E_GiftType.Item;
                    if (isItem)
                    {
                        if (!InventoryManager.Instance.IsItemAddAble(Constants.InvenEnum.E_InvenItemMode.Common, mDailyRewardItem.ItemCode))
                            return;
                    }

                    SFSObject sendData = SFSObject.NewInstance();
                    // The quest code is sent as a short under key "1".
                    sendData.PutShort("1", (short)questCode);
                    Protocol.DAILY_QUEST_REWARD.Send(onResponseDailyQuestReward, sendData);
                }
                else
                {
                    // An incomplete daily quest opens a message box with onClickedDailyQuestGiveUp
                    // and onClickedButtonCancel as its two callbacks.
                    GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A141),
                                          NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A138),
                                          NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A51),
                                          onClickedDailyQuestGiveUp,
                                          onClickedButtonCancel);
                }
            }
            else if(questType == QUEST_TYPE.Main)
            {
                // Main claims go through the final entry for the player's QuestStep. Without one,
                // or while the quest is incomplete, the button just closes the board. A complete
                // quest checks inventory room for the item slot, then sends QUEST_COMPLETE_REWARD
                // with no payload.
                FinalQuestData.FinalQuestClass questData = FinalQuestData.Instance.GetData(SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.QuestStep);
                if (questData == null)
                {
                    DisplayBoard(false);
                    return;
                }

                if (isComplete)
                {
                    bool isItem = mMissionRewardItem.GiftType == Constants.QuestEnum.E_GiftType.JobItem || mMissionRewardItem.GiftType == Constants.QuestEnum.E_GiftType.Item;
                    if (isItem)
                    {
                        if (!InventoryManager.Instance.IsItemAddAble(Constants.InvenEnum.E_InvenItemMode.Common, mMissionRewardItem.ItemCode))
                            return;
                    }

                    Protocol.QUEST_COMPLETE_REWARD.Send(onResponseQuestCompleteReward);
                }
                else
                {
                    DisplayBoard(false);
                }
            }
            else
            {
                // Mission quests have nothing to claim here, so the button only closes the board.
                DisplayBoard(false);
            }
        }
        private void onClickedButtonCancel(GameObject go)
        {
            DisplayBoard(false);
        }
        private void onClickedDailyQuestGiveUp(GameObject go)
        {
            // Checked again because the board may have closed, resetting questCode to 0, while the
            // message box was open.
            if (questCode == 0)
                return;

            SoundManager.Instance.PlayEffect("Effect/UI/chat-keydown");

            SFSObject sendData = SFSObject.NewInstance();
            sendData.PutShort("1", (short)questCode);
            Protocol.DAILY_QUEST_GIVEUP.Send(onResponseDailyQuestGiveUp, sendData);
        }
        private void onResponseDailyQuestReward(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
        {
            if (isSuccess)
            {
                // The object under "1" is passed to CharUpdateData. The action point value and its
                // time are applied only when keys "2" and "3" are present.
                var tmpObj = sfsObject.GetSFSObject("1");
                CharUpdateData tmpData = new CharUpdateData(tmpObj);
                if (sfsObject.ContainsKey("2"))
                {
                    int tmpActionPoint = sfsObject.GetInt("2");
                    Constants.DSLog.AddDebug("actionPoint", tmpActionPoint);
                    ActionPointManager.Instance.ActionPoint = tmpActionPoint;
                }

                if (sfsObject.ContainsKey("3"))
                {
                    long tmpTime = sfsObject.GetLong("3");
                    Constants.DSLog.AddDebug("actionPointTime", tmpTime);
                    ActionPointManager.Instance.ActionPointTime = tmpTime;
                }

                SoundManager.Instance.PlayEffect("Effect/UI/Mission_Clear04");

                // Must run before DisplayBoard(false), because closing resets questCode to 0. The
                // popup gets !isSecondReward as its flag. On failure the board stays open and the
                // result message is shown.
                QuestManager.Instance.RemoveDailyQuest(questCode);
                DailyRewardPopupUIManager.ShowPopup(questCode, !isSecondReward);
                DisplayBoard(false);
            }
            else
            {
                GlobalMessageBox.Show(rCode.Message);
            }
        }
        private void onResponseDailyQuestGiveUp(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
        {
            if (isSuccess)
            {                
                // Removes the daily quest before closing, since closing clears questCode.
                QuestManager.Instance.RemoveDailyQuest(questCode);
                DisplayBoard(false);
            }
            else
            {
                GlobalMessageBox.Show(rCode.Message);
            }
        }
        private void onResponseQuestCompleteReward(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
        {            
            if (isSuccess)
            {
                // Each entry of the array under "1" is copied into a DItemUpdate and applied, then
                // the inventory is reloaded once after all of them.
                var tmpArray = sfsObject.GetSFSArray("1");
                for (int i = 0; i < tmpArray.Count; ++i)
                {
                    var tmpItemObj = new DItemUpdate();
                    SFSObjectUtil.setSFSObjectToObjectData(tmpArray.GetSFSObject(i), tmpItemObj);

                    tmpItemObj.UpdateHelper();
                }

                InventoryManager.Instance.Reload();

                // The popup receives the stored onReward. QuestStep is incremented only after the
                // popup call, and the icon and info windows refresh after it. Their next
                // FinalQuestData lookup therefore reads the new step.
                QuestManager.Instance.RemoveDailyQuest(questCode);
                DailyRewardPopupUIManager.ShowPopupFinal(questCode, onReward);

                SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.QuestStep++;
                DisplayBoard(false);

                UIManagerBase<BattleUIManager>.Instance.m_BattleQuestIconWindow.UpdateData();
                UIManagerBase<BattleUIManager>.Instance.m_BattleQuestInfoWindow.UpdateData();

                // The mission icon window is refreshed only while the mission UI is visible.
                if (MissionUIManager.IsVisible)
                    MissionUIManager.Instance.m_IconWindow.UpdateData();
            }
            else
            {
                GlobalMessageBox.Show(rCode.Message);
            }
        }

        #endregion Event
    }
}
