/*
 * Shows the cash shop's item grid one page at a time. At construction it loads the shop list for
 * every TabMode except None and hooks up slots named Item_01 to Item_12. SetTab picks a list and
 * resets to page 1, and UpdateData fills the slots for the current page. Page arrows come from
 * CashShopWindow's events, which are subscribed only while this window is shown, and clicking a
 * slot opens the item info window in buy mode.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Window
{
    public class CashShopContentWindow : WindowObject
    {
        GameObject uiItem;
        List<InventoryItemInfo> itemList = new List<InventoryItemInfo>();
        /// <summary>
        /// The capacity is one less than the TabMode count because None gets no list.
        /// </summary>
        Dictionary<TabMode, List<ItemData.Item>> shopContentDic = new Dictionary<TabMode, List<ItemData.Item>>(System.Enum.GetValues(typeof(TabMode)).Length - 1);

        TabMode mode = TabMode.None;
        int currentShopPage = 0;
        int maxPage = 0;

        UILabel pageLabel { get { return shopWindow.pageLabel; } }
        /// <summary>
        /// Both properties look up the shop window through the manager each time they are read.
        /// </summary>
        CashShopWindow shopWindow { get { return UIManagerBase<CashShopUIManager>.Instance.m_CashShopWindow; } }

        public CashShopContentWindow(GameObject uiItem)
        {
            this.uiItem = uiItem;
            shopContentDic.Clear();
            foreach (TabMode value in System.Enum.GetValues(typeof(TabMode)))
            {
                if (value == TabMode.None)
                    continue;
                shopContentDic.Add(value, ItemDataManager.Instance.GetShopList((int)value, ItemDataManager.ShopType.CashShop));
            }

            Transform t;

            // A slot with no matching child is skipped, so itemList may hold fewer than twelve
            // entries. The page size follows its count.
            for (int i = 1; i <= 12; i++)
            {
                t = uiItem.transform.FindChild("Item_" + i.ToString("00"));
                if (t != null)
                {
                    itemList.Add(t.gameObject.AddComponent<InventoryItemInfo>());
                    UIEventListener.Get(t.gameObject).onClick = onClickedItem;
                }
            }
        }

        public override void Destroy()
        {
        }

        public override void UpdateData()
        {
            int range;
            for (int i = 0; i < itemList.Count; i++)
            {
                // Page p starts at list index (p - 1) times the slot count. With 12 slots, slot 0
                // on page 2 shows index 12. Slots past the end of the list are disabled.
                range = i + ((currentShopPage - 1) * (itemList.Count));
                if (shopContentDic[mode].Count > range)
                {
                    itemList[i].SetItem(shopContentDic[mode][range].Num, Constants.ItemEnum.E_ITEM_PRICE_TYPE.Cash);
                }
                else
                {
                    itemList[i].IsEnable = false;
                }
            }

            pageLabel.text = currentShopPage + " / " + maxPage;
        }

        public override void ShowWindow(bool show)
        {
            uiItem.SetActive(show);
			
			// Arrow handlers are added on show and removed on hide, so the page arrows act only
			// while the grid is visible.
			if (show) {
				init();
	            shopWindow.onClickedArrowL += this.onClickedShopArrowL;
	            shopWindow.onClickedArrowR += this.onClickedShopArrowR;
			} else {
				shopWindow.onClickedArrowL -= this.onClickedShopArrowL;
	            shopWindow.onClickedArrowR -= this.onClickedShopArrowR;
			}
            
            base.ShowWindow(show);
        }

        private void init()
        {
            // SetTab does nothing when Usable is already the current tab, so reopening keeps the
            // page that was showing.
            SetTab(TabMode.Usable, false);
        }

        private void onClickedShopArrowL(GameObject go)
        {
			// Pages run from 1 to maxPage. A click past either end does nothing.
			if (currentShopPage > 1)
			{
				--currentShopPage;
				UpdateData();
			}
        }

        private void onClickedShopArrowR(GameObject go)
        {
			if (currentShopPage < maxPage)
			{
				++currentShopPage;
				UpdateData();
			}
        }

        private void onClickedItem (GameObject go)
        {
            InventoryItemInfo findedInfo = go.GetComponent<InventoryItemInfo>();
			UIManagerBase<CashShopUIManager>.Instance.m_ItemInfoWindow.ShowWindow(
                E_ButtonMode.BuyItem,
                findedInfo
            );
        }

        public void SetTab(TabMode mode, bool isSound = true)
        {
            // Choosing the current tab again does nothing and keeps the page.
            if (this.mode != mode)
            {
                if (isSound)
                {
                    SoundManager.Instance.PlayEffect("Effect/UI/chat-out", 0);
                }

                this.mode = mode;
                currentShopPage = 1;
                // Ceiling division: 25 items over 12 slots gives (25 + 11) / 12 = 3 pages. An
                // empty list gives 0, which is raised to 1 so the label reads 1 / 1.
                maxPage = (shopContentDic[mode].Count + itemList.Count - 1) / itemList.Count;
                if (maxPage == 0)
                    maxPage = 1;

                UpdateData();
            }
        }

        public enum TabMode
        {
            None = 0,

            // 기능
            Usable = 1,
            Package = 2,


            // VIP
            VIPPackage = 5,

            // 제작아이템
            Fighter = 6,
            Magician = 7,
            Thief = 8,
            Archer = 9,

        }

    }
}
