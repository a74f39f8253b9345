/*
 * Shows one tab's shop items twelve to a page in the Item_01 to Item_12 slots. Each tab's list is
 * built once in the constructor; Mode picks a list and resets to page 1, and UpdateData fills the
 * slots and the page label borrowed from AccessoryShopWindow. While shown, the window installs the
 * handlers for that window's arrows to turn pages, and a slot click opens the item info window in
 * buy mode.
 */
using System;
using System.Collections.Generic;
using ItemData;
using UnityEngine;

namespace Window
{
	public class AccessoryShopContentWindow : WindowObject
	{
		public enum TabMode
		{
			NONE = 0,
			Ring = 1,
			Earring = 2,
			Ingredient = 3,
		}

		private GameObject uiItem;

		private List<Item> shopList;

		private TabMode mode;

		private List<InventoryItemInfo> itemList = new List<InventoryItemInfo>();

		private int currentShopPage = 1;

		private AccessoryShopWindow shopWindow;

		private UILabel pageLabel;

		/// <summary>
		/// Capacity is the TabMode count minus NONE: one list for each real tab.
		/// </summary>
		private Dictionary<TabMode, List<Item>> shopContentDic = new Dictionary<TabMode, List<Item>>(Enum.GetValues(typeof(TabMode)).Length - 1);

		public TabMode Mode
		{
			get
			{
				return mode;
			}
			set
			{
				mode = value;
				currentShopPage = 1;
				// Only Ring, Earring and Ingredient have lists, so Mode must be one of them.
				shopList = shopContentDic[mode];
				UpdateData();
			}
		}

		public AccessoryShopContentWindow(GameObject uiItem)
		{
			this.uiItem = uiItem;
			shopContentDic.Clear();
			// Each tab's list is the armor shop's list of its kind: its rings (14) and earrings (15), then
			// the ingredients (16).
			foreach (TabMode tabMode in Enum.GetValues(typeof(TabMode)))
			{
				if (tabMode != TabMode.NONE)
				{
					shopContentDic.Add(tabMode, ItemDataManager.Instance.GetShopList((int)ArmorShopContentWindow.TabMode.Ring - 1 + (int)tabMode, ItemDataManager.ShopType.ArmorShop));
				}
			}
			for (int i = 1; i <= 12; i++)
			{
				Transform transform = uiItem.transform.FindChild("Item_" + string.Format("{0:D2}", i));
				if (transform != null)
				{
					itemList.Add(transform.gameObject.AddComponent<InventoryItemInfo>());
					UIEventListener.Get(transform.gameObject).onClick += this.onClickedItem;
				}
			}
			shopWindow = UIManagerBase<AccessoryShopUIManager>.Instance.m_AccessoryShopWindow;
			pageLabel = shopWindow.pageLabel;
			// Set last because UpdateData needs the slots, shopWindow and pageLabel already in
			// place.
			Mode = TabMode.Ring;
		}

		public override void Destroy()
		{
		}

		public override void UpdateData()
		{
			for (int i = 0; i < itemList.Count; i++)
			{
				// Slot i shows list index i + (page - 1) * 12, so the first slot on page 2 shows
				// index 12; slots past the end of the list are disabled.
				if (shopList.Count > i + (currentShopPage - 1) * 12)
				{
					itemList[i].SetItem(shopList[i + (currentShopPage - 1) * 12].Num, Constants.ItemEnum.E_ITEM_PRICE_TYPE.Gold);
				}
				else
				{
					itemList[i].IsEnable = false;
				}
			}
			// The page total rounds up: 25 items give 2 + 1 = 3, shown as "1 / 3". An empty list
			// disables every slot and gives a total of 0.
			pageLabel.text = currentShopPage + " / " + (shopList.Count / 12 + ((shopList.Count % 12 != 0) ? 1 : 0));
		}

		public override void ShowWindow(bool show)
		{
			uiItem.SetActive(show);
			if (show)
			{
				currentShopPage = 1;
				// Plain assignment replaces any handler already set on the arrows.
				shopWindow.onClickedArrowL = this.onClickedShopArrowL;
				shopWindow.onClickedArrowR = this.onClickedShopArrowR;
			}
			else
			{
				shopWindow.onClickedArrowL -= this.onClickedShopArrowL;
				shopWindow.onClickedArrowR -= this.onClickedShopArrowR;
			}
			base.ShowWindow(show);
		}

		private void onClickedShopArrowL(GameObject go)
		{
			if (currentShopPage > 1)
			{
				currentShopPage--;
				UpdateData();
			}
		}

		private void onClickedShopArrowR(GameObject go)
		{
			if (currentShopPage < shopList.Count / 12 + ((shopList.Count % 12 != 0) ? 1 : 0))
			{
				currentShopPage++;
				UpdateData();
			}
		}

		private void onClickedItem(GameObject go)
		{
			InventoryItemInfo component = go.GetComponent<InventoryItemInfo>();
			UIManagerBase<AccessoryShopUIManager>.Instance.m_ItemInfoWindow.ShowWindow(E_ButtonMode.BuyItem, component);
		}
	}
}
