/*
 * Popup for restoring action points with two inventory items, a full and a light refill, each with
 * its own button, count label and button sprite. UpdateData reads both counts from the Common
 * inventory, and the count properties redraw their button only when the value changes. Clicking a
 * button whose count is zero offers either a cash purchase or a jump to the diamond purchase
 * screen. With a nonzero count it looks up the inventory entry and asks for confirmation before
 * sending ITEM_USE_INVEN. Purchases return through InventoryManager.OnResultBuy, which the
 * constructor subscribes and Destroy removes.
 */
using UnityEngine;

namespace Window.APPopup
{
    public class APWindow : WindowObject
    {
        /// <summary>
        /// Item numbers used both for the inventory counts and for ItemDataManager lookups of name
        /// and cash cost.
        /// </summary>
        private const int FullAPItemNumber = 311600002;
        private const int LightAPItemNumber = 311600001;

        private GameObject myGameObject;

        private UILabel labelUseFullAP;
        private UILabel labelUseLightAP;

        private UILabel labelCountOfFullAP;
        private UILabel labelCountOfLightAP;

        private UISprite fullAPSprite;
        private UISprite lightAPSprite;

        /// <summary>
        /// Starting at -1 makes the constructor's assignment of 0 differ from the stored value, so
        /// both setters run once and fill their buttons before any data is read.
        /// </summary>
        private int _countOfFullAP = -1;
        private int _countOfLightAP = -1;

        private UserItemData invenUserItem;

        public APWindow(GameObject gameObject_)
        {
            myGameObject = gameObject_;

            Transform trans = myGameObject.transform;
            Transform childTrans = null;

            childTrans = trans.FindChild("Btn Exit");
            childTrans.GetComponentInChildren<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A137);
            UIEventListener.Get(childTrans.gameObject).onClick = onClickedExit;

            childTrans = trans.FindChild("Btn Use 01");
            fullAPSprite = childTrans.FindChild("Background").GetComponent<UISprite>();
            labelUseFullAP = childTrans.GetComponentInChildren<UILabel>();
            UIEventListener.Get(childTrans.gameObject).onClick = onClickedUseFull;

            childTrans = trans.FindChild("Btn Use 02");
            lightAPSprite = childTrans.FindChild("Background").GetComponent<UISprite>();
            labelUseLightAP = childTrans.GetComponentInChildren<UILabel>();
            UIEventListener.Get(childTrans.gameObject).onClick = onClickedUseLight;

            labelCountOfFullAP = trans.FindChild("Label ACP Number 01").GetComponent<UILabel>();
            labelCountOfLightAP = trans.FindChild("Label ACP Number 02").GetComponent<UILabel>();

            trans.FindChild("Label Item Name 01").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A847);
            trans.FindChild("Label Item Name 02").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A848);

            childTrans = trans.FindChild("Label Messege");
            childTrans.GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A505);

            // Both counts start at 0 here; the real inventory counts arrive with UpdateData.
            this.countOfFullAP = this.countOfLightAP = 0;

            // Every purchase result, success or not, triggers UpdateData through onResultBuy until
            // Destroy unsubscribes.
            InventoryManager.Instance.OnResultBuy += this.onResultBuy;
        }

        private int countOfFullAP
        {
            get
            {
                return this._countOfFullAP;
            }
            set
            {
                // Unchanged values skip the redraw. A count of 0 gives the red sprite and the A179
                // text, any other count gives the green sprite and the A274 text, and the label
                // reads "x3" for three items.
                if (this._countOfFullAP != value)
                {
                    this._countOfFullAP = value;

                    labelUseFullAP.text = this._countOfFullAP == 0 ?
                        NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A179) :
                        NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A274);

                    fullAPSprite.spriteName = this._countOfFullAP == 0 ? "BtnRed" : "BtnGreen";
                    labelCountOfFullAP.text = "x" + this._countOfFullAP;
                }
            }
        }

        private int countOfLightAP
        {
            get
            {
                return this._countOfLightAP;
            }
            set
            {
                // Same rule as countOfFullAP, applied to the light item's button and label.
                if (this._countOfLightAP != value)
                {
                    this._countOfLightAP = value;

                    labelUseLightAP.text = this._countOfLightAP == 0 ?
                        NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A179) :
                        NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A274);

                    lightAPSprite.spriteName = this._countOfLightAP == 0 ? "BtnRed" : "BtnGreen";
                    labelCountOfLightAP.text = "x" + this._countOfLightAP;
                }
            }
        }

        public override void Destroy()
        {
            // Pairs with the constructor's subscription; without it InventoryManager would keep
            // calling into this window after it is gone.
            InventoryManager.Instance.OnResultBuy -= this.onResultBuy;
        }

        public override void ShowWindow(bool show)
        {
            base.ShowWindow(show);
        }

        public override void UpdateData()
        {
            // GetItemSize counts in the Common inventory mode, the same mode that FindItem and
            // IsItemAddAble use below.
            this.countOfFullAP = InventoryManager.Instance.GetItemSize(FullAPItemNumber, Constants.InvenEnum.E_InvenItemMode.Common);
            this.countOfLightAP = InventoryManager.Instance.GetItemSize(LightAPItemNumber, Constants.InvenEnum.E_InvenItemMode.Common);
        }

        private void onResultBuy(bool isSuccess)
        {
            this.UpdateData();
        }

        private void onClickedExit(GameObject go)
        {
            // Only hides this popup; the open state of other screens is left as is.
            GlobalAPPopupUIManager.ShowUI(false);
        }

        private void onClickedUseFull(GameObject go)
        {
            // The item data supplies the name shown in the messages and CashBuyCost, the price in
            // cash for one item.
            ItemData.UsableItem item =
                ItemDataManager.Instance.GetItem(FullAPItemNumber) as ItemData.UsableItem;

            // Branches on the cached count from the last UpdateData, not on a fresh inventory
            // read.
            if (this.countOfFullAP == 0)
            {
                // With cash 50 and CashBuyCost 30 the player is offered a direct buy; with cash 20
                // the prompt instead leads to onClickedBuyDia and the purchase screen.
                if (SaveDataManager.Instance.SaveData.Cash >= item.CashBuyCost)
                {
                    GlobalMessageBox.Show(
                        string.Format(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A210), item.Name, item.CashBuyCost),
                        NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A176),
                        NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A137),
                        this.onClickedChargeAPFull,
                        null);
                }
                else
                {
                    GlobalMessageBox.Show(
                        NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A211),
                        NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A176),
                        NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A137),
                        this.onClickedBuyDia,
                        null);
                }
            }
            else
            {
                GlobalMessageBox.Show(
                    string.Format(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A212), item.Name),
                    NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A213),
                    NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A137),
                    this.onClickedUseAPFull,
                    null);

                // invenUserItem is stored for onClickedUseAPFull, which the confirm button calls
                // later; the lookup finishes before that callback can run, because the box is only
                // answered after this handler returns.
                InventoryManager.Instance.FindItem(FullAPItemNumber, out invenUserItem, Constants.InvenEnum.E_InvenItemMode.Common);
            }
        }

        private void onClickedChargeAPFull(GameObject go)
        {
            // Buys exactly one item with cash, and only if the Common inventory can take it; the
            // result comes back through OnResultBuy, and onResultBuy refreshes the counts.
            if (InventoryManager.Instance.IsItemAddAble(Constants.InvenEnum.E_InvenItemMode.Common, FullAPItemNumber, false) == true)
            {
                InventoryManager.Instance.BuyItem(Protocol.BuyType.CASH,
                    FullAPItemNumber,
                    1);
            }
        }

        private void onClickedUseAPFull(GameObject go)
        {
            // Uses whatever entry the last FindItem stored; if none was found, no request is sent.
            if (invenUserItem != null)
            {
                Sfs2X.Entities.Data.SFSObject sendObj = Sfs2X.Entities.Data.SFSObject.NewInstance();
                // Key "1" carries the entry's database id and key "2" the item number.
                sendObj.PutLong("1", this.invenUserItem.ItemDBID);
                sendObj.PutInt("2", FullAPItemNumber);

                Protocol.ITEM_USE_INVEN.Send(this.onResponseItemUseInven, sendObj);
            }
        }

        private void onClickedUseLight(GameObject go)
        {
            ItemData.UsableItem item =
                ItemDataManager.Instance.GetItem(LightAPItemNumber) as ItemData.UsableItem;

            // Same flow as onClickedUseFull for the light item, except that the inventory lookup
            // runs before the confirmation box is shown.
            if (this.countOfLightAP == 0)
            {
                if (SaveDataManager.Instance.SaveData.Cash >= item.CashBuyCost)
                {
                    GlobalMessageBox.Show(
                        string.Format(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A210), item.Name, item.CashBuyCost),
                        NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A176),
                        NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A137),
                        this.onClickedChargeAPLight,
                        null);
                }
                else
                {
                    GlobalMessageBox.Show(
                        NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A211),
                        NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A176),
                        NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A137),
                        this.onClickedBuyDia,
                        null);
                }
            }
            else
            {
                InventoryManager.Instance.FindItem(LightAPItemNumber, out invenUserItem, Constants.InvenEnum.E_InvenItemMode.Common);

                GlobalMessageBox.Show(
                    string.Format(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A212), item.Name),
                    NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A213),
                    NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A137),
                    this.onClickedUseAPLight,
                    null);
            }
        }

        private void onClickedChargeAPLight(GameObject go)
        {
            if (InventoryManager.Instance.IsItemAddAble(Constants.InvenEnum.E_InvenItemMode.Common, LightAPItemNumber, false) == true)
            {
                InventoryManager.Instance.BuyItem(Protocol.BuyType.CASH,
                    LightAPItemNumber,
                    1);
            }
        }

        private void onClickedUseAPLight(GameObject go)
        {
            if (invenUserItem != null)
            {
                Sfs2X.Entities.Data.SFSObject sendObj = Sfs2X.Entities.Data.SFSObject.NewInstance();
                sendObj.PutLong("1", this.invenUserItem.ItemDBID);
                sendObj.PutInt("2", LightAPItemNumber);

                Protocol.ITEM_USE_INVEN.Send(this.onResponseItemUseInven, sendObj);
            }
        }

        private void onClickedBuyDia(GameObject go)
        {
            // The AP popup is closed first, then the purchase screen is opened with a callback
            // that configures it.
            GlobalAPPopupUIManager.ShowUI(false);

            GlobalPurchaseUIManager.ShowUI(true,
                ()=>
                {
                    // Switches the content window to cash mode, which shows the USD-priced
                    // entries.
                    GlobalPurchaseUIManager.Instance.m_ContentWindow.ShowWindow(true, GlobalPurchase.ContentWindow.E_Mode.Cash);

                    // Only the first visible screen, in the order Mission, League, World Boss, Tag
                    // Match, Trial Tower, is given the static onUpdate refresh; when none is
                    // visible, onUpdate keeps its previous value.
                    if (MissionUIManager.IsVisible)
                    {
                        GlobalPurchase.ContentWindow.onUpdate = MissionUIManager.Instance.m_ExitWindow.UpdateData;
                    }
                    else if (LeagueUIManager.IsVisible)
                    {
                        GlobalPurchase.ContentWindow.onUpdate = LeagueUIManager.Instance.m_MoneyInfoWindow.UpdateData;
                    }
                    else if (WorldBossUIManager.IsVisible)
                    {
                        GlobalPurchase.ContentWindow.onUpdate = WorldBossUIManager.Instance.m_MoneyInfoWindow.UpdateData;
                    }
                    else if (TagMatchUIManager.IsVisible)
                    {
                        GlobalPurchase.ContentWindow.onUpdate = TagMatchUIManager.Instance.m_MoneyInfoWindow.UpdateData;
                    }
                    else if (UIManagerBase<TrialTowerUIManager>.IsVisible)
                        GlobalPurchase.ContentWindow.onUpdate = UIManagerBase<TrialTowerUIManager>.Instance.m_TrialTowerExitWindow.UpdateData;

                    // Checks the cash tab so that the tab selection matches the mode set above.
                    GlobalPurchaseUIManager.Instance.m_TabWindow.CheckboxCash.isChecked = true;
                });
        }

        private void onResponseItemUseInven(bool isSuccess, Sfs2X.Entities.Data.SFSObject sfsObject, ResultCode rCode)
        {
            if (isSuccess)
            {
                // The reply's key "1" object is parsed into CharUpdateData; keys "2" and "3" are
                // optional and handled separately.
                Sfs2X.Entities.Data.ISFSObject retISFSObj = sfsObject.GetSFSObject("1");
                CharUpdateData retCUD = new CharUpdateData(retISFSObj);

                // Only a reply that carries a new action point value shows the success message and
                // hides this popup.
                if (sfsObject.ContainsKey("2"))
                {
                    int actionPoint = sfsObject.GetInt("2");

                    Constants.DSLog.AddDebug("actionPoint", actionPoint);

                    ActionPointManager.Instance.ActionPoint = actionPoint;

                    GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A214), string.Empty);

                    this.ShowWindow(false);
                }

                // The action point time is applied whenever it is present, independent of key "2".
                if (sfsObject.ContainsKey("3"))
                {
                    long longTime = sfsObject.GetLong("3");

                    Constants.DSLog.AddDebug("actionTime", longTime);

                    ActionPointManager.Instance.ActionPointTime = longTime;
                }
            }
            else
            {
                // On failure the server's result message is shown and nothing below is refreshed.
                GlobalMessageBox.Show(
                    rCode.Message,
                    string.Empty);
            }

            if (isSuccess)
            {
                // Every screen showing money or exit info is refreshed when its Instance is
                // non-null, not by visibility as in onClickedBuyDia.
                if (LeagueUIManager.Instance != null)
                {
                    LeagueUIManager.Instance.m_MoneyInfoWindow.UpdateData();
                }

                if (MissionUIManager.Instance != null)
                {
                    MissionUIManager.Instance.m_ExitWindow.UpdateData();
                }

                if (WorldBossUIManager.Instance != null)
                {
                    WorldBossUIManager.Instance.m_MoneyInfoWindow.UpdateData();
                }

                if (TagMatchUIManager.Instance != null)
                {
                    TagMatchUIManager.Instance.m_MoneyInfoWindow.UpdateData();
                }

                if (UIManagerBase<TrialTowerUIManager>.Instance != null)
                {
                    UIManagerBase<TrialTowerUIManager>.Instance.m_TrialTowerExitWindow.UpdateData();
                }

                // Finally rereads both item counts so the buttons reflect the consumed item.
                UpdateData();
            }
        }
    }
}
