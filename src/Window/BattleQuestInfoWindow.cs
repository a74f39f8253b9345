/*
 * Wraps a QuestInfoBoard for the battle screen. The board starts hidden, and this class keeps its
 * condition and reward labels localized.
 */
using UnityEngine;

namespace Window
{
    public class BattleQuestInfoWindow : WindowObject
    {
        public QuestInfoBoard mQuestInfoBoard;

        UILabel completeCondition = null;
        UILabel labelReward = null;

        public BattleQuestInfoWindow(GameObject uiQuestInfo)
        {
            mQuestInfoBoard = new QuestInfoBoard(uiQuestInfo);
            mQuestInfoBoard.DisplayBoard(false);

            // GameObject.Find searches the whole scene by name and returns only active objects.
            // The reward label, by contrast, is looked up under uiQuestInfo.
            completeCondition = GameObject.Find("Label Condition").GetComponent<UILabel>();
            labelReward = uiQuestInfo.transform.FindChild("Reward").FindChild("Label Reward").GetComponent<UILabel>();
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
            // Refreshes the board held by the manager's m_BattleQuestInfoWindow. With no manager
            // instance, nothing happens.
            if (UIManagerBase<BattleUIManager>.Instance != null)
            {
                UIManagerBase<BattleUIManager>.Instance.m_BattleQuestInfoWindow.mQuestInfoBoard.UpdateData();
            }

        }

        public override void OnLocalize()
        {
            completeCondition.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A167);
            labelReward.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A501);
        }
    }
}
