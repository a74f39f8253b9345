using UnityEngine;
using System.Collections.Generic;

namespace Window
{
	/// <summary>
	/// Twelve-slot paged grid of shop items for the selected tab; every tab's list is loaded once
	/// when the window is built.
	/// </summary>
	public class ArmorShopContentWindow : WindowObject
	{
		/// <summary>
		/// The integer value of each mode is the shop list id passed to GetShopList, so the order
		/// of entries matters.
		/// </summary>
		public enum TabMode
		{
			NONE = 0,
			FighterWeapon1,
			FighterWeapon2,
			FighterArmor1,
			FighterArmor2,
			MagicianWeapon1,
			MagicianWeapon2,
			MagicianArmor,
			ThiefWeapon1,
			ThiefWeapon2,
			ThiefArmor,
			ArcherWeapon1,
			ArcherWeapon2,
			ArcherArmor,
			Ring,
			Earring,
		}

		public TabMode Mode
		{
			get { return this.mode; }
			set
			{
				// Setting the same mode again does nothing, so the page is kept.
				if (this.mode == value)
					return;
	
				this.mode = value;
				currentShopPage = 1;

				this.shopList = this.shopContentDic[this.mode];
				UpdateData();
			}
		}

		private GameObject uiItem;

		private List<InventoryItemInfo> itemList = new List<InventoryItemInfo>();

		private Dictionary<TabMode, List<ItemData.Item>> shopContentDic =
			new Dictionary<TabMode, List<ItemData.Item>>(System.Enum.GetValues(typeof(TabMode)).Length - 1);

		private List<ItemData.Item> shopList;

		private TabMode mode;

		private int currentShopPage = 1;
		private ArmorShopWindow shopWindow;
		private UILabel pageLabel;

		public ArmorShopContentWindow(GameObject uiItem)
		{
			this.uiItem = uiItem;

			this.shopContentDic.Clear();
			foreach (TabMode tabMode in System.Enum.GetValues(typeof(TabMode)))
			{
				if (tabMode == TabMode.NONE)
					continue;
	
				this.shopContentDic.Add(tabMode, ItemDataManager.Instance.GetShopList((int) tabMode, ItemDataManager.ShopType.ArmorShop));
			}
			
			// Slots are found by name Item_01 to Item_12; missing slots are skipped, and the grid
			// then shows fewer items per page while paging still steps by 12.
			for (int i = 1; i <= 12; ++i)
			{
				Transform objTemp = this.uiItem.transform.FindChild("Item_" + string.Format("{0:D2}", i));
				if (objTemp != null)
				{
					this.itemList.Add(objTemp.gameObject.AddComponent<InventoryItemInfo>());
					UIEventListener.Get(objTemp.gameObject).onClick += onClickedItem;
				}
			}
			
			// Reads the manager's ArmorShopWindow, so that window must be built before this one.
			shopWindow = UIManagerBase<ArmorShopUIManager>.Instance.m_ArmorShopWindow;
			pageLabel = shopWindow.pageLabel;
			
			// Only three classes get a starting tab; otherwise mode stays NONE, shopList stays
			// null and UpdateData is never called here.
			switch (SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Class)
			{
				case Constants.ChainComboEnum.E_Class.Fighter:
					Mode = TabMode.FighterWeapon1;
					break;
				
				case Constants.ChainComboEnum.E_Class.Magician:
					Mode = TabMode.MagicianWeapon1;
					break;

				case Constants.ChainComboEnum.E_Class.Thief:
					Mode = TabMode.ThiefWeapon1;
					break;

				default:
					Constants.LogError(new object[] { "정의되지 않은 직업입니다." });
					break;
			}
		}

		public override void Destroy()
		{
		}

		public override void UpdateData()
		{
			for (int i = 0; i < this.itemList.Count; ++i)
			{
				if (this.shopList.Count > i + (this.currentShopPage - 1) * 12)
				{
					this.itemList[i].SetItem(this.shopList[i + (this.currentShopPage - 1) * 12].Num, Constants.ItemEnum.E_ITEM_PRICE_TYPE.Gold);
				}
				else
				{
					this.itemList[i].IsEnable = false;
				}
			}
			
			// Page count rounds up: 25 items give 25/12 + 1 = 3 pages, and an empty list shows "1
			// / 0".
			pageLabel.text = currentShopPage.ToString()+" / "+(this.shopList.Count / 12 + (this.shopList.Count % 12 == 0? 0: 1)).ToString();
		}

		public override void ShowWindow(bool show)
		{
			this.uiItem.SetActive(show);
			if (show)
			{
				currentShopPage = 1;

				// Each show adds the arrow handlers again, so a show must be matched by a hide or
				// a page turn fires more than once.
				shopWindow.onClickedArrowL += this.onClickedShopArrowL;
				shopWindow.onClickedArrowR += this.onClickedShopArrowR;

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
			if (currentShopPage < this.shopList.Count / 12 + (this.shopList.Count % 12 == 0? 0: 1))
			{
				currentShopPage++;
				UpdateData();
			}
		}
		
		private void onClickedItem(GameObject go)
		{
			InventoryItemInfo item = go.GetComponent<InventoryItemInfo>();
			ArmorShopUIManager.Instance.m_ItemInfoWindow.ShowWindow( E_ButtonMode.BuyItem , item);
		}
	}
}
