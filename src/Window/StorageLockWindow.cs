/*
 * Keeps the storage lock entries and refreshes each one when UpdateData runs; ShowWindow does
 * nothing.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Window
{
    public class StorageLockWindow : WindowObject
    {
        List<LockWrapperClass> goLockList = new List<LockWrapperClass>(3);

        public StorageLockWindow(GameObject uiStorageItemLock)
        {
            Transform anchor = uiStorageItemLock.transform;
            // The list is still empty here, so the loop runs to its capacity of 3 and creates
            // entries numbered 1 to 3.
            for (int i = 1; i <= goLockList.Capacity; i++)
            {
                goLockList.Add(new LockWrapperClass(i, anchor, LockWrapperClass.Mode.Storage));
            }
        }

        public override void Destroy()
        {

        }

        public override void ShowWindow(bool show)
        {
        }

        public override void UpdateData()
        {
            foreach (LockWrapperClass item in goLockList)
            {
                item.Update();
            }
        }
    }
}
