/*
 * Carries the result of one in-app purchase attempt in readonly fields, set once by one of three
 * chained constructors. A failure needs only IsSucceed. The two-argument form also stamps the
 * store and project type from the NetworkManager singleton and fixes publicKeyType at 0. The
 * four-argument form adds the receipt or signed data and the signature.
 */
using UnityEngine;
using System;

[Serializable]
public class IAPPurchaseInfo
{
    public readonly bool IsSucceed;
    public readonly byte StoreType;
    public readonly byte ProjectType;
    public readonly string ProductID;
    public readonly string ReceiptORSignedData;
    public readonly string Signature;
    public readonly byte publicKeyType;

    public IAPPurchaseInfo(bool IsSucceed)
    {
        this.IsSucceed = IsSucceed;
    }

    public IAPPurchaseInfo(bool IsSucceed, string productID) : this(IsSucceed)
    {
        this.StoreType = (byte)NonCreateSingleton<NetworkManager>.Instance.StoreType;
        this.publicKeyType = (byte)0;

        this.ProjectType = (byte)NonCreateSingleton<NetworkManager>.Instance.ProjectType;
        this.ProductID = productID;
    }

    public IAPPurchaseInfo(bool IsSucceed, string productID, string receiptORSignedData, string signatrue_OR_Txid) : this(IsSucceed, productID)
    {
        this.ReceiptORSignedData = receiptORSignedData;
        this.Signature = signatrue_OR_Txid;
    }

	/// <summary>
	/// ShopIndex is the only member that can be set after construction.
	/// </summary>
	public int ShopIndex{ get; set; }

    public override string ToString()
    {
        return "IsSucceed: " + IsSucceed +
            ", StoreType: " + this.StoreType +
            ", ProductID: " + ProductID +
            ", ReceiptORSignedData: " + ReceiptORSignedData +
            ", Signature: " + Signature +
            ", ShopIndex: " + ShopIndex +
            ", publicKeyType: " + publicKeyType;
    }
}
