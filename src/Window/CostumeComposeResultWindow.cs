/*
 * Shows the costume compose result popup. The five-argument ShowWindow fills in the title, the
 * item slot with a count of 1 and a sealed mark, and a name built from the costume's grade and the
 * item name, then toggles the panel. The OK button hides it again.
 */
using UnityEngine;

using ItemData;
using static Constants;

namespace Window
{
	public class CostumeComposeResultWindow : WindowObject 
	{	
		GameObject uiComposeResult;                         //  코스튬 합성 완료창

		ButtonAdvancedHelper	btnOK;
		
		InventoryItemInfo itemInfo;
		UILabel labelItemName;
		UILabel lableTitle;

		public CostumeComposeResultWindow(GameObject uiComposeResult)
		{	
			this.uiComposeResult = uiComposeResult;				

			Transform tr = uiComposeResult.transform;

			// Buttons 
			btnOK = new ButtonAdvancedHelper (tr.FindChild("Btn Okay").gameObject);
			btnOK.onClick = onClickedOK;
			btnOK.ButtonText = NGUILocalization.instance.Get(Localize.E_LocalizeKey.A23);
			btnOK.ButtonImage = GlobalMessageBox.E_ButtonColor.BtnGreen.ToString();

			itemInfo = tr.FindChild("Item").gameObject.AddComponent<InventoryItemInfo>();
			labelItemName = tr.FindChild("Label Item Name").GetComponent<UILabel>();
			lableTitle = tr.FindChild("Label Title").GetComponent<UILabel>();
		}
		
		public override void ShowWindow(bool show)
		{
			uiComposeResult.SetActive(show);
						
			base.ShowWindow(show);
		}
		
		/// <summary>
		/// Fields are filled only when showing. The grade comes from the saved inventory by DB id,
		/// so the name reads as the grade name, a space, then the item name.
		/// </summary>
		public void ShowWindow(bool show, int itemCode, long itemDBID, Localize.E_LocalizeKey titleKey, bool isSealed)
		{
			if (show == true)
			{
				lableTitle.text = NGUILocalization.instance.Get(titleKey);
				itemInfo.SetItem(itemCode, 1, itemDBID);
				
				if(isSealed == true)
					itemInfo.e_RemarkType = InventoryItemInfo.E_RemarkType.Sealed;
				else
					itemInfo.e_RemarkType = InventoryItemInfo.E_RemarkType.None;

				CostumeOption.E_CostumeGrade grade;
				
				SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.GetCostumeGrade(itemDBID, out grade);
				
				labelItemName.text = CostumeOption.GetGradeName(grade) + " " + ItemDataManager.Instance.GetItem(itemCode).Name;
			}
				
			ShowWindow(show);
		}
		
		public override void UpdateData()
		{
		}
		
		public override void Destroy()
		{
		}

		#region 버튼 이벤트 처리
		
		void onClickedOK(GameObject go)
		{			
			SoundManager.Instance.PlayEffect("Effect/UI/button(deny)");

			ShowWindow(false);
		}
		
		#endregion
	}
}
