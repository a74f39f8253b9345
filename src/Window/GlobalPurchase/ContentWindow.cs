/*
 * Holds the purchase grid for two modes and handles buying from it. Init instantiates one
 * PurchaseInfo per shop entry: USD-priced entries from the DivisionCash prefab go into cashList,
 * and cash-priced ones from the Gold prefab go into goldList, all hidden until e_Mode shows one
 * list and sets the grid's cell width. A click records the entry's product id and shop index,
 * checks affordability and asks for confirmation. onClickedYes then starts a store purchase or
 * sends BUY_DIA_SHOP_GOLD, and the replies update saved balances and call the static onUpdate.
 */
using UnityEngine;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using System;

namespace Window.GlobalPurchase
{
	public class ContentWindow : WindowObject {
		private const string CashPath = "Public/UI/GlobalPurchase/DivisionCash";
		private const string GoldPath = "Public/UI/GlobalPurchase/Gold";

		/// <summary>
		/// Static and shared by every instance; other screens assign their refresh method here, and
		/// it is invoked after a gold purchase reply or a diamond shop purchase.
		/// </summary>
		public static Action onUpdate;
		private Transform gridTF;
		private UIGrid uiGrid;
		public enum E_Mode{Cash, Gold};
		private E_Mode e_mode;
		private GameObject uiContent;
		private List<PurchaseInfo> cashList = new List<PurchaseInfo>();
		private List<PurchaseInfo> goldList = new List<PurchaseInfo>();
		/// <summary>
		/// Written by onClickedPurchase and read later by onClickedYes and onReceivedPurchaseInfo,
		/// so they always refer to the last entry clicked.
		/// </summary>
		private string tempProductID;
		private int tempShopIndex;

		public ContentWindow(GameObject uiContent)
		{
			this.uiContent = uiContent;
			gridTF = uiContent.transform.FindChild("Item List");
			uiGrid = gridTF.GetComponent<UIGrid>();

			// Each subscription is taken only when its manager exists, and Destroy removes the
			// same ones under the same checks.
			if (InAppPurchaseManager.Instance != null)
			{
				InAppPurchaseManager.Instance.onReceivedPurchaseInfo += onReceivedPurchaseInfo;
			}

			if (SaveDataManager.Instance != null)
				SaveDataManager.Instance.OnReceiveBuyDiaShopDia += onReceiveBuyDiaShopDia;
		}

		public Transform GridTF
		{
			get { return gridTF; }
		}

		public E_Mode e_Mode
		{
			get { return e_mode; }
			set
			{
				e_mode = value;

				switch(e_mode)
				{
					case E_Mode.Cash:
					{
						foreach (PurchaseInfo pi in cashList)
						{
							pi.SetActive(true);
						}
						foreach (PurchaseInfo pi in goldList)
						{
							pi.SetActive(false);
						}
						// Cash entries use 380-wide cells and gold entries 215-wide cells;
						// Reposition applies the new width.
						uiGrid.cellWidth = 380;
						uiGrid.Reposition();
						break;
					}
					
					case E_Mode.Gold:
					{
						foreach (PurchaseInfo pi in cashList)
						{
							pi.SetActive(false);
						}
						foreach (PurchaseInfo pi in goldList)
						{
							pi.SetActive(true);
						}
						uiGrid.cellWidth = 215;
						uiGrid.Reposition();
						break;
					}
				}
			}
		}

		public override void Destroy()
		{
			if (InAppPurchaseManager.Instance != null)
			{
				InAppPurchaseManager.Instance.onReceivedPurchaseInfo -= onReceivedPurchaseInfo;
			}

			if (SaveDataManager.Instance != null)
				SaveDataManager.Instance.OnReceiveBuyDiaShopDia -= onReceiveBuyDiaShopDia;
		}

		public void Init()
		{
			init(E_CostType.CASH);
			init(E_CostType.USD);
		}

		private void init(E_CostType costType)
		{
			if (ItemDataManager.Instance == null)
				return;
			
			GameObject go = Singleton<BundlePatchManager>.Instance.ResourcesLoad<GameObject>(costType == E_CostType.USD ? CashPath : GoldPath);
			List<ItemShopData> list = ItemDataManager.Instance.GetItemShopData(costType);
			// A null list from ItemDataManager creates no entries.
			int count = list == null ? 0 : list.Count;
			for(int i = 0 ; i < count ; i ++)
			{
				GameObject clone = UnityEngine.Object.Instantiate(go);
				PurchaseInfo pi = clone.GetComponent<PurchaseInfo>();
				// Clones are named by their index within their own list, so cash and gold entries
				// can share names.
				clone.name = i.ToString();
				UIEventListener.Get(clone).onClick = onClickedPurchase;
				pi.SetData(list[i]);
				pi.SetActive(false);
				(costType == E_CostType.USD ? cashList : goldList).Add(pi);
			}
		}

		public override void ShowWindow(bool show)
		{
			uiContent.SetActive(show);
			base.ShowWindow(show);
		}

		public void ShowWindow(bool show, E_Mode e_mode)
		{
			ShowWindow(show);
			this.e_Mode = e_mode;
		}

		public override void UpdateData()
		{
			
		}

		private void onClickedPurchase(GameObject go)
		{
			PurchaseInfo pi = go.GetComponent<PurchaseInfo>();
			bool bBuyable = true;
			tempProductID = pi.ProductID;
			tempShopIndex = pi.ShopIndex;

			// USD entries skip the balance check; for other entries, cash 100 against a cost of
			// 120 makes the entry unbuyable.
			if (!pi.IsUSD)
				bBuyable = (SaveDataManager.Instance.SaveData.Cash >= pi.Cost);

			if (bBuyable)
			{
				// A division-days entry that the save data marks as not buyable gets a message
				// with the remaining time, formatted from DivisionRemainDT, instead of the
				// confirmation box.
				if (pi.IsDivisionDays && !SaveDataManager.Instance.SaveData.IsBuyableDivisionDia)
				{
					string title = LanguageUtil.ToText(Constants.Localize.E_LocalizeKey.A1908);
					string date;
					Constants.TimeStampUtcToString(SaveDataManager.Instance.SaveData.DivisionRemainDT, 0, out date, LanguageUtil.ToText(Constants.Localize.E_LocalizeKey.A756));
					GlobalMessageBox.Show(title, LanguageUtil.ToText(Constants.Localize.E_LocalizeKey.A23), null, date);
				}
				else
					GlobalMessageBox.Show(pi.GetPopupMessage(), LanguageUtil.ToText(Constants.Localize.E_LocalizeKey.A225), LanguageUtil.ToText(Constants.Localize.E_LocalizeKey.A174), onClickedYes);
			}
			else
				GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A226), string.Empty); // 구매실패
		}

		private void onClickedYes(GameObject go)
		{
			switch (e_mode)
			{
				case E_Mode.Cash:
				{					
					// The store purchase starts only on Android and iPhone; on other platforms the
					// confirm only plays the sound.
					switch (Application.platform)
					{
						case RuntimePlatform.Android:
						case RuntimePlatform.IPhonePlayer:
						{
							GlobalLoadingPig.Show(true);
							InAppPurchaseManager.Instance.purchaseConsumableProduct(tempProductID);
							break;
						}
					}

					break;
				}

				case E_Mode.Gold:
				{
					SFSObject sendObj = SFSObject.NewInstance();
					sendObj.PutInt("1", tempShopIndex);
					Protocol.BUY_DIA_SHOP_GOLD.Send(onResponseBuyDiaShopGold, sendObj);
					break;
				}
				default:
				{
					break;
				}
			}

			SoundManager.Instance.PlayEffect("Effect/UI/WoodenBox_Get");
		}

		private void onResponseBuyDiaShopGold(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
		{
			if (isSuccess)
			{
				int cash = sfsObject.GetInt("1");
				Constants.DSLog.AddDebug("cashNum", cash);

				int gold = sfsObject.GetInt("2");
				Constants.DSLog.AddDebug("moneyNum", gold);

				// The gain is taken before the stored gold is overwritten: with 1000 stored and a
				// reply of 1500, the message shows 500.
				int increaseGold = gold - SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold;
				SaveDataManager.Instance.SaveData.Cash = cash;
				SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold = gold;
				GlobalMessageBox.Show(string.Format(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A228), increaseGold), string.Empty);

				if(onUpdate != null)
				{
					onUpdate();
				}
			}
			else
			{
				GlobalMessageBox.Show(rCode.Message, string.Empty);
			}
		}

		private void onReceivedPurchaseInfo(IAPPurchaseInfo purchaseInfo)
		{
			if (!purchaseInfo.IsSucceed)
			{
				GlobalLoadingPig.Show(false);
				GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A227), string.Empty);
				return;
			}

			// The shop index saved at click time is attached before the result is saved and
			// reloaded.
			purchaseInfo.ShopIndex = tempShopIndex;

			SaveDataManager.Instance.InAppPurchaseSave(purchaseInfo);
			SaveDataManager.Instance.InAppPurchaseLoad();
			Constants.Log(purchaseInfo);
		}

		private void onReceiveBuyDiaShopDia(int increaseCash)
		{
			GlobalMessageBox.Show(LanguageUtil.ToText(Constants.Localize.E_LocalizeKey.A229, increaseCash), string.Empty);

			if (onUpdate != null)
				onUpdate();
		}
	}
}
