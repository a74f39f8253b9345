/*
 * Keeps the battle quest icon panel in step with saved quest progress. It has one main quest slot,
 * three daily slots and one mission slot, each a QuestInfo bound in the constructor to a child of
 * the panel. CustomShowWindow either refreshes an already visible panel or shows it. UpdateData
 * pushes current data into the slots, filling daily slots in dictionary order and hiding the
 * unused ones. Message box labels are collected once so that OnLocalize can set them all to one
 * localized string.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Window
{
    public class BattleQuestIconWindow : WindowObject
    {
        private GameObject questIconPanel;
        private QuestInfo mainQuest;
        private List<QuestInfo> dailyQuestList = new List<QuestInfo>();
        private QuestInfo missionQuest;
        private List<UILabel> labelMessageBoxList;

        public BattleQuestIconWindow(GameObject questIconPanel)
        {
            this.questIconPanel = questIconPanel;

            var transform = questIconPanel.transform;
            // 시나리오 퀘스트
            var tfDaily = transform.FindChild("Daily");
            // Children of Daily are named by two-digit index: "01" holds the main quest, and "02"
            // to "04" hold the daily quests (i + 2 formatted as "00").
            var icon = "01";
            mainQuest = new QuestInfo(tfDaily.FindChild(icon), QUEST_TYPE.Main);

            for (int i = 0; i < 3; i++)
            {
                icon = (i + 2).ToString("00");
                dailyQuestList.Add(new QuestInfo(tfDaily.FindChild(icon), QUEST_TYPE.Daily));
            }

            // 미션 퀘스트
            missionQuest = new QuestInfo(transform.FindChild("Mission").GetChild(0), QUEST_TYPE.Mission);

            var messageBoxTF = transform.FindChild("Message Box");
            int count = messageBoxTF.childCount;
            labelMessageBoxList = new List<UILabel>(count);
            // Each message box child must have a "Label Description" child with a UILabel. One
            // label is collected per child, so the list length equals the child count.
            for (int i = 0; count > i; i++)
            {
                labelMessageBoxList.Add(messageBoxTF.GetChild(i).FindChild("Label Description")
                    .GetComponent<UILabel>());
            }
        }

        public bool IsRewardScenarioQuest
        {
            get { return mainQuest.IsReward; }
        }

        public override void Destroy()
        {
        }

        public void CustomShowWindow(bool show)
        {
            if (show)
            {
                // An already visible panel is only refreshed, so a repeated show request does not
                // pass through ShowWindow again.
                if (IsShow)
                {
                    UpdateData();
                    return;
                }

                ShowWindow(true);
            }
            else
            {
                ShowWindow(false);
            }
        }

        public override void ShowWindow(bool show)
        {
            questIconPanel.SetActive(show);
            base.ShowWindow(show);
        }

        public override void UpdateData()
        {
            if (SaveDataManager.Instance.m_PlayerData != null)
            {
                // The main and daily slots refresh only when player data is loaded. The mission
                // slot depends separately on a live StageManager.
                mainQuest.SetQuestInfo(0, 0);

                updateDailyQuest();
            }


            if (Singleton<StageManager>.Instance)
            {
                missionQuest.SetQuestInfo(0, 0);
            }
        }

        private void updateDailyQuest()
        {
            var dailyQuestDic = SaveDataManager.Instance.m_PlayerData.m_UserQuestData.QuestOfDailyCountDic;

            int i = 0;
            // Slots are filled in the dictionary's enumeration order. A quest id with no quest
            // data is skipped without using up a slot.
            foreach (var keyValue in dailyQuestDic)
            {
                var quest = Singleton<QuestDataManager>.Instance.GetQuest(keyValue.Key);
                if (quest == null)
                    continue;

                // Collect quests show the current inventory count of the target item instead of
                // the stored progress value.
                if (quest.QuestCompletionCategory == Constants.QuestEnum.E_CompletionCategory.Collect)
                {
                    int itemSize = InventoryManager.Instance.GetItemSize(quest.QuestCompletionValue2, Constants.InvenEnum.E_InvenItemMode.Common);
                    dailyQuestList[i].SetQuestInfo(keyValue.Key, itemSize);
                }
                else
                {
                    dailyQuestList[i].SetQuestInfo(keyValue.Key, keyValue.Value);
                }

                i++;
            }

            // Slots from index i to the end are hidden. For example, two valid quests fill slots 0
            // and 1 and hide slot 2.
            for (int j = dailyQuestList.Count - 1; j >= i; j--)
            {
                dailyQuestList[j].DisplayQuestIcon(false);
            }
        }

        public void DisplayMissionIcon(bool isShow)
        {
            missionQuest.DisplayQuestIcon(isShow);
        }

        public void ResetPosition()
        {
            // Resets the main and daily icons; the mission icon is left as it is.
            if (mainQuest != null)
            {
                mainQuest.ResetPosition();
            }

            for (int i = 0, imax = dailyQuestList.Count; i < imax; i++)
            {
                if (dailyQuestList[i] != null)
                {
                    dailyQuestList[i].ResetPosition();
                }
            }
        }

        public override void OnLocalize()
        {
            for (int i = 0; i < labelMessageBoxList.Count; i++)
            {
                labelMessageBoxList[i].text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A498);
            }
        }
    }
}
