/*
 * Sets up the combo tab bar for the player's class. The tab groups of the other classes are
 * hidden, and only a Fighter gets click handlers on its one-hand and two-hand tabs, which switch
 * the ComboWindow between its two views. An unrecognized class logs an error and leaves every tab
 * group active.
 */
using UnityEngine;

namespace Window {
	public class ComboTabWindow : WindowObject {
		private GameObject uiObject; 
		
		public ComboTabWindow(GameObject uiObject) {
			this.uiObject = uiObject;
			
			switch(SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Class) {
			case Constants.ChainComboEnum.E_Class.Fighter:
				uiObject.transform.FindChild("Tab Mag").gameObject.SetActive(false);
				uiObject.transform.FindChild("Tab Thi").gameObject.SetActive(false);
				
				Transform temp = uiObject.transform.FindChild("Tab Fig");
				
				UIEventListener.Get(temp.FindChild("Ohs").gameObject).onClick += onClickedOhsTab;
				UIEventListener.Get(temp.FindChild("Ths").gameObject).onClick += onClickedThsTab;	
			
					break;
				case Constants.ChainComboEnum.E_Class.Magician:
				uiObject.transform.FindChild("Tab Fig").gameObject.SetActive(false);
				uiObject.transform.FindChild("Tab Thi").gameObject.SetActive(false);				
					break;
				case Constants.ChainComboEnum.E_Class.Thief:
				uiObject.transform.FindChild("Tab Fig").gameObject.SetActive(false);
				uiObject.transform.FindChild("Tab Mag").gameObject.SetActive(false);				
					break;
				default:
					Constants.LogError("정의되지 않은 직업입니다.");
					break;
				}
		}
		
		public override void Destroy() {
			
		}
		
		public override void ShowWindow(bool show) {
	    uiObject.SetActive(show);
	    base.ShowWindow(show);
		}
		
		public override void UpdateData() {
			
		}
		
		void onClickedOhsTab(GameObject go) {
			UIManagerBase<SkillUIManager>.Instance.m_ComboWindow.ShowOhs(true);
			UIManagerBase<SkillUIManager>.Instance.m_ComboWindow.ShowThs(false);
		}
		
		/// <summary>
		/// ShowOhs(false) must run before ShowThs(true). It clears isOhs, so the refresh inside
		/// ShowThs fills the slots from the two-hand lists.
		/// </summary>
		void onClickedThsTab(GameObject go) {
			UIManagerBase<SkillUIManager>.Instance.m_ComboWindow.ShowOhs(false);
			UIManagerBase<SkillUIManager>.Instance.m_ComboWindow.ShowThs(true);
		}
	}
}
