/*
 * Runs a consumable purchase through GoogleIAB as a chain of event callbacks and reports the
 * outcome as an IAPPurchaseInfo to onReceivedPurchaseInfo. purchaseConsumableProduct stores the
 * product id and queries inventory for it. If the store reports purchases still owned, they are
 * consumed first and the consume callback then buys the stored product; otherwise the product is
 * bought at once. A successful purchase is reported with its JSON and signature and then consumed,
 * and failed queries or purchases report a failed result. The productID and isConsumeable fields
 * carry state between these callbacks and are cleared at each end point, so a second call made
 * before the chain ends overwrites productID.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Prime31;


public class InAppPurchaseManager : MonoBehaviour
{
    private static InAppPurchaseManager instance;
    /// <summary>
    /// Returns the component that was set in Awake; before Awake has run, it logs and returns null.
    /// </summary>
    public static InAppPurchaseManager Instance
    {
        get
        {
            if (instance == null)
            {
                Constants.Log("InAppPurchaseManager Instance is NULL");
            }
            return instance;
        }
    }


    public Action<IAPPurchaseInfo> onReceivedPurchaseInfo { get; set; }


    void Awake()
    {
        instance = this;
    }
    void Start()
    {
        GoogleIABManager.queryInventorySucceededEvent += onInventorySucceeded;
        GoogleIABManager.queryInventoryFailedEvent += onInventoryFailed;
        GoogleIABManager.purchaseSucceededEvent += onPurchaseSucceeded;
        GoogleIABManager.purchaseFailedEvent += onPurchaseFailed;
        GoogleIABManager.consumePurchaseSucceededEvent += onConsumePurchaseSucceeded;
        GoogleIABManager.consumePurchaseFailedEvent += onConsumePurchaseFailed;

        init();
    }

    private void init()
    {
        Json.useSimpleJson = true;
        // Signatures are not checked on the device; the receipt JSON and the signature are handed
        // on in the IAPPurchaseInfo instead.
        GoogleIAB.setAutoVerifySignatures(false);
        GoogleIAB.init(null);
    }

    void requestProductData(string productID)
    {
        string[] skus = new string[] { productID };
        GoogleIAB.queryInventory(skus);
    }


    const string CONSUMABLE_PAYLOAD = "consume";
    const string NON_CONSUMABLE_PAYLOAD = "nonconsume";

    string productID;
    bool isConsumeable;


    /// <summary>
    /// An empty or null id is reported as a failure at once, without contacting the store.
    /// </summary>
    public void purchaseConsumableProduct(string productID)
    {
        if (string.IsNullOrEmpty(productID))
        {
            Constants.LogError("ProduntID is Null");
            CustomUtils.Execute<IAPPurchaseInfo>(onReceivedPurchaseInfo, new IAPPurchaseInfo(false));
            return;
        }

        Constants.LogError("productID = " + productID);

        this.productID = productID;
        requestProductData(productID);
    }


    Action<string> _purchaseRestorationAction;
    public void restoreCompletedTransactions(Action<string> completionHandler)
    {
        _purchaseRestorationAction = completionHandler;
    }

    void onInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
    {
        Constants.LogError("InventorySucceeded");

        // isConsumeable marks that owned purchases are being consumed first, so the consume
        // callbacks should buy productID afterwards.
        isConsumeable = purchases.Count > 0;

        if (isConsumeable)
        {
            for (int i = 0; i < purchases.Count; i++)
            {
                Constants.LogError(purchases[i]);
                GoogleIAB.consumeProduct(purchases[i].productId);
            }
        }
        else if (string.IsNullOrEmpty(productID).Equals(false))
        {
            Constants.LogError(productID);
            GoogleIAB.purchaseProduct(productID, CONSUMABLE_PAYLOAD);
        }
    }

    void onInventoryFailed(string error)
    {
        Constants.LogError("fetching prouduct data failed: " + error);

        isConsumeable = false;
        productID = null;

        CustomUtils.Execute<IAPPurchaseInfo>(onReceivedPurchaseInfo, new IAPPurchaseInfo(false));
    }

    void onPurchaseSucceeded(GooglePurchase purchase)
    {
        Constants.LogError("purchase Succeeded: " + purchase);

        CustomUtils.Execute<IAPPurchaseInfo>(onReceivedPurchaseInfo,
                                    new IAPPurchaseInfo(true, purchase.productId, purchase.originalJson, purchase.signature));

        // State is cleared before consuming, so the consume callback for this purchase does not
        // start another purchase.
        isConsumeable = false;
        productID = null;
        GoogleIAB.consumeProduct(purchase.productId);
    }

    void onPurchaseFailed(string error, int response)
    {
        Constants.LogError("purchase failed: " + error + ", response = " + response);

        isConsumeable = false;
        productID = null;
        CustomUtils.Execute<IAPPurchaseInfo>(onReceivedPurchaseInfo, new IAPPurchaseInfo(false));
    }

    void onConsumePurchaseSucceeded(GooglePurchase purchase)
    {
        Constants.LogError("ConsumePurchase Succeeded: " + purchase);

        // Buys the stored product whether consuming succeeded or failed. With several owned
        // purchases, only the first consume callback to arrive buys, because it then clears
        // productID.
        if (isConsumeable && string.IsNullOrEmpty(productID).Equals(false))
            GoogleIAB.purchaseProduct(productID, CONSUMABLE_PAYLOAD);

        isConsumeable = false;
        productID = null;
    }

    void onConsumePurchaseFailed(string error)
    {
        Constants.LogError("ConsumePurchase failed: " + error);

        if (isConsumeable && string.IsNullOrEmpty(productID).Equals(false))
            GoogleIAB.purchaseProduct(productID, CONSUMABLE_PAYLOAD);

        isConsumeable = false;
        productID = null;
    }

}
