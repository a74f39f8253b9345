/*
 * Drives a quest icon panel made of one main-quest icon and three daily-quest icons found under
 * the "Daily" child, plus an info board and four localized labels. The constructor must run first,
 * because it resolves every child object and label that UpdateData and OnLocalize later write to.
 * UpdateData fills the daily icons from the saved daily count dictionary and hides the ones left
 * unused.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using static Constants;
using Window;

namespace Window
{
    public class StageIconWindow : WindowObject
    {
        QuestInfo mainQuest;
        List<QuestInfo> dailyQuestList = new List<QuestInfo>();
        public QuestInfoBoard mQuestInfoBoard;

        public StageIconWindow(GameObject uiIcon, GameObject uiInfo)
        {
            Transform trIcon = uiIcon.transform;

            Transform qIcon = trIcon.FindChild("Daily");
            string i4KeyString = "01";

            mainQuest = new QuestInfo(qIcon.FindChild(i4KeyString), QUEST_TYPE.Main);

            // Daily icons are the children named "02", "03" and "04"; the "00" format pads i+2 to
            // two digits.
            for (int i = 0; i < 3; i++)
            {
                i4KeyString = (i+2).ToString("00");
                dailyQuestList.Add(new QuestInfo(qIcon.FindChild(i4KeyString), QUEST_TYPE.Daily));
            }

            mQuestInfoBoard = new QuestInfoBoard(uiInfo);

            var labels = uiInfo.GetComponentsInChildren<UILabel>();

            foreach (UILabel label in labels)
            {
                switch (label.name)
                {
                    case "Label Complete":
                        labelComplete = label;
                        break;
                    case "Label Condition":
                        labelCondition = label;
                        break;
                    // Several labels share the name "Label", and only the one whose parent is
                    // named "Progress" is kept.
                    case "Label":
                        {
                            if (label.transform.parent.name == "Progress")
                            {
                                labelProgress = label;
                            }
                        }
                        break;
                    case "Label Reward":
                        labelReward = label;
                        break;
                }
            }
        }

        public override void Destroy()
        {

        }

        public override void ShowWindow(bool show)
        {
            base.ShowWindow(show);
        }

        public override void UpdateData()
        {
            mainQuest.SetQuestInfo(0, 0);

            // Daily icons are filled in dictionary enumeration order, each with its key and value,
            // and idx ends as the number of icons filled.
            var iter = SaveDataManager.Instance.m_PlayerData.m_UserQuestData.QuestOfDailyCountDic.GetEnumerator();
            int idx = 0;
            while (iter.MoveNext())
            {
                dailyQuestList[idx].SetQuestInfo(iter.Current.Key, iter.Current.Value);
                idx++;
            }

            // Icons past the filled ones are hidden. With two dictionary entries, idx is 2, so
            // only the third icon is hidden.
            for (int i = dailyQuestList.Count - 1; i >= idx; i--)
            {
                dailyQuestList[i].DisplayQuestIcon(false);
            }
            
        }

        public void HideBoard()
        {
            mQuestInfoBoard.DisplayBoard(false);
        }

        public void ShowMainQuestInfo( System.Action onReward)
        {
            mainQuest.ShowMainScenario(onReward);
        }

        UILabel labelComplete;
        UILabel labelCondition;
        UILabel labelProgress;
        UILabel labelReward;

        public override void OnLocalize()
        {
            labelComplete.text = LanguageUtil.ToText(Localize.E_LocalizeKey.A149);
            labelCondition.text = LanguageUtil.ToText(Localize.E_LocalizeKey.A167);
            labelProgress.text = LanguageUtil.ToText(Localize.E_LocalizeKey.A139);
            labelReward.text = LanguageUtil.ToText(Localize.E_LocalizeKey.A501);
        }
    }
}
