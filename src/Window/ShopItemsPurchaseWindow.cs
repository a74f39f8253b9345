/*
 * Runs the item purchase popup. The constructor binds named buttons and labels and subscribes to
 * the inventory manager's buy result. UpdateData picks a currency, recomputes the total as price
 * times amount and enables or disables the buy and amount buttons. The buy button sends a pet or
 * item purchase to InventoryManager, and results return through resultBuy to onResultBuy, which
 * the costume shop manager assigns. The amount, money and price values come from the base window
 * and are also changed from outside while the left and right buttons are held.
 */
using UnityEngine;

using static Protocol;

using static Constants;
using ItemData;
using Sfs2X.Entities.Data;


namespace Window
{
	public class ShopItemsPurchaseWindow : PurchaseBaseWindow
	{
		GameObject uiItemPurchase;
		UILabel buyPriceLabel;					// 구매가 라벨

		UILabel playerMoneyAmountLabel;			// 보유 재화 수량 라벨
		UILabel priceAmountLabel;				// 전체 가격 라벨
		UILabel buyNumberLabel;					// 구매 수량 라벨

		UILabel goldTextLabel;					// 골드 텍스트 라벨

		UISprite btnEnterSprite;				// 구매하기 버튼
		UISprite btnRSprite;					// 오른쪽 버튼
		UISprite btnLSprite;					// 왼쪽 버튼

		/// <summary>
		/// Press handlers supplied by the owner; ShowWindow copies them onto the left and right
		/// listeners.
		/// </summary>
		public UIEventListener.BoolDelegate onPressedL;
		public UIEventListener.BoolDelegate onPressedR;

		UIEventListener pressL;
		UIEventListener pressR;

		BuyType buyType;

		GameObject amountObj;

		// Costume Shop Manager로 연결
		public static UIEventListener.VoidDelegate onBtnCancel; 

		public ShopItemsPurchaseWindow(GameObject uiItemPurchase) 
		{
			this.uiItemPurchase = uiItemPurchase;

			Transform tr = uiItemPurchase.transform;

			amountObj = tr.FindChild("Item Amount").gameObject;
			
			// Buttons
			foreach (UIButtonAdvanced btn in uiItemPurchase.GetComponentsInChildren<UIButtonAdvanced>()) 
			{
				switch (btn.name) 
				{
					case "Btn Buy":

						// 구매하기 버튼
						UIEventListener.Get(btn.gameObject).onClick = onClickPurchaseItem;
						btnEnterSprite = btn.transform.FindChild("Background").GetComponent<UISprite>();

						// 구매하기 텍스트
						btn.transform.GetComponentInChildren<UILabel>().text = NGUILocalization.instance.Get(Localize.E_LocalizeKey.A23);

						// 구매하기 : 초록색
						btn.transform.FindChild("Background").GetComponent<UISprite>().spriteName = GlobalMessageBox.E_ButtonColor.BtnGreen.ToString();

						break; 
					
					case "Btn Cancel":

						// 취소 버튼
						UIEventListener.Get(btn.gameObject).onClick = onClickPurchaseCancel;

						// 닫기 텍스트
						btn.transform.GetComponentInChildren<UILabel>().text = NGUILocalization.instance.Get(Localize.E_LocalizeKey.A51);

						// 취소 : 빨간색
						btn.transform.FindChild("Background").GetComponent<UISprite>().spriteName = GlobalMessageBox.E_ButtonColor.BtnRed.ToString();
					break;

					case "Button L":
						// 왼쪽 버튼 처리
						pressL = UIEventListener.Get(btn.gameObject);
						btnLSprite = btn.GetComponentInChildren<UISprite>();
					break;

					case "Button R":
						// 오른쪽 버튼 처리
						pressR = UIEventListener.Get(btn.gameObject);
						btnRSprite = btn.GetComponentInChildren<UISprite>();
					break;

				}
			}


			// Static Labels
			foreach (UILabel label in uiItemPurchase.GetComponentsInChildren<UILabel>())
			{
				switch(label.name)
				{
					case "Description Label":
						// 구매가(Buy content)
						buyPriceLabel = label;
						buyPriceLabel.text = string.Empty;

						break;

					case "Gold Amount Label":
						// 보유한 재화 수량
						playerMoneyAmountLabel = label;
						playerMoneyAmountLabel.text = string.Empty;

						break;

					case "Price Amount Label":
						// 전체 가격 라벨
						priceAmountLabel = label;
						priceAmountLabel.text = string.Empty;

						break;

					case "Number Label":
						// 구매 수량 라벨
						buyNumberLabel = label; 
						buyNumberLabel.text = string.Empty;
	
						break;

					case "Gold Label":
						// 재화 이름
						goldTextLabel = label;
					
						break;

					case "Price Label":

						// 전체 가격
						label.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A539);

						break;
						
					case "Item Number Label":
						
						// 수량
						label.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A537);
					
						break;


				}
			}

			// 이벤트 연결
			InventoryManager.Instance.OnResultBuy += resultBuy;
		}

		/// <summary>
		/// Removes the handler added in the constructor so the inventory manager stops calling this
		/// window.
		/// </summary>
		public override void Destroy()
		{
			InventoryManager.Instance.OnResultBuy -= resultBuy;
		}

		/// <summary>
		/// Must run after infoItem is set, because the item data is loaded from its ItemCode.
		/// </summary>
		public override void UpdateData()
		{
			// item data load
			itemData = ItemDataManager.Instance.GetItem(infoItem.ItemCode);


			// 미사일은 구매에 증가되는것이 있다.
			if ((infoItem.ItemBuyType != 0) &&
			    (mItemData.E_ItemPriceType & infoItem.ItemBuyType ) != 0)
			{
				setPriceType(infoItem.ItemBuyType);
			}
			else
			{
				setPriceType(mItemData.E_ItemPriceType);
			}

			// Example: a price of 300 and an amount of 4 give a total of 1200.
			ItemPriceResult = ItemPrice * ItemAmount;

			// When the total is affordable, the buy button turns green and is enabled, and the
			// decrease button is enabled again.
			if (PlayerMoney >= ItemPriceResult)
			{
				buyPriceLabel.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A409);
				btnEnterSprite.spriteName = "BtnGreen";
				
				btnEnterSprite.transform.parent.GetComponent<UIButtonAdvanced>().isEnabled = true;

				if (!btnLSprite.transform.parent.GetComponent<UIButtonAdvanced>().isEnabled) 
				{ 
					btnLSprite.transform.parent.GetComponent<UIButtonAdvanced>().isEnabled = true;
				}

			}
			// When it is not, buy and increase are disabled. The message depends on which cost the
			// price equals, checked cash first and then gold. At amount 1 the decrease button is
			// also disabled.
			if (PlayerMoney < ItemPriceResult)
			{
				btnEnterSprite.spriteName = "BtnGray";
				
				btnEnterSprite.transform.parent.GetComponent<UIButtonAdvanced>().isEnabled = false;
				btnRSprite.transform.parent.GetComponent<UIButtonAdvanced>().isEnabled = false;

				if (ItemPrice == mItemData.CashBuyCost)
				{
					buyPriceLabel.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A410);	
				}
				else if (ItemPrice == mItemData.GoldBuyCost)
				{
					buyPriceLabel.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A411);
				}
				else
				{
					buyPriceLabel.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A412);
				}

				if (ItemAmount == 1)
				{
					btnLSprite.transform.parent.GetComponent<UIButtonAdvanced>().isEnabled = false;
				}
			}
			else if (PlayerMoney < ItemPriceResult + ItemPrice)
			{
				btnRSprite.transform.parent.GetComponent<UIButtonAdvanced>().isEnabled = false;
			}

			if (PlayerMoney >= ItemPriceResult)
			{
				btnRSprite.transform.parent.GetComponent<UIButtonAdvanced>().isEnabled = true;
			}

			// The amount row is shown only for items that stack, and only when the item number is
			// nonzero.
			if( mItemData.Num != 0)
			{
				amountObj.SetActive( mItemData.IsItemOverlap );
			}

			playerMoneyAmountLabel.text = PlayerMoney.ToString();
			priceAmountLabel.text = ItemPriceResult.ToString();

			buyNumberLabel.text = ItemAmount.ToString();
		}

		/// <summary>
		/// Handlers are reassigned on every show, so ones set after construction take effect. The
		/// amount resets to 1 on both show and hide.
		/// </summary>
		public override void ShowWindow(bool show)
		{
			pressL.onPress = onPressedL;
			pressR.onPress = onPressedR;
			
			uiItemPurchase.SetActive(show);
			ItemAmount = 1;

			base.ShowWindow(show);
		}

		public override void ShowWindow(InventoryItemInfo infoItem)
		{
			this.infoItem = infoItem;

			ShowWindow(true);
		}

		/// <summary>
		/// Flags are tested in the order Gold, Cash, Buddy, Honor, and the first match sets the
		/// label, money source, price and buy type. So an item with both Gold and Cash is priced in
		/// gold.
		/// </summary>
		void setPriceType(ItemEnum.E_ITEM_PRICE_TYPE priceType)
		{
			if ((priceType & ItemEnum.E_ITEM_PRICE_TYPE.Gold) != 0)
			{
				goldTextLabel.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A413);
				
				PlayerMoney = SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold;
				
				ItemPrice = mItemData.GoldBuyCost;
				
				buyType = BuyType.GOLD;
			}
			else if ((priceType & ItemEnum.E_ITEM_PRICE_TYPE.Cash) != 0)
			{
				goldTextLabel.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A414);

				PlayerMoney = SaveDataManager.Instance.SaveData.Cash;

				ItemPrice = mItemData.CashBuyCost;
				
				buyType = BuyType.CASH;
			}
			else if ((priceType & ItemEnum.E_ITEM_PRICE_TYPE.Buddy) != 0)
			{
				goldTextLabel.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A415);

				PlayerMoney = SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.BuddyPoint;

				ItemPrice = mItemData.BuddyBuyCost;
				
				buyType = BuyType.BUDDY;
			}
			else if ((priceType & ItemEnum.E_ITEM_PRICE_TYPE.Honor) != 0)
			{
				goldTextLabel.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A796);

				PlayerMoney = SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.HonorPoint;
				
				ItemPrice = mItemData.HonorBuyCost;
				
				buyType = BuyType.HONOR;
			}
			else
			{
				goldTextLabel.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A416);

				// With no known currency, money -99999999 and price 999999999 keep the total above
				// the player's money at amount 1, so UpdateData treats the item as unaffordable.
				PlayerMoney = -99999999;
				
				ItemPrice = 999999999;
			}
		}
		

		/// <summary>
		/// Closes first and always reports false to onPurchaseCancel. The static onBtnCancel fires
		/// only when the last total was unaffordable and the price is not the buddy-point price.
		/// </summary>
		void onClickPurchaseCancel(GameObject go)
		{			
			ShowWindow(false);

			SoundManager.Instance.PlayEffect("Effect/UI/button(server)");

			if (onPurchaseCancel != null)
			{
				onPurchaseCancel(false);	
			}

			if (PlayerMoney < ItemPriceResult)
			{
				if (onBtnCancel != null)
				{
					if (ItemPrice != mItemData.BuddyBuyCost)
					{
						onBtnCancel(null);
					}
				}

			}
		}
			
		/// <summary>
		/// Pets are bought by code alone through PetBuy; other items are sent only if the common
		/// inventory can take them.
		/// </summary>
		void onClickPurchaseItem(GameObject go)
		{
			int itemCode = infoItem.ItemCode;
			
			// 펫
			if (itemData as PetItem != null)
			{
				InventoryManager.Instance.PetBuy((short)itemCode);
			}
			else
			{
				// 인벤토리에 아이템을 더 넣을 수 있을 때만 구매할 수 있도록 한다. 물약이나 펫 등.
				if (InventoryManager.Instance.IsItemAddAble(InvenEnum.E_InvenItemMode.Common, itemCode, false) == true)
				{
					// 개별 소지개체는 일괄소비 적용 제외
					int itemNum = InventoryManager.Instance.GetItemSize(itemCode, InvenEnum.E_InvenItemMode.Common);

					// Owned plus requested may not pass 9999. Owning 9950 and buying 60 gives
					// 10010, so a message is shown and the window stays open.
					if (ItemAmount + itemNum > 9999)
					{
						GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A417), string.Empty, null);
						return;
					}

					InventoryManager.Instance.BuyItem(buyType, itemCode, (short)ItemAmount);
				}
			}

			// Reached after a pet purchase, a sent item purchase, or an inventory that cannot take
			// the item; the window closes in each case.
			ShowWindow(false);
		}

		// 구매 처리 응답
		void resultBuy(bool isSuccess)
		{
			if (onResultBuy != null)
				onResultBuy(isSuccess);
		}

		/// <summary>
		/// Parses a buy response. Key 1 is the currency type and key 2 the remaining balance, which
		/// is written to the matching saved currency. The optional key 3 holds item updates that
		/// are applied one by one, and the friend shop refreshes when it is visible. A failure
		/// shows the result code's message, and both paths end in resultBuy.
		/// </summary>
		void onResponseBuyItem(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
		{
			if(isSuccess == true)
			{
				byte buyType = sfsObject.GetByte("1");
				DSLog.AddDebug("buyType",buyType);
				
				int remainCost = sfsObject.GetInt("2");
				DSLog.AddDebug("remainCost",remainCost);

				// 캐릭터에 보유재화 업데이트
				switch (buyType)
				{
					case (byte)BuyType.GOLD:
					SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold = remainCost;
					break;
					
					case (byte)BuyType.CASH:
					SaveDataManager.Instance.SaveData.Cash = remainCost;
					break;
					
					case (byte)BuyType.BUDDY:
					SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.BuddyPoint = remainCost;
					break;
				}

				if (sfsObject.ContainsKey("3"))
				{
					ISFSArray itemList = sfsObject.GetSFSArray("3");
					
					for (int i = 0; i < itemList.Count; ++i)
					{
						DItemUpdate resItem = new DItemUpdate();
						SFSObjectUtil.setSFSObjectToObjectData(itemList.GetSFSObject(i), resItem);
						resItem.UpdateHelper();
					}
				}

				SoundManager.Instance.PlayEffect("Effect/UI/BuySell_Coin");

				// 현재 친구 상점 화면인 경우
				if(UIManagerBase<FriendUIManager>.IsVisible == true)
				{
					UIManagerBase<FriendUIManager>.Instance.FriendShopWindow.UpdateData();
				}
			}
			// 구매실패
			else
			{
				GlobalMessageBox.Show(rCode.Message, string.Empty, null);
			}

			resultBuy(isSuccess);
		}
	}
}
