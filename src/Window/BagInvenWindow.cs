/*
 * Builds and refreshes the equipped-slot panels of the inventory screen. The constructor localizes
 * three caption labels, then scans the bottom, left and right panels for slot buttons by name.
 * Each button it finds gets an InventoryItemInfo marked as equipped, and its clicks go to the
 * content window's onClickedItem. UpdateData fills those slots from the save data's EquipItemDic,
 * and ShowWindow toggles the three panels together. Setup runs only while InventoryUIManager is
 * visible, and refresh is skipped while the costume window is shown.
 */
using static Constants.Localize;
using UnityEngine;
using Window;

namespace Window
{
    public class BagInvenWindow : WindowObject
    {
        /// <summary>
        /// The three panel roots, kept so ShowWindow can switch them on and off as a group.
        /// </summary>
        private System.Collections.Generic.List<GameObject> uiEquipList = new System.Collections.Generic.List<GameObject>();
        /// <summary>
        /// One entry per matched slot button, in the order the constructor finds them; UpdateData
        /// walks this list.
        /// </summary>
        private System.Collections.Generic.List<InventoryItemInfo> equipItemList = new System.Collections.Generic.List<InventoryItemInfo>();

        /// <summary>
        /// If InventoryUIManager is not visible at construction, both lists stay empty, so later
        /// UpdateData and ShowWindow calls touch no slots.
        /// </summary>
        public BagInvenWindow(GameObject uiEquipBot, GameObject uiEquipLeft, GameObject uiEquipRight)
        {
            if (UIManagerBase<InventoryUIManager>.IsVisible) {
                // Captions are matched by GameObject name; a label with any other name keeps the
                // text it already had.
                foreach (UILabel uILabel in uiEquipBot.GetComponentsInChildren<UILabel>()) {
                    switch (uILabel.name) {
                    case "Label Food":
                        uILabel.text = NGUILocalization.instance.Get(E_LocalizeKey.A636);
                        break;
                    case "Label Hp":
                        uILabel.text = NGUILocalization.instance.Get(E_LocalizeKey.A559);
                        break;
                    case "Label Mp":
                        uILabel.text = NGUILocalization.instance.Get(E_LocalizeKey.A560);
                        break;
                    }
                }

                this.uiEquipList.Add(uiEquipBot);
                this.uiEquipList.Add(uiEquipLeft);
                this.uiEquipList.Add(uiEquipRight);
                // Buttons are matched by exact name, so a renamed button gets no InventoryItemInfo
                // and no click handler.
                foreach (GameObject gameObject in this.uiEquipList) {
                    foreach (UIButtonScale uIButtonScale in gameObject.GetComponentsInChildren<UIButtonScale>()) {
                        switch (uIButtonScale.name) {
                        case "Item Weapon":
                            setInventoryItemInfo(uIButtonScale, Constants.InvenEnum.EquipTarget.Weapon);
                            break;
                        case "Item Shield":
                            setInventoryItemInfo(uIButtonScale, Constants.InvenEnum.EquipTarget.Shield);
                            break;
                        case "Item Armor":
                            setInventoryItemInfo(uIButtonScale, Constants.InvenEnum.EquipTarget.Armor);
                            break;
                        case "Item Earring 01":
                            setInventoryItemInfo(uIButtonScale, Constants.InvenEnum.EquipTarget.Earring1);
                            break;
                        case "Item Earring 02":
                            setInventoryItemInfo(uIButtonScale, Constants.InvenEnum.EquipTarget.Earring2);
                            break;
                        case "Item Ring 01":
                            setInventoryItemInfo(uIButtonScale, Constants.InvenEnum.EquipTarget.Ring1);
                            break;
                        case "Item Ring 02":
                            setInventoryItemInfo(uIButtonScale, Constants.InvenEnum.EquipTarget.Ring2);
                            break;
                        case "Item Food":
                            setInventoryItemInfo(uIButtonScale, Constants.InvenEnum.EquipTarget.Food);
                            break;
                        case "Item Mp Potion":
                            setInventoryItemInfo(uIButtonScale, Constants.InvenEnum.EquipTarget.MPPotion);
                            break;
                        case "Item Hp Potion":
                            setInventoryItemInfo(uIButtonScale, Constants.InvenEnum.EquipTarget.HPPotion);
                            break;
                        }
                    }
                }
            }
        }

        public override void Destroy()
        {
        }

        private void setInventoryItemInfo(UIButtonScale button, Constants.InvenEnum.EquipTarget target)
        {
            GameObject gameObject = button.gameObject;
            InventoryItemInfo item = gameObject.AddComponent<InventoryItemInfo>();
            // IsEquip is what lets onClickedItem offer UnEquip or UnRegister for this slot instead
            // of Equip.
            item.IsEquip = true;
            item.E_EquipTarget = target;
            equipItemList.Add(item);
            // For any class other than Fighter, the shield slot starts with item code -99, which
            // onClickedItem returns on without opening a window.
            if (target == Constants.InvenEnum.EquipTarget.Shield && ChainComboManager.Instance.e_Class != Constants.ChainComboEnum.E_Class.Fighter) {
                item.SetItem(-99);
            }
            // The content window's handler reads the InventoryItemInfo attached above from the
            // clicked object.
            UIEventListener.Get(gameObject).onClick = new UIEventListener.VoidDelegate(UIManagerBase<InventoryUIManager>.Instance.m_InventoryContentWindw.onClickedItem);
        }

        /// <summary>
        /// Each slot shows its EquipItemDic entry if one exists; otherwise it is disabled, apart
        /// from the shield case below.
        /// </summary>
        public override void UpdateData()
        {
            if (UIManagerBase<InventoryUIManager>.IsVisible && !UIManagerBase<InventoryUIManager>.Instance.m_CostumeInvenWindow.IsShow) {
                foreach (InventoryItemInfo inventoryItemInfo in this.equipItemList) {
                    if (SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic.ContainsKey(inventoryItemInfo.E_EquipTarget)) {
                        // For targets that IsLinkItem reports as linked, the displayed count comes
                        // from GetItemSize on the item code in Common mode, not from the stored
                        // ItemCount.
                        if (InventoryManager.Instance.IsLinkItem(inventoryItemInfo.E_EquipTarget)) {
                            inventoryItemInfo.SetItem(SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic[inventoryItemInfo.E_EquipTarget].ItemCode, InventoryManager.Instance.GetItemSize(SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic[inventoryItemInfo.E_EquipTarget].ItemCode, Constants.InvenEnum.E_InvenItemMode.Common), SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic[inventoryItemInfo.E_EquipTarget].ItemDBID);
                        }
                        else {
                            inventoryItemInfo.SetItem(SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic[inventoryItemInfo.E_EquipTarget].ItemCode, SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic[inventoryItemInfo.E_EquipTarget].ItemCount, SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic[inventoryItemInfo.E_EquipTarget].ItemDBID);
                        }
                    }
                    else if (inventoryItemInfo.E_EquipTarget == Constants.InvenEnum.EquipTarget.Shield) {
                        if (SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic.ContainsKey(Constants.InvenEnum.EquipTarget.Weapon)) {
                            if (SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic[Constants.InvenEnum.EquipTarget.Weapon].GetItemData.E_Type == Constants.ItemEnum.E_ITEM_TYPE.OneHand) {
                                inventoryItemInfo.IsEnable = false;
                            }
                            else {
                                inventoryItemInfo.SetItem(-99);
                            }
                        }
                        else {
                            inventoryItemInfo.IsEnable = false;
                        }
                    }
                    else {
                        inventoryItemInfo.IsEnable = false;
                    }
                }
            }
        }

        public override void ShowWindow(bool show)
        {
            // The instance check skips hiding EventPackageUIManager when that manager has no
            // instance.
            if (show && UIManagerBase<InventoryUIManager>.IsVisible && UIManagerBase<EventPackageUIManager>.Instance) {
                UIManagerBase<EventPackageUIManager>.Instance.gameObject.SetActive(false);
            }
            // The panels toggle only while the inventory UI is visible, but the base state call
            // runs either way.
            if (UIManagerBase<InventoryUIManager>.IsVisible) {
                foreach (GameObject gameObject in this.uiEquipList) {
                    gameObject.SetActive(show);
                }
            }
            base.ShowWindow(show);
        }
    }
}
