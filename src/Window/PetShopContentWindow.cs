/*
 * Shows a grid of up to twelve InventoryItemInfo tiles, paged over either the pet shop catalogue
 * or the player's pet inventory, depending on the current tab. SetTab changes the mode, resets to
 * page 1 and calls UpdateContentsList. That method rebuilds the pet list for the mode, computes
 * maxPage and calls UpdateData to fill the tiles and the page label. For each pet, the remark is
 * chosen by asking the matching operation window whether the pet is already in use there, then
 * checking the mode's limit, then the pet's link state. Page arrows arrive as PetShopWindow
 * delegates that are subscribed on show and removed on hide. A tile click opens the info window
 * that fits the mode.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System;

namespace Window
{
    public class PetShopContentWindow : WindowObject
    {
        /// <summary>
        /// The values are cast to and from PetShopTabWindow.E_TabMode as integers, so their order
        /// must stay in step with it. None matches no branch in UpdateData or onClickedItem.
        /// </summary>
        public enum TabMode
        {
            None,
            Shop,
            Upgrade,
            Compose,
            SkillChange,
            Growth,
        }

        /// <summary>
        /// Starts as None, so the first SetTab(Shop) from init always counts as a change.
        /// </summary>
        private TabMode mode;

        private GameObject uiItem;
        /// <summary>
        /// Holds only the Item_NN children that exist. Its Count is the page size used in
        /// UpdateData.
        /// </summary>
        private List<InventoryItemInfo> itemList = new List<InventoryItemInfo>();
        /// <summary>
        /// A 1-based page number, kept within 1..maxPage by UpdateData.
        /// </summary>
        private int currentShopPage;
        private int maxPage;
        private StringBuilder sb = new StringBuilder(8);
        

        /// <summary>
        /// The shop catalogue is loaded once in the constructor. petContentsList is cleared and
        /// rebuilt on every UpdateContentsList.
        /// </summary>
        private List<ItemData.Item> petShopContentsList = new List<ItemData.Item>();
        private List<PetData> petContentsList = new List<PetData>();

        public PetShopContentWindow(GameObject uiItem)
        {
            this.uiItem = uiItem;
            petShopContentsList.AddRange(ItemDataManager.Instance.GetShopList(1, ItemDataManager.ShopType.PetShop));

            // Looks for Item_01 through Item_12. Missing children are skipped, so itemList can
            // hold fewer than twelve tiles. The click handler is assigned rather than added,
            // replacing any earlier one.
            for (int i = 1; i <= 12; i++)
            {
                var trans = uiItem.transform.FindChild("Item_" + i.ToString("00"));
                if (trans != null)
                {
                    itemList.Add(trans.gameObject.AddComponent<InventoryItemInfo>());
                    UIEventListener.Get(trans.gameObject).onClick = onClickedItem;
                }
            }
        }

        /// <summary>
        /// Resolved through the manager on each access instead of being stored.
        /// </summary>
        private PetShopWindow shopWindow { get { return UIManagerBase<PetShopUIManager>.Instance.m_PetShopWindow; } }

        private UILabel pageLabel { get { return shopWindow.pageLabel; } }

        public override void Destroy()
        {
        }

        public override void UpdateData()
        {
            // For example, after the list shrinks from three pages to two while page 3 is shown,
            // the page drops to 2.
            currentShopPage = Mathf.Clamp(currentShopPage, 1, maxPage);
            int index = 0;
            
            for (int i = 0; i < itemList.Count; i++ )
            {
                // Maps a tile to its list position. With twelve tiles, tile 4 on page 3 gives 4 +
                // 2 * 12 = 28.
                index = i + (currentShopPage - 1) * itemList.Count;

                switch (mode)
                {
                    case TabMode.Shop:
                        itemList[i].IsShowPrice = true;
                        // Tiles past the end of the list are disabled instead of being filled.
                        if (index < petShopContentsList.Count)
                        {
                            // Shop tiles show the catalogue item's Num with a cash price and no
                            // remark.
                            itemList[i].SetItem(petShopContentsList[index].Num, Constants.ItemEnum.E_ITEM_PRICE_TYPE.Cash);
                            itemList[i].e_RemarkType = InventoryItemInfo.E_RemarkType.None;
                        }
                        else
                            itemList[i].IsEnable = false;
                        break;

                    case TabMode.Upgrade:
                        itemList[i].IsShowPrice = false;
                        if (index < petContentsList.Count)
                        {
                            itemList[i].SetItem(petContentsList[index].PetID, 1, petContentsList[index].PetDBID);

                            // The remark is picked in priority order. A pet already linked into
                            // the upgrade window is marked Enchanted. Otherwise a PetUpgrade of 5
                            // or more gives EnchantComplete. Otherwise it shows LinkedPet or None.
                            if (UIManagerBase<PetShopUIManager>.Instance.m_PetUpgradeWindow.IsLink(petContentsList[index].PetDBID))
                            {
                                itemList[i].e_RemarkType = InventoryItemInfo.E_RemarkType.Enchanted;
                            }
                            else
                            {
                                if (petContentsList[index].PetUpgrade >= 5)
                                {
                                    itemList[i].e_RemarkType = InventoryItemInfo.E_RemarkType.EnchantComplete;
                                }
                                else
                                {
                                    itemList[i].e_RemarkType = NonCreateSingleton<PetManager>.Instance.IsLinkPet(petContentsList[index].PetDBID) ?
                                                                InventoryItemInfo.E_RemarkType.LinkedPet : InventoryItemInfo.E_RemarkType.None;
                                }
                            }
                        }
                        else
                            itemList[i].IsEnable = false;
                        break;

                    case TabMode.Compose:
                        itemList[i].IsShowPrice = false;
                        if (index < petContentsList.Count)
                        {
                            itemList[i].SetItem(petContentsList[index].PetID, 1, petContentsList[index].PetDBID);

                            // A pet already placed in the compose window takes precedence over the
                            // grade check and the link check.
                            if (UIManagerBase<PetShopUIManager>.Instance.m_PetComposeWindow.IsPetLink(petContentsList[index].PetDBID))
                            {
                                itemList[i].e_RemarkType = InventoryItemInfo.E_RemarkType.Composed;
                            }
                            else
                            {
                                // Grade C or above is marked NotCompose. The compose list itself
                                // is built in UpdateContentsList.
                                if (petContentsList[index].m_PetItem.E_Grade >= Constants.ItemEnum.E_ITEM_GRADE.C)
                                {
                                    itemList[i].e_RemarkType = InventoryItemInfo.E_RemarkType.NotCompose;
                                }
                                else
                                {
                                    itemList[i].e_RemarkType = NonCreateSingleton<PetManager>.Instance.IsLinkPet(petContentsList[index].PetDBID) ?
                                                                InventoryItemInfo.E_RemarkType.LinkedPet : InventoryItemInfo.E_RemarkType.None;
                                }
                            }
                        }
                        else
                            itemList[i].IsEnable = false;
                        break;

                    case TabMode.SkillChange:
                        itemList[i].IsShowPrice = false;
                        if (index < petContentsList.Count)
                        {
                            itemList[i].SetItem(petContentsList[index].PetID, 1, petContentsList[index].PetDBID);

                            // A pet already placed in the skill change window shows the Upgrade
                            // remark. Otherwise it shows its link state.
                            if (UIManagerBase<PetShopUIManager>.Instance.m_PetSkillChangeWindow.IsPetLink(petContentsList[index].PetDBID))
                            {
                                itemList[i].e_RemarkType = InventoryItemInfo.E_RemarkType.Upgrade;
                            }
                            else
                            {
                                itemList[i].e_RemarkType = NonCreateSingleton<PetManager>.Instance.IsLinkPet(petContentsList[index].PetDBID) ?
                                                            InventoryItemInfo.E_RemarkType.LinkedPet : InventoryItemInfo.E_RemarkType.None;
                            }
                        }
                        else
                            itemList[i].IsEnable = false;
                        break;
                    case TabMode.Growth:
                        itemList[i].IsShowPrice = false;
                        if (index < petContentsList.Count)
                        {
                            itemList[i].SetItem(petContentsList[index].PetID, 1, petContentsList[index].PetDBID);

                            // The pet in the growth slot is marked Growth. Otherwise a pet at
                            // level 30 or above is marked NotGrowth. Otherwise it shows its link
                            // state.
                            if (UIManagerBase<PetShopUIManager>.Instance.m_PetGrowthWindow.IsRegisteredPet(petContentsList[index].PetDBID))
                            {
                                itemList[i].e_RemarkType = InventoryItemInfo.E_RemarkType.Growth;
                            }
                            else
                            {
                                if (petContentsList[index].Level >= 30)
                                {
                                    itemList[i].e_RemarkType = InventoryItemInfo.E_RemarkType.NotGrowth;
                                }
                                else
                                {
                                    itemList[i].e_RemarkType = NonCreateSingleton<PetManager>.Instance.IsLinkPet(petContentsList[index].PetDBID) ?
                                                                InventoryItemInfo.E_RemarkType.LinkedPet : InventoryItemInfo.E_RemarkType.None;
                                }
                            }
                        }
                        else
                            itemList[i].IsEnable = false;
                        break;
                    
                }
            }

            // The builder is cleared and reused, producing text such as "2 / 5".
            sb.Length = 0;
            sb.Append(currentShopPage).Append(" / ").Append(maxPage);
            pageLabel.text = sb.ToString();
        }
		
        /// <summary>
        /// The arrow handlers are attached on show and detached on hide, so they are live only
        /// while this window is visible.
        /// </summary>
        public override void ShowWindow(bool show)
        {
            uiItem.SetActive(show);
            if (show)
            {
                init();
				shopWindow.onClickedArrowL += onClickedShopArrowL;
				shopWindow.onClickedArrowR += onClickedShopArrowR;
            }
            else
            {
				shopWindow.onClickedArrowL -= onClickedShopArrowL;
				shopWindow.onClickedArrowR -= onClickedShopArrowR;
            }
            base.ShowWindow(show);
        }

        private void init()
        {
            // No sound is played. If the mode is already Shop when the window is shown again,
            // SetTab changes nothing and the current page and list stay as they were.
            SetTab(TabMode.Shop, false);
        }

        private void onClickedShopArrowL(GameObject go)
        {
            // Left does nothing on page 1, and right does nothing on the last page, so the page
            // never leaves 1..maxPage.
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

        private void onClickedItem(GameObject go)
        {
            // Each clicked tile carries the InventoryItemInfo added in the constructor. Pet modes
            // pass its DB id, and the shop passes the tile itself.
            var temp = go.GetComponent<InventoryItemInfo>();
            switch (mode)
            {
                case TabMode.Shop:
                    UIManagerBase<PetShopUIManager>.Instance.m_ItemInfoWindow.ShowWindow(E_ButtonMode.BuyItem, temp);
                    break;
                case TabMode.Upgrade:
                    UIManagerBase<PetShopUIManager>.Instance.m_PetInfoWindow.ShowWindow(PetInfoWindow.UIType.PetUpgrade, temp.ItemDBID);
                    break;
                case TabMode.Compose:
                    UIManagerBase<PetShopUIManager>.Instance.m_PetInfoWindow.ShowWindow(PetInfoWindow.UIType.PetCompose, temp.ItemDBID);
                    break;
                case TabMode.SkillChange:
                    UIManagerBase<PetShopUIManager>.Instance.m_PetInfoWindow.ShowWindow(PetInfoWindow.UIType.PetSkillChange, temp.ItemDBID);
                    break;
                case TabMode.Growth:
                    // Only the Growth mode passes an extra 0 to the pet info window.
                    UIManagerBase<PetShopUIManager>.Instance.m_PetInfoWindow.ShowWindow(PetInfoWindow.UIType.PetGrowth, temp.ItemDBID, 0);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Selecting the current mode again does nothing. Callers that already play their own
        /// sound, such as init and the tab bar, pass false.
        /// </summary>
        public void SetTab(TabMode mode, bool isSound = true)
        {
            if (this.mode != mode)
            {
                if (isSound) SoundManager.Instance.PlayEffect("Effect/UI/chat-out");
                this.mode = mode;
                currentShopPage = 1;
                UpdateContentsList();
            }
        }

        /// <summary>
        /// In Shop mode, the count comes from the catalogue and petContentsList stays empty. Other
        /// modes copy the pet inventory into it.
        /// </summary>
        public void UpdateContentsList()
        {
            int count = 0;
            petContentsList.Clear();
            switch (mode)
            {
                case TabMode.Shop:
                    count = petShopContentsList.Count;
                    break;
                case TabMode.Upgrade:
                    petContentsList.AddRange(NonCreateSingleton<PetManager>.Instance.GetPetInvenList());
                    count = petContentsList.Count;
                    break;
                case TabMode.Compose:
                    var grade = UIManagerBase<PetShopUIManager>.Instance.m_PetComposeWindow.GetPetGradeInfo();
                    // A NONE grade from the compose window turns off the grade filter. Otherwise
                    // only an exact grade match passes. Either way, a pet must also be at level 30
                    // with PetUpgrade 5 to be listed.
                    var isNoneGrade = grade == Constants.ItemEnum.E_ITEM_GRADE.NONE;
                    petContentsList.AddRange(NonCreateSingleton<PetManager>.Instance.GetPetInvenList().FindAll(
                        (a) =>
                        {
                            var result = isNoneGrade || (a.m_PetItem != null && a.m_PetItem.E_Grade == grade);
                            return result && a.Level == 30 && a.PetUpgrade == 5;
                        }));
                    count = petContentsList.Count;
                    break;
                case TabMode.SkillChange:
                    petContentsList.AddRange(NonCreateSingleton<PetManager>.Instance.GetPetInvenList());
                    count = petContentsList.Count;
                    break;
                case TabMode.Growth:
                    petContentsList.AddRange(NonCreateSingleton<PetManager>.Instance.GetPetInvenList());
                    count = petContentsList.Count;
                    break;
                default:
                    break;
            }

            // Ceiling division by twelve. For example, 25 items give (25 + 11) / 12 = 3 pages. An
            // empty list gives 0, which is raised to 1 page.
            int pageSize = (count + 12 - 1) / 12;
            maxPage = pageSize == 0 ? 1 : pageSize;
            UpdateData();
        }
    }
}
