/*
 * Holds four lock overlays on the inventory, built from numbered children 1 to 4 (taken from the
 * list's capacity); UpdateData refreshes each overlay, HideLock deactivates all, and ShowWindow
 * does nothing.
 */
namespace Window
{
	using System.Collections.Generic;
	using UnityEngine;

	public class ItemLockWindow : WindowObject
	{
		private List<LockWrapperClass> goLockList = new List<LockWrapperClass>(4);

		public ItemLockWindow(GameObject uiItemLock)
		{
			Transform transform = uiItemLock.transform;

			for (int i = 1; i <= this.goLockList.Capacity; ++i)
			{
				this.goLockList.Add(new LockWrapperClass(i, transform, LockWrapperClass.Mode.Inventory));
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
			foreach (LockWrapperClass lockWrapper in this.goLockList)
			{
				lockWrapper.Update();
			}
		}

		public void HideLock()
		{
			foreach (LockWrapperClass lockWrapper in this.goLockList)
			{
				lockWrapper.SetActive(false);
			}
		}
	}
}
