/*
 * Confirms the purchase of the previewed items and sends it to the server. UpdateData packs one
 * row per non-empty preview slot in the order face, hair, dye, backpack, and adds up their cash
 * costs. It then shows the current cash, the total and the cash left. Buy sends either the three
 * beauty codes or the list of costume codes. Each response writes the new cash and character or
 * item data into SaveDataManager and reports to resultBuyBill. When cash is short, a prompt offers
 * the cash purchase UI and the window closes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static Constants;
using static Constants.ItemEnum;
using static Constants.Localize;
using ItemData;

namespace Window
{
	public class CostumeShopItemBillWindow : WindowObject
	{
		private GameObject uiObject = null;

		/// <summary>
		/// Filled from the children "Buy Item 01" to "Buy Item 04", skipping any that are missing,
		/// so it may hold fewer than four rows.
		/// </summary>
		private List<BuyItemData> buyItemList = new List<BuyItemData>();

		private UILabel currentCashLabel = null;
		private UILabel leftCashLabel = null;
		private UILabel totalPriceLabel = null;

		/// <summary>
		/// Computed by UpdateData and read by onClickedBuy, so UpdateData must run after the last
		/// preview change for the cash check to use the current total.
		/// </summary>
		private int sumCash = 0;

		public CostumeShopItemBillWindow(GameObject uiObject) : base()
		{
			this.uiObject = uiObject;

			Transform tf = uiObject.transform;
			UIEventListener.Get(tf.FindChild("Btn Buy").gameObject).onClick = this.onClickedBuy;			
			UIEventListener.Get(tf.FindChild("Btn Cancel").gameObject).onClick = this.onClickedCancel;

			tf.FindChild("Btn Buy").FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(E_LocalizeKey.A23);
			tf.FindChild("Btn Cancel").FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(E_LocalizeKey.A51);

			tf.FindChild("Btn Cancel").FindChild("Background").GetComponent<UISprite>().spriteName = GlobalMessageBox.E_ButtonColor.BtnRed.ToString();

			Transform backgroundTf = tf.FindChild("Background");
			backgroundTf.FindChild("After Cash").GetComponent<UILabel>().text = NGUILocalization.instance.Get(E_LocalizeKey.A620);
			backgroundTf.FindChild("Current Cash").GetComponent<UILabel>().text = NGUILocalization.instance.Get(E_LocalizeKey.A414);
			backgroundTf.FindChild("Total Price").GetComponent<UILabel>().text = NGUILocalization.instance.Get(E_LocalizeKey.A621);

			for (int ii = 1; ii <= 4; ++ii)
			{
				// ToString("00") pads the counter to two digits, giving "01" through "04".
				Transform buyIemTF = tf.FindChild("Buy Item " + ii.ToString("00"));
				if (buyIemTF != null)
				{
					this.buyItemList.Add(new BuyItemData(buyIemTF.gameObject));
				}
			}

			UILabel[] attributes = tf.FindChild("Label").GetComponentsInChildren<UILabel>();
			foreach (UILabel label in attributes)
			{
				switch (label.name)
				{
				case "Label Beauty Notice":
					label.text = NGUILocalization.instance.Get(E_LocalizeKey.A622);
					break;
				case "Label Current Cash":
					this.currentCashLabel = label;
					break;
				case "Label Left Cash":
					this.leftCashLabel = label;
					break;
				case "Label Total Price":
					this.totalPriceLabel = label;
					break;
				}
			}
		}

		public override void Destroy()
		{
	
		}

		public override void ShowWindow(bool show)
		{
			this.uiObject.SetActive(show);

			if (show == true)
			{
				// Rows are hidden on every show and come back only through UpdateData.
				foreach (BuyItemData bid in this.buyItemList)
				{
					bid.SetActive(false);
				}
			}

			base.ShowWindow(show);
		}

		public override void UpdateData()
		{
			// index counts the rows filled so far. Example: only hair and backpack set puts hair
			// in row 0 and backpack in row 1, and the loop below clears rows 2 and 3. Indexing
			// assumes the list has a row for every filled slot.
			int index = 0;
			this.sumCash = 0;
			if (UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeshopEquipWindow.GetPreviewEquipData[CostumeShopUIManager.CostumeShopEquipTarget.BeautyFace].ItemCode != 0)
			{
				this.sumCash += this.SetItem(this.buyItemList[index], CostumeShopUIManager.CostumeShopEquipTarget.BeautyFace);
				++index;
			}

			if (UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeshopEquipWindow.GetPreviewEquipData[CostumeShopUIManager.CostumeShopEquipTarget.BeautyHair].ItemCode != 0)
			{
				this.sumCash += this.SetItem(this.buyItemList[index], CostumeShopUIManager.CostumeShopEquipTarget.BeautyHair);
				++index;
			}

			if (UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeshopEquipWindow.GetPreviewEquipData[CostumeShopUIManager.CostumeShopEquipTarget.BeautyDye].ItemCode != 0)
			{
				this.sumCash += this.SetItem(this.buyItemList[index], CostumeShopUIManager.CostumeShopEquipTarget.BeautyDye);
				++index;
			}

			if (UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeshopEquipWindow.GetPreviewEquipData[CostumeShopUIManager.CostumeShopEquipTarget.CostumeBackpack].ItemCode != 0)
			{
				this.sumCash += this.SetItem(this.buyItemList[index], CostumeShopUIManager.CostumeShopEquipTarget.CostumeBackpack);
				++index;
			}

			for (int ii = index; ii < this.buyItemList.Count; ++ii)
			{
				this.buyItemList[ii].ItemCode = 0;
				this.buyItemList[ii].SetActive(false);
			}

			this.currentCashLabel.text = SaveDataManager.Instance.SaveData.Cash.ToString();
			this.totalPriceLabel.text = this.sumCash.ToString();
			// NGUI colour tags show a negative balance in red. Example: cash 100 and total 150
			// show "-50" in red.
			if (SaveDataManager.Instance.SaveData.Cash - this.sumCash < 0)
			{
				this.leftCashLabel.text = "[FF0000]" + (SaveDataManager.Instance.SaveData.Cash - this.sumCash).ToString() + "[-]";
			}
			else
			{
				this.leftCashLabel.text = (SaveDataManager.Instance.SaveData.Cash - this.sumCash).ToString();
			}
		}

		private void onClickedBuy(GameObject go)
		{
			if (SaveDataManager.Instance.SaveData.Cash >= this.sumCash)
			{
				// The beauty request carries only face, hair and dye codes, with 0 for empty
				// slots. The backpack slot is not sent on this path.
				if (UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeShopTabWindow.TabState == CostumeShopTabWindow.kTabState.Beauty)
				{			
					int itemCodeFace = UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeshopEquipWindow.GetPreviewEquipData[CostumeShopUIManager.CostumeShopEquipTarget.BeautyFace].ItemCode;
					int itemCodeHair = UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeshopEquipWindow.GetPreviewEquipData[CostumeShopUIManager.CostumeShopEquipTarget.BeautyHair].ItemCode;
					int itemCodeDye = UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeshopEquipWindow.GetPreviewEquipData[CostumeShopUIManager.CostumeShopEquipTarget.BeautyDye].ItemCode;

					Sfs2X.Entities.Data.SFSObject param = Sfs2X.Entities.Data.SFSObject.NewInstance();
					param.PutInt("1", itemCodeFace);
					param.PutInt("2", itemCodeHair);
					param.PutInt("3", itemCodeDye);

					Protocol.BUY_ALL_BEAUTY.Send(this.onResponseBuyAllBeauty, param);
				}
				else
				{
					List<int> codeList = new List<int>();

					// Only rows with a non-zero code are sent, which UpdateData makes the same as
					// the filled preview slots.
					foreach (BuyItemData bid in this.buyItemList)
					{
						if (bid.ItemCode != 0)
						{
							codeList.Add(bid.ItemCode);
						}
					}

					Sfs2X.Entities.Data.SFSObject param = Sfs2X.Entities.Data.SFSObject.NewInstance();
					param.PutIntArray("1", codeList.ToArray());

					Protocol.PURCHASE_ALL_CASH_ITEM.Send(this.onResponseBuyAllCostumeItem, param);
				}
			}
			else
			{
				// Confirming opens the global purchase UI in Cash mode and hooks its update to the
				// money info window. The bill itself closes straight away, whatever the player
				// answers.
				GlobalMessageBox.Show(NGUILocalization.instance.Get(E_LocalizeKey.A175)
					, NGUILocalization.instance.Get(E_LocalizeKey.A176)
					, NGUILocalization.instance.Get(E_LocalizeKey.A137)
					, (goPurchase) =>
					{
						UIManagerBase<GlobalPurchaseUIManager>.ShowUI(true, () =>
							{
								UIManagerBase<GlobalPurchaseUIManager>.Instance.m_ContentWindow.ShowWindow(true, GlobalPurchase.ContentWindow.E_Mode.Cash);
								GlobalPurchase.ContentWindow.onUpdate = UIManagerBase<CostumeShopUIManager>.Instance.m_MoneyInfoWindow.UpdateData;
								UIManagerBase<GlobalPurchaseUIManager>.Instance.m_TabWindow.CheckboxCash.isChecked = true;
							});
					}, null, null, null);

				this.ShowWindow(false);
			}
		}

		private void onClickedCancel(GameObject go)
		{
			this.ShowWindow(false);

			SoundManager.Instance.PlayEffect("Effect/UI/button(server)", 0.0f);
		}

		/// <summary>
		/// Shows the row, copies the slot's code and returns its CashBuyCost. The code must resolve
		/// to an item, or GetItem is null and the cost read throws.
		/// </summary>
		private int SetItem(BuyItemData bid, CostumeShopUIManager.CostumeShopEquipTarget target)
		{
			bid.SetActive(true);
			bid.ItemCode = UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeshopEquipWindow.GetPreviewEquipData[target].ItemCode;
			return bid.GetItem.CashBuyCost;
		}

		private void onResponseBuyAllCostumeItem(bool isSuccess, Sfs2X.Entities.Data.SFSObject sfsObject, ResultCode rCode)
		{
			if (isSuccess == true)
			{
				// In this response, key "1" holds the cash after the purchase and key "2" holds an
				// array of item updates, each applied through DItemUpdate.UpdateHelper.
				Int32 _postPurchaseCash = sfsObject.GetInt("1");
				DSLog.AddDebug("cashNum", _postPurchaseCash);
				// 갱신된 캐쉬를 셋팅해준다.
				SaveDataManager.Instance.SaveData.Cash = _postPurchaseCash;

				// 캐릭터 아이템 업데이트
				Sfs2X.Entities.Data.ISFSArray _resultItemArray = sfsObject.GetSFSArray("2");
				for (int i = 0; i < _resultItemArray.Count; i++)
				{
					DItemUpdate _itemUpdate = new DItemUpdate();
					SFSObjectUtil.setSFSObjectToObjectData(_resultItemArray.GetSFSObject(i), _itemUpdate);
					_itemUpdate.UpdateHelper();
				}
			}
			else
			{
				GlobalMessageBox.Show(rCode.Message, string.Empty, null, null, null);
			}

			// Runs on success and on failure alike, so the manager always learns the outcome.
			UIManagerBase<CostumeShopUIManager>.Instance.resultBuyBill(isSuccess);
		}

		private void onResponseBuyAllBeauty(bool isSuccess, Sfs2X.Entities.Data.SFSObject sfsObject, ResultCode rCode)
		{
			if (isSuccess == true)
			{
				// Keys "1" to "4" hold the new cash, face, hair and hair colour. The colour is
				// read as a byte, and all four are stored before CreatePlayer rebuilds the
				// character.
				Int32 _postPurchaseCash = sfsObject.GetInt("1");
				DSLog.AddDebug("cashNum", _postPurchaseCash);

				Int32 _newFace = sfsObject.GetInt("2");
				DSLog.AddDebug("face", _newFace);
				Int32 _newHair = sfsObject.GetInt("3");
				DSLog.AddDebug("hair", _newHair);
				Byte _newHairColor = sfsObject.GetByte("4");
				DSLog.AddDebug("hairColor", _newHairColor);

				// 갱신된 캐쉬를 셋팅해준다.
				SaveDataManager.Instance.SaveData.Cash = _postPurchaseCash;
				SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Face = _newFace;
				SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Hair = _newHair;
				SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.HairColor = _newHairColor;
				CharacterManager.Instance.CreatePlayer();
			}
			else
			{
				GlobalMessageBox.Show(rCode.Message, string.Empty, null, null, null);
			}

			UIManagerBase<CostumeShopUIManager>.Instance.resultBuyBill(isSuccess);
		}

		/// <summary>
		/// Wraps one bill row: its item icon component, name and price labels, all located by
		/// object name.
		/// </summary>
		public class BuyItemData
		{
			private InventoryItemInfo itemInfo = null;

			private int itemCode = 0;

			private UILabel itemNameLabel = null;
			private UILabel itemPriceLabel = null;

			private GameObject BuyItemGO = null;

			private Item item = null;

			public BuyItemData(GameObject go)
			{
				this.BuyItemGO = go;

				this.itemInfo = this.BuyItemGO.transform.FindChild("Item").gameObject.AddComponent(typeof(InventoryItemInfo)) as InventoryItemInfo;

				UILabel[] attributes = this.BuyItemGO.GetComponentsInChildren<UILabel>();
				foreach (UILabel label in attributes)
				{
					switch (label.name)
					{
					case "Label Item Name":
						this.itemNameLabel = label;
						break;
					case "Label Item Price":
						this.itemPriceLabel = label;
						break;
					}
				}
			}

			public int ItemCode 
			{
				get { return this.itemCode; }
				set 
				{ 
					// A zero code hides the row and leaves the icon as it was. A non-zero code
					// shows the row and sets the icon before the item lookup.
					this.itemCode = value;

					if (value != 0)
					{
						this.SetActive(true);
						this.itemInfo.SetItem(value);
					}
					else
					{
						this.SetActive(false);
					}

					this.item = ItemDataManager.Instance.GetItem(this.itemCode);

					if (this.item != null)
					{
						if (this.itemNameLabel != null)
						{
							this.itemNameLabel.text = this.item.Name;
						}

						if (this.itemPriceLabel != null)
						{
							this.itemPriceLabel.text = this.item.CashBuyCost.ToString();
						}
					}
				} 
			}

			public Item GetItem { get { return this.item; } }

			public void SetActive(bool active)
			{
				this.BuyItemGO.SetActive(active);
			}
		}
	}
}
