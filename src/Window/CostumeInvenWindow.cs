/*
 * Manages the four costume slots: weapon, helmet, armor and mantle. The constructor attaches an
 * InventoryItemInfo to each named button and stores it in a field. It also routes the button's
 * clicks to the content window's onClickedItem. While the window is shown, UpdateData disables all
 * four slots, then refills each one that EquipItemDic holds a costume entry for, always with count
 * 1. ShowWindow toggles the panel root together with the base state.
 */
using static Constants.InvenEnum;
using UnityEngine;
using Window;

namespace Window
{
    public class CostumeInvenWindow : WindowObject
    {
        /// <summary>
        /// UpdateData writes to all four of these fields without a null check, so each named button
        /// must exist under uiCash.
        /// </summary>
        private InventoryItemInfo cashItemWeapon;
        private InventoryItemInfo cashItemHelmet;
        private InventoryItemInfo cashItemArmor;
        /// <summary>
        /// Holds the slot built from the "Item Mantle" button, which uses the CostumeBackpack
        /// target.
        /// </summary>
        private InventoryItemInfo cashItemBackpack;
        private GameObject uiCash;

        public CostumeInvenWindow(GameObject uiCash)
        {
            this.uiCash = uiCash;
            foreach (UIButtonScale uIButtonScale in uiCash.GetComponentsInChildren<UIButtonScale>()) {
                switch (uIButtonScale.name) {
                case "Item Weapon":
                    CostumeSetting(uIButtonScale.gameObject, ref this.cashItemWeapon, Constants.InvenEnum.EquipTarget.CostumeWeapon);
                    break;
                case "Item Helmet":
                    CostumeSetting(uIButtonScale.gameObject, ref this.cashItemHelmet, Constants.InvenEnum.EquipTarget.CostumeHelmet);
                    break;
                case "Item Armor":
                    CostumeSetting(uIButtonScale.gameObject, ref this.cashItemArmor, Constants.InvenEnum.EquipTarget.CostumeArmor);
                    break;
                case "Item Mantle":
                    CostumeSetting(uIButtonScale.gameObject, ref this.cashItemBackpack, Constants.InvenEnum.EquipTarget.CostumeBackpack);
                    break;
                }
            }
        }

        public override void Destroy()
        {
        }

        public override void UpdateData()
        {
            if (IsShow) {
                // Clearing all four first means a costume removed from EquipItemDic leaves its
                // slot disabled instead of still showing the old item.
                this.cashItemWeapon.IsEnable = (this.cashItemHelmet.IsEnable = (this.cashItemArmor.IsEnable = (this.cashItemBackpack.IsEnable = false)));
                // Keys that are not costume targets fall through the switch and change nothing.
                foreach (System.Collections.Generic.KeyValuePair<Constants.InvenEnum.EquipTarget, UserItemData> keyValuePair in SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic) {
                    switch (keyValuePair.Key) {
                    case Constants.InvenEnum.EquipTarget.CostumeWeapon:
                        this.cashItemWeapon.SetItem(keyValuePair.Value.ItemCode, 1, keyValuePair.Value.ItemDBID);
                        break;
                    case Constants.InvenEnum.EquipTarget.CostumeHelmet:
                        this.cashItemHelmet.SetItem(keyValuePair.Value.ItemCode, 1, keyValuePair.Value.ItemDBID);
                        break;
                    case Constants.InvenEnum.EquipTarget.CostumeArmor:
                        this.cashItemArmor.SetItem(keyValuePair.Value.ItemCode, 1, keyValuePair.Value.ItemDBID);
                        break;
                    case Constants.InvenEnum.EquipTarget.CostumeBackpack:
                        this.cashItemBackpack.SetItem(keyValuePair.Value.ItemCode, 1, keyValuePair.Value.ItemDBID);
                        break;
                    }
                }
            }
        }

        public override void ShowWindow(bool show)
        {
            this.uiCash.SetActive(show);
            base.ShowWindow(show);
        }

        /// <summary>
        /// The component is returned through ref so the caller's field receives it; the slot shows
        /// nothing until the next UpdateData fills it.
        /// </summary>
        private void CostumeSetting(GameObject button, ref InventoryItemInfo costume, Constants.InvenEnum.EquipTarget target)
        {
            costume = button.AddComponent<InventoryItemInfo>();
            costume.E_EquipTarget = target;
            costume.IsEquip = true;
            UIEventListener.Get(button).onClick = new UIEventListener.VoidDelegate(UIManagerBase<InventoryUIManager>.Instance.m_InventoryContentWindw.onClickedItem);
        }
    }
}
