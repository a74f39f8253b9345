/*
 * Popup for choosing how many items to craft, from 1 up to a maximum given by the caller, before
 * calling MakeItem on the making window. Holding the left or right button steps the amount. A
 * press starts IncreaseItemAmount and a release clears the shared loop flag; after a few steps,
 * ItemAmountIncrease shortens the shared waitTime so a held button speeds up. Pressing at either
 * end wraps to the other end instead of stepping.
 */
using System.Collections;
using UnityEngine;

namespace Window
{
    public class UsableShopPopupWindow : WindowObject
    {
        GameObject uiMakingPopup;
        ButtonAdvancedHelper btnCancel = null;
        ButtonAdvancedHelper btnMake = null;

        ButtonAdvancedHelper btnL, btnR;

        InventoryItemInfo item = null;
        UILabel labelDescription;
        UILabel labelAmount;

        /// <summary>
        /// Kept within 1 to maxAmount; write it through Amount so the label follows.
        /// </summary>
        int amount;
        int maxAmount;

        /// <summary>
        /// Shared by both coroutines; clearing it on release or at a bound stops both at their next
        /// check.
        /// </summary>
        bool loop;

        /// <summary>
        /// Delay between steps; each press resets it to 0.25 seconds, and ItemAmountIncrease lowers
        /// it.
        /// </summary>
        float waitTime;

        int Amount{
            get {
                return amount;
            }
            set {
                amount = value;
                labelAmount.text = amount.ToString();
            }
        }

        public UsableShopPopupWindow(GameObject uiMakingPopup)
        {
            this.uiMakingPopup = uiMakingPopup;
            Transform tr_popup = uiMakingPopup.transform;

            btnCancel = new ButtonAdvancedHelper(tr_popup.FindChild("Btn Cancel").gameObject);
            btnMake = new ButtonAdvancedHelper(tr_popup.FindChild("Btn Make").gameObject);

            btnMake.onClick = onClickedOK;
            btnCancel.onClick = onClickedCancel;

            labelDescription = tr_popup.FindChild("Description Label").GetComponent<UILabel>();
            item = tr_popup.FindChild("Item").gameObject.AddComponent<InventoryItemInfo>();

            tr_popup = tr_popup.FindChild("Item Amount");

            btnL = new ButtonAdvancedHelper(tr_popup.FindChild("Button L").gameObject);
            btnR = new ButtonAdvancedHelper(tr_popup.FindChild("Button R").gameObject);

            btnL.onPress = onPressedBtnL;
            btnR.onPress = onPressedBtnR;

            labelAmount = tr_popup.FindChild("Number Label").GetComponent<UILabel>();

            labelDescription.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A665);
            btnCancel.ButtonImage = "BtnYellow";
            btnCancel.ButtonText = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A51);
            btnMake.ButtonImage = "BtnGreen";
            btnMake.ButtonText = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A23);
        }

        public override void Destroy()
        {
        }

        public override void UpdateData()
        {
        }

        public override void ShowWindow(bool show)
        {
            uiMakingPopup.SetActive(show);

            base.ShowWindow(show);
        }

        public void ShowWindow(RecipeData data, int maxAmount)
        {
            this.maxAmount = maxAmount;
            // Each opening starts at 1, and maxAmount is the limit found by makeItemCheck.
            Amount = 1;

            // The popup item shows the recipe itself, looked up by recipe ID.
            item.SetItem((int)data.RecipeID, Constants.ItemEnum.E_ITEM_PRICE_TYPE.Recipe);

            ShowWindow(true);
        }

        void onClickedOK(GameObject go)
        {
            //-- 제조하기
            UIManagerBase<UsableShopUIManager>.Instance.m_UsableShopMakingWindow.MakeItem(Amount);
            ShowWindow(false);
        }

        void onClickedCancel(GameObject go)
        {
            SoundManager.Instance.PlayEffect("Effect/UI/button(server)", 0);
            ShowWindow(false);
        }

        public void onPressedBtnL(GameObject go, bool state)
        {
            if (state)
            {
                // At 1 the left button wraps to maxAmount instead of stepping down.
                if(Amount > 1)
                {
                    loop = true;
                    UIManagerBase<UsableShopUIManager>.Instance.StartCoroutine(IncreaseItemAmount(-1));
                }
                else
                {
                    Amount = maxAmount;
                }
            }
            else
            {
                loop = false;
            }
        }

        public void onPressedBtnR(GameObject go, bool state)
        {
            if (state)
            {
                // At maxAmount the right button wraps to 1.
                if(Amount < maxAmount)
                {
                    loop = true;
                    UIManagerBase<UsableShopUIManager>.Instance.StartCoroutine(IncreaseItemAmount(1));
                }
                else
                {
                    Amount = 1;
                }
            }
            else
            {
                loop = false;
            }
        }

        IEnumerator IncreaseItemAmount(int sign)
        {
            SoundManager.Instance.PlayEffect("Effect/UI/button(class)", 0);

            int count = 0;

            waitTime = 0.25f;
            if (Amount <= 1 && sign <= 0)
            {
                Amount++;
            }

            float deltaTime = 0.0f;

            while (loop)
            {
                // The speed-up coroutine starts on the fourth pass, once per press.
                if (count == 3)
                {
                    UIManagerBase<UsableShopUIManager>.Instance.StartCoroutine(ItemAmountIncrease());
                }
                count++;

                if(sign >= 0)
                {
                    sign = 1;
                } 
                else 
                {
                    sign = -1;
                }

                Amount += sign;

                // Reaching a bound clamps the amount, clears loop and ends: with maxAmount 5 and
                // the right button held from 3, the amount goes to 4, then 5, and stops.
                if (sign == 1 && Amount >= maxAmount)
                {
                    Amount = maxAmount;
                    loop = false;
                    yield break;
                }
                if (sign == -1 && Amount <= 1)
                {
                    Amount = 1;
                    loop = false;
                    yield break;
                }

                // Waits waitTime before the next step but quits at once on release, so a short tap
                // changes the amount by exactly one.
                while (deltaTime < waitTime)
                {
                    deltaTime += Time.deltaTime;
                    if (!loop)
                        yield break;

                    yield return null;
                }
                deltaTime = 0.0f;
            }
        }


        IEnumerator ItemAmountIncrease()
        {
            float deltaTime = 0.0f;
            while(loop)
            {
                    // Each pass lowers the delay by 0.05 seconds, then waits 0.3 seconds, giving
                    // about 0.20, 0.15, 0.10 and 0.05, then the 0.02 floor.
                    waitTime -= 0.05f;
                if (waitTime <= 0.02f)
                {
                    waitTime = 0.02f;
                }

                // This deltaTime is separate from the one in IncreaseItemAmount, so the two timers
                // run side by side.
                while (deltaTime < 0.3f)
                {
                    deltaTime += Time.deltaTime;
                    if (!loop)
                        yield break;

                    yield return null;
                }
                deltaTime = 0.0f;
            }
        }
    }
}
