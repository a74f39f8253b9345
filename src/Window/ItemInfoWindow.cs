/*
 * Shows a details popup for one item and turns its OK, Cancel and Delete buttons into actions that
 * depend on which UI manager is visible and which button mode the caller passes. The constructor
 * finds child objects by name and picks the OK button's object once, from whichever screen is
 * visible at that moment. ShowWindow(mode, info) resolves CurrentItem, fills InfoItem and stores
 * the mode in the OK button, and onClickedOK later switches on that stored mode, so a show must
 * come before a click. clickedInfo and recipeData carry data from the show to the click for the
 * crafting and upgrade modes.
 */
namespace Window
{
	using System;
	using UnityEngine;

	public class ItemInfoWindow : WindowObject
	{
		public delegate void ItemDelegate(ItemData.Item itemData);

		public delegate void SellDelegate(bool isShow);

		/// <summary>
		/// Run once after the OK action and then cleared, so a caller must assign it again before
		/// each show that needs it.
		/// </summary>
		public Action onOK;

		/// <summary>
		/// Receives CurrentItem as it stands when Cancel is pressed; unlike onOK it is not cleared
		/// after use.
		/// </summary>
		public ItemInfoWindow.ItemDelegate onCancel;

		/// <summary>
		/// Invoked with true when Delete is clicked; this window stays open, so closing it is left
		/// to the handler.
		/// </summary>
		public ItemInfoWindow.SellDelegate onSell;

		private GameObject uiItemInfo;

		private PurchaseBaseWindow purchaseWindow;

		private InventoryButtonInfo buttonOK;

		private InventoryButtonInfo buttonDelete;

		private StatusInfoEquipData mStatusInfoEquipData;

		/// <summary>
		/// Set only by ShowWindow(mode, info), and read on OK by the Process, upgrade, Select and
		/// SelectCancel modes.
		/// </summary>
		private InventoryItemInfo clickedInfo;

		/// <summary>
		/// Assigned only in Process and CostumeUpgrade modes, so the OK handler for those modes
		/// relies on the value from the same show.
		/// </summary>
		private RecipeData recipeData;

		public InventoryItemInfo InfoItem
		{
			get;
			private set;
		}

		public ItemData.Item CurrentItem
		{
			get;
			private set;
		}

		public ItemInfoWindow(GameObject uiItemInfo_, PurchaseBaseWindow purchaseWindow_)
		{
			this.uiItemInfo = uiItemInfo_;
			this.purchaseWindow = purchaseWindow_;

			if (this.purchaseWindow != null)
			{
				// Cancelling a purchase calls ShowWindow(bool) with the purchase window's flag,
				// which lets this popup come back after the purchase dialog closes.
				this.purchaseWindow.onPurchaseCancel = new Action<bool>(this.ShowWindow);
			}

			Transform transform = uiItemInfo_.transform;

			Transform transform2 = transform.FindChild("Label");
			Transform transform3 = transform.FindChild("Status Icon");

			GameObject gameObject = transform.FindChild("Item").gameObject;
			// Reuses the item view if the Item child already has one, otherwise adds it, so
			// InfoItem is set once the constructor ends.
			this.InfoItem = gameObject.GetComponent<InventoryItemInfo>();
			if (this.InfoItem == null)
			{
				this.InfoItem = gameObject.AddComponent<InventoryItemInfo>();
			}

			// Decided once here, so a later change of visible screen keeps the same OK object:
			// Equip for inventory or costume shop, Keep for storage, otherwise Buy with its label
			// replaced.
			if (UIManagerBase<InventoryUIManager>.IsVisible || UIManagerBase<CostumeShopUIManager>.IsVisible)
			{
				this.buttonOK = new InventoryButtonInfo(transform.FindChild("Btn Equip").gameObject, InventoryButtonInfo.ButtonType.OK, transform2.FindChild("NoKeep Label"));
			}
			else if (UIManagerBase<StorageUIManager>.IsVisible)
			{
				this.buttonOK = new InventoryButtonInfo(transform.FindChild("Btn Keep").gameObject, InventoryButtonInfo.ButtonType.OK, transform2.FindChild("NoKeep Label"));
			}
			else
			{
				this.buttonOK = new InventoryButtonInfo(transform.FindChild("Btn Buy").gameObject, InventoryButtonInfo.ButtonType.OK, transform2.FindChild("NoKeep Label"));
				transform.FindChild("Btn Buy").FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A535);
			}

			this.buttonOK.onClick = new UIEventListener.VoidDelegate(this.onClickedOK);

			UIEventListener.Get(transform.FindChild("Btn Cancel").gameObject).onClick = new UIEventListener.VoidDelegate(this.onClickedCancel);
			transform.FindChild("Btn Cancel").FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A536);

			// On any other screen buttonDelete stays null, which is why the show methods test it
			// before use.
			if (UIManagerBase<InventoryUIManager>.IsVisible || UIManagerBase<StorageUIManager>.IsVisible || UIManagerBase<CostumeShopUIManager>.IsVisible || UIManagerBase<FriendInfoUIManager>.IsVisible)
			{
				this.buttonDelete = new InventoryButtonInfo(transform.FindChild("Btn Delete").gameObject, InventoryButtonInfo.ButtonType.Delete, null);
				this.buttonDelete.onClick = new UIEventListener.VoidDelegate(this.onClickedSell);
				transform.FindChild("Btn Delete").FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A565);
			}

			this.mStatusInfoEquipData = new StatusInfoEquipData(transform2, transform3);
		}

		public override void Destroy()
		{
		}

		public void ShowWindow(E_ButtonMode mode, InventoryItemInfo info)
		{
			// Disabled entries are ignored without touching clickedInfo or CurrentItem.
			if (!info.IsEnable)
				return;

			this.clickedInfo = info;
			SoundManager.Instance.PlayEffect("Effect/UI/button(deny)", 0.0f);
			// ShowWindow(true) may set InfoItem.IsShowPrice in the weapon shop, but the value from
			// info assigned below overwrites it for this overload.
			this.ShowWindow(true);

			// For UnSeal the costume entry is loaded by DBID; if that costume is no longer sealed
			// the mode drops to Equip, so the OK button equips instead of unsealing.
			if (mode == E_ButtonMode.UnSeal)
			{
				this.CurrentItem = InventoryManager.Instance.GetItemByItemDBID(info.ItemDBID, Constants.InvenEnum.E_InvenItemMode.Costume).GetItemData;

				if (!SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.IsCostumeSealed(info.ItemDBID))
				{
					mode = E_ButtonMode.Equip;
				}
			}
			else if (mode == E_ButtonMode.ChangeOption)
			{
				this.CurrentItem = InventoryManager.Instance.GetItemByItemDBID(info.ItemDBID, Constants.InvenEnum.E_InvenItemMode.Costume).GetItemData;
			}
			else if (mode == E_ButtonMode.Process || mode == E_ButtonMode.CostumeUpgrade)
			{
				// These modes display what the recipe produces: the clicked item code selects the
				// recipe, and its ResultID selects CurrentItem.
				this.recipeData = RecipeDataManager.Instance.GetRecipeData(info.ItemCode);
				this.CurrentItem = ItemDataManager.Instance.GetItem(this.recipeData.ResultID);
			}
			else
			{
				this.CurrentItem = ItemDataManager.Instance.GetItem(info.ItemCode);
			}

			this.InfoItem.IsShowPrice = info.IsShowPrice;

			// Process shows the recipe result's code with no price type and clears the equip and
			// storage flags, since the view no longer shows the clicked entry itself.
			if (mode == E_ButtonMode.Process)
			{
				this.InfoItem.SetItem(this.CurrentItem.Num, info.ItemCount, info.ItemDBID, Constants.ItemEnum.E_ITEM_PRICE_TYPE.NONE);
				this.InfoItem.IsEquip = false;
				this.InfoItem.IsStorage = false;
				this.InfoItem.E_EquipTarget = Constants.InvenEnum.EquipTarget.NONE;
			}
			else
			{
				this.InfoItem.SetItem(info.ItemCode, info.ItemCount, info.ItemDBID, info.ItemBuyType);
				this.InfoItem.IsEquip = info.IsEquip;
				this.InfoItem.IsStorage = info.IsStorage;
				this.InfoItem.E_EquipTarget = info.E_EquipTarget;
			}

			// The mode stored here is what onClickedOK reads back through mButtonMode.
			this.buttonOK.SetItem(mode, this.CurrentItem);

			if (this.buttonDelete != null)
			{
				this.buttonDelete.SetNotForSale(this.CurrentItem.NFS);
			}

			this.mStatusInfoEquipData.SetItem(this.CurrentItem, this.InfoItem.IsEquip, info.ItemDBID, false);
		}

		/// <summary>
		/// Display-only overload: the item is looked up by code and nothing is shown when the
		/// lookup returns null. Both buttons are disabled and the OK mode becomes Select, while
		/// clickedInfo keeps its previous value; the status panel is filled from the given costume
		/// option instead of an owned item.
		/// </summary>
		public void ShowWindow(InventoryItemInfo itemInfo, CostumeOption costumeOption, byte? costumeGrade)
		{
			this.CurrentItem = ItemDataManager.Instance.GetItem(itemInfo.ItemCode);

			if (this.CurrentItem == null)
				return;

			this.ShowWindow(true);

			this.InfoItem.SetItem(itemInfo.ItemCode, itemInfo.ItemCount, itemInfo.ItemDBID, costumeGrade);
			this.InfoItem.IsEquip = itemInfo.IsEquip;
			this.InfoItem.E_EquipTarget = itemInfo.E_EquipTarget;

			if (this.buttonDelete != null)
			{
				this.buttonDelete.SetButtonEnable(false);
			}

			if (this.buttonOK != null)
			{
				this.buttonOK.SetItem(E_ButtonMode.Select, this.CurrentItem);
				this.buttonOK.SetButtonEnable(false);
			}

			this.mStatusInfoEquipData.SetFriendItem(this.CurrentItem, costumeOption, false);
		}

		/// <summary>
		/// While shown, the colliders of the visible inventory or storage screen (argument 1) are
		/// disabled so clicks cannot reach it; closing turns them back on.
		/// </summary>
		public override void ShowWindow(bool show)
		{
			this.uiItemInfo.SetActive(show);

			if (UIManagerBase<InventoryUIManager>.IsVisible)
			{
				UIManagerBase<InventoryUIManager>.Instance.colliderEnable(!show, 1);
			}
			else if (UIManagerBase<StorageUIManager>.IsVisible)
			{
				UIManagerBase<StorageUIManager>.Instance.colliderEnable(!show, 1);
			}

			if (UIManagerBase<WeaponShopUIManager>.IsVisible)
			{
				// In the weapon shop, prices are hidden whenever the enchant window is open and
				// shown otherwise.
				if (UIManagerBase<WeaponShopUIManager>.Instance.m_WeaponShopInchantWindow.IsShow)
				{
					this.InfoItem.IsShowPrice = false;
				}
				else
				{
					this.InfoItem.IsShowPrice = true;
				}
			}

			base.ShowWindow(show);
		}

		public override void UpdateData()
		{
		}

		private void onClickedOK(GameObject go)
		{
			switch (this.buttonOK.mButtonMode)
			{
				case E_ButtonMode.Equip:
				{
					ItemData.EquipItem equipItem = this.CurrentItem as ItemData.EquipItem;
					// The source list depends on whether the item is a costume: costumes move from
					// Costume, others from Inven, both into Equip.
					InventoryManager.Instance.MoveItem(this.InfoItem.ItemDBID, equipItem.IsCostume ? Constants.InvenEnum.E_InvenItemMode.Costume : Constants.InvenEnum.E_InvenItemMode.Inven, Constants.InvenEnum.E_InvenItemMode.Equip);
					break;
				}

				case E_ButtonMode.UnEquip:
				{
					ItemData.EquipItem equipItem = this.CurrentItem as ItemData.EquipItem;
					InventoryManager.Instance.MoveItem_UnEquip(this.InfoItem.E_EquipTarget, equipItem.IsCostume);
					break;
				}

				// Keep and GetBack only switch the storage info window's mode; the transfer itself
				// is left to that window.
				case E_ButtonMode.Keep:
					UIManagerBase<StorageUIManager>.Instance.m_StorageInfoWindow.SetModeSetting(StorageInfoWindow.ShowMode.ItemKeep);
					break;
				case E_ButtonMode.GetBack:
					UIManagerBase<StorageUIManager>.Instance.m_StorageInfoWindow.SetModeSetting(StorageInfoWindow.ShowMode.ItemComeBack);
					break;
				case E_ButtonMode.Register:
				{
					// Register and UnRegister act only when the inventory screen is visible;
					// elsewhere the click just closes the popup.
					if (UIManagerBase<InventoryUIManager>.IsVisible)
					{
						InventoryManager.Instance.LinkItem(this.InfoItem.ItemDBID);
					}

					break;
				}

				case E_ButtonMode.UnRegister:
				{
					if (UIManagerBase<InventoryUIManager>.IsVisible)
					{
						InventoryManager.Instance.MoveItem_UnLink(this.InfoItem.E_EquipTarget);
					}

					break;
				}

				case E_ButtonMode.BuyItem:
				{
					// The purchase window takes over while this popup closes below; its cancel
					// path reopens this popup through onPurchaseCancel.
					if (this.purchaseWindow != null)
					{
						this.purchaseWindow.ShowWindow(this.InfoItem);
					}

					break;
				}

				case E_ButtonMode.Enchant:
				{
					// These two item codes show a localized message instead of being registered
					// for enchanting.
					if (this.InfoItem.ItemCode == 316600002 || this.InfoItem.ItemCode == 316600001)
					{
						string message = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A280);
						GlobalMessageBox.Show(message, string.Empty, null, null, null);
					}
					else
					{
						UIManagerBase<WeaponShopUIManager>.Instance.m_WeaponShopInchantWindow.EnchantResiterItem(this.CurrentItem, this.InfoItem.ItemDBID);
					}

					break;
				}

				case E_ButtonMode.BoxOpen:
				case E_ButtonMode.UseItem:
				{
					// BoxOpen and UseItem share the item box window, which gets the item's name
					// and type.
					UIManagerBase<InventoryUIManager>.Instance.m_ItemBoxWindow.SetItem(this.InfoItem, this.CurrentItem.Name, this.CurrentItem.E_Type);
					break;
				}

				case E_ButtonMode.UnSeal:
				{
					// Unsealing goes to the costume shop's window when that screen is visible,
					// otherwise to the inventory's.
					if (UIManagerBase<CostumeShopUIManager>.IsVisible)
					{
						UIManagerBase<CostumeShopUIManager>.Instance.m_ItemUnsealWindow.SetItem(this.InfoItem);
					}
					else
					{
						UIManagerBase<InventoryUIManager>.Instance.m_ItemUnsealWindow.SetItem(this.InfoItem);
					}

					break;
				}

				case E_ButtonMode.ChangeOption:
				{
					UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeStatusChangeWindow.SetItem(this.InfoItem.ItemCode, this.InfoItem.ItemDBID);
					break;
				}

				case E_ButtonMode.Process:
				{
					UIManagerBase<UsableShopUIManager>.Instance.m_UsableShopMakingWindow.RegisterRecipe(this.recipeData, this.clickedInfo);
					break;
				}

				case E_ButtonMode.WeaponUpgrade:
				{
					// WeaponUpgrade passes the displayed item, while CostumeUpgrade below passes
					// the recipe found during the show.
					UIManagerBase<WeaponShopUIManager>.Instance.mWeaponShopUpgradeWindow.UpgradeResiterItem(this.CurrentItem, this.clickedInfo);
					break;
				}

				case E_ButtonMode.CostumeUpgrade:
				{
					UIManagerBase<WeaponShopUIManager>.Instance.mWeaponShopUpgradeWindow.UpgradeResiterItem(this.recipeData, this.clickedInfo);
					break;
				}

				case E_ButtonMode.Select:
				{
					UIManagerBase<WeaponShopUIManager>.Instance.mWeaponShopUpgradeWindow.ResiterIngredient(this.clickedInfo);
					break;
				}

				case E_ButtonMode.SelectCancel:
				{
					UIManagerBase<WeaponShopUIManager>.Instance.mWeaponShopUpgradeWindow.UnResiterIngredient(this.clickedInfo);
					break;
				}
			}

			// The sound follows the mode just handled: equip and unequip have their own effects,
			// all other modes use the default click.
			if (this.buttonOK.mButtonMode == E_ButtonMode.Equip)
			{
				SoundManager.Instance.PlayEffect("Effect/UI/Com_Item_Equipment", 0.0f);
			}
			else if (this.buttonOK.mButtonMode == E_ButtonMode.UnEquip)
			{
				SoundManager.Instance.PlayEffect("Effect/UI/Com_Item_TakeOff", 0.0f);
			}
			else
			{
				SoundManager.Instance.PlayEffect("Effect/UI/button(deny)", 0.0f);
			}

			// The callback runs after the action and is then cleared, making it a one-shot hook.
			if (this.onOK != null)
			{
				this.onOK();
				this.onOK = null;
			}

			// Closing last re-enables the background colliders turned off when the popup opened.
			this.ShowWindow(false);
		}

		private void onClickedCancel(GameObject go)
		{
			SoundManager.Instance.PlayEffect("Effect/UI/button(server)", 0.0f);

			if (this.onCancel != null)
			{
				// Passes CurrentItem, which can be null if no show has set it yet.
				this.onCancel(this.CurrentItem);
			}

			this.ShowWindow(false);
		}

		private void onClickedSell(GameObject go)
		{
			SoundManager.Instance.PlayEffect("Effect/UI/button(deny)", 0.0f);

			// Only signals; the popup remains visible while the sell flow runs elsewhere.
			if (this.onSell != null)
			{
				this.onSell(true);
			}
		}
	}
}
