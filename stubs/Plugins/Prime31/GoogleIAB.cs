// Stand-in for Prime31's Google in-app billing plug-in (Prime31.GoogleIAB): a store that answers
// unpaid. Nothing is charged: a purchase ends in purchaseFailedEvent (response 1, cancelled by the
// user), unless a test's own call to payNextPurchase has paid for that product first. Products
// bought that way stay owned until consumeProduct. Answers arrive through GoogleIABManager.
using System.Collections.Generic;

namespace Prime31
{
	public static class GoogleIAB
	{
		private const int RESPONSE_USER_CANCELED = 1;
		private const int RESPONSE_ERROR = 6;
		private const int RESPONSE_ITEM_ALREADY_OWNED = 7;

		private static bool s_IsInitialized;
		private static readonly List<GooglePurchase> s_Owned = new List<GooglePurchase>();
		private static readonly HashSet<string> s_Paid = new HashSet<string>();

		/// <summary>
		/// For tests only: the next purchase of this product is paid and succeeds.
		/// </summary>
		public static void payNextPurchase(string sku)
		{
			s_Paid.Add(sku);
		}

		/// <summary>
		/// Nothing is signed here, so there is nothing to verify either way.
		/// </summary>
		public static void setAutoVerifySignatures(bool shouldVerify)
		{
		}

		public static void init(string publicKey)
		{
			s_IsInitialized = true;
			GoogleIABManager.EnsureInstance();
		}

		public static void queryInventory(string[] skus)
		{
			if (!s_IsInitialized)
			{
				GoogleIABManager.RaiseQueryInventoryFailed("Billing is not initialized");
				return;
			}

			List<GoogleSkuInfo> skuInfos = new List<GoogleSkuInfo>();
			if (skus != null)
			{
				for (int i = 0; i < skus.Length; i++)
				{
					skuInfos.Add(new GoogleSkuInfo(skus[i]));
				}
			}
			GoogleIABManager.RaiseQueryInventorySucceeded(new List<GooglePurchase>(s_Owned), skuInfos);
		}

		public static void purchaseProduct(string sku, string developerPayload)
		{
			if (!s_IsInitialized)
			{
				GoogleIABManager.RaisePurchaseFailed("Billing is not initialized", RESPONSE_ERROR);
				return;
			}
			if (findOwned(sku) != null)
			{
				GoogleIABManager.RaisePurchaseFailed("Item already owned: " + sku, RESPONSE_ITEM_ALREADY_OWNED);
				return;
			}
			if (!s_Paid.Remove(sku))
			{
				GoogleIABManager.RaisePurchaseFailed("Purchase not paid: " + sku, RESPONSE_USER_CANCELED);
				return;
			}

			GooglePurchase purchase = new GooglePurchase(sku, developerPayload);
			s_Owned.Add(purchase);
			GoogleIABManager.RaisePurchaseSucceeded(purchase);
		}

		public static void consumeProduct(string sku)
		{
			GooglePurchase purchase = findOwned(sku);
			if (!s_IsInitialized || purchase == null)
			{
				GoogleIABManager.RaiseConsumePurchaseFailed("Item not owned: " + sku);
				return;
			}

			s_Owned.Remove(purchase);
			GoogleIABManager.RaiseConsumePurchaseSucceeded(purchase);
		}

		private static GooglePurchase findOwned(string sku)
		{
			for (int i = 0; i < s_Owned.Count; i++)
			{
				if (s_Owned[i].productId == sku)
				{
					return s_Owned[i];
				}
			}
			return null;
		}
	}
}
