/*
 * Achievement definition built from the decrypted table, plus the helper record it is read from.
 * Names and descriptions come from LanguageUtil on each read. Count and ReceiveType ask
 * AchievementManager for live progress, so the state can change between reads while the definition
 * fields stay fixed.
 */
using UnityEngine;

using DataReadHelper;
using Sfs2X.Entities.Data;
using Sfs2X.Util;

public class AchievementData{

    public AchievementData()
    {
    }

    /// <summary>
    /// Copy constructor used by AchievementDataManager.GetAchievement, copying every stored
    /// property.
    /// </summary>
    public AchievementData(AchievementData data)
    {
        ChallengeNum = data.ChallengeNum;
        ChallengeNameID = data.ChallengeNameID;
        ChallengeIcon = data.ChallengeIcon;
        Category = data.Category;
        CompletionCategory = data.CompletionCategory;
        DescriptionID = data.DescriptionID;
        CompleteValue = data.CompleteValue;
        CompleteValue2 = data.CompleteValue2;
        GiftType = data.GiftType;
        RewardItem = data.RewardItem;
        RewardSize = data.RewardSize;
    }

    public int ChallengeNum { get; set; }
    public int ChallengeNameID { get; set; }
    public string ChallengeName
    {
        get
        {
            return LanguageUtil.ToText(ChallengeNameID);
        }
    }
    public string ChallengeIcon { get; set; }

    public Constants.AchievementEnum.E_Category Category { get; set; }
    public Constants.AchievementEnum.E_CompletionCategory CompletionCategory { get; set; }
    public int DescriptionID { get; set; }
    public string Description
    {
        get
        {
            return LanguageUtil.ToText(DescriptionID);
        }
    }
    public int CompleteValue { get; set; }

    public int CompleteValue2 { get; set; }

    public Constants.QuestEnum.E_GiftType GiftType { get; set; }
    public string RewardItem { get; set; }
    public int RewardSize { get; set; }

    public int Count 
    { 
        // Clamps live progress to the range 0 to CompleteValue. For example, a count of 7 against
        // a target of 5 reads as 5.
        get 
        { 
            return Mathf.Clamp(AchievementManager.Instance.GetAchievementCount(ChallengeNum),0,CompleteValue); 
        } 
    }
    public AchieveInfo.E_Mode ReceiveType
    {
        get
        {
            // Finished when AchievementManager reports the id complete. Otherwise the entry is
            // Completed once Count reaches CompleteValue, and InProgress before that. A
            // CompleteValue of 0 makes it Completed at once.
            if (AchievementManager.Instance.IsAchievementComplete(ChallengeNum))
                return AchieveInfo.E_Mode.Finished;
            return Count == CompleteValue ? AchieveInfo.E_Mode.Completed : AchieveInfo.E_Mode.InProgress;
        }
    }
    public bool IsComplete
    {
        // True only in the Completed state, so Finished entries report false.
        get
        {
            return ReceiveType == AchieveInfo.E_Mode.Completed;
        }
    }

}


namespace DataReadHelper
{
    /// <summary>
    /// SFSObjectUtil fills these fields from one table entry. comp_value stays text because its
    /// format depends on the completion category.
    /// </summary>
    public class AchievementDataHelper
    {
        public int	achieve_id;
        public int name_id;
        public string	icon;
        public int description_id;
        public string comp_value;
        public byte	gift_type;
        public string	gift;
        public short item_count;
    }
}
