/*
 * Wraps one reward row that shows either a rank bracket or a grade tier, together with its reward
 * item. The SetData overloads store the data and fill the matching info block. The BarType setter
 * then chooses which block is visible and loads the reward item from the stored data.
 */
using UnityEngine;

public class TagMatchRewardBarHelper
{
	public enum RewardType
	{
		None,
		Rank,
		Grade
	}

	private GameObject uibar;

	private UISprite gradeIcon;

	private GameObject rankInfo;

	private GameObject gradeInfo;

	private UILabel rewardRange;

	private UILabel rewardGrade;

	private UILabel pointRange;

	private UILabel itemName;

	private Window.Reward reward;

	private TagMatchNamespace.TagMatchRankData rankData;

	private TagMatchNamespace.TagMatchGradeData gradeData;

	private RewardType barType;

	public RewardType BarType
	{
		set
		{
			// Acts only on a change, so assigning None first does nothing because barType already
			// starts at None.
			if (barType != value)
			{
				barType = value;
				rankInfo.SetActive(barType == RewardType.Rank);
				gradeInfo.SetActive(barType == RewardType.Grade);
				// A grade bar without grade data hides the whole row. A rank bar reads rankData,
				// so the rank overload of SetData must run before BarType is set to Rank.
				uibar.SetActive(barType == RewardType.Rank || (barType == RewardType.Grade && gradeData != null));
				if (barType == RewardType.Rank)
				{
					// The item is reloaded from stored data on every switch, so switching types
					// swaps both the item and its description.
					reward.SetItem(rankData.Item, (int)rankData.ItemCount, (Constants.QuestEnum.E_GiftType)rankData.GiftType);
					itemName.text = rankData.Description;
				}
				else if (barType == RewardType.Grade && gradeData != null)
				{
					reward.SetItem(gradeData.Item, (int)gradeData.ItemCount, (Constants.QuestEnum.E_GiftType)gradeData.GiftType);
					itemName.text = gradeData.Description;
				}
			}
		}
	}

	public TagMatchRewardBarHelper(GameObject bar)
	{
		uibar = bar;
		Transform barTransform = bar.transform;
		reward = new Window.Reward(barTransform.FindChild("Item"), Window.Reward.E_Mode.RewardItem);
		rankInfo = barTransform.FindChild("RankInfo").gameObject;
		gradeInfo = barTransform.FindChild("GradeInfo").gameObject;
		itemName = barTransform.FindChild("Label (ItemName)").GetComponent<UILabel>();
		rewardRange = rankInfo.transform.FindChild("Label (RewardRange)").GetComponent<UILabel>();
		gradeIcon = gradeInfo.transform.FindChild("Sprite (Icon)").GetComponent<UISprite>();
		rewardGrade = gradeInfo.transform.FindChild("Label (RewardGrade)").GetComponent<UILabel>();
		pointRange = gradeInfo.transform.FindChild("Label (PointRange)").GetComponent<UILabel>();
	}

	public void SetData(TagMatchNamespace.TagMatchRankData rankData)
	{
		if (rankData != null)
		{
			this.rankData = rankData;
			// Equal bounds use the single-rank text. For example, Min 3 and Max 3 give A451 filled
			// with 3, while Min 4 and Max 10 give A736 filled with 4 and 10.
			rewardRange.text = ((rankData.Min != rankData.Max) ? string.Format(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A736), rankData.Min, rankData.Max) : string.Format(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A451), rankData.Min));
			reward.SetItem(rankData.Item, (int)rankData.ItemCount, (Constants.QuestEnum.E_GiftType)rankData.GiftType);
			itemName.text = rankData.Description;
		}
	}

	public void SetData(TagMatchNamespace.TagMatchGradeData gradeData)
	{
		if (gradeData != null)
		{
			// Unlike the rank overload, this does not set the reward item; that happens only when
			// BarType changes to Grade.
			this.gradeData = gradeData;
			gradeIcon.spriteName = gradeData.IconName;
			rewardGrade.text = string.Format(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A776), gradeData.Name);
			pointRange.text = string.Format(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A1263), gradeData.NeedScore);
		}
	}
}
