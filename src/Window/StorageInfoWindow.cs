/*
 * Shows the amount dialog for moving an item between the common inventory and storage. The amount
 * and the selected item live on StorageUIManager, whose press handlers on the left and right
 * buttons change the shared amount; UpdateData copies that amount to the number label.
 * SetModeSetting opens the dialog with a keep or return prompt for stackable items, or moves a
 * non-stackable item at once. OK performs the move in the direction given by the stored mode.
 */
using UnityEngine;

namespace Window
{
    public class StorageInfoWindow : WindowObject
    {
        public enum ShowMode
        {
            ItemKeep,
            ItemComeBack
        }
        /// <summary>
        /// Reads and writes StorageUIManager's shared amount, so the value changed by the manager's
        /// arrow handlers is exactly what OK sends.
        /// </summary>
        int itemAmount
        {
            get { return UIManagerBase<StorageUIManager>.Instance.itemAmount; }
            set { UIManagerBase<StorageUIManager>.Instance.itemAmount = value; }
        }
        
        InventoryItemInfo infoItem
        {
            get { return UIManagerBase<StorageUIManager>.Instance.infoItem; }
        }

        GameObject uiStorageInfo;
        UILabel storageNumberLabel;
        UILabel howManyLabel;
        ShowMode mode;

        public StorageInfoWindow(GameObject uiStorageInfo)
        {
            this.uiStorageInfo = uiStorageInfo;

            // Binds labels by name. "HowMany Label" stays empty until SetModeSetting fills it.
            foreach (UILabel label in uiStorageInfo.GetComponentsInChildren<UILabel>())
            {
                switch (label.name)
                {
                    case "Number Label": storageNumberLabel = label; break;
                    case "HowMany Label":
                        howManyLabel = label;
                        howManyLabel.text = string.Empty;
                        break;
                    case "Item Number Label": label.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A537); break;
                    case "Description Label": label.text = LanguageUtil.ToText(Constants.Localize.E_LocalizeKey.A1888); break;
                }
            }

            foreach (UIButtonAdvanced button in uiStorageInfo.GetComponentsInChildren<UIButtonAdvanced>())
            {
                switch (button.name)
                {
                    // These use onPress rather than onClick, so the manager's handlers are called
                    // both when a press starts and when it ends.
                    case "Button L": UIEventListener.Get(button.gameObject).onPress = UIManagerBase<StorageUIManager>.Instance.onPressedSellItemAmountL; break;
                    case "Button R": UIEventListener.Get(button.gameObject).onPress = UIManagerBase<StorageUIManager>.Instance.onPressedSellItemAmountR; break;
                    case "Btn Okay":
                        UIEventListener.Get(button.gameObject).onClick = onClickedOK;
                        button.transform.FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A23);
                        break;
                    case "Btn Cancel":
                        UIEventListener.Get(button.gameObject).onClick = onClickedCancel;
                        button.transform.FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A51);
                        button.transform.FindChild("Background").GetComponent<UISprite>().spriteName = GlobalMessageBox.E_ButtonColor.BtnRed.ToString();
                        break;
                }
            }
        }

        public override void Destroy()
        {

        }

        public override void UpdateData()
        {
            storageNumberLabel.text = itemAmount.ToString();
        }

        /// <summary>
        /// While shown, StorageUIManager colliders are turned off, and they are turned back on when
        /// hidden. The amount is reset to 1 on both show and hide.
        /// </summary>
        public override void ShowWindow(bool show)
        {
            uiStorageInfo.SetActive(show);
            UIManagerBase<StorageUIManager>.Instance.colliderEnable(!show, 2);

            itemAmount = 1;
            base.ShowWindow(show);
        }

        /// <summary>
        /// Does nothing if the item code has no item data. The mode is stored before the branch so
        /// that onClickedOK uses it on both paths.
        /// </summary>
        public void SetModeSetting(ShowMode mode)
        {
            ItemData.Item item = ItemDataManager.Instance.GetItem(infoItem.ItemCode);

            if (item != null)
            {
                this.mode = mode;

                // Stackable items get the dialog. Other items skip it and go straight to
                // onClickedOK with whatever amount the manager currently holds.
                if (item.IsItemOverlap)
                {
                    ShowWindow(true);
                    switch (mode)
                    {
                        case ShowMode.ItemKeep: 
                            howManyLabel.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A647);
                            break;
                        case ShowMode.ItemComeBack: 
                            howManyLabel.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A839);
                            break;
                    }
                    UpdateData();
                }
                else onClickedOK(null);
            }
        }

        /// <summary>
        /// ItemKeep moves the item from Common to Storage, and ItemComeBack moves it back. The
        /// amount is cast to short.
        /// </summary>
        void onClickedOK(GameObject go)
        {
            if(mode == ShowMode.ItemKeep)
                InventoryManager.Instance.MoveItem(infoItem.ItemDBID, Constants.InvenEnum.E_InvenItemMode.Common, Constants.InvenEnum.E_InvenItemMode.Storage, (short)itemAmount);
            else
                InventoryManager.Instance.MoveItem(infoItem.ItemDBID, Constants.InvenEnum.E_InvenItemMode.Storage, Constants.InvenEnum.E_InvenItemMode.Common, (short)itemAmount);

            // Hides only when shown, because the non-stackable path calls this without opening the
            // window. Hiding also resets the amount to 1.
            if(IsShow == true)
                ShowWindow(false);
        }

        void onClickedCancel(GameObject go)
        {
            ShowWindow(false);
        }
    }
}
