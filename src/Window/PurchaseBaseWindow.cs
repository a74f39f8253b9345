/*
 * Holds the shared state of a purchase window: the item being bought, the player's money, the unit
 * price, the chosen amount and total, and the buy and cancel callbacks.
 */
using UnityEngine;
using System;

namespace Window
{
    abstract public class PurchaseBaseWindow : WindowObject
    {
        protected InventoryItemInfo infoItem;
        protected ItemData.Item itemData;

        /// <summary>
        /// Money and unit price are set only by subclasses. Amount and total are public so
        /// CashShopUIManager can step them.
        /// </summary>
        public int PlayerMoney { get; protected set; }
        public int ItemPriceResult { get; set; }
        public int ItemAmount { get; set; }
        public int ItemPrice { get; protected set; }

        public Action<bool> onResultBuy;
        public Action<bool> onPurchaseCancel;

        public ItemData.Item mItemData { get { return itemData; } }

        public abstract void ShowWindow(InventoryItemInfo infoItem);
    }
}
