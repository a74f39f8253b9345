/*
 * Shows a confirmation popup before learning a new skill or raising a learned skill by one level,
 * then sends the learn request and applies the server's reply. ShowWindow reads the skill
 * currently selected in the SkillUIManager skill window and fills the cost label from it. The OK
 * handler reads that same selection again, checks it locally and sends SKILL_LEARN. The reply goes
 * to onResponseSkillLearn, which updates the saved skill state and achievements. resultLearnSkill
 * then closes this popup and the info window and, on success, refreshes the skill, equip and tab
 * windows.
 */
using UnityEngine;
using static Protocol;
using static Constants.Localize;
using Sfs2X.Entities.Data;
namespace Window
{
	public class SkillConfirmWindow : WindowObject
	{
		private GameObject uiObject;

		private UILabel label;

		/// <summary>
		/// Wires both buttons to their handlers and fills their captions from localization. Sets
		/// the cancel background through the red button sprite name, and caches the message label
		/// that ShowWindow fills.
		/// </summary>
		public SkillConfirmWindow(GameObject uiObject)
		{
			this.uiObject = uiObject;

			var t = uiObject.transform;

			UIEventListener.Get(t.FindChild("Btn Cancel").gameObject).onClick = onClickedCancel;
			UIEventListener.Get(t.FindChild("Btn Okay").gameObject).onClick = onClickedOK;

			t.FindChild("Btn Cancel").FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(E_LocalizeKey.A51);
			t.FindChild("Btn Cancel").FindChild("Background").GetComponent<UISprite>().spriteName = GlobalMessageBox.E_ButtonColor.BtnRed.ToString();
			t.FindChild("Btn Okay").FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(E_LocalizeKey.A23);
			label = t.FindChild("Label").GetComponent<UILabel>();
		}

		public override void Destroy()
		{

		}

		public override void ShowWindow(bool show)
		{
			uiObject.SetActive(show);

			// The skill UI's colliders are switched opposite to the popup's visibility, off while
			// shown and back on when hidden.
			UIManagerBase<SkillUIManager>.Instance.colliderEnable(!show, 2);

			if (show)
			{
				SkillData.Skill skill;
				// For an already learned skill the cost comes from the next level's entry (Level +
				// 1). For example, a level-2 skill shows the NeedSkillPoint of its level-3 data.
				// Otherwise the skill is looked up by its Num.
				if (UIManagerBase<SkillUIManager>.Instance.m_SkillWindow.clickedSkillIsLearn)
					skill = SkillDataManager.Instance.GetSkillLevel(UIManagerBase<SkillUIManager>.Instance.m_SkillWindow.clickedSkillData.SkillNum, UIManagerBase<SkillUIManager>.Instance.m_SkillWindow.clickedSkillData.E_type, UIManagerBase<SkillUIManager>.Instance.m_SkillWindow.clickedSkillData.Level + 1);
				else
				{
					int skillNum = UIManagerBase<SkillUIManager>.Instance.m_SkillWindow.clickedSkillData.Num;
					skill = SkillDataManager.Instance.GetSkill(skillNum);
				}

				// When no data is found, the label keeps whatever text it had before.
				if (skill != null)
					label.text = string.Format(NGUILocalization.instance.Get(E_LocalizeKey.A769), skill.NeedSkillPoint);
			}

			base.ShowWindow(show);
		}

		public override void UpdateData()
		{

		}

		private void onClickedOK(GameObject go)
		{
			// Does nothing when no skill is selected.
			if (UIManagerBase<SkillUIManager>.Instance.m_SkillWindow.clickedSkillData != null)
			{
				SkillData.Skill skill;
				if (UIManagerBase<SkillUIManager>.Instance.m_SkillWindow.clickedSkillIsLearn)
				{  // 스킬 레벨업 스킬
					// Same Level + 1 lookup as ShowWindow. A missing entry shows a message and
					// ends the flow as a failure, so no request is sent.
					skill = SkillDataManager.Instance.GetSkillLevel(UIManagerBase<SkillUIManager>.Instance.m_SkillWindow.clickedSkillData.SkillNum, UIManagerBase<SkillUIManager>.Instance.m_SkillWindow.clickedSkillData.E_type, UIManagerBase<SkillUIManager>.Instance.m_SkillWindow.clickedSkillData.Level + 1);
					
					// 배울 스킬 데이터 없음
					if (skill == null)
					{
						GlobalMessageBox.Show(NGUILocalization.instance.Get(E_LocalizeKey.A448), string.Empty);
						resultLearnSkill(false);

						return;
					}
				}
				else
				{ // 새로운 스킬
					// Any failed check sets this flag, and a set flag means the learn is refused.
					// Of the checks, only the skill point shortage shows a message. For example, 3
					// points against a NeedSkillPoint of 5 refuses.
					bool isEnough = false;
					int skillNum = UIManagerBase<SkillUIManager>.Instance.m_SkillWindow.clickedSkillData.Num;
					skill = SkillDataManager.Instance.GetSkill(skillNum);
					
					// 배울 스킬 데이터 없음
					if (skill == null)
					{
						isEnough = true;
					}
					// 스킬 포인트 부족
					else if (SaveDataManager.Instance.m_PlayerData.m_UserSkillData.SkillPoint < skill.NeedSkillPoint)
					{
						GlobalMessageBox.Show(NGUILocalization.instance.Get(E_LocalizeKey.A65), string.Empty);
						isEnough = true;
					}

					// 스킬 배웠는지 체크
					if (SaveDataManager.Instance.m_PlayerData.m_UserSkillData.LearnSkillList.Contains(skillNum))
						isEnough = true;
					// 레벨 체크
					if (skill != null && SaveDataManager.Instance.m_PlayerLevel < skill.NeedLevel)
						isEnough = true;

					if (isEnough)
					{
						ShowWindow(false);
						resultLearnSkill(false);
						return;
					}
				}

				// Skills whose Level is 5 or higher play a different confirmation sound.
				if (skill.Level >= 5)
					SoundManager.Instance.PlayEffect("Effect/UI/Use_RestChair");
				else
					SoundManager.Instance.PlayEffect("Effect/UI/Blink");
				// 스킬 적용
				bool isPerfect = AchievementManager.Instance.IsUpdateAchievement(Constants.AchievementEnum.E_CompletionCategory.Skill,0);

				// The request carries the skill's Num under key "1" and the achievement flag, as
				// byte 1 or 0, under key "2".
				SFSObject obj = SFSObject.NewInstance();
				obj.PutInt("1", skill.Num);
				obj.PutByte("2", (byte)(isPerfect ? 1 : 0));

				// The reply arrives later through onResponseSkillLearn, which finishes the flow.
				SKILL_LEARN.Send(new OnSFSEvent(onResponseSkillLearn), obj);
			}
		}

		private void onClickedCancel(GameObject go)
		{
			ShowWindow(false);
			SoundManager.Instance.PlayEffect("Effect/UI/button(server)");
		}

		void onResponseSkillLearn(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
		{
			if (isSuccess)
			{
				// The reply holds the new skill point total under "1" and the learned skill code
				// under "2". The saved SkillPoint is overwritten with the total, not reduced
				// locally.
				int skillPoint = sfsObject.GetInt("1");
				int skillCode = sfsObject.GetInt("2");
				Constants.DSLog.AddDebug("skillPoint", skillPoint);
				Constants.DSLog.AddDebug("skillCode", skillCode);
				SkillManager.Instance.LearnSkill(skillCode);
				SaveDataManager.Instance.m_PlayerData.m_UserSkillData.UpdateEquipedSkillDic(skillCode);
				SaveDataManager.Instance.m_PlayerData.m_UserSkillData.SkillPoint = skillPoint;
				
				// Counts learned skills whose data has Level exactly 5, skipping entries with no
				// data. The thresholds add up: with cnt 3, both SkillMaster1 and SkillMaster3 are
				// updated by 1.
				int cnt = 0;
				for (int i=0; i<SaveDataManager.Instance.m_PlayerData.m_UserSkillData.LearnSkillList.Count;i++)
				{
					SkillData.Skill skill = SkillDataManager.Instance.GetSkill(SaveDataManager.Instance.m_PlayerData.m_UserSkillData.LearnSkillList[i]);
					if(skill == null) continue;

					if(skill.Level == 5)
						cnt++;

				}
				if(cnt >= 1)
					GoogleAchieveType.SkillMaster1.UpdateAchieve(1);
				if(cnt >= 3)
					GoogleAchieveType.SkillMaster3.UpdateAchieve(1);
				if(cnt >= 5)
					GoogleAchieveType.SkillMaster5.UpdateAchieve(1);
			}
			else
			{
				GlobalMessageBox.Show(rCode.Message, string.Empty);
			}

			// Success and failure both close through resultLearnSkill.
			resultLearnSkill(isSuccess);
		}

		/// <summary>
		/// Always hides this popup, which also re-enables colliders through ShowWindow, and hides
		/// the info window. Only a success refreshes the other skill windows.
		/// </summary>
		private void resultLearnSkill(bool isSuccess)
		{
			ShowWindow(false);

			UIManagerBase<SkillUIManager>.Instance.m_SkillInfoWindow.ShowWindow(false);

			if (isSuccess)
			{
				UIManagerBase<SkillUIManager>.Instance.m_SkillWindow.UpdateData();
				UIManagerBase<SkillUIManager>.Instance.m_SkillEquipWindow.UpdateData();
				
				UIManagerBase<SkillUIManager>.Instance.m_SkillTabWindow.UpdateData();
			}
		}

	}
}
