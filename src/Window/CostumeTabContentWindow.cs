/*
 * Drives a paged grid of up to twelve item slots in the costume shop, filling each slot from a
 * shop catalogue, the player's costume inventory or a separate grade list. The constructor copies
 * seven catalogues, wires the slot objects and sets the Mode property, which picks the source
 * list, resets paging and calls UpdateData. UpdateData chooses what to show from the shop tab
 * window's TabState, not from Mode, so both must agree for the right list to appear. The page
 * arrows, wired in ShowWindow, move currentShopPage within maxCostumeCount and refill the grid,
 * and slot clicks open the item info window or a preview.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Window
{
    /// <summary>
    /// One instance owns the slot components it attaches in its constructor and keeps page state
    /// across refreshes.
    /// </summary>
    public class CostumeTabContentWindow : WindowObject
    {
        /// <summary>
        /// The values from Weapon to Dye select a shop catalogue in the Mode setter; Compose and
        /// OutfitChange read the player's costumes instead; ChangeOption changes only how the page
        /// count is computed.
        /// </summary>
        public enum TabMode
        {
            NONE = 0,
            Weapon,
            Helmet,
            Armor,
            BackPack,
            Face,
            Hair,
            Dye,
            ChangeOption,
            Compose,
            OutfitChange
        }


        public InventoryItemInfo infoItem;
        /// <summary>
        /// Points at one of the shopContentList entries rather than a copy, chosen by the Mode
        /// setter; it is not reassigned for ChangeOption, Compose or OutfitChange, so it keeps the
        /// last catalogue.
        /// </summary>
        private List<ItemData.Item> shopList;
        private UILabel pageLabel;
        private CostumeShopWindow shopWindow;
        /// <summary>
        /// Filled once in the constructor in the order Item_01 to Item_12; a slot's position here
        /// is its offset within a page.
        /// </summary>
        public List<InventoryItemInfo> itemList = new List<InventoryItemInfo>();
        private CostumeTabContentWindow.TabMode mode;
        /// <summary>
        /// One-based page index; the first slot of a page maps to list index (currentShopPage - 1)
        /// times the slot count.
        /// </summary>
        private int currentShopPage = 1;
        /// <summary>
        /// Number of pages shown after the slash in the page label and the upper bound for the
        /// right arrow.
        /// </summary>
        private int maxCostumeCount = 1;
        private GameObject uiItem;

        /// <summary>
        /// Seven catalogues, indexed 0 to 6 to match the Mode setter's switch; the capacity only
        /// presizes the outer list.
        /// </summary>
        private List<List<ItemData.Item>> shopContentList = new List<List<ItemData.Item>>(7);
        /// <summary>
        /// Refilled from the player's costume list when Mode becomes Compose or OutfitChange;
        /// exposed through CurGradeItemList, so callers share this same instance.
        /// </summary>
        private List<UserItemData> curGradeItemList = new List<UserItemData>();

        public CostumeTabContentWindow(GameObject uiItem)
        {
            this.uiItem = uiItem;
            // Each catalogue is copied into a new list, so shopList holds a snapshot taken at
            // construction; entries 0 to 3 use shop ids 1 to 4, entries 4 and 5 come from the face
            // and hair lists, and entry 6 uses shop id 7.
            shopContentList.Add(new List<ItemData.Item>(ItemDataManager.Instance.GetShopList
                (1, ItemDataManager.ShopType.CostumeShop)));
            shopContentList.Add(new List<ItemData.Item>(ItemDataManager.Instance.GetShopList
                (2, ItemDataManager.ShopType.CostumeShop)));
            shopContentList.Add(new List<ItemData.Item>(ItemDataManager.Instance.GetShopList
                (3, ItemDataManager.ShopType.CostumeShop)));
            shopContentList.Add(new List<ItemData.Item>(ItemDataManager.Instance.GetShopList
                (4, ItemDataManager.ShopType.CostumeShop)));
            shopContentList.Add(new List<ItemData.Item>(ItemDataManager.Instance.GetCostumeShopFaceList));
            shopContentList.Add(new List<ItemData.Item>(ItemDataManager.Instance.GetCostumeShopHairList));
            shopContentList.Add(new List<ItemData.Item>(ItemDataManager.Instance.GetShopList
                (7, ItemDataManager.ShopType.CostumeShop)));

            // Looks for children named Item_01 through Item_12, e.g. i = 3 formats as Item_03; a
            // missing child is skipped, so itemList can hold fewer than twelve slots.
            for (int i = 1; i <= 12; i++)
            {
                Transform IcoTr = uiItem.transform.FindChild("Item_" + string.Format("{0:D2}", i));
                if (IcoTr != null)
                {
                    // AddComponent attaches a new InventoryItemInfo to each slot object, so
                    // building a second window over the same UI object would stack a second
                    // component on each slot.
                    itemList.Add(IcoTr.gameObject.AddComponent<InventoryItemInfo>());
                    UIEventListener.Get(IcoTr.gameObject).onClick = onClickedItem;
                }
            }

            // The shop window and its page label must already exist on the manager singleton when
            // this constructor runs.
            shopWindow = UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeShopWindow;
            pageLabel = shopWindow.pageLabel;

            // mode starts at NONE, so this assignment passes the equality check in the setter and
            // runs the full setup, including the first UpdateData.
            Mode = TabMode.Weapon;
        }

        /// <summary> 상점 캐릭터 인벤토리 모드 </summary>
        public CostumeTabContentWindow.TabMode Mode
        {
            get { return mode; }
            set
            {
                // Setting the same mode again does nothing, so the page is not reset and the grid
                // is not refilled; call UpdateData directly to refresh.
                if (mode == value)
                    return;

                mode = value;
                // Every mode change starts from page 1 before the page count is recomputed.
                currentShopPage = 1;
                // ChangeOption and NONE have no case here, so shopList keeps its previous
                // catalogue.
                switch (mode)
                {
                    case CostumeTabContentWindow.TabMode.Weapon:
                        shopList = shopContentList[0];
                        break;
                    case CostumeTabContentWindow.TabMode.Helmet:
                        shopList = shopContentList[1];
                        break;
                    case CostumeTabContentWindow.TabMode.Armor:
                        shopList = shopContentList[2];
                        break;
                    case CostumeTabContentWindow.TabMode.BackPack:
                        shopList = shopContentList[3];
                        break;
                    case CostumeTabContentWindow.TabMode.Face:
                        shopList = shopContentList[4];
                        break;
                    case CostumeTabContentWindow.TabMode.Hair:
                        shopList = shopContentList[5];
                        break;
                    case CostumeTabContentWindow.TabMode.Dye:
                        shopList = shopContentList[6];
                        break;
                    // Both modes load the whole costume inventory into the shared grade list,
                    // replacing its previous content.
                    case CostumeTabContentWindow.TabMode.Compose:
                    case CostumeTabContentWindow.TabMode.OutfitChange:
                        CurGradeItemList.Clear();
                        CurGradeItemList.AddRange(SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.CostumeItemList);
                        break;
                }

                // Page count uses ceiling division by 12: 25 costumes give (25 + 11) / 12 = 3
                // pages; 0 costumes give 0, and because 0 % 12 is 0 the next step raises it to 1,
                // as it does for any count that is a multiple of 12 pages.
                if (mode == CostumeTabContentWindow.TabMode.ChangeOption)
                {
                    maxCostumeCount = (SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.CostumeItemList.Count 
                        + 12 - 1) / 12;
                    if (maxCostumeCount % 12 == 0)
                    {
                        maxCostumeCount = Mathf.Clamp(maxCostumeCount + 1, 1, int.MaxValue);
                    }
                }
                else if (mode == CostumeTabContentWindow.TabMode.Compose || mode == CostumeTabContentWindow.TabMode.OutfitChange)
                {
                    ResetComposePage();
                }
                else
                {
                    // Catalogue modes use the same ceiling division without the adjustment, so an
                    // empty catalogue leaves maxCostumeCount at 0 and the label reads 1 / 0.
                    maxCostumeCount = (shopList.Count + 12 - 1) / 12;
                }

                // Runs after the source list, page and page count are set, since UpdateData reads
                // all three.
                UpdateData();
            }
        }

        /// <summary>
        /// Returns the live list rather than a copy; anyone changing it should call
        /// ResetComposePage and UpdateData so the page count and slots follow.
        /// </summary>
        public List<UserItemData> CurGradeItemList
        {
            get { return curGradeItemList; }
        }

        
        public override void Destroy()
        {
        }

        /// <summary>
        /// Only the shown window owns the shop window's arrow callbacks: showing assigns them with
        /// =, replacing whatever was there, and hiding removes these two handlers.
        /// </summary>
        public override void ShowWindow(bool show)
        {
            uiItem.SetActive(show);

            if (show)
            {
                // The page returns to 1 on every show, but the slots are not refilled in this
                // method.
                currentShopPage = 1;

                shopWindow.onClickedArrowL = onClickedShopArrowL;
                shopWindow.onClickedArrowR = onClickedShopArrowR;
            }
            else
            {
                shopWindow.onClickedArrowL -= onClickedShopArrowL;
                shopWindow.onClickedArrowR -= onClickedShopArrowR;
            }

            base.ShowWindow(show);
        }

        /// <summary>
        /// Fills each slot for the current page, then writes the page label; slots past the end of
        /// the active list are disabled rather than cleared.
        /// </summary>
        public override void UpdateData()
        {
            // Declared once for all slots and reassigned only in the branches below, so it can
            // carry a value from one slot to the next.
            bool isCheckHair = false;
            int itemIndex = 0;
            for (int i = 0; i < itemList.Count; i++)
            {
                // E.g. page 2 with twelve slots: slot 0 reads index 12 and slot 11 reads index 23.
                itemIndex = i + (currentShopPage - 1) * itemList.Count;
                // The data source comes from the tab window's state: Costume and Beauty read
                // shopList, OptionChange reads the inventory directly, Compose and OutfitChange
                // read CurGradeItemList.
                switch (UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeShopTabWindow.TabState)
                {
                    case CostumeShopTabWindow.kTabState.Costume:

                        if (shopList.Count > itemIndex)
                        {
                            // Shop slots are set by catalogue item number only, clear any remark
                            // and show a price.
                            itemList[i].SetItem(shopList[itemIndex].Num);
                            itemList[i].e_RemarkType = InventoryItemInfo.E_RemarkType.None;
                            itemList[i].IsShowPrice = true;
                        }
                        else
                        {
                            itemList[i].IsEnable = false;
                        }

                        // Called inside the loop, so the preview marker is recalculated once per
                        // slot; the final call sees every slot already filled.
                        UpdatePreview();

                        break;

                    case CostumeShopTabWindow.kTabState.Beauty:

                        if (shopList.Count > itemIndex)
                        {
                            itemList[i].SetItem(shopList[itemIndex].Num);

                            // Dye slots are compared with the player's hair colour only while no
                            // hair is previewed; otherwise the flag is left as it was.
                            if (mode == CostumeTabContentWindow.TabMode.Dye)
                            {
                                if(UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeshopEquipWindow.GetPreviewEquipData[CostumeShopUIManager.CostumeShopEquipTarget.BeautyHair].ItemCode == 0)
                                {
                                    ItemData.BeautyItem beautyItem = ItemDataManager.Instance.GetItem(itemList[i].ItemCode) as ItemData.BeautyItem;
                                    if (beautyItem == null)
                                        isCheckHair = false;
                                    else isCheckHair =  beautyItem.HairColor == SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.HairColor;
                                }
                            }
                            else
                            {
                                // Face and hair slots are marked Used when their item code equals
                                // the player's current face or hair code.
                                if (itemList[i].ItemCode == SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Face)
                                    isCheckHair = true;
                                else if (itemList[i].ItemCode == SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Hair)
                                    isCheckHair = true;
                                else isCheckHair = false;
                            }

                            if (isCheckHair)
                            {
                                itemList[i].e_RemarkType = InventoryItemInfo.E_RemarkType.Used;
                            }
                            else
                                itemList[i].e_RemarkType = InventoryItemInfo.E_RemarkType.None;
                            
                            itemList[i].IsShowPrice = true;
                        }
                        else
                        {
                            itemList[i].IsEnable = false;
                        }

                        UpdatePreview();

                        break;

                    // Lists the player's costumes with their database ids so later actions act on
                    // a specific owned item.
                    case CostumeShopTabWindow.kTabState.OptionChange:

                        if (SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.CostumeItemList.Count > itemIndex)
                        {
                            itemList[i].SetItem(SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.CostumeItemList[itemIndex].ItemCode,
                                1, SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.CostumeItemList[itemIndex].ItemDBID);

                            // Sealed takes precedence; an unsealed Grade1 costume is marked as not
                            // eligible for option change.
                            if (SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.IsCostumeSealed(itemList[i].ItemDBID))
                                itemList[i].e_RemarkType = InventoryItemInfo.E_RemarkType.Sealed;
                            else
                            {
                                CostumeOption.E_CostumeGrade grade;
                                SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.GetCostumeGrade(itemList[i].ItemDBID, out grade);
                                if (grade == CostumeOption.E_CostumeGrade.Grade1)
                                    itemList[i].e_RemarkType = InventoryItemInfo.E_RemarkType.NotChangeOption;
                                else itemList[i].e_RemarkType = InventoryItemInfo.E_RemarkType.None;
                            }
                            itemList[i].IsShowPrice = false;
                        }
                        else
                        {
                            itemList[i].IsEnable = false;
                        }
                        break;

                    // Remarks are checked in order and the first match wins: not a costume or
                    // Grade5 and above, then not registrable in the compose window, then sealed;
                    // e.g. a sealed Grade5 costume shows NotCompose.
                    case CostumeShopTabWindow.kTabState.Compose:

                        if (CurGradeItemList.Count > itemIndex)
                        {
                            itemList[i].SetItem(CurGradeItemList[itemIndex].ItemCode, 1, CurGradeItemList[itemIndex].ItemDBID);

                            // The grade starts at NONE in case GetCostumeGrade leaves it
                            // unchanged.
                            CostumeOption.E_CostumeGrade grade = CostumeOption.E_CostumeGrade.NONE;
                            SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.GetCostumeGrade(itemList[i].ItemDBID, out grade);

                            ItemData.EquipItem equipItem = ItemDataManager.Instance.GetItem(itemList[i].ItemCode) as ItemData.EquipItem;
                            if (equipItem == null || equipItem.IsCostume == false || grade >= CostumeOption.E_CostumeGrade.Grade5)
                                itemList[i].e_RemarkType = InventoryItemInfo.E_RemarkType.NotCompose;
                            else if (UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeComposeWindow.IsRegisterAble(itemList[i].ItemDBID) == false)
                                itemList[i].e_RemarkType = InventoryItemInfo.E_RemarkType.Composed;
                            else if (SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.IsCostumeSealed(itemList[i].ItemDBID))
                                itemList[i].e_RemarkType = InventoryItemInfo.E_RemarkType.Sealed;
                            else itemList[i].e_RemarkType = InventoryItemInfo.E_RemarkType.None;

                            itemList[i].IsShowPrice = false;
                        }
                        else
                        {
                            itemList[i].IsEnable = false;
                        }
                        break;

                    // Same order as Compose, but the eligibility cut is below Grade2, and a
                    // costume the compose window refuses is marked ChangeOutfit.
                    case CostumeShopTabWindow.kTabState.OutfitChange:

                        if (CurGradeItemList.Count > itemIndex)
                        {
                            itemList[i].SetItem(CurGradeItemList[itemIndex].ItemCode, 1, CurGradeItemList[itemIndex].ItemDBID);

                            CostumeOption.E_CostumeGrade grade = CostumeOption.E_CostumeGrade.NONE;
                            SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.GetCostumeGrade(itemList[i].ItemDBID, out grade);

                            ItemData.EquipItem equipItem = ItemDataManager.Instance.GetItem(itemList[i].ItemCode) as ItemData.EquipItem;
                            if (equipItem == null || equipItem.IsCostume == false || grade < CostumeOption.E_CostumeGrade.Grade2)
                                itemList[i].e_RemarkType = InventoryItemInfo.E_RemarkType.NotChangeOption;
                            else if (UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeComposeWindow.IsRegisterAble(itemList[i].ItemDBID) == false)
                                itemList[i].e_RemarkType = InventoryItemInfo.E_RemarkType.ChangeOutfit;
                            else if (SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.IsCostumeSealed(itemList[i].ItemDBID))
                                itemList[i].e_RemarkType = InventoryItemInfo.E_RemarkType.Sealed;
                            else itemList[i].e_RemarkType = InventoryItemInfo.E_RemarkType.None;

                            itemList[i].IsShowPrice = false;
                        }
                        else
                        {
                            itemList[i].IsEnable = false;
                        }
                        break;
                }
            }

            // Shows e.g. 2 / 3, with maxCostumeCount as computed by the Mode setter or
            // ResetComposePage.
            pageLabel.text = currentShopPage + " / " + maxCostumeCount;
        }

        /// <summary>
        /// Stops at page 1 and refills the grid only when the page changes.
        /// </summary>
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
            // The handler exits unless the manager's content window is shown, so the right arrow
            // does nothing while that window is hidden.
            if (UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeTabContentWindow.IsShow == false)
                return;

            // With maxCostumeCount at 0 or 1 the page never advances.
            if (currentShopPage < maxCostumeCount)
            {
                currentShopPage++;
                UpdateData();
            }
        }

        /// <summary>
        /// Picks the action for the clicked slot from the tab state; the sound plays for every
        /// click, whatever action follows.
        /// </summary>
        private void onClickedItem(GameObject go)
        {
            SoundManager.Instance.PlayEffect("Effect/UI/button(deny)", 0f);

            // Stored in a public field, and the onOK callbacks below read this field when OK is
            // pressed, not at the time of the click.
            infoItem = go.GetComponent<InventoryItemInfo>();

            // In option change, a slot with a remark opens the unseal action and any other slot
            // opens option change.
            if (UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeShopTabWindow.TabState == CostumeShopTabWindow.kTabState.OptionChange)
            {
                if (infoItem.IsRemark)
                    UIManagerBase<CostumeShopUIManager>.Instance.m_ItemInfoWindow.ShowWindow(E_ButtonMode.UnSeal, infoItem);
                else UIManagerBase<CostumeShopUIManager>.Instance.m_ItemInfoWindow.ShowWindow(E_ButtonMode.ChangeOption, infoItem);
            }
            else if (UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeShopTabWindow.TabState == CostumeShopTabWindow.kTabState.Compose)
            {
                // In compose, a costume the compose window refuses gets no info window at all.
                if (UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeComposeWindow.IsRegisterAble(infoItem.ItemDBID))
                {
                    UIManagerBase<CostumeShopUIManager>.Instance.m_ItemInfoWindow.ShowWindow(E_ButtonMode.Register, infoItem);
                    // onOK is set after ShowWindow and replaces any earlier callback; it registers
                    // the costume and passes whether the slot is marked Sealed.
                    UIManagerBase<CostumeShopUIManager>.Instance.m_ItemInfoWindow.onOK = () =>
                    {
                        UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeComposeWindow.RegisterItem(infoItem.ItemCode,
                            infoItem.ItemDBID, infoItem.e_RemarkType == InventoryItemInfo.E_RemarkType.Sealed);
                    };
                }
            }
            else if (UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeShopTabWindow.TabState == CostumeShopTabWindow.kTabState.OutfitChange)
            {
                // Outfit change opens the register window without the registrability check used
                // for compose.
                UIManagerBase<CostumeShopUIManager>.Instance.m_ItemInfoWindow.ShowWindow(E_ButtonMode.Register, infoItem);
                UIManagerBase<CostumeShopUIManager>.Instance.m_ItemInfoWindow.onOK = () =>
                {
                    UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeComposeWindow.RegisterItem(infoItem.ItemCode,
                        infoItem.ItemDBID, infoItem.e_RemarkType == InventoryItemInfo.E_RemarkType.Sealed);
                };
            }
            else
            {
                // Shop and beauty slots: a random box opens the buy window, and any other item is
                // sent to the equip window as a preview by its item type.
                if (ItemDataManager.Instance.GetItem(infoItem.ItemCode).E_Type == Constants.ItemEnum.E_ITEM_TYPE.RandomBox)
                {
                    UIManagerBase<CostumeShopUIManager>.Instance.m_ItemInfoWindow.ShowWindow(E_ButtonMode.BuyItem, infoItem);
                }
                else
                {
                    var type = ItemDataManager.Instance.GetItem(infoItem.ItemCode).E_Type;
                    UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeshopEquipWindow.PreviewEquip(type, infoItem.ItemCode);
                }
            }
        }

        /// <summary>
        /// Moves the Preview marker so it sits on the slot whose item matches the equip window's
        /// current preview for this mode's target; List.Find changes only the first matching slot
        /// each time.
        /// </summary>
        public void UpdatePreview()
        {
            int itemCode = 0;
            InventoryItemInfo removeItem = null;
            // Each mode reads one preview target, and the target is read only when present in the
            // preview data; otherwise itemCode stays 0.
            switch (mode)
            {
                case CostumeTabContentWindow.TabMode.Weapon:
                    if(UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeshopEquipWindow.GetPreviewEquipData.ContainsKey(CostumeShopUIManager.CostumeShopEquipTarget.BeautyDye))
                        itemCode = UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeshopEquipWindow.GetPreviewEquipData[CostumeShopUIManager.CostumeShopEquipTarget.BeautyDye].ItemCode;
                    break;
                case CostumeTabContentWindow.TabMode.Helmet:
                    if(UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeshopEquipWindow.GetPreviewEquipData.ContainsKey(CostumeShopUIManager.CostumeShopEquipTarget.BeautyFace))
                        itemCode = UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeshopEquipWindow.GetPreviewEquipData[CostumeShopUIManager.CostumeShopEquipTarget.BeautyFace].ItemCode;
                    break;
                case CostumeTabContentWindow.TabMode.Armor:
                    if(UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeshopEquipWindow.GetPreviewEquipData.ContainsKey(CostumeShopUIManager.CostumeShopEquipTarget.BeautyHair))
                        itemCode = UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeshopEquipWindow.GetPreviewEquipData[CostumeShopUIManager.CostumeShopEquipTarget.BeautyHair].ItemCode;
                    break;
                case CostumeTabContentWindow.TabMode.BackPack:
                    if(UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeshopEquipWindow.GetPreviewEquipData.ContainsKey(CostumeShopUIManager.CostumeShopEquipTarget.CostumeBackpack))
                        itemCode = UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeshopEquipWindow.GetPreviewEquipData[CostumeShopUIManager.CostumeShopEquipTarget.CostumeBackpack].ItemCode;
                    break;
                case CostumeTabContentWindow.TabMode.Face:
                    if(UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeshopEquipWindow.GetPreviewEquipData.ContainsKey(CostumeShopUIManager.CostumeShopEquipTarget.BeautyFace))
                        itemCode = UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeshopEquipWindow.GetPreviewEquipData[CostumeShopUIManager.CostumeShopEquipTarget.BeautyFace].ItemCode;
                    break;
                case CostumeTabContentWindow.TabMode.Hair:
                    if(UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeshopEquipWindow.GetPreviewEquipData.ContainsKey(CostumeShopUIManager.CostumeShopEquipTarget.BeautyHair))
                        itemCode = UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeshopEquipWindow.GetPreviewEquipData[CostumeShopUIManager.CostumeShopEquipTarget.BeautyHair].ItemCode;
                    break;
                case CostumeTabContentWindow.TabMode.Dye:
                    if (UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeshopEquipWindow.GetPreviewEquipData.ContainsKey(CostumeShopUIManager.CostumeShopEquipTarget.BeautyDye))
                        itemCode = UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeshopEquipWindow.GetPreviewEquipData[CostumeShopUIManager.CostumeShopEquipTarget.BeautyDye].ItemCode;

                    // When hair is previewed but no dye is, the marker goes to the first slot
                    // whose beauty item has hair colour 0.
                    if (UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeshopEquipWindow.GetPreviewEquipData[CostumeShopUIManager.CostumeShopEquipTarget.BeautyHair].ItemCode != 0
                        && itemCode == 0)
                    {
                        // The old marker is cleared first, so at most one slot shows Preview after
                        // this branch.
                        removeItem = itemList.Find(a => a.e_RemarkType == InventoryItemInfo.E_RemarkType.Preview);
                        if (removeItem != null)
                        {
                            removeItem.e_RemarkType = InventoryItemInfo.E_RemarkType.None;
                        }
                        // Empty slots and items that are not beauty items are skipped by the
                        // search.
                        removeItem = itemList.Find((InventoryItemInfo a) =>
                        {
                            if (a.ItemCode == 0)
                                return false;

                            ItemData.BeautyItem beautyItem = ItemDataManager.Instance.GetItem(a.ItemCode) as ItemData.BeautyItem;

                            if (beautyItem == null)
                                return false;

                            return beautyItem.HairColor == 0;
                        });
                        if (removeItem != null)
                        {
                            if (removeItem.e_RemarkType == InventoryItemInfo.E_RemarkType.None)
                                removeItem.e_RemarkType = InventoryItemInfo.E_RemarkType.Preview;
                            // Returns before the general handling below, so the cleared marker is
                            // not reset again; the slot is marked only if it has no other remark.
                            return;
                        }
                    }

                    break;
            }

            // No previewed item for this mode: the existing Preview marker, if any, is cleared.
            if (itemCode == 0)
            {
                removeItem = itemList.Find(a => a.e_RemarkType == InventoryItemInfo.E_RemarkType.Preview);
                if (removeItem != null)
                {
                    removeItem.e_RemarkType = InventoryItemInfo.E_RemarkType.None;
                }
            }
            else
            {
                // A marker on a slot with a different item is cleared, then the first slot holding
                // the previewed item and carrying no remark is marked; a slot with Used or another
                // remark is not overwritten.
                removeItem = itemList.Find(a => a.e_RemarkType == InventoryItemInfo.E_RemarkType.Preview && a.ItemCode != itemCode);
                if (removeItem != null)
                {
                    removeItem.e_RemarkType = InventoryItemInfo.E_RemarkType.None;
                }
                removeItem = itemList.Find(a => a.ItemCode == itemCode && a.e_RemarkType == InventoryItemInfo.E_RemarkType.None);
                if (removeItem != null)
                {
                    removeItem.e_RemarkType = InventoryItemInfo.E_RemarkType.Preview;
                }
            }
        }

        /// <summary>
        /// Only Compose and OutfitChange recompute paging here; in any other mode the call changes
        /// nothing.
        /// </summary>
        public void ResetComposePage()
        {
            if (mode == CostumeTabContentWindow.TabMode.Compose || mode == CostumeTabContentWindow.TabMode.OutfitChange)
            {
                // Same ceiling division as for option change: 13 items give (13 + 11) / 12 = 2
                // pages, and an empty list gives 0, which the next step raises to 1.
                maxCostumeCount = (CurGradeItemList.Count + 12 - 1) / 12;
                if (maxCostumeCount % 12 == 0)
                {
                    maxCostumeCount = Mathf.Clamp(maxCostumeCount + 1, 1, int.MaxValue);
                }
                // The page returns to 1, but the slots are not refilled here; UpdateData must run
                // afterwards.
                currentShopPage = 1;
            }
        }
    }
}
