/*
 * Shows one page of storage slots plus the page tabs. The constructor attaches InventoryItemInfo
 * to each slot it finds, binds slot clicks to StorageUIManager, and binds tab clicks to page
 * switching. UpdateData fills the slots for the current page from the saved storage list, shows
 * only the unlocked tabs, then refreshes the lock window.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Window
{
    public class StorageWindow : WindowObject
    {
        public int StorageNum{get{return storageNum;}}
        GameObject uiStorage;
        List<InventoryItemInfo> storageItemList = new List<InventoryItemInfo>(9);
        List<Collider> storageColliderList = new List<Collider>(5);

        int storageNum = 1;
        public StorageWindow(GameObject uiStorage)
        {
            this.uiStorage = uiStorage;

            storageItemList.Clear();
            storageColliderList.Clear();

            // Loop bounds come from Capacity because the lists are empty. Slots are looked up as
            // Item_01 to Item_09 and tabs as Storage_01 to Storage_05; a missing node is skipped,
            // leaving fewer entries.
            for (int i = 1; i <= storageItemList.Capacity; i++)
            {
                Transform t = uiStorage.transform.FindChild("Item_" + string.Format("{0:D2}", i));
                if (t != null)
                {
                    InventoryItemInfo infoItem = t.gameObject.AddComponent<InventoryItemInfo>();
                    infoItem.IsStorage = true;
                    storageItemList.Add(infoItem);
			        UIEventListener.Get(t.gameObject).onClick = UIManagerBase<StorageUIManager>.Instance.onClickedItem;
                }

            }
            for (int i = 1; i <= storageColliderList.Capacity; i++)
            {
                Transform t = uiStorage.transform.FindChild("Storage Tab").FindChild("Storage_" + string.Format("{0:D2}", i));
                if (t != null)
                {
                    storageColliderList.Add(t.GetComponent<Collider>());
                    UIEventListener.Get(t.gameObject).onClick = onClickedStorageTab;
                }
            }
        }
        
        public override void Destroy()
        {

        }

        public override void UpdateData()
        {
            int index = 0;
            for (int i = 0; i < storageItemList.Count; i++)
            {
                // Page size equals the number of slots found, so with 9 slots, slot 0 on page 2
                // reads saved index 9. Slots past the end of the saved list are disabled.
                index = i + (storageNum - 1) * storageItemList.Count;
                if (SaveDataManager.Instance.SaveData.StorageItemList.Count > index)
                {
                    storageItemList[i].SetItem(
                        SaveDataManager.Instance.SaveData.StorageItemList[index].ItemCode,
                        SaveDataManager.Instance.SaveData.StorageItemList[index].ItemCount,
                        SaveDataManager.Instance.SaveData.StorageItemList[index].ItemDBID
                        );
                }
                else
                {
                    storageItemList[i].IsEnable = false;
                }
            }

            index = 0;
            foreach (Collider item in storageColliderList)
            {
                // Tabs whose position is below StoragePage are shown and clickable. With
                // StoragePage 2, only the first two tabs are.
                bool enable = index < SaveDataManager.Instance.SaveData.StoragePage;
                item.enabled = enable;
                item.gameObject.SetActive(enable);
                index++;
            }

            UIManagerBase<StorageUIManager>.Instance.m_StorageLockWindow.UpdateData();
        }

        public override void ShowWindow(bool show)
        {
            uiStorage.SetActive(show);
            base.ShowWindow(show);
        }

        void onClickedStorageTab(GameObject go)
        {
            SoundManager.Instance.PlayEffect("Effect/UI/button(click)");

            // Keeps only the last two characters of the name, so "Storage_03" becomes page 3. The
            // page is reloaded only when the number changes.
            int num = int.Parse(go.name.Remove(System.Convert.ToInt32(0), (go.name.Length - 2)));
            if(storageNum != num)
            {
                storageNum = num;
                UpdateData();
            }
        }
    }
}
