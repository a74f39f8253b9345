/*
 * Shows the buddy shop as pages of item slots. The constructor registers the three panels that are
 * toggled together and loads the shop list once. It also binds the page arrows and binds the slots
 * named Item_01 to Item_12. UpdateData fills each slot from the current page. The arrow handlers
 * move the page within its bounds and redraw.
 */
using UnityEngine;
using System.Collections.Generic;
using static Constants;

namespace Window
{
	public class FriendShopWindow : WindowObject
	{
		List<GameObject> shopObjList = new List<GameObject>();	// Shop Friend 오브젝트 리스트

		List<InventoryItemInfo> itemList = new List<InventoryItemInfo>();	// 아이템 리스트
		UILabel pageLabel;

		List<ItemData.Item> shopList = new List<ItemData.Item>();	// 상점 데이터 리스트
		int currentShopPage = 1;	// 페이지 수 초기화

		public FriendShopWindow(GameObject uiBack, GameObject uiObject, GameObject uiObject2)
		{
			shopObjList.Add(uiBack);
			shopObjList.Add(uiObject);
			shopObjList.Add(uiObject2);

			// The list is fetched only here, so later changes to the shop data are not picked up
			// while this window exists.
			shopList = ItemDataManager.Instance.GetShopList(1, ItemDataManager.ShopType.BuddyShop);

			Transform trans = uiObject.transform.FindChild("Object");

			this.pageLabel = trans.FindChild("Page Label").GetComponent<UILabel>();
	
			UIEventListener.Get (trans.FindChild ("Inven Arrow L").gameObject).onClick = onClickedArrowL;
			UIEventListener.Get (trans.FindChild ("Inven Arrow R").gameObject).onClick = onClickedArrowR;
			
			// 기본 아이템 12개
			if (uiObject != null)
			{
				// Slot names are zero-padded, so i = 3 looks up "Item_03". A missing slot is
				// skipped, which means itemList can hold fewer than twelve entries.
				for (int i=1; i<=12; i++)
				{
					Transform itemTrans = uiObject2.transform.FindChild("Item_" + string.Format("{0:D2}",i));
					if (itemTrans != null)
					{
						itemList.Add(itemTrans.gameObject.AddComponent<InventoryItemInfo>());

						UIEventListener.Get(itemTrans.gameObject).onClick = onClickedItem;
					}
				}
			}	
		}

		public override void Destroy()
		{
		}

		public override void UpdateData()
		{
			for (int i = 0; i < itemList.Count; i++)
			{
				// The shop index is the slot index plus the items on earlier pages. For example,
				// on page 2 with 12 slots, slot 0 shows shopList[12]. Slots past the end of the
				// list are disabled.
				if (shopList.Count > i + (currentShopPage - 1) * itemList.Count)
				{
					itemList[i].SetItem(shopList[i + (currentShopPage - 1) * itemList.Count].Num, Constants.ItemEnum.E_ITEM_PRICE_TYPE.Buddy);
					itemList[i].e_RemarkType = InventoryItemInfo.E_RemarkType.None;
				}
				else
				{
					itemList[i].IsEnable = false;
				}
			}

			// The page count is the item count divided by 12, rounded up: 25 items give 2 + 1 = 3
			// pages. An empty list gives the label "1 / 0".
			pageLabel.text = currentShopPage + " / " + (shopList.Count / 12 + (shopList.Count % 12 == 0 ? 0 : 1));
		}

		public override void ShowWindow(bool show)
		{
			foreach (var go in shopObjList)
			{
				go.SetActive(show);
			}

			base.ShowWindow(show);
		}

		//------------------------------------------------------------------------------------------------------------------------------------------
		// Event 함수
		//------------------------------------------------------------------------------------------------------------------------------------------
		private void onClickedItem(GameObject go)
		{
			InventoryItemInfo inventoryInfo = go.GetComponent<InventoryItemInfo>();
			// Opens FriendUIManager's item info window in buy mode for the item behind the clicked
			// slot.
			UIManagerBase<FriendUIManager>.Instance.m_ItemInfoWindow.ShowWindow(E_ButtonMode.BuyItem, inventoryInfo);
		}

		private void onClickedArrowL(GameObject go)
		{		
			// The page never drops below 1. The click sound plays even when the page does not
			// change.
			if (currentShopPage > 1)
			{
				currentShopPage -= 1;
				UpdateData();
			}

			SoundManager.Instance.PlayEffect("Effect/UI/button(class)", 0f);
		}

		private void onClickedArrowR(GameObject go)
		{		
			// Uses the same rounded-up page count as the label, so the page cannot pass the last
			// page.
			if (currentShopPage < (shopList.Count / 12 + (shopList.Count % 12 == 0 ? 0 : 1)))
			{
				currentShopPage += 1;
				UpdateData();
			}

			SoundManager.Instance.PlayEffect("Effect/UI/button(class)", 0f);
		}
	}
}
