/*
 * Drives one quest icon for a Main, Mission or Daily quest. SetQuestInfo loads the quest code,
 * count and QuestData from the quest or stage managers according to the quest type. It then calls
 * setReadAndComplete, which shows or hides the icon and pushes read and completion state through
 * the IsRead and mCompleteType setters. Those setters toggle the new-quest mark and check sprites
 * and replay the appear animation. A click marks the quest read and forwards the stored data,
 * count and completion flag to whichever QuestInfoBoard is on screen. The constructor must find
 * the named child sprites, because the setters and the click handler dereference them.
 */
using UnityEngine;

namespace Window
{
    public class QuestInfo
    {
        //! Main, Mission, Daily
        private QUEST_TYPE questType;
        //! 퀘스트 포장
        private GameObject _gameObject;
        //! 퀘스트 아이콘
        private UISprite spriteIcon;
        //! 새 퀘스트 표시   
        private GameObject objMark;
        //! 퀘스트 체크
        private GameObject objCheck;
        //! 퀘스트 체크 스프라이트
        private UISprite spriteCheck;
        //! 애니메이션
        private Animation mAnimation;
        //! 퀘스트 데이터
        private QuestData mQuestData;
        //! 퀘스트 ID
        private int questCode;
        //! 퀘스트 업적수
        private int questCount;
        //! 퀘스트 클릭 버튼
        private UIButtonAdvanced buttonIcon;
        //! 에니메이션 transform
        private Transform myTransform;
        //! 퀘스트 완료 상태
        private Quest_CompleteType completeType;

        #region Constructor
        /// <summary>
        /// Takes the icon's transform. Its first child becomes the transform that ResetPosition
        /// zeroes, so the icon needs at least one child or GetChild(0) throws. The Animation and
        /// UIButtonAdvanced are read from the icon object itself.
        /// </summary>
        public QuestInfo(Transform tf_Icon, QUEST_TYPE questType)
        {
            this.myTransform = tf_Icon.GetChild(0);

            this.questType = questType;
            _gameObject = tf_Icon.gameObject;
            mAnimation = _gameObject.GetComponent<Animation>();
            buttonIcon = tf_Icon.GetComponent<UIButtonAdvanced>();

            // Sprites are matched by GameObject name, and sprites with other names are ignored. A
            // name that is not found leaves its field null, and a later use of spriteIcon,
            // objMark, objCheck or spriteCheck would throw. If two sprites share a name, the last
            // one in the returned order wins.
            UISprite[] sprites = tf_Icon.GetComponentsInChildren<UISprite>();
            for (int i = 0; i < sprites.Length; ++i)
            {
                switch (sprites[i].name)
                {
                    case "Background":
                        spriteIcon = sprites[i];
                        break;
                    case "Mark":
                        objMark = sprites[i].gameObject;
                        break;
                    case "Check":
                        spriteCheck = sprites[i];
                        objCheck = sprites[i].gameObject;
                        break;
                }
            }

            // Assigning onClick replaces any handler already on this object instead of adding to
            // it.
            UIEventListener.Get(_gameObject).onClick = onClickedQuestIcon;
        }
        #endregion

        //! 퀘스트 읽기 
        public bool IsRead
        {
            // Write-only. true hides the new-quest mark and false shows it. The mark's active
            // state is read back by the Main completion branch and by the click handler to decide
            // whether to hide the check.
            set { objMark.SetActive(!value); }
        }
        //! 퀘스트 보상
        public bool IsReward
        {
            get { return (mCompleteType == Quest_CompleteType.Complete); }
        }
        //! 퀘스트 체크
        private Quest_CompleteType mCompleteType
        {
            get { return completeType; }
            set
            {
                // The old and new states are compared before storing, so the "Quest Appear" clip
                // restarts only on a real transition. Calling Stop before Play makes it replay
                // from the start even if it is already running.
                bool changed = completeType != value;
                if (changed)
                {
                    completeType = value;
                    mAnimation.Stop();
                    mAnimation.Play("Quest Appear");
                }

                // The check sprite is set from the stored state every time, even when nothing
                // changed; the mission Complete emoticon plays only when the state changes to
                // Complete, while the daily update request and the Failed emoticon run on every set.
                switch (completeType)
                {
                    case Quest_CompleteType.None:
                    case Quest_CompleteType.StandByComplete:
                        objCheck.SetActive(false);
                        break;
                    case Quest_CompleteType.Complete:
                        // The clear check is turned on only when player data is loaded. Otherwise
                        // objCheck keeps whatever state it had.
                        if(SaveDataManager.Instance.m_PlayerData != null)
                        {
                            objCheck.SetActive(true);
                            spriteCheck.spriteName = "Check Clear";
                        }

                        if (questType == QUEST_TYPE.Daily)
                        {
                            if (this.mQuestData != null)
                            {
                                // Only the Monster, MonsterPrefab, ComboCount and ComboSum
                                // completion categories send the daily update request. Other daily
                                // categories send nothing here.
                                if (this.mQuestData.QuestCompletionCategory == Constants.QuestEnum.E_CompletionCategory.Monster
                                || this.mQuestData.QuestCompletionCategory == Constants.QuestEnum.E_CompletionCategory.MonsterPrefab
                                || this.mQuestData.QuestCompletionCategory == Constants.QuestEnum.E_CompletionCategory.ComboCount
                                || this.mQuestData.QuestCompletionCategory == Constants.QuestEnum.E_CompletionCategory.ComboSum)
                                {
                                    QuestManager.Instance.ReqDailyQuestUpdate(questCode);
                                }
                            }
                        }
                        else if (questType == QUEST_TYPE.Mission && changed)
                        {
                            UIManagerBase<BattleUIManager>.Instance.m_BattleAccompanyWindow.PlayAIEmoticon(AIActionData.SectorBase.E_SectorChar23.Awesome);
                        }
                        else if(questType == QUEST_TYPE.Main)
                        {
                            // Because setReadAndComplete sets IsRead before mCompleteType, the
                            // mark already reflects the read state here. A read, completed main
                            // quest therefore has its check turned off right after it was turned
                            // on.
                            if (this.objMark.activeSelf == false)
                            {
                                this.objCheck.SetActive(false);
                            }

                        }

                        break;
                    case Quest_CompleteType.Failed:
                        // Unlike Complete, Failed shows the check without looking at player data.
                        objCheck.SetActive(true);
                        spriteCheck.spriteName = "Check Failed";

                        if (questType == QUEST_TYPE.Mission)
                            UIManagerBase<BattleUIManager>.Instance.m_BattleAccompanyWindow.PlayAIEmoticon(AIActionData.SectorBase.E_SectorChar23.Absurd);
                        break;
                }
            }
        }

        //! 퀘스트아이콘 show/hide
        public void DisplayQuestIcon(bool isShow)
        {
            // SetActive is called only when the active state actually differs. The button's
            // enabled flag is written on every call, so clicks are blocked whenever the icon is
            // hidden.
            if (_gameObject.activeSelf != isShow)
            {
                _gameObject.SetActive(isShow);
            }

            buttonIcon.isEnabled = isShow;
        }
        //! 퀘스트 세팅
        public void SetQuestInfo(int questNum_ = 0, int questCount_ = 0)
        {
            // The two parameters are used only for Daily quests. Main reads the current scenario
            // count and main quest code from QuestManager. Mission copies the quest from
            // StageManager's current stage.
            switch (questType)
            {
                case QUEST_TYPE.Main:
                    questCount = QuestManager.Instance.CurrentScenarioQuestCount;
                    questCode = QuestManager.Instance.CurrentMainQuestCode;
                    mQuestData = QuestDataManager.Instance.GetQuest(questCode);

                    break;
                case QUEST_TYPE.Mission:
                    // 스테이지가 열려있고, 퀘스트가 미션 타입이면 아이콘 세팅
                    if (StageManager.Instance != null)
                    {
                        if (StageManager.Instance.m_QuestData.QuestType == QUEST_TYPE.Mission)
                        {
                            mQuestData = StageManager.Instance.m_QuestData;
                            questCode = mQuestData.QuestCode;
                            questCount = QuestManager.Instance.CurrentQuestValue;
                        }
                        else
                        {
                            // When the stage quest is not a Mission, or there is no StageManager,
                            // mQuestData becomes null and setReadAndComplete hides the icon.
                            // questCode and questCount keep their previous values.
                            mQuestData = null;
                        }
                    }
                    else
                    {
                        mQuestData = null;
                    }

                    break;
                case QUEST_TYPE.Daily:
                    questCode = questNum_;
                    //! 일일퀘스트 개수 업데이트
                    questCount = questCount_;
                    mQuestData = QuestDataManager.Instance.GetQuest(questCode);

                    break;
            }

            // Must run after the fields above are loaded, since it reads questType, questCode,
            // questCount and mQuestData.
            setReadAndComplete();
        }
        //! 퀘스트 업적 처리
        private void setReadAndComplete()
        {
            // In each visible branch IsRead is set before mCompleteType. The Main Complete case
            // depends on this order to decide on the check from the mark's state.
            switch (questType)
            {
                case QUEST_TYPE.Main:
                    if (mQuestData != null)
                    {
                        DisplayQuestIcon(true);
                        IsRead = QuestManager.Instance.IsReadQuest(questCode);
                        mCompleteType = QuestManager.Instance.IsCompleteScenarioQuest();
                        spriteIcon.spriteName = mQuestData.QuestIcon;
                    }
                    //! 최종퀘스트
                    else if (questCount == 73)
                    {
                        // Reached only when no data exists for the current main quest code and
                        // questCount equals 73. The icon then uses LastMainQuestCode. The
                        // FinalQuestData entry for the player's QuestStep supplies the icon,
                        // falling back to the quest's own icon when no entry exists.
                        DisplayQuestIcon(true);
                        questCode = QuestManager.Instance.LastMainQuestCode;
                        mQuestData = QuestDataManager.Instance.GetQuest(questCode);
                        IsRead = QuestManager.Instance.IsReadQuest(questCode);
                        mCompleteType = QuestManager.Instance.IsCompleteScenarioQuest();

                        FinalQuestData.FinalQuestClass data = FinalQuestData.Instance.GetData(SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.QuestStep);
                        spriteIcon.spriteName = data == null ? mQuestData.QuestIcon : data.FinalQuestIcon;
                    }
                    else
                    {
                        DisplayQuestIcon(false);
                    }

                    break;
                case QUEST_TYPE.Daily:
                    if (mQuestData != null)
                    {
                        DisplayQuestIcon(true);
                        IsRead = QuestManager.Instance.IsReadQuest(questCode);
                        // Daily and Mission completion come from IsCompleteQuest with this code
                        // and count. Main uses the scenario-wide IsCompleteScenarioQuest instead.
                        mCompleteType = QuestManager.Instance.IsCompleteQuest(questCode, questCount);
                        spriteIcon.spriteName = mQuestData.QuestIcon;
                    }
                    else
                    {
                        DisplayQuestIcon(false);
                    }

                    break;
                case QUEST_TYPE.Mission:
                    if (mQuestData != null)
                    {
                        DisplayQuestIcon(true);
                        IsRead = QuestManager.Instance.IsReadQuest(questCode);
                        mCompleteType = QuestManager.Instance.IsCompleteQuest(questCode, questCount);
                        spriteIcon.spriteName = mQuestData.QuestIcon;
                    }
                    else
                    {
                        DisplayQuestIcon(false);
                    }

                    break;
            }
        }

        //! 메시지 박스 숨기기
        public void HideMessage()
        {
        }

        #region Event
        private void onClickedQuestIcon(GameObject go)
        {
            // Marks the quest read in QuestManager and locally hides the mark. The battle board
            // animates only when the mission UI is not visible, so at most one board opens.
            // Otherwise the battle board is refreshed in place.
            QuestManager.Instance.ReadQuest(questCode);
            IsRead = true;
            SoundManager.Instance.PlayEffect("Effect/UI/chat-keydown", 0f);

            if (MissionUIManager.IsVisible)
                MissionUIManager.Instance.m_IconWindow.mQuestInfoBoard.UpdateData(questType, mQuestData, questCount, mCompleteType == Quest_CompleteType.Complete);

            if (UIManagerBase<BattleUIManager>.Instance != null)
                UIManagerBase<BattleUIManager>.Instance.m_BattleQuestInfoWindow.mQuestInfoBoard.UpdateData(questType, mQuestData, questCount, mCompleteType == Quest_CompleteType.Complete, !MissionUIManager.IsVisible);

            // Applies the same rule as the Main Complete branch: once the mark is hidden, a main
            // quest's check is hidden too.
            if (questType == QUEST_TYPE.Main && objMark.activeSelf == false)
                objCheck.SetActive(false);
        }

        public void ShowMainScenario(System.Action onReward)
        {
            // Opens the mission board for the main quest and hands it onReward. The board keeps
            // the callback and passes it to the final reward popup after a successful reward
            // response. Other quest types, or a hidden mission UI, do nothing.
            if (questType == QUEST_TYPE.Main && MissionUIManager.IsVisible)
                MissionUIManager.Instance.m_IconWindow.mQuestInfoBoard.UpdateData(questType, mQuestData, questCount, mCompleteType == Quest_CompleteType.Complete, true, onReward);
        }
        #endregion
        public void ResetPosition()
        {
            // Zeroes the local position of the first child captured in the constructor.
            if (this.myTransform != null)
                this.myTransform.localPosition = Vector3.zero;
        }
    }
}
