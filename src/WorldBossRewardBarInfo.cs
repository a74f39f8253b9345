/*
 * Draws one row of a world boss reward list and, for reward mail, claims it. Mode sets the row's
 * role: Example rows show a reward rule from a WorldBossRewardData, while Reward rows show a
 * DWorldBossMail with its expiry and a get button. SetData picks the filler by the data's static
 * type. The get button sends the stored mail seq. The response applies the returned character and
 * action point data, removes the row from the reward window and refreshes the money and tab bar
 * windows.
 */
using static Constants;
using DraggableHelperNamespace;
using Sfs2X.Entities.Data;
using System;


public class WorldBossRewardBarInfo : BaseDraggableBar
{
    /// <summary>
    /// Read by init and by both setData overloads; it must be set before init runs, because only
    /// Reward rows create the get button.
    /// </summary>
    public E_Mode Mode;
    public enum E_Mode
    {
        Example,
        Reward,

    }
    // ------------------------------------------

    private UILabel labelExpirationData;
    private UILabel labelDescription;
    private UILabel labelGrade;
    private UILabel labelReward;

    private Window.Reward mReward;

    private ButtonAdvancedHelper btnGet;
    /// <summary>
    /// Mail sequence of the shown row, set by setData in Reward mode and sent by onClickedBtnGet.
    /// </summary>
    private int seq = 0;

    private readonly int LIMITE_OF_TIME = 3;

    protected override void init()
    {
        _FindObject<UILabel>(
            "Label Expiration Date", out labelExpirationData,
            "Label Description", out labelDescription,
            "Label Grade", out labelGrade,
            "Label Reward", out labelReward);

        // The reward icon is the child named Item under the row's first child.
        mReward = new Window.Reward(transform.GetChild(0).FindChild("Item"), Window.Reward.E_Mode.RewardItem);

        if (Mode == E_Mode.Reward)
        {
            btnGet = _GetButtonAdvancedHelper("Btn Get");
            btnGet.onClick = onClickedBtnGet;
            btnGet.ButtonText = NGUILocalization.instance.Get(Localize.E_LocalizeKey.A604);// 받기
        }
    }

    /// <summary>
    /// Dispatch compares typeof(T) exactly, so data passed under any other static type is ignored
    /// after the base call.
    /// </summary>
    public override void SetData<T>(T data, int flag)
    {
        base.SetData<T>(data, flag);

        Type type = typeof(T);
        if (type == typeof(DWorldBossMail))
        {
            setData(data as DWorldBossMail);
        }
        else if (type == typeof(WorldBossReward.WorldBossRewardData))
        {
            setData(data as WorldBossReward.WorldBossRewardData);
        }
    }
    private void setData(DWorldBossMail data)
    {
        // Mail data is ignored unless the row is in Reward mode, just as rule data below needs
        // Example mode.
        if (Mode == E_Mode.Reward)
        {
            seq = data.seq;

            mReward.SetItem(data.gift, (int)data.item_count, Constants.ToEnum<QuestEnum.E_GiftType>(data.gift_type));
            labelReward.text = data.contents;

            string expirationData;
            // The remaining time is computed from end_dt with NetworkManager's delay time, using a
            // localized format.
            Constants.TimeStampLeftUtcToString(data.end_dt, NetworkManager.Instance.DelayTime, out expirationData, false,
                NGUILocalization.instance.Get(Localize.E_LocalizeKey.A738), 10000, LIMITE_OF_TIME);
            labelExpirationData.text = expirationData;

            string text = string.Empty;
            Constants.TimeStampUtcToString(data.end_dt, 0, out text, NGUILocalization.instance.Get(Localize.E_LocalizeKey.A739));// {0} 에 선정됨
            // The grade text is the localized date text followed by the boss name in parentheses;
            // an unknown boss type leaves the parentheses empty.
            labelGrade.text = text + " (" + getBossName(data.boss_type) + ")";// (Niflheim)
        }
    }
    private void setData(WorldBossReward.WorldBossRewardData data)
    {
        if (Mode == E_Mode.Example)
        {
            string rewardDescription;
            string description;
            mReward.SetItem(data.Item, data.ItemCount, Constants.ToEnum<QuestEnum.E_GiftType>(data.GiftType), out rewardDescription, out description);
            labelReward.text = rewardDescription;
            labelDescription.text = description;
            labelGrade.text = getRewardText(data.RewardType, data.Min, data.Max);
        }
    }

    private string getBossName(byte type)
    {
        foreach (WorldBossType bossType in WorldBossType.GetValues())
        {
            if (bossType.Key == type)
            {
                return bossType.Value;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Formats the condition column. Enter with max equal to int.MaxValue is open ended, for
    /// example min 5 gives the at-least-5 text. Rank with min equal to max, for example 1 and 1,
    /// shows a single rank. Any other type returns an empty string.
    /// </summary>
    private string getRewardText(WorldBossReward.E_WorldBossReewardType rewardType, int min, int max)
    {
        switch (rewardType)
        {
            case WorldBossReward.E_WorldBossReewardType.Enter:
                if (max == int.MaxValue)
                {
                    return string.Format(NGUILocalization.instance.Get(Localize.E_LocalizeKey.A735), min);// {0}회 이상 참여
                }
                else
                {
                    return string.Format(NGUILocalization.instance.Get(Localize.E_LocalizeKey.A734), min, max);// {0}회 이상 {1}회 미만 참여
                }
            case WorldBossReward.E_WorldBossReewardType.Percent:
                return string.Format(NGUILocalization.instance.Get(Localize.E_LocalizeKey.A737), min, max);// 참여한 보스의 {0}%~{1}%
            case WorldBossReward.E_WorldBossReewardType.Rank:
                if (min == max)
                {
                    return string.Format(NGUILocalization.instance.Get(Localize.E_LocalizeKey.A451), min);// {0}위
                }
                else
                {
                    return string.Format(NGUILocalization.instance.Get(Localize.E_LocalizeKey.A736), min, max);// {0}위 ~ {1}위
                }
            default:
                return string.Empty;
        }
    }

    private void onClickedBtnGet(UnityEngine.GameObject go)
    {
        if (Mode == E_Mode.Reward)
        {
            SFSObject sendData = SFSObject.NewInstance();
            sendData.PutInt("1", seq);
            Protocol.WORLDBOSS_MAIL_GET.Send(onResponseGetMail, sendData);
        }
    }

    private void onResponseGetMail(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
    {
        if (isSuccess)
        {
            // The seq echoed by the server shadows the field and is the one used to delete the row
            // below.
            int seq = sfsObject.GetInt("1");
            DSLog.AddDebug("Seq", seq);

            ISFSObject charIsfsObj = sfsObject.GetSFSObject("2");

            CharUpdateData charData = new CharUpdateData(charIsfsObj);
            charData.ShowPopup(mReward);

            // When field 3 is present, the new action point total is stored before the message box
            // is shown.
            if (sfsObject.ContainsKey("3"))
            {
                int actionPoint = sfsObject.GetInt("3");
                DSLog.AddDebug("actionPoint", actionPoint);
                ActionPointManager.Instance.ActionPoint = actionPoint;
                GlobalMessageBox.Show(
                    NGUILocalization.instance.Get(Localize.E_LocalizeKey.A334),
                    NGUILocalization.instance.Get(Localize.E_LocalizeKey.A23),
                    null,
                    mReward);
            }
            if (sfsObject.ContainsKey("4"))
            {
                long actionPointTime = sfsObject.GetLong("4");
                DSLog.AddDebug("actionPointTime", actionPointTime);
                ActionPointManager.Instance.ActionPointTime = actionPointTime;
            }

            // Removes the claimed mail from the reward window by seq, then refreshes the money and
            // tab bar windows.
            UIManagerBase<WorldBossUIManager>.Instance.m_WorldBossRewardWindow.DeleteInfo(seq);
            UIManagerBase<WorldBossUIManager>.Instance.m_MoneyInfoWindow.UpdateData();
            UIManagerBase<WorldBossUIManager>.Instance.m_TabBarWindow.UpdateData();
        }
        else
        {
            GlobalMessageBox.Show(rCode.Message);
        }
    }
}
