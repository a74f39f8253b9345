/*
 * Wires the total purchase button and decides on each click whether the bill window may open,
 * judged from the preview slots held by the equip window. ShowWindow toggles the item info object
 * together with the base window.
 */
using UnityEngine;

namespace Window
{
	public class CostumeShopTotalPurchaseWindow : WindowObject
	{
		private GameObject uiItemInfo;

		public CostumeShopTotalPurchaseWindow(GameObject uiItemInfo) : base()
		{
			this.uiItemInfo = uiItemInfo;

			// Its click handler replaces any earlier one on this listener.
			Transform t = uiItemInfo.transform.FindChild("Btn Total Purchase");
			UIEventListener.Get(t.gameObject).onClick = onClickedBtnTotalBuy;
			t.FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A633);
		}
		
		public override void Destroy( )
		{
		}

		public override void UpdateData()
		{

		}

		public override void ShowWindow(bool show)
		{
			uiItemInfo.SetActive(show);
			base.ShowWindow(show);
		}

		/// <summary>
		/// canBill is true when any of the dye, hair, backpack or face preview slots holds a
		/// nonzero ItemCode; || stops at the first match. A filled slot opens the bill window,
		/// otherwise a localized message box appears, and the same sound plays after either branch.
		/// </summary>
		private void onClickedBtnTotalBuy(GameObject go)
		{
			bool canBill = (UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeshopEquipWindow.GetPreviewEquipData[CostumeShopUIManager.CostumeShopEquipTarget.BeautyDye].ItemCode != 0) ||
				(UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeshopEquipWindow.GetPreviewEquipData[CostumeShopUIManager.CostumeShopEquipTarget.BeautyHair].ItemCode != 0) ||
					(UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeshopEquipWindow.GetPreviewEquipData[CostumeShopUIManager.CostumeShopEquipTarget.CostumeBackpack].ItemCode != 0) ||
					(UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeshopEquipWindow.GetPreviewEquipData[CostumeShopUIManager.CostumeShopEquipTarget.BeautyFace].ItemCode != 0);
			
			if (canBill)
			{
				UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeShopItemBillWindow.ShowWindow(true);
			}
			else
			{
				GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A423), string.Empty, null, null, null);
			}

			SoundManager.Instance.PlayEffect("Effect/UI/button(deny)", 0f);
		}
	}
}
