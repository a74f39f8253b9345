/*
 * Fills a grid of item slots in the weapon shop panel, and the selected tab decides what the slots
 * show and what a click does. SetTab records the tab and resets to page 1. UpdateWithContentsList
 * then has setMaxPage rebuild that tab's list and count pages, and UpdateData writes the current
 * page into the slots and the label. The stone shop and costume-upgrade lists are built once in
 * the constructor, while the other tabs refilter saved inventory on every rebuild. The shared
 * arrow callbacks are claimed on show and released on hide.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Text;

namespace Window
{
    public class WeaponShopContentWindow : WindowObject
    {
        GameObject uiItem;
        List<InventoryItemInfo> itemList = new List<InventoryItemInfo>();
        private int currentShopPage;
        private int maxPage;
        /// <summary>
        /// Reused for the page label, so each redraw clears and refills one builder.
        /// </summary>
        StringBuilder sb = new StringBuilder(8);

        /// <summary>
        /// Looked up through the UI manager on every access rather than cached.
        /// </summary>
        private WeaponShopWindow shopWindow
        {
            get
            {
                return UIManagerBase<WeaponShopUIManager>.Instance.m_WeaponShopWindow;
            }
        }

        /// <summary>
        /// Filled once in the constructor and shown only by the StoneShop tab.
        /// </summary>
        private List<ItemData.Item> stoneShopContentsList = new List<ItemData.Item>();
        /// <summary>
        /// Rebuilt by setMaxPage for the inventory-based tabs and left empty for StoneShop and
        /// UpgradeCostume.
        /// </summary>
        private List<UserItemData> contentsList = new List<UserItemData>();
        /// <summary>
        /// Costume upgrade recipes for the player's class, filled once in the constructor.
        /// </summary>
        private List<ItemData.IEntity> upgradeCostumeContentsList = new List<ItemData.IEntity>();

        public enum TabMode
        {
            None,
            ItemEnchant,
            StoneShop,
            UpgradeWeapon,
            UpgradeCostume,
            SelectCostume,
        }
        /// <summary>
        /// init sets this to None before choosing a tab, so SetTab's change check passes each time
        /// the window opens.
        /// </summary>
        private TabMode mode;

        UILabel pageLabel
        {
            get
            {
                return shopWindow.pageLabel;
            }
        }

        public WeaponShopContentWindow(GameObject uiItem)
        {
            this.uiItem = uiItem;
            stoneShopContentsList.AddRange(ItemDataManager.Instance.GetShopList(1, ItemDataManager.ShopType.WeaponShop));
            // Keeps entries from recipe list 51 that are RecipeData whose result item exists and
            // has the player character's class; the class is read once here, so later class
            // changes are not reflected.
            upgradeCostumeContentsList.AddRange(RecipeDataManager.Instance.GetRecipeList(51).FindAll(a =>
            {
                var data = a as RecipeData;
                if(data != null)
                {
                    var item = ItemDataManager.Instance.GetItem(data.ResultID);
                    if(item != null)
                    {
                        return (int)item.E_Class == (int)SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Class;
                    }
                    
                }
                return false;
            }));

            Transform itemTransform;
            // Slots Item_01 through Item_12 are optional and absent ones are skipped, so itemList
            // can hold fewer than twelve entries; its order sets the index order used by
            // UpdateData.
            for (int i = 1; i <= 12; i++)
            {
                itemTransform = uiItem.transform.FindChild("Item_" + i.ToString("00"));
                if (itemTransform != null)
                {
                    itemList.Add(itemTransform.gameObject.AddComponent<InventoryItemInfo>());
                    UIEventListener.Get(itemTransform.gameObject).onClick += onClickedItem;
                }
            }
            TutorialManager.Instance.ShowTutorial(Constants.TutorialEnum.TutorialEnchant);
        }

        public override void Destroy()
        {
        }

        public override void ShowWindow(bool show)
        {
            uiItem.SetActive(show);
            if (show)
            {
                init();
                // Plain assignment replaces any handlers already on the shared arrows, so only
                // this panel pages while it is shown.
                shopWindow.onClickedArrowL = onClickedShopArrowL;
                shopWindow.onClickedArrowR = onClickedShopArrowR;
            }
            else
            {
                // Hiding unhooks these handlers so the arrows stop paging this panel.
                shopWindow.onClickedArrowL -= onClickedShopArrowL;
                shopWindow.onClickedArrowR -= onClickedShopArrowR;

            }
            base.ShowWindow(show);
        }

        private void init()
        {
            mode = TabMode.None;
            SetTab(TabMode.ItemEnchant, false);
        }

        public override void UpdateData()
        {
            // Slot i on page p shows entry i + (p-1) times the slot count; with 12 slots, slot 3
            // on page 2 shows entry 15.
            int dataIndex = 0;
            for (int i = 0; i < itemList.Count; i++)
            {
                dataIndex = i + (currentShopPage - 1) * itemList.Count;
                switch (mode)
                {
                    case TabMode.StoneShop:
                        itemList[i].IsShowPrice = true;
                        if (dataIndex < stoneShopContentsList.Count)
                        {
                            itemList[i].SetItem(stoneShopContentsList[dataIndex].Num, Constants.ItemEnum.E_ITEM_PRICE_TYPE.Cash);
                            itemList[i].e_RemarkType = InventoryItemInfo.E_RemarkType.None;
                            itemList[i].IsDisable = false;
                        }
                        else
                        {
                            // Slots past the end of the data are disabled, which is how a short
                            // last page shows empty cells.
                            itemList[i].IsEnable = false;
                        }
                        break;
                    case TabMode.ItemEnchant:
                        itemList[i].IsShowPrice = false;
                        if (dataIndex < contentsList.Count)
                        {
                            itemList[i].SetItem(contentsList[dataIndex].ItemCode, contentsList[dataIndex].ItemCount, contentsList[dataIndex].ItemDBID);
                            // The item currently chosen in the enchant window is marked Enchanted
                            // first; otherwise an Enhance above 9, so 10 or more, marks it
                            // EnchantComplete.
                            if (itemList[i].ItemDBID == UIManagerBase<WeaponShopUIManager>.Instance.m_WeaponShopInchantWindow.CurrentItemDBID)
                            {
                                itemList[i].e_RemarkType = InventoryItemInfo.E_RemarkType.Enchanted;
                            }
                            else if(contentsList[dataIndex].GetItemData.Enhance > 9)
                            {
                                itemList[i].e_RemarkType = InventoryItemInfo.E_RemarkType.EnchantComplete;
                            }
                            else
                            {
                                itemList[i].e_RemarkType = InventoryItemInfo.E_RemarkType.None;
                            }
                        }
                        else
                        {
                            itemList[i].IsEnable = false;
                        }
                        break;
                    case TabMode.UpgradeWeapon:
                        itemList[i].IsShowPrice = false;
                        if(dataIndex < contentsList.Count)
                        {
                            itemList[i].SetItem(contentsList[dataIndex].ItemCode, contentsList[dataIndex].ItemCount, contentsList[dataIndex].ItemDBID, Constants.ItemEnum.E_ITEM_PRICE_TYPE.NONE);
                        }
                        else
                        {
                            itemList[i].IsEnable = false;
                        }
                        break;
                    case TabMode.UpgradeCostume:
                        itemList[i].IsShowPrice = false;
                        if(dataIndex < upgradeCostumeContentsList.Count)
                        {
                            // Costume upgrade slots show a recipe by its RecipeID with the Recipe
                            // price type rather than an inventory item.
                            itemList[i].SetItem((int)(upgradeCostumeContentsList[dataIndex] as RecipeData).RecipeID, Constants.ItemEnum.E_ITEM_PRICE_TYPE.Recipe);
                        }
                        else
                        {
                            itemList[i].IsEnable = false;
                        }
                        break;
                    case TabMode.SelectCostume:
                        itemList[i].IsShowPrice = false;
                        if(dataIndex < contentsList.Count)
                        {
                            itemList[i].SetItem(contentsList[dataIndex].ItemCode, contentsList[dataIndex].ItemCount, contentsList[dataIndex].ItemDBID, Constants.ItemEnum.E_ITEM_PRICE_TYPE.NONE);
                            // Costumes already picked in the upgrade window are marked
                            // UpgradeReady.
                            if(UIManagerBase<WeaponShopUIManager>.Instance.mWeaponShopUpgradeWindow.IsSelectedCostume(itemList[i].ItemDBID) == true)
                            {
                                itemList[i].e_RemarkType = InventoryItemInfo.E_RemarkType.UpgradeReady;
                            }
                            else
                            {
                                itemList[i].e_RemarkType = InventoryItemInfo.E_RemarkType.None;
                            }
                        }
                        else
                        {
                            itemList[i].IsEnable = false;
                        }
                        break;
                }
            }
            sb.Length = 0;
            // For example, page 2 of 3 gives the text 2 / 3.
            sb.Append(currentShopPage).Append(" / ").Append(maxPage);
            pageLabel.text = sb.ToString();
        }

        private void onClickedShopArrowL(GameObject go)
        {
            // The arrows keep the page within 1..maxPage and redraw only when it actually changes.
            if (currentShopPage > 1)
            {
                currentShopPage--;
                UpdateData();
            }
        }
        private void onClickedShopArrowR(GameObject go)
        {
            if (currentShopPage < maxPage)
            {
                currentShopPage++;
                UpdateData();
            }
        }
        private void onClickedItem(GameObject go)
        {
            InventoryItemInfo iItem = go.GetComponent<InventoryItemInfo>();
            // The info window opens with a button mode matching the tab, and in None no window
            // opens.
            switch (mode)
            {
                case TabMode.StoneShop:
                    UIManagerBase<WeaponShopUIManager>.Instance.m_ItemInfoWindow.ShowWindow(E_ButtonMode.BuyItem, iItem);
                    break;
                case TabMode.ItemEnchant:
                    UIManagerBase<WeaponShopUIManager>.Instance.m_ItemInfoWindow.ShowWindow(E_ButtonMode.Enchant, iItem);
                    break;
                case TabMode.UpgradeWeapon:
                    UIManagerBase<WeaponShopUIManager>.Instance.m_ItemInfoWindow.ShowWindow(E_ButtonMode.WeaponUpgrade, iItem);
                    break;
                case TabMode.UpgradeCostume:
                    UIManagerBase<WeaponShopUIManager>.Instance.m_ItemInfoWindow.ShowWindow(E_ButtonMode.CostumeUpgrade, iItem);
                    break;
                case TabMode.SelectCostume:
                    UIManagerBase<WeaponShopUIManager>.Instance.m_ItemInfoWindow.ShowWindow(E_ButtonMode.Select, iItem);
                    break;
            }
        }

        public void SetTab(TabMode mode, bool isSound = true)
        {
            // Reselecting the current tab does nothing, so it neither replays the sound nor resets
            // the page.
            if(this.mode != mode)
            {
                if(isSound == true)
                {
                    SoundManager.Instance.PlayEffect("Effect/UI/chat-out");
                }

                // The upgrade window resets when moving from UpgradeWeapon to UpgradeCostume, or
                // from UpgradeCostume or SelectCostume to UpgradeWeapon; switching between
                // UpgradeCostume and SelectCostume keeps its selection.
                if(this.mode == TabMode.UpgradeWeapon && mode == TabMode.UpgradeCostume
                || (this.mode == TabMode.UpgradeCostume || this.mode == TabMode.SelectCostume) && mode == TabMode.UpgradeWeapon)
                {
                    UIManagerBase<WeaponShopUIManager>.Instance.mWeaponShopUpgradeWindow.Init();
                }
                this.mode = mode;
                currentShopPage = 1;
                UpdateWithContentsList();
            }
        }
        /// <summary>
        /// Rebuilds the list and page count, then redraws, without resetting currentShopPage.
        /// </summary>
        public void UpdateWithContentsList()
        {
            setMaxPage();
            UpdateData();
        }
        /// <summary>
        /// Besides counting pages, this refills contentsList for the current tab, so it must run
        /// before UpdateData whenever the tab changes.
        /// </summary>
        private void setMaxPage()
        {
            int dataCount = 0;
            contentsList.Clear();
            switch (mode)
            {
                case TabMode.StoneShop:
                    dataCount = stoneShopContentsList.Count;
                    break;
                case TabMode.ItemEnchant:
                    // The enchant tab lists inventory items whose data allows plus enhancement.
                    contentsList.AddRange(SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.ItemList.FindAll(a =>
                    {
                        return a.GetItemData.PlusPossible == true;
                    }));
                    dataCount = contentsList.Count;
                    break;
                case TabMode.UpgradeWeapon:
                    // The weapon upgrade tab lists equipment items with an upgrade recipe ID above
                    // zero; other item kinds fail the cast and are dropped.
                    contentsList.AddRange(SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.ItemList.FindAll(a =>
                    {
                        var item = a.GetItemData as ItemData.EquipItem;
                        return item != null && item.UpgradeRecipeID > 0;
                    }));
                    dataCount = contentsList.Count;
                    break;
                case TabMode.UpgradeCostume:
                    dataCount = upgradeCostumeContentsList.Count;
                    break;
                case TabMode.SelectCostume:
                    CostumeOption.E_CostumeGrade costumeGrade = CostumeOption.E_CostumeGrade.NONE;
                    CostumeOption.E_CostumeGrade currentCostumeGrade = UIManagerBase<WeaponShopUIManager>.Instance.mWeaponShopUpgradeWindow.CurrentCostumeGrade;
                    contentsList.AddRange(SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.CostumeItemList.FindAll(a =>
                    {
                        // costumeGrade is shared across filter calls and is overwritten by each
                        // GetCostumeGrade before the comparison.
                        SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.GetCostumeGrade(a.ItemDBID, out costumeGrade);
                        return costumeGrade == currentCostumeGrade;
                    }));
                    dataCount = contentsList.Count;
                    break;
            }
            // Ceiling division by twelve: 25 entries give (25+11)/12 = 3 pages, and 0 entries give
            // 0, which is raised to 1 so the label reads 1 / 1.
            int maxPage = (dataCount + 12 - 1) / 12;
            this.maxPage = (maxPage == 0 ? 1 : maxPage);
        }
    }
}
