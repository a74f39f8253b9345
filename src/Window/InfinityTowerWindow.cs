/*
 * Shows the player's total Infinity Tower stars. UpdateData adds the star counts of every floor in
 * the saved dictionary and writes the sum against a fixed 30, so floors with 3, 2 and 3 stars show
 * "8 / 30" and an empty dictionary shows "0 / 30".
 */
using UnityEngine;
using Window;

namespace Window
{
	public class InfinityTowerWindow : WindowObject
	{
		private GameObject uiObject;
		private UILabel currentStarLabel;

		public InfinityTowerWindow(GameObject uiAcquiredStars)
		{
			uiObject = uiAcquiredStars;
			currentStarLabel = uiAcquiredStars.transform.FindChild("Current Star Label").GetComponent<UILabel>();
		}

		public override void Destroy()
		{
		}

		public override void ShowWindow(bool show)
		{
			uiObject.SetActive(show);
			base.ShowWindow(show);
		}

		public override void UpdateData()
		{
			int totalStars = 0;
			foreach (int value in SaveDataManager.Instance.m_PlayerData.m_UserStageData.InfinityTowerFloorStarCountDic.Values)
			{
				totalStars += value;
			}
			currentStarLabel.text = totalStars + " / 30";
		}
	}
}
