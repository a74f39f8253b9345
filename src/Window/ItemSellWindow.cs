/*
 * Runs the sell dialog, keeping its amount and price in the storage UI manager when that screen is
 * visible and in the inventory manager otherwise. The private properties route every read and
 * write to that manager, whose press handlers on the L and R buttons change the amount; UpdateData
 * copies both values into the labels. Opening resets the amount to 1 and the price to one unit's
 * sell cost, and selling Legend or Unique items first asks for confirmation.
 */
namespace Window
{
	using UnityEngine;

	public class ItemSellWindow : WindowObject
	{
		private GameObject uiItemSell;

		private UILabel sellPriceLabel;

		private UILabel sellNumberLabel;

		/// <summary>
		/// Storage is checked first; the inventory manager is used whenever storage is not visible.
		/// </summary>
		private InventoryItemInfo infoItem
		{
			get
			{
				if (UIManagerBase<StorageUIManager>.IsVisible)
				{
					return UIManagerBase<StorageUIManager>.Instance.infoItem;
				}

				return UIManagerBase<InventoryUIManager>.Instance.infoItem;
			}
		}

		private int itemPrice
		{
			get
			{
				if (UIManagerBase<StorageUIManager>.IsVisible)
				{
					return UIManagerBase<StorageUIManager>.Instance.itemPrice;
				}

				return UIManagerBase<InventoryUIManager>.Instance.itemPrice;
			}

			set
			{
				if (UIManagerBase<StorageUIManager>.IsVisible)
				{
					UIManagerBase<StorageUIManager>.Instance.itemPrice = value;
				}
				else
				{
					UIManagerBase<InventoryUIManager>.Instance.itemPrice = value;
				}
			}
		}

		private int itemAmount
		{
			get
			{
				if (UIManagerBase<StorageUIManager>.IsVisible)
				{
					return UIManagerBase<StorageUIManager>.Instance.itemAmount;
				}

				return UIManagerBase<InventoryUIManager>.Instance.itemAmount;
			}

			set
			{
				if (UIManagerBase<StorageUIManager>.IsVisible)
				{
					UIManagerBase<StorageUIManager>.Instance.itemAmount = value;
				}
				else
				{
					UIManagerBase<InventoryUIManager>.Instance.itemAmount = value;
				}
			}
		}

		public ItemSellWindow(GameObject uiItemSell)
		{
			this.uiItemSell = uiItemSell;

			// Buttons are matched by object name; any other name is left unwired.
			foreach (var button in uiItemSell.GetComponentsInChildren<UIButtonAdvanced>())
			{
				switch (button.name)
				{
					case "Btn Cancel":
						UIEventListener.Get(button.gameObject).onClick = new UIEventListener.VoidDelegate(this.onClickedSellCancel);
						button.transform.FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A51);
						button.transform.FindChild("Background").GetComponent<UISprite>().spriteName = GlobalMessageBox.E_ButtonColor.BtnRed.ToString();
						break;
					case "Btn Delete":
						UIEventListener.Get(button.gameObject).onClick = new UIEventListener.VoidDelegate(this.onClickedSellItem);
						button.transform.FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A562);
						button.transform.FindChild("Background").GetComponent<UISprite>().spriteName = GlobalMessageBox.E_ButtonColor.BtnGreen.ToString();
						break;
					case "Button L":
						// Here the inventory manager is checked first, the reverse of the order in
						// the properties above.
						if (UIManagerBase<InventoryUIManager>.IsVisible)
						{
							UIEventListener.Get(button.gameObject).onPress = new UIEventListener.BoolDelegate(UIManagerBase<InventoryUIManager>.Instance.onPressedSellItemAmountL);
						}
						else
						{
							UIEventListener.Get(button.gameObject).onPress = new UIEventListener.BoolDelegate(UIManagerBase<StorageUIManager>.Instance.onPressedSellItemAmountL);
						}

						break;
					case "Button R":
						if (UIManagerBase<InventoryUIManager>.IsVisible)
						{
							UIEventListener.Get(button.gameObject).onPress = new UIEventListener.BoolDelegate(UIManagerBase<InventoryUIManager>.Instance.onPressedSellItemAmountR);
						}
						else
						{
							UIEventListener.Get(button.gameObject).onPress = new UIEventListener.BoolDelegate(UIManagerBase<StorageUIManager>.Instance.onPressedSellItemAmountR);
						}

						break;
				}
			}

			foreach (var label in uiItemSell.GetComponentsInChildren<UILabel>())
			{
				switch (label.name)
				{
					case "Gold Txt Label":
						label.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A142);
						break;
					case "Item Number Label":
						label.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A537);
						break;
					case "Number Label":
						this.sellNumberLabel = label;
						// Placeholder text that stays until UpdateData copies in the manager's
						// values.
						this.sellNumberLabel.text = "00";
						break;
					case "Price Label":
						this.sellPriceLabel = label;
						this.sellPriceLabel.text = "000000";
						break;
					case "Price Txt Label":
						label.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A564);
						break;
					case "NFS Label":
						label.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A563);
						break;
				}
			}
		}

		public override void Destroy()
		{
		}

		public override void UpdateData()
		{
			// Reads the current amount and price, so it must be called after the L or R handlers
			// change them for the labels to follow.
			this.sellNumberLabel.text = this.itemAmount.ToString();
			this.sellPriceLabel.text = this.itemPrice.ToString();
		}

		public override void ShowWindow(bool show)
		{
			this.uiItemSell.SetActive(show);

			if (UIManagerBase<StorageUIManager>.IsVisible)
			{
				// Argument 2 selects the colliders turned off while the dialog is open and turned
				// back on when it closes.
				UIManagerBase<StorageUIManager>.Instance.colliderEnable(!show, 2);
			}
			else
			{
				UIManagerBase<InventoryUIManager>.Instance.colliderEnable(!show, 2);
			}

			// The amount is reset to 1 on both open and close; the price is only recomputed when
			// opening, e.g. a SellCost of 150 gives 150 × 1 = 150.
			this.itemAmount = 1;

			if (show)
			{
				ItemData.Item itemData = ItemDataManager.Instance.GetItem(this.infoItem.ItemCode);
				this.itemPrice = itemData.SellCost * this.itemAmount;
			}

			base.ShowWindow(show);
		}

		private void onClickedSellItem(GameObject go)
		{
			ItemData.Item itemData = ItemDataManager.Instance.GetItem(this.infoItem.ItemCode);

			SoundManager.Instance.PlayEffect("Effect/UI/BuySell_Coin", 0.0f);

			// Legend and Unique items open a confirmation: yes sells, no closes the dialog through
			// the cancel handler. Other grades sell at once.
			if (itemData.E_Grade == Constants.ItemEnum.E_ITEM_GRADE.Legend || itemData.E_Grade == Constants.ItemEnum.E_ITEM_GRADE.Unique)
			{
				GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A888),
					NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A225),
					NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A174),
					goYes =>
					{
						this.SellItem();
					},
					goNo =>
					{
						this.onClickedSellCancel(goNo);
					});
			}
			else
			{
				this.SellItem();
			}
		}

		/// <summary>
		/// Sells without closing the dialog; the coin sound has already played in the click
		/// handler.
		/// </summary>
		private void SellItem()
		{
			ItemData.Item itemData = ItemDataManager.Instance.GetItem(this.infoItem.ItemCode);
			// The storage flag picks the list sold from, Keep or Inven; it is used only in the
			// final branch.
			Constants.InvenEnum.E_InvenItemMode eInvenMode = this.infoItem.IsStorage ? Constants.InvenEnum.E_InvenItemMode.Keep : Constants.InvenEnum.E_InvenItemMode.Inven;

			if (itemData.GetMyType() == ItemData.E_EntityType.PetItem)
			{
				// Selling an equipped pet first flags the inventory's pet window to change pet;
				// pets are then sold by DBID alone, with no amount.
				if (this.infoItem.IsEquip)
				{
					UIManagerBase<InventoryUIManager>.Instance.m_PetInvenWindow.IsChangePet = true;
				}

				InventoryManager.Instance.PetSell(this.infoItem.ItemDBID);
			}
			else if (this.infoItem.IsEquip)
			{
				// Equipped non-pet items are sold by equip slot rather than DBID, using the chosen
				// amount.
				InventoryManager.Instance.SellItem(this.infoItem.E_EquipTarget, this.itemAmount);
			}
			else
			{
				InventoryManager.Instance.SellItem(eInvenMode, this.infoItem.ItemDBID, this.infoItem.ItemCode, this.itemAmount);
			}
		}

		private void onClickedSellCancel(GameObject go)
		{
			this.ShowWindow(false);
			SoundManager.Instance.PlayEffect("Effect/UI/button(server)", 0.0f);
		}
	}
}
