/*
 * Drives a discounted event-package popup. It shows one item with its regular and discounted cash
 * price, asks for confirmation before buying, and limits how many times per day the player may
 * dismiss it. The constructor wires the buttons and finds the labels once. ShowWindow(byte, Item)
 * stores the step, item and amount that onClickedBuy and onClickedCancel later send to the server.
 * Both paths end in onResponseBuyEventItem, which applies the cash, item and step updates from the
 * reply, refreshes the mission exit window and closes the event package UI.
 */
using UnityEngine;
using System;
using Sfs2X.Entities.Data;
using Window.GlobalPurchase;
using E_LocalizeKey = Constants.Localize.E_LocalizeKey;
using E_InvenItemMode = Constants.InvenEnum.E_InvenItemMode;

namespace Window
{
    public class EventPackagePopupWindow: WindowObject
    {
        private UILabel beforeLabel;
        private UILabel descriptionLabel;
        private UILabel itemNameLabel;
        private UILabel priceLabel;
        private InventoryItemInfo InfoItem;
        /// <summary>
        /// The event step given to ShowWindow, sent back as key "1" of the purchase request.
        /// </summary>
        private byte step;
        private ItemData.Item itemData;
        /// <summary>
        /// Set to 1 by ShowWindow and sent as key "3" in both the purchase request and the
        /// dismissal request.
        /// </summary>
        private short itemAmount;

        /// <summary>
        /// GameObject에 대한 멤버들을 초기화해 업데이트합니다.
        /// </summary>
        /// <param name="uiObject">UI object.</param>
        public EventPackagePopupWindow(GameObject uiObject)
        {
            var tr = uiObject.transform;

            // label
            tr.FindChild("Base").FindChild("Label Text Price").GetComponent<UILabel>().text = NGUILocalization.instance.Get(E_LocalizeKey.A506);

            // button
            var goBuy = tr.FindChild("Btn Buy").gameObject;
            UIEventListener.Get(goBuy).onClick = onClickedBuy;
            goBuy.transform.FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(E_LocalizeKey.A179);
            var goCancel = tr.FindChild("Btn Cancel").gameObject;
            UIEventListener.Get(goCancel).onClick = onClickedCancel;
            goCancel.transform.FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(E_LocalizeKey.A137);

            // item
            var item = tr.FindChild("Item").gameObject;
            if(item != null)
            {
                InfoItem = item.AddComponent<InventoryItemInfo>();
            }

            // All four labels must exist under these exact names, since ShowWindow writes to each
            // of them without a null check.
            foreach(var uiLabel in uiObject.GetComponentsInChildren<UILabel>())
            {
                switch(uiLabel.name)
                {
                    case "Label Before Price":
                        beforeLabel = uiLabel;
                        break;
                    case "Label Description":
                        descriptionLabel = uiLabel;
                        break;
                    case "Label Item Name":
                        itemNameLabel = uiLabel;
                        break;
                    case "Label Price":
                        priceLabel = uiLabel;
                        break;
                }
            }
        }

        public override void Destroy()
        {

        }

        /// <summary>
        /// The bool overload does nothing; the popup is filled through the ShowWindow(byte, Item)
        /// overload below.
        /// </summary>
        public override void ShowWindow(bool show)
        {
        }

        public override void UpdateData()
        {
        }

        public void ShowWindow(byte step, ItemData.Item item)
        {
            this.step = step;
            this.itemData = item;
            this.itemAmount = 1;

            InfoItem.SetItem(itemData.Num);

            beforeLabel.text = itemData.CashBuyCost.ToString();
            descriptionLabel.text = itemData.Description.ToString();
            priceLabel.text = itemData.CashDCBuyCost.ToString();

            // The discount is the floored percentage saved. A regular cost of 1000 and a
            // discounted cost of 700 give (1000 - 700) / 1000 * 100 = 30, shown in red as "30%"
            // after the item name.
            int discount = Mathf.FloorToInt(((float) itemData.CashBuyCost - (float) itemData.CashDCBuyCost) / (float) itemData.CashBuyCost * 100.0f);
            itemNameLabel.text = itemData.Name + " [FF0000](" + discount + "% " + NGUILocalization.instance.Get(E_LocalizeKey.A177) + ")[-]";
        }

        private void onClickedBuy(GameObject go)
        {
            GlobalMessageBox.Show(NGUILocalization.instance.Get(E_LocalizeKey.A178), NGUILocalization.instance.Get(E_LocalizeKey.A179),
            NGUILocalization.instance.Get(E_LocalizeKey.A51), (GameObject goBuy) =>
            {
                // Cash is checked only after the player confirms, so the confirmation box appears
                // even when cash is short. In that case a second box offers the cash purchase
                // screen.
                if (SaveDataManager.Instance.SaveData.Cash < itemData.CashDCBuyCost)
                {
                    GlobalMessageBox.Show(NGUILocalization.instance.Get(E_LocalizeKey.A175), NGUILocalization.instance.Get(E_LocalizeKey.A176),
                        NGUILocalization.instance.Get(E_LocalizeKey.A51), (GameObject goPurchase) =>
                    {

                        UIManagerBase<GlobalPurchaseUIManager>.ShowUI(true, () =>
                        {
                            // The purchase UI opens on its cash tab: the cash content is shown and
                            // the cash checkbox is ticked.
                            UIManagerBase<GlobalPurchaseUIManager>.Instance.m_ContentWindow.ShowWindow(true, ContentWindow.E_Mode.Cash);
                            UIManagerBase<GlobalPurchaseUIManager>.Instance.m_TabWindow.CheckboxCash.isChecked = true;
                            ContentWindow.onUpdate = MissionUIManager.Instance.m_ExitWindow.UpdateData;
                        });
                    });
                }
                else if (InventoryManager.Instance.IsItemAddAble(E_InvenItemMode.Common, itemData.Num, false))
                {
                    // The request is sent only when cash suffices and the inventory can take the
                    // item. When the inventory is full, this branch neither sends a request nor
                    // shows a message.
                    SFSObject sfsObject = SFSObject.NewInstance();
                    sfsObject.PutByte("1", step);
                    sfsObject.PutInt("2", itemData.Num);
                    sfsObject.PutShort("3", itemAmount);
                    Protocol.BUY_EVENT_POPUP_ITEM.Send(onResponseBuyEventItem, sfsObject);
                }
            });
        }

        /// <summary>
        /// 하루에 2회까지 누적치 / 이벤트 방식
        /// </summary>
        private void onClickedCancel(GameObject go)
        {
            // A per-player counter in PlayerPrefs lets the popup be dismissed twice a day before a
            // dismissal sends a request with item number 0.
            int count = 0;
            string dayText = "daycount" + SaveDataManager.Instance.m_PlayerName;
            string eventText = "eventcount" + SaveDataManager.Instance.m_PlayerName;

            // Only the day of the month is stored, so the count restarts at 2 whenever that number
            // differs from today's. For example, the first cancel of a day shows 2 and confirming
            // stores 1. The next cancel shows 1 and stores 0, and the third shows 0 and sends the
            // request.
            if(PlayerPrefs.GetInt(dayText) != DateTime.Now.Day)
            {
                PlayerPrefs.SetInt(dayText, DateTime.Now.Day);
                PlayerPrefs.SetInt(eventText, 2);
                count = 2;
            }
            else
            {
                count = PlayerPrefs.GetInt(eventText, 2);
            }

            GlobalMessageBox.Show(
                string.Format(NGUILocalization.instance.Get(E_LocalizeKey.A180), count),
                NGUILocalization.instance.Get(E_LocalizeKey.A137),
                NGUILocalization.instance.Get(E_LocalizeKey.A51), (GameObject goClose) =>
                {
                    // At zero, the request carries the player's stored EventServerStep and item
                    // number 0. The popup is then closed by the response handler rather than here.
                    if (count <= 0)
                    {
                        SFSObject sfsObject = SFSObject.NewInstance();
                        sfsObject.PutByte("1", SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.EventServerStep);
                        sfsObject.PutInt("2", 0);
                        sfsObject.PutShort("3", itemAmount);
                        Protocol.BUY_EVENT_POPUP_ITEM.Send(onResponseBuyEventItem, sfsObject);
                    }
                    else
                    {
                        int cacheDay = PlayerPrefs.GetInt(dayText);
                        DateTime today = DateTime.Now;

                        // If the day changed while the box was open, the decrement is skipped, and
                        // the next cancel stores a fresh count of 2.
                        if (cacheDay == today.Day)
                        {
                            PlayerPrefs.SetInt(eventText, --count); 
                        }

                        UIManagerBase<EventPackageUIManager>.ShowUI(false, null);
                    }
                });
        }

        private void onResponseBuyEventItem(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
        {
            if (isSuccess)
            {
                // Key "1" carries the new cash total, and its presence also decides how the reply
                // ends below.
                bool isServerAlarm = sfsObject.ContainsKey("1");
                if (isServerAlarm)
                {
                    int cash = sfsObject.GetInt("1");
                    Constants.DSLog.AddDebug("cash", cash);
                    SaveDataManager.Instance.SaveData.Cash = cash;
                }

                if (sfsObject.ContainsKey("2"))
                {
                    ISFSArray itemUpdate = sfsObject.GetSFSArray("2");

                    for(int cnt = 0; cnt < itemUpdate.Count; ++cnt)
                    {
						Sfs2X.Entities.Data.ISFSObject iSfsObject = itemUpdate.GetSFSObject(cnt);
                        DItemUpdate add = new DItemUpdate();
                        // Each array element is copied field by field into a DItemUpdate and
                        // applied through UpdateHelper.
                        SFSObjectUtil.setSFSObjectToObjectData(iSfsObject, add);

                        add.UpdateHelper();
                    }
                }

                if (sfsObject.ContainsKey("3"))
                {
                    byte step = sfsObject.GetByte("3");
                    Constants.DSLog.AddDebug("next_step", step);
                    SaveDataManager.Instance.m_PlayerData.m_UserCharacterData
                        .EventServerStep = step;
                }
                MissionUIManager.Instance.m_ExitWindow.UpdateData();
                // When the reply carries cash, the player is offered the inventory. Otherwise the
                // stored step is reset to 0, which overrides any step just read from key "3".
                if (isServerAlarm)
                {
                    GlobalMessageBox.Show(NGUILocalization.instance.Get(E_LocalizeKey.A181), NGUILocalization.instance.Get(E_LocalizeKey.A23), NGUILocalization.instance.Get(E_LocalizeKey.A182), 
                        null, (goInven) => {
                            UIManagerBase<InventoryUIManager>.ShowUI(true, null);
                        },null);
                }
                else
                {
                    SaveDataManager.Instance.m_PlayerData.m_UserCharacterData
                        .EventServerStep = 0;
                }

                // The event package UI closes on every successful reply. On failure it stays open
                // and the server's message is shown.
                UIManagerBase<EventPackageUIManager>.ShowUI(false, null);
            }
            else
            {
                GlobalMessageBox.Show(rCode.Message);
            }
        }
    }
}
