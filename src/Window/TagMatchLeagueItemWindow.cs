/*
 * Runs the pre-match item window of a tag-match league. It offers three checkbox items (nodes Item
 * Atk, Item Def, Item Hp) priced in cash, a random item priced in gold, and a Ready button. Prices
 * start at fixed defaults and are replaced by the player's own PvPTagRankData, which arrives
 * through MultiDungeonManager.OnTagMatchRankInfoEvent. Ready sums the checked items' prices,
 * checks the balances, locks all controls and sends the three checked flags through
 * SendConsumeCashItemPvP. OnTagMatchReadyFinished then either hands over to the enemy info window
 * or unlocks the controls. The constructor subscribes to both manager events, and Destroy removes
 * those subscriptions.
 */
using static Constants;
using static Protocol;
using Sfs2X.Entities.Data;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Window
{
    public class TagMatchLeagueItemWindow : WindowObject
    {
        /// <summary>
        /// Selects which balance a price is checked against (SaveData.Cash or the character's Gold)
        /// and which icon the price label shows.
        /// </summary>
        private enum PriceType
        {
            Gold,
            Cash
        }

        /// <summary>
        /// The constructor fixes the order as index 0 Atk, 1 Def, 2 Hp. onClickedBtnReady sends the
        /// three checked flags in this same order.
        /// </summary>
        private List<ItemClass> cashItemList = new List<ItemClass>();
        /// <summary>
        /// Cash prices taken from the latest own rank data and indexed by how many items are
        /// already checked. The list is empty until that event arrives, so updateCashItem changes
        /// nothing before then.
        /// </summary>
        private List<int> costList = new List<int>();
        private GameObject uiObject;
        private ButtonAdvancedHelper btnReady;
        private RandomItemClass itemRandom;

        public TagMatchLeagueItemWindow(GameObject uiObject)
        {
            this.uiObject = uiObject;

            var tf = this.uiObject.transform;
            var tf_base = tf.FindChild("base");
            this.btnReady = new ButtonAdvancedHelper(tf_base.FindChild("Btn Ready").gameObject);
            this.btnReady.ButtonText = Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A1120);
            this.btnReady.onClick = this.onClickedBtnReady;
            UILabel lb_title = tf_base.FindChild("Label (Title)").GetComponent<UILabel>();
            lb_title.text = Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A1114);

            tf_base = tf.FindChild("info");
            UILabel lb_description = tf_base.FindChild("Label (Description)").GetComponent<UILabel>();
            lb_description.text = Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A1115);

            this.cashItemList.Add(new ItemClass(tf_base.FindChild("Item Atk"), Constants.Localize.E_LocalizeKey.A1276));
            this.cashItemList.Add(new ItemClass(tf_base.FindChild("Item Def"), Constants.Localize.E_LocalizeKey.A1277));
            this.cashItemList.Add(new ItemClass(tf_base.FindChild("Item Hp"), Constants.Localize.E_LocalizeKey.A1278));

            this.itemRandom = new RandomItemClass(tf_base.FindChild("Item Random"));

            for (int i = 0; i < this.cashItemList.Count; i++)
            {
                // Until rank data arrives, each cash item shows 2 cash and the random item shows
                // 1000 gold.
                this.cashItemList[i].SetPrice(PriceType.Cash, 2);
                this.cashItemList[i].onClick = this.updateCashItem;
            }
            this.itemRandom.SetPrice(PriceType.Gold, 1000);

            // The singleton keeps these handlers until Destroy removes them, so a window that is
            // dropped without Destroy would still receive both events.
            NonCreateSingleton<MultiDungeonManager>.Instance.OnTagMatchRankInfoEvent += this.onTagMatchRankInfoEvent;
            NonCreateSingleton<MultiDungeonManager>.Instance.OnTagMatchReadyFinished += this.onTagMatchReadyFinished;

            // A 4:3 screen gives 1.33, so the window moves to (240, 40) and shrinks to 0.95. A
            // 16:9 screen gives 1.78 and is left as laid out.
            float screenRatio = (float)Screen.width / (float)Screen.height;
            if (screenRatio < 1.5f)
            {
                this.uiObject.transform.localPosition = new Vector3(240f, 40f, 0f);
                this.uiObject.transform.localScale = new Vector3(0.95f, 0.95f, 0.95f);
            }
        }

        #region ## public 함수 ##
        public override void Destroy()
        {
            NonCreateSingleton<MultiDungeonManager>.Instance.OnTagMatchRankInfoEvent -= this.onTagMatchRankInfoEvent;
            NonCreateSingleton<MultiDungeonManager>.Instance.OnTagMatchReadyFinished -= this.onTagMatchReadyFinished;
        }

        public override void ShowWindow(bool show)
        {
            _goSetActive(this.uiObject, show);
            if (show == false)
            {
                this.itemRandom.CheckItem(false);
                for (int i = 0; i < this.cashItemList.Count; i++)
                {
                    this.cashItemList[i].Init();
                }
            }
            base.ShowWindow(show);
        }

        public override void UpdateData()
        {
            this.buttonInit();
        }
        #endregion

        #region ## private 함수 ##
        private void buttonInit()
        {
            this.setButtonEnable(true);
        }

        private void onClickedBtnReady(GameObject go)
        {
            int sumCash = 0;
            int sumGold = 0;

            // Only the three checkbox items are summed. The random item is paid for through its
            // own confirm box and request.
            for (int i = 0; i < this.cashItemList.Count; i++)
            {
                this.checkPrice(this.cashItemList[i], ref sumCash, ref sumGold);
            }


            // Cash is checked first, so when both balances are short only the cash message appears
            // and nothing is sent.
            if (SaveDataManager.Instance.SaveData.Cash < sumCash)
            {
                GlobalMessageBox.Show(Constants.Localize.E_LocalizeKey.A109, Constants.Localize.E_LocalizeKey.A23);
                return;
            }
            if (SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold < sumGold)
            {
                GlobalMessageBox.Show(Constants.Localize.E_LocalizeKey.A110, Constants.Localize.E_LocalizeKey.A23);
                return;
            }


            // All controls are locked before sending, so repeated taps cannot send again. They
            // stay locked until a failed OnTagMatchReadyFinished or UpdateData calls buttonInit.
            this.setButtonEnable(false);
            NonCreateSingleton<MultiDungeonManager>.Instance.SendConsumeCashItemPvP(this.cashItemList[0].IsUsedItem, this.cashItemList[1].IsUsedItem, this.cashItemList[2].IsUsedItem);
        }

        private void setButtonEnable(bool isEnable)
        {
            this.setCashItemBtnEnable(isEnable);
            this.itemRandom.SetEnableCollider(isEnable);
            this.btnReady.SetButtonEnable(isEnable);
        }


        public void AutoReady()
        {
            // If the Ready button is still enabled, the player has not readied yet, so ready is
            // sent with no items bought. Otherwise a send already happened, and only the wait for
            // the opponent is shown.
            if (this.btnReady.IsEnable)
            {
                this.setButtonEnable(false);
                NonCreateSingleton<MultiDungeonManager>.Instance.SendConsumeCashItemPvP(false, false, false);
            }
            else
            {
                UIManagerBase<TagMatchUIManager>.Instance.m_EnemyInfoWindow.WaitOppReady();
            }
        }

        private void checkPrice(ItemClass item, ref int priceCash, ref int priceGold)
        {
            // Unchecked items add nothing. Example: Atk at 2 cash and Hp at 4 cash checked gives
            // priceCash 6 and priceGold 0.
            if (item.IsUsedItem)
            {
                if (item.mPriceType == PriceType.Cash)
                {
                    priceCash += item.Price;
                }
                else if (item.mPriceType == PriceType.Gold)
                {
                    priceGold += item.Price;
                }
            }
        }

        private void setCashItemBtnEnable(bool isEnable)
        {
            for (int i = 0; i < this.cashItemList.Count; i++)
            {
                this.cashItemList[i].SetEnableCollider(isEnable);
            }
        }

        private void updateCashItem(GameObject go)
        {
            // Prices depend on how many items are checked, not on which ones. With costList [2, 4,
            // 6] and Atk and Hp checked, Atk gets 2 and Hp gets 4 in list order, and the unchecked
            // Def shows 6, the price of the next purchase.
            var findList = this.cashItemList.FindAll(a => a.IsUsedItem);
            var usedCount = findList.Count;
            for (int i = 0; i < usedCount; i++)
            {
                if (i < this.costList.Count)
                {
                    findList[i].SetPrice(PriceType.Cash, this.costList[i]);
                }
            }

            // With all three checked, usedCount is 3 and no unchecked item is left. The check also
            // keeps costList[usedCount] from reading past the end.
            if (usedCount < this.costList.Count)
            {
                for (int i = 0; i < this.cashItemList.Count; i++)
                {
                    if (this.cashItemList[i].IsUsedItem == false)
                    {
                        this.cashItemList[i].SetPrice(PriceType.Cash, this.costList[usedCount]);
                    }
                }
            }
        }
        #endregion

        #region ## 이벤트 ##
        private void onTagMatchRankInfoEvent(PvPTagRankData data)
        {
            // Rank data for other players is ignored. Only the player's own entry sets the random
            // item and the prices.
            if (data.IsMyData)
            {
                this.itemRandom.SetRandomItem(data.ItemRandKey, data.ItemRand);
                // Replaced, not appended. A second own-data event overwrites the earlier prices,
                // and only indices 0 to 2 are ever used.
                this.costList.Clear();
                this.costList.Add(data.CunsumeCash1);
                this.costList.Add(data.CunsumeCash2);
                this.costList.Add(data.CunsumeCash3);
                this.updateCashItem(null);

                // This only updates the price and its text. It is not compared again until the
                // random item's confirm box is accepted.
                this.itemRandom.SetPrice(PriceType.Gold, data.CunsumeGold);
            }
        }

        private void onTagMatchReadyFinished(bool isSuccess)
        {
            // On success, control passes to the enemy info window. On failure, every control is
            // unlocked so the player can change items and press Ready again.
            if (isSuccess)
            {
                UIManagerBase<TagMatchUIManager>.Instance.m_EnemyInfoWindow.WaitOppReady();
            }
            else
            {
                this.buttonInit();
            }
        }
        #endregion

        #region ## private class ##
        private abstract class baseItemClass
        {
            public PriceType mPriceType { get; private set; }
            /// <summary>
            /// Assigned by each subclass constructor after the base constructor has run.
            /// SetEnableCollider treats null as nothing to do.
            /// </summary>
            protected Collider _col;
            private tk2dSprite spriteIcon;
            private UILabel labelPrice;

            public baseItemClass(Transform tf_Base)
            {
                var tf_price = tf_Base.FindChild("price");
                this.spriteIcon = tf_price.FindChild("Icon").GetComponent<tk2dSprite>();
                this.labelPrice = tf_price.FindChild("Label (Click)").GetComponent<UILabel>();
            }

            public int Price { get; private set; }

            public void SetEnableCollider(bool isEnable)
            {
                if (this._col == null)
                {
                    return;
                }

                if (this._col.enabled == isEnable)
                {
                    return;
                }

                this._col.enabled = isEnable;
            }

            /// <summary>
            /// Virtual because RandomItemClass also rebuilds its confirm-box text whenever the
            /// price changes.
            /// </summary>
            public virtual void SetPrice(PriceType priceType, int price)
            {
                this.mPriceType = priceType;
                this.Price = price;
                if (this.spriteIcon != null)
                {
                    this.spriteIcon.SetSprite(this.mPriceType == PriceType.Cash ? "InfoCash" : "InfoGold");
                }
                if (this.labelPrice != null)
                {
                    this.labelPrice.text = price.ToString();
                }
            }
        }

        private class ItemClass : baseItemClass
        {
            private UICheckboxAdvanced checkBox;
            private GameObject goBtn;

            /// <summary>
            /// The normal and checked views both get the same item name, so it reads the same
            /// whether or not the item is selected. The checkbox starts unchecked.
            /// </summary>
            public ItemClass(Transform tf_Base, Constants.Localize.E_LocalizeKey localKey) : base(tf_Base)
            {
                var tf_Btn = tf_Base.FindChild("btn");
                this.goBtn = tf_Btn.gameObject;
                this.checkBox = tf_Btn.GetComponentInChildren<UICheckboxAdvanced>();
                this.checkBox.isChecked = false;
                this._col = tf_Btn.GetComponent<Collider>();

                Transform tf_Base_btn = tf_Btn.FindChild("normal");
                UILabel lb_name_normal = tf_Base_btn.FindChild("Label (Name)").GetComponent<UILabel>();
                lb_name_normal.text = Constants.Localize.GetText(localKey);

                tf_Base_btn = tf_Btn.FindChild("check");
                UILabel lb_using = tf_Base_btn.FindChild("Label (Using)").GetComponent<UILabel>();
                UILabel lb_name_check = tf_Base_btn.FindChild("Label (Name)").GetComponent<UILabel>();
                lb_using.text = Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A1113);
                lb_name_check.text = Constants.Localize.GetText(localKey);
            }

            /// <summary>
            /// Reads the checkbox directly, so selection state lives only in the UI widget.
            /// </summary>
            public bool IsUsedItem
            {
                get
                {
                    return this.checkBox.isChecked;
                }
            }

            /// <summary>
            /// Set-only. Assigning replaces the onClick listener on the button object.
            /// </summary>
            public UIEventListener.VoidDelegate onClick
            {
                set
                {
                    UIEventListener.Get(this.goBtn).onClick = value;
                }
            }

            public void Init()
            {
                this.checkBox.isChecked = false;
            }
        }

        private class RandomItemClass : baseItemClass
        {
            private GameObject goNormal;
            private GameObject goCheck;
            private UISprite spriteIcon;
            private UILabel labelName;
            private UILabel labelDescription;

            /// <summary>
            /// Built by SetPrice. The window constructor calls SetPrice right after creating this
            /// item, so the text exists before the first click.
            /// </summary>
            private string popupText;

            public RandomItemClass(Transform tf_Base) : base(tf_Base)
            {
                var tf_Btn = tf_Base.FindChild("btn");
                GameObject goBtn = tf_Btn.gameObject;
                UIEventListener.Get(goBtn).onClick = this.onClickedBtn;
                this._col = tf_Btn.GetComponent<Collider>();

                Transform tf_Base_btn = tf_Btn.FindChild("normal");
                this.goNormal = tf_Base_btn.gameObject;
                UILabel lb_description = tf_Base_btn.FindChild("Label (Description)").GetComponent<UILabel>();
                lb_description.text = Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A1123);

                tf_Base_btn = tf_Btn.FindChild("check");
                this.goCheck = tf_Base_btn.gameObject;
                this.spriteIcon = tf_Base_btn.FindChild("Sprite (Icon)").GetComponent<UISprite>();
                this.labelName = tf_Base_btn.FindChild("Label (Name)").GetComponent<UILabel>();
                this.labelDescription = tf_Base_btn.FindChild("Label (Description)").GetComponent<UILabel>();

                UILabel lb_resetDes = tf_Base.FindChild("Label (Description)").GetComponent<UILabel>();
                lb_resetDes.text = Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A1124);

                // Starts in the unpicked view, which has the description and no item details.
                this.CheckItem(false);
            }

            public void CheckItem(bool isCheck)
            {
                this.goSetActive(this.goNormal, !isCheck);
                this.goSetActive(this.goCheck, isCheck);
            }

            private void goSetActive(GameObject go, bool isEnable)
            {
                if (go.activeSelf == isEnable)
                {
                    return;
                }
                go.SetActive(isEnable);
            }

            private void onClickedBtn(GameObject go)
            {
                // The player confirms first. The balance check and the request happen only in the
                // Yes handler, using the price type and price current at that moment.
                GlobalMessageBox.Show(this.popupText, Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A1122), Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A137), onClickedYes: delegate (GameObject goYes)
                {
                    if (this.mPriceType == PriceType.Cash && SaveDataManager.Instance.SaveData.Cash < this.Price)
                    {
                        GlobalMessageBox.Show(Constants.Localize.E_LocalizeKey.A109, Constants.Localize.E_LocalizeKey.A23);
                        return;
                    }
                    if (this.mPriceType == PriceType.Gold && SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold < this.Price)
                    {
                        GlobalMessageBox.Show(Constants.Localize.E_LocalizeKey.A110, Constants.Localize.E_LocalizeKey.A23);
                        return;
                    }

                    REQUEST_CHOICE_RANDOMITEM.Send(this.onChoiseRandItemPvPTagMatch);
                });
            }

            private void onChoiseRandItemPvPTagMatch(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
            {
                // The view follows the result. A failed request shows the unpicked view even if an
                // earlier pick was displayed.
                this.CheckItem(isSuccess);

                if (isSuccess)
                {
                    short randKey = sfsobject.GetShort("1");
                    short randValue = sfsobject.GetShort("2");
                    // Gold is overwritten with the server's value rather than reduced by Price
                    // locally.
                    SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold = sfsobject.GetInt("3");

                    // The money display is refreshed only while the tag-match UI is visible.
                    if (UIManagerBase<TagMatchUIManager>.IsVisible)
                    {
                        UIManagerBase<TagMatchUIManager>.Instance.m_MoneyInfoWindow.UpdateData();
                    }

                    this.SetRandomItem(randKey, randValue);
                }
                else
                {
                    GlobalMessageBox.Show(rCode.Message, string.Empty);
                }
            }

            public void SetRandomItem(short randKey, short randValue)
            {
                // Keys 1 to 3 select the name and icon. Any other key clears both labels and
                // returns early, skipping MakePixelPerfect and leaving the previous icon sprite in
                // place.
                switch (randKey)
                {
                    case 1:
                        this.labelName.text = Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A587);
                        this.spriteIcon.spriteName = "iconAtk";
                        break;
                    case 2:
                        this.labelName.text = Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A267);
                        this.spriteIcon.spriteName = "iconDef";
                        break;
                    case 3:
                        this.labelName.text = Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A8);
                        this.spriteIcon.spriteName = "IconHp";
                        break;
                    default:
                        this.labelName.text = string.Empty;
                        this.labelDescription.text = string.Empty;
                        return;
                }

                this.spriteIcon.MakePixelPerfect();
                // The A1125 text gets randValue inserted as its first format argument.
                this.labelDescription.text = string.Format(Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A1125), randValue);
            }

            public override void SetPrice(PriceType priceType, int price)
            {
                base.SetPrice(priceType, price);

                // For price 1000 in gold, strPrice is "1000 " followed by the A142 text, and that
                // string fills the A1121 template shown in the confirm box.
                string strPrice = string.Concat(price, " ", Constants.Localize.GetText(priceType == PriceType.Cash ? Constants.Localize.E_LocalizeKey.A143 : Constants.Localize.E_LocalizeKey.A142));
                this.popupText = string.Format(Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A1121), strPrice);
            }
        }
        #endregion
    }
}
