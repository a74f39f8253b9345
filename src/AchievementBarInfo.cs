/*
 * init binds the child widgets and the button; SetData takes only AchievementData and hands it to
 * setData, which draws the row and remembers its id. A click sends that id to
 * AchievementManager.ReceiveReward, and the callback shows the reward and redraws the whole
 * window. Any child widget may be missing; each step that uses one checks it first.
 */
using DraggableHelperNamespace;
using UnityEngine;

/// <summary>
/// One row of the achievement list (AchievementData): name, description, progress "count /
/// goal", the reward, and the "Btn Get" button that takes the reward once the goal is reached. A
/// row whose reward was taken shows "Sprite Finished" in place of the button.
/// </summary>
public class AchievementBarInfo : BaseDraggableBar
{
	private UILabel labelName;
	private UILabel labelDescription;
	private UILabel labelCount;
	private UISprite spriteIcon;
	private GameObject goFinished;
	private ButtonAdvancedHelper btnGet;
	private Window.Reward mReward;

	/// <summary>
	/// The id of the last data set; the click asks for this achievement's reward.
	/// </summary>
	private int challengeNum;

	protected override void init()
	{
		_FindObject<UILabel>(
			"Label Name", out labelName,
			"Label Description", out labelDescription,
			"Label Count", out labelCount);
		spriteIcon = _FindObject<UISprite>("Sprite Icon");
		UISprite finished = _FindObject<UISprite>("Sprite Finished");
		goFinished = finished != null ? finished.gameObject : null;

		// Item is looked for under the first child only; without it, no reward is drawn or shown.
		Transform item = transform.GetChild(0).FindChild("Item");
		if (item != null)
			mReward = new Window.Reward(item, Window.Reward.E_Mode.RewardItem);

		btnGet = _GetButtonAdvancedHelper("Btn Get");
		if (btnGet != null)
		{
			btnGet.onClick = onClickedBtnGet;
			btnGet.ButtonText = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A604);// 받기
		}
	}

	public override void SetData<T>(T data, int flag)
	{
		base.SetData<T>(data, flag);

		AchievementData achievement = data as AchievementData;
		if (achievement != null)
			setData(achievement);
	}

	private void setData(AchievementData data)
	{
		challengeNum = data.ChallengeNum;

		if (labelName != null)
			labelName.text = data.ChallengeName;
		if (labelDescription != null)
			labelDescription.text = data.Description;
		if (labelCount != null)
			labelCount.text = data.Count + " / " + data.CompleteValue;
		if (spriteIcon != null && !string.IsNullOrEmpty(data.ChallengeIcon))
			spriteIcon.spriteName = data.ChallengeIcon;

		if (mReward != null)
			mReward.SetItem(data.RewardItem, data.RewardSize, data.GiftType);

		AchieveInfo.E_Mode mode = data.ReceiveType;
		if (btnGet != null)
		{
			// InProgress shows a disabled button, Completed shows an enabled one, and Finished
			// hides the button in favour of Sprite Finished.
			btnGet.SetActive(mode != AchieveInfo.E_Mode.Finished);
			btnGet.SetButtonEnable(mode == AchieveInfo.E_Mode.Completed);
		}
		if (goFinished != null && goFinished.activeSelf != (mode == AchieveInfo.E_Mode.Finished))
			goFinished.SetActive(mode == AchieveInfo.E_Mode.Finished);
	}

	private void onClickedBtnGet(GameObject go)
	{
		if (btnGet != null)
			btnGet.SetButtonEnable(false);

		SoundManager.Instance.PlayEffect("Effect/UI/button(server)", 0f);
		AchievementManager.Instance.ReceiveReward(challengeNum, delegate(bool isSuccess, CharUpdateData charUpdate)
		{
			// The reward popup needs a success together with a character update.
			if (isSuccess && charUpdate != null && mReward != null)
				charUpdate.ShowPopup(mReward);

			// The window is redrawn even on failure, so the rows are rebuilt from the current
			// data.
			if (UIManagerBase<AchievementUIManager>.Instance != null)
				UIManagerBase<AchievementUIManager>.Instance.m_AchievementWindow.UpdateData();
		});
	}
}
