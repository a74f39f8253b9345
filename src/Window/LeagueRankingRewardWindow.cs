/*
 * Shows a ranking reward popup: a grade label and up to one reward slot per child of "Items". Each
 * slot is a RankingRewardHelperClass wrapping a Reward built on the slot's "Item" child. SetData
 * writes the rank text, then shows, positions, scales and fills one slot per gift and hides the
 * rest.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Window
{
	class RankingRewardHelperClass
	{
		GameObject myGameObject;
		Transform myTransform;

		Reward reward;

		public RankingRewardHelperClass(Transform tf_Base_)
		{
			myTransform = tf_Base_;
			myGameObject = myTransform.gameObject;

			//Create Reward Base
			reward = new Reward(myTransform.FindChild("Item"), Reward.E_Mode.RewardItem);
		}

		public bool IsShow
		{
			set
			{
				// Unity's object truth test skips the call when the GameObject is missing or
				// destroyed.
				if (myGameObject) myGameObject.SetActive(value);
			}
		}

		/// <summary>
		/// Returns this so that position, scale and item can be chained in one statement.
		/// </summary>
		public RankingRewardHelperClass SetPosition(Vector3 position)
		{
			myTransform.localPosition = position;
			return this;
		}

		public RankingRewardHelperClass SetScale(Vector3 scale)
		{
			myTransform.localScale = scale;
			return this;
		}

		public void SetItem(DGiftItem data)
		{
			reward.SetItem(data.gift, data.item_count, (Constants.QuestEnum.E_GiftType)data.gift_type);
		}
	}

	public partial class RankingRewardWindow
	{
		GameObject uiPopup;
		
		UILabel labelGrade;
		List<RankingRewardHelperClass> helperList = new List<RankingRewardHelperClass>(6);
		Vector3 initPosition = new Vector3(0, -33);

		public RankingRewardWindow(Transform tf_Popup)
		{
			// With a null transform every field stays unset, and later calls on this window will
			// fail.
			if (tf_Popup == null) { Constants.Log("Transform is null"); return; }

			uiPopup = tf_Popup.gameObject;
			labelGrade = tf_Popup.FindChild("Label Grade").GetComponent<UILabel>();
			helperList.Clear();

			foreach (Transform item in tf_Popup.FindChild("Items"))
			{
				helperList.Add(new RankingRewardHelperClass(item));
			}
		}

		public bool IsShow
		{
			set
			{
				if (uiPopup) uiPopup.SetActive(value);
			}
		}

		public void SetData(int myRanking, List<DGiftItem> giftList)
		{
			// The localized text is used as the numeric format string for the rank.
			labelGrade.text = myRanking.ToString(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A748));

			int giftCount = giftList.Count;

			for (int i = 0; i < helperList.Count; i++)
			{
				// With 3 gifts and 6 slots, slots 0 to 2 are laid out for a total of 3 and filled,
				// and slots 3 to 5 are hidden. Gifts past the slot count are not shown.
				if (i < giftCount)
				{
					Vector3 position;
					Vector3 scale;
					getPositionAndScale(i, giftCount, out position, out scale);
					
					helperList[i].IsShow = true;
					helperList[i].SetPosition(position).SetScale(scale).SetItem(giftList[i]);
				}
				else
				{
					helperList[i].IsShow = false;
				}
			}
		}
	}
}
