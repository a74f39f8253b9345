/*
 * Sets up the skill screen's header and its two tabs. The constructor fills the level and
 * skill-point labels, wires the exit button, and binds the tabs so they switch between the skill
 * and combo object lists that SkillUIManager holds. On exit, the skill UI either closes straight
 * away or first sends the equipped skill slots to the server and closes once the server reports
 * success. UpdateData refreshes only the skill-point label, so the constructor must already have
 * found "SkillPoint Label".
 */
using UnityEngine;
using TabHelperNamespace;

namespace Window
{
	public class SkillTabWindow : WindowObject
	{		
		private UILabel skillPointLabel;
		
		public SkillTabWindow(GameObject uiObject, GameObject uiObject2)
		{
			foreach(UILabel label in uiObject.GetComponentsInChildren<UILabel>())
			{
				switch(label.name)
				{
				case "Level Label":
					// Shows the larger of the exp window's VirtualLevel and the saved player
					// level. For example, virtual 12 and saved 10 gives 12. The BattleUIManager
					// instance must exist at this point.
					int virtualLevel = (UIManagerBase<BattleUIManager>.Instance.m_BattleExpWindow.VirtualLevel < SaveDataManager.Instance.m_PlayerLevel ? SaveDataManager.Instance.m_PlayerLevel : UIManagerBase<BattleUIManager>.Instance.m_BattleExpWindow.VirtualLevel);
					label.text = virtualLevel.ToString();
					break;
				case "SkillPoint Label":
					skillPointLabel = label;
					break;
				case "Level Static Label":
					label.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A148);
					break;
				case "SkillPoint Text Label":
					label.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A357);
					break;
				}
			}
			UIEventListener.Get(uiObject.transform.FindChild("Exit").gameObject).onClick = onClickedExit;
			
			// The tabs only work in town or while the mission or trial-tower UI is visible.
			// Otherwise tab_01 is hidden and tab_02 is only marked checked, with no click handler
			// bound.
			bool isEnableSave = (LoadingManager.LevelIsTown || MissionUIManager.IsVisible || UIManagerBase<TrialTowerUIManager>.IsVisible);
			
			foreach(UICheckboxAdvanced checkBox in uiObject2.GetComponentsInChildren<UICheckboxAdvanced>())
			{
				switch(checkBox.name)
				{
				case "tab_01":
					if( isEnableSave)
					{
						// Each TabHelper gets the checkbox, a localization key for its caption and
						// the handler to run on click.
						TabHelper tabhelper = new TabHelper(checkBox, Constants.Localize.E_LocalizeKey.A436, onClickedSkillTab);
					}
					else
					{
						checkBox.gameObject.SetActive(false);
					}
					break;
				case "tab_02":
					if( isEnableSave)
					{
						TabHelper tabhelper = new TabHelper(checkBox, Constants.Localize.E_LocalizeKey.A844, onClickedComboTab);						
					}
					else
					{
						checkBox.isChecked = true;
					}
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
			skillPointLabel.text = SaveDataManager.Instance.m_PlayerData.m_UserSkillData.SkillPoint.ToString();
		}

		/// <summary>
		/// Sends the slot data first when in town or when the mission or trial-tower UI is hidden.
		/// In that case the UI closes only in onResponseSkillSlotChange. Otherwise it closes at
		/// once.
		/// </summary>
		void onClickedExit(GameObject go)
		{
			if(LoadingManager.LevelIsTown || MissionUIManager.IsHide || UIManagerBase<TrialTowerUIManager>.IsHide)
				onClickedExit();
			else
				UIManagerBase<SkillUIManager>.ShowUI(false);
			
			SoundManager.Instance.PlayEffect("Effect/UI/button(server)", 0f);
		}

		void onClickedExit ()
		{
			// Logs each equipped slot by index, then sends the whole array as an int array under
			// key "1".
			int[] skillSlot = SaveDataManager.Instance.m_PlayerData.m_UserSkillData.GetEquipSkill();

			for(int i=0; i<skillSlot.Length; i++)
			{
				Constants.DSLog.AddDebug(i.ToString(), skillSlot[i]);
			}
			
			var sfsObject = Sfs2X.Entities.Data.SFSObject.NewInstance();
			sfsObject.PutIntArray("1", skillSlot);
			
			Protocol.SKILL_SLOT_CHANGE.Send( onResponseSkillSlotChange, sfsObject );
		}
		
		/// <summary>
		/// Shows the skill list and hides the combo list. onClickedComboTab does the reverse.
		/// </summary>
		void onClickedSkillTab(GameObject go)
		{
			foreach(GameObject g in UIManagerBase<SkillUIManager>.Instance.SkillUIList)
			{
				g.SetActive(true);
			}
			
			foreach(GameObject g in UIManagerBase<SkillUIManager>.Instance.ComboUIList)
			{
				g.SetActive(false);
			}
			
			SoundManager.Instance.PlayEffect("Effect/UI/button(click)", 0f);
		}
		
		void onClickedComboTab(GameObject go)
		{
			foreach(GameObject g in UIManagerBase<SkillUIManager>.Instance.ComboUIList)
			{
				g.SetActive(true);
			}
			
			foreach(GameObject g in UIManagerBase<SkillUIManager>.Instance.SkillUIList)
			{
				g.SetActive(false);
			}
			
			// Only the combo tab also opens the combo window.
			UIManagerBase<SkillUIManager>.Instance.m_ComboWindow.ShowWindow(true);
			
			SoundManager.Instance.PlayEffect("Effect/UI/button(click)", 0f);
		}
		
		/// <summary>
		/// Switches the same visibility as the combo tab, but without opening the combo window or
		/// playing a sound.
		/// </summary>
		public void ChapterComboEvent()
		{
			foreach(GameObject g in UIManagerBase<SkillUIManager>.Instance.ComboUIList)
			{
				g.SetActive(true);
			}
			
			foreach(GameObject g in UIManagerBase<SkillUIManager>.Instance.SkillUIList)
			{
				g.SetActive(false);
			}
		}
		
		/// <summary>
		/// On failure the skill UI stays open and the result code's message is shown.
		/// </summary>
		void onResponseSkillSlotChange(bool isSuccess, Sfs2X.Entities.Data.SFSObject sfsObject, ResultCode rCode)
		{
			if(isSuccess)
			{	
				UIManagerBase<SkillUIManager>.ShowUI(false);
			}
			else
			{
				GlobalMessageBox.Show(rCode.Message, string.Empty);
			}
		}
	}
}
