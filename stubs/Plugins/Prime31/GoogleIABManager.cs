// Stand-in for Prime31's Google in-app billing plug-in (Prime31.GoogleIABManager): the object that
// raises the billing events. As the store's answers come back later on a device, each answer of the
// billing stand-in (GoogleIAB) is raised in the next frame, from this object's Update.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public class GoogleIABManager : MonoBehaviour
	{
		private static GoogleIABManager s_Instance;
		private static readonly List<Action> s_Pending = new List<Action>();

		public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
		public static event Action<string> queryInventoryFailedEvent;
		public static event Action<GooglePurchase> purchaseSucceededEvent;
		public static event Action<string, int> purchaseFailedEvent;
		public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
		public static event Action<string> consumePurchaseFailedEvent;

		internal static void EnsureInstance()
		{
			if (s_Instance == null)
			{
				GameObject go = new GameObject("GoogleIABManager");
				DontDestroyOnLoad(go);
				s_Instance = go.AddComponent<GoogleIABManager>();
			}
		}

		private static void post(Action report)
		{
			EnsureInstance();
			s_Pending.Add(report);
		}

		internal static void RaiseQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
		{
			post(() =>
			{
				if (queryInventorySucceededEvent != null)
				{
					queryInventorySucceededEvent(purchases, skus);
				}
			});
		}

		internal static void RaiseQueryInventoryFailed(string error)
		{
			post(() =>
			{
				if (queryInventoryFailedEvent != null)
				{
					queryInventoryFailedEvent(error);
				}
			});
		}

		internal static void RaisePurchaseSucceeded(GooglePurchase purchase)
		{
			post(() =>
			{
				if (purchaseSucceededEvent != null)
				{
					purchaseSucceededEvent(purchase);
				}
			});
		}

		internal static void RaisePurchaseFailed(string error, int response)
		{
			post(() =>
			{
				if (purchaseFailedEvent != null)
				{
					purchaseFailedEvent(error, response);
				}
			});
		}

		internal static void RaiseConsumePurchaseSucceeded(GooglePurchase purchase)
		{
			post(() =>
			{
				if (consumePurchaseSucceededEvent != null)
				{
					consumePurchaseSucceededEvent(purchase);
				}
			});
		}

		internal static void RaiseConsumePurchaseFailed(string error)
		{
			post(() =>
			{
				if (consumePurchaseFailedEvent != null)
				{
					consumePurchaseFailedEvent(error);
				}
			});
		}

		private void Update()
		{
			// Only the answers queued before this frame: an event handler that asks again is
			// answered in the next frame.
			if (s_Pending.Count == 0)
			{
				return;
			}
			Action[] reports = s_Pending.ToArray();
			s_Pending.Clear();
			for (int i = 0; i < reports.Length; i++)
			{
				reports[i]();
			}
		}

		private void OnDestroy()
		{
			if (s_Instance == this)
			{
				s_Instance = null;
			}
		}
	}
}
