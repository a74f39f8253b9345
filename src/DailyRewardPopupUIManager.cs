/*
 * Shows a reward pop-up whose title, message and three reward slots are filled from quest,
 * achievement or final-quest data. Each static ShowPopup variant calls ShowUI(true, callback), and
 * the callback writes into the shared Instance through the labels and Reward slots that FindObject
 * resolved, so FindObject must have run before any callback fires. Every variant looks its record
 * up by code inside the callback and leaves the display untouched when that lookup returns null,
 * though the pop-up is still shown. Only ShowPopupFinal stores an onReward action, which the Okay
 * handler takes and runs.
 */
using UnityEngine;
using static Constants;

using Window;

#region DailyRewardPopupUIManager
public sealed class DailyRewardPopupUIManager : UIManagerBase<DailyRewardPopupUIManager>
{

    #region Variables

    private Reward mReward1;
    private Reward mReward2;
    private Reward mReward3;
    private UILabel labelQuestName;
    private UILabel labelMessage;

    private System.Action onReward = null;
    #endregion

    #region Awake | Destroy | Init | Find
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
    }

    protected override void Destroy()
    {
        base.Destroy();
    }

    protected override void FindObject()
    {
		// The pop-up root sits three levels down, at the first child of each level; every
		// FindChild below assumes these exact names exist under it, or GetComponent is called on
		// null.
		Transform popup = base.transform.GetChild(0).GetChild(0).GetChild(0);

        labelQuestName = popup.FindChild("Label Quest Name").GetComponent<UILabel>();
        labelMessage = popup.FindChild("Label Message").GetComponent<UILabel>();

        // 확인 버튼 초기화
        popup.FindChild("Btn Okay").FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Localize.E_LocalizeKey.A23);

		// 보상 정보들 초기화
		Transform traReward = popup.FindChild("Reward");
        // Slots "01", "02" and "03" are always written in this order by the ShowPopup variants:
        // experience or empty, main reward, then item or empty.
        mReward1 = new Reward(traReward.FindChild("01"), Reward.E_Mode.RewardItem);
        mReward2 = new Reward(traReward.FindChild("02"), Reward.E_Mode.RewardItem);
        mReward3 = new Reward(traReward.FindChild("03"), Reward.E_Mode.RewardItem);

        // 버튼의 이벤트 리스너 등록
        UIEventListener.Get(popup.FindChild("Btn Okay").gameObject).onClick = onClickedButtonOkay;
    }
    #endregion

    public override void UpdateData()
    {
        base.UpdateData();
    }

    #region Other Methods

    /// <summary> 업적 퀘스트 보상획득 팝업창 표시, 퀘스트정보에서 보상정보를 가져온다. </summary>
    public static void ShowPopup(int questCode, bool isFirstReward)
    {
        ShowUI(true, () =>
        {
            QuestData quest = QuestDataManager.Instance.GetQuest(questCode);
            if (quest != null)
            {
                // NGUI color markup wraps the name so only the name takes the color, and [-]
                // restores the previous color.
                Instance.labelQuestName.text = "[DD0000][" + quest.QuestName + "][-]";
                // Two localized strings joined by one blank line; the second key is shared by all
                // three pop-ups, and only the first key varies.
                Instance.labelMessage.text = NGUILocalization.instance.Get(Localize.E_LocalizeKey.A400) + "\n\n" + NGUILocalization.instance.Get(Localize.E_LocalizeKey.A402);

                // For experience and gold the amount is passed as the first argument and the count
                // argument is 0.
                Instance.mReward1.SetItem(quest.RewardExp, 0, QuestEnum.E_GiftType.Exp);
                Instance.mReward2.SetItem(quest.RewardGold, 0, QuestEnum.E_GiftType.Gold);

                // isFirstReward picks which item reward fills slot three: true uses RewardItem1
                // with its size and gift type, false uses RewardItem2.
                if (isFirstReward)
                {
                    Instance.mReward3.SetItem(quest.RewardItem1, quest.RewardItem1Size, quest.GiftType1);
                }
                else
                {
                    Instance.mReward3.SetItem(quest.RewardItem2, quest.RewardItem2Size, quest.GiftType2);
                }
            }
        });
    }

    /// <summary> 업적보상 획득 시, 업적 정보에서 보상정보를 가져온다. </summary>
    public static void ShowPopup(int achieveCode)
    {
        ShowUI(true, () =>
        {
            AchievementData achieve = AchievementDataManager.Instance.GetAchievement(achieveCode);
            if (achieve != null)
            {
                Instance.labelQuestName.text = "[DD0000][" + achieve.ChallengeName + "][-]";
                Instance.labelMessage.text = NGUILocalization.instance.Get(Localize.E_LocalizeKey.A401) + "\n\n" + NGUILocalization.instance.Get(Localize.E_LocalizeKey.A402);

                // Achievements carry only one reward, so it goes in the middle slot and both outer
                // slots are set with the NONE gift type.
                Instance.mReward1.SetItem(0, 0, QuestEnum.E_GiftType.NONE);
                Instance.mReward2.SetItem(achieve.RewardItem, achieve.RewardSize, achieve.GiftType);
                Instance.mReward3.SetItem(0, 0, QuestEnum.E_GiftType.NONE);
            }
        });
    }

    /// <summary> mostly complited quest에서 던전종료 시, </summary>
    public static void ShowPopupFinal(int questCode, System.Action onReward)
    {
        // The quest step is read when ShowPopupFinal is called and captured by the lambda, so the
        // callback uses that step even if it changes before the UI appears.
        byte currentStep = SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.QuestStep;

        ShowUI(true, () =>
        {
            QuestData quest = QuestDataManager.Instance.GetQuest(questCode);
			if (quest != null)
			{
				Instance.labelQuestName.text = "[DD0000][" + quest.QuestName + "][-]";
				Instance.labelMessage.text = Localize.GetText(Localize.E_LocalizeKey.A400) + "\n\n" + NGUILocalization.instance.Get(Localize.E_LocalizeKey.A402);

				// The reward comes from the final-quest table indexed by the captured step, not by
				// questCode; the quest record only supplies the title here.
				FinalQuestData.FinalQuestClass finalQuest = FinalQuestData.Instance.GetData(currentStep);

				Instance.mReward1.SetItem(0, 0, QuestEnum.E_GiftType.NONE);
				Instance.mReward2.SetItem(finalQuest.FinalReward, finalQuest.FinalRewardSize, QuestEnum.E_GiftType.Item);
				Instance.mReward3.SetItem(0, 0, QuestEnum.E_GiftType.NONE);

                // Stored only when the quest is found, replacing any earlier pending action; the
                // Okay handler consumes it.
                Instance.onReward = onReward;
			}
        });
    }

    #region 이벤트 핸들러 메서드

    /// <summary>
    /// The tutorial advances first, then the reward callback runs, then the pop-up closes. onReward
    /// is cleared before it runs, so it fires only once per ShowPopupFinal call.
    /// </summary>
    private void onClickedButtonOkay(GameObject go)
    {
        if (TutorialManager.Instance != null)
        {
            TutorialManager.Instance.NextPage();
        }

        if(onReward != null)
        {
            System.Action reward = onReward;
            onReward = null;
            reward();
        }
        ShowUI(false);
    }
    #endregion

    #endregion
}
#endregion
