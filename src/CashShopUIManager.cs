/*
 * Runs the cash shop screen. It finds the named NGUI panels under its object, builds one window
 * object per panel, wires their callbacks back into itself and registers them in windowList. Init
 * shows the browsing windows, turns off the battle cameras and plays an NPC voice, and Destroy
 * turns the cameras back on and clears the money event. While a quantity arrow is held, two
 * coroutines step the purchase amount with a shrinking delay. After a successful buy it refreshes
 * money and inventory, changes the NPC line and shows a result message.
 */
using UnityEngine;
using System.Collections;
using static Constants.Localize;
using static Constants.ItemEnum;
using Window;
using System.Collections.Generic;

public sealed class CashShopUIManager : UIManagerBase<CashShopUIManager> {

    /// <summary>
    /// Delay between quantity steps while an arrow is held. IncreaseItemAmount resets it to 0.25 s
    /// on each press, and ItemAmountIncrease lowers it toward 0.02 s.
    /// </summary>
    private float waitTime = 0.0f;

    /// <summary>
    /// The four m-prefixed properties hold no state of their own. They read and write the purchase
    /// window, so its display and the stepping logic here use the same amount, price and total.
    /// </summary>
    private int mItemAmount
    {
        get { return m_ShopItemsPurchaseWindow.ItemAmount; }
        set { m_ShopItemsPurchaseWindow.ItemAmount = value; }
    }

    private int mPlayerMoney { get { return m_ShopItemsPurchaseWindow.PlayerMoney; } }

    private int mItemPrice { get { return m_ShopItemsPurchaseWindow.ItemPrice; } }

    private int mItemPriceResult
    {
        get { return m_ShopItemsPurchaseWindow.ItemPriceResult; }
        set { m_ShopItemsPurchaseWindow.ItemPriceResult = value; }
    }

    #region [component]
    private Window.TabBarWindow m_tabBarWindow;
    internal Window.TabBarWindow m_TabBarWindow { get { return this.m_tabBarWindow; } }

    private Window.MoneyInfoWindow m_moneyInfoWindow;
    internal Window.MoneyInfoWindow m_MoneyInfoWindow { get { return this.m_moneyInfoWindow; } }

    private Window.NPCDialog m_NpcDialog;
    internal Window.NPCDialog m_NPCDialog { get { return this.m_NpcDialog; } }


    private Window.CashShopWindow m_cashShopWindow;
    internal Window.CashShopWindow m_CashShopWindow { get { return this.m_cashShopWindow; } }

    private Window.CashShopContentWindow m_cashShopContentWindow;
    internal Window.CashShopContentWindow m_CashShopContentWindow { get { return this.m_cashShopContentWindow; } }

    private Window.CashShopTabWindow m_cashShopTabWindow;
    internal Window.CashShopTabWindow m_CashShopTabWindow {  get { return this.m_cashShopTabWindow; } }

    private Window.ItemInfoWindow m_itemInfoWindow;
    internal Window.ItemInfoWindow m_ItemInfoWindow { get { return this.m_itemInfoWindow; } }

    private Window.ShopItemsPurchaseWindow m_shopItemsPurchaseWindow;
    internal Window.ShopItemsPurchaseWindow m_ShopItemsPurchaseWindow { get { return this.m_shopItemsPurchaseWindow; } }


    #endregion

    private Window.ItemBoxWindow m_itemBoxWindow;
    public Window.ItemBoxWindow m_ItemBoxWindow { get { return m_itemBoxWindow; } }

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    protected override void Init() 
    {
        base.Init();

        // Only the browsing windows are shown here. The item info, purchase and item box windows
        // are not opened by Init.
        m_cashShopWindow.ShowWindow(true);
        m_NpcDialog.ShowWindow(true);
        m_tabBarWindow.ShowWindow(true);
        m_moneyInfoWindow.ShowWindow(true);
        m_cashShopTabWindow.ShowWindow(true);
        m_cashShopContentWindow.ShowWindow(true);
        // The battle manager's cameras are switched off only when that manager exists. Destroy
        // turns them back on.
        if (UIManagerBase<BattleUIManager>.Instance != null)
        {
            UIManagerBase<BattleUIManager>.Instance.MainCamera = false;
            UIManagerBase<BattleUIManager>.Instance.BattleCamera = false;
        }
        // Paired with SetEvent(false) in Destroy.
        m_moneyInfoWindow.SetEvent(true);
        // The random value picks which of the two greeting clips plays. A value other than 1 or 2
        // would play neither.
        int rand = NGUITools.RandomRange(1, 2);
        switch(rand)
        {
            case 1:
                SoundManager.Instance.PlayVoice("NPC/Poroling/Spooky_Click1");
                break;
            case 2:
                SoundManager.Instance.PlayVoice("NPC/Poroling/Spooky_Click_End1");
                break;
        }
    }

    protected override void Destroy() 
    {
        base.Destroy();

        m_moneyInfoWindow.SetEvent(false);
        // Cameras are restored only if the battle manager still exists and IsDestory is false.
        if (UIManagerBase<BattleUIManager>.Instance != null && !IsDestory)
        {
            UIManagerBase<BattleUIManager>.Instance.MainCamera = true;
            UIManagerBase<BattleUIManager>.Instance.BattleCamera = true;
        }

        int rand = NGUITools.RandomRange(1, 2);
        Constants.Log("퍼센트2 = ", rand);
        switch (rand)
        {
            case 1:
                SoundManager.Instance.PlayVoice("NPC/Poroling/Spooky_Say1");
                break;
            case 2:
                SoundManager.Instance.PlayVoice("NPC/Poroling/dragonbaby-id2-1");
                break;
        }
    }

    protected override void FindObject() 
    {
        GameObject uiInven = null;
        GameObject uiItem = null;
        GameObject uiItemPurchase = null;
        GameObject uiBg = null;
        GameObject uiTab = null;
        GameObject uiTabBar = null;
        GameObject uiItemInfo = null;
        GameObject uiTabDetail = null;
        GameObject uiItemBox = null;

        // Panels are matched by exact name. A panel that is absent leaves its variable null, and
        // any other name is ignored.
        foreach (UIPanel panel in gameObject.GetComponentsInChildren<UIPanel>())
        {
            switch (panel.name)
            {
                case "UI Background":
                    uiBg = panel.gameObject;
                    break;
                case "UI Inven":
                    uiInven = panel.gameObject;
                    break;
                case "UI Item":
                    uiItem = panel.gameObject;
                    break;
                case "UI Item Info":
                    uiItemInfo = panel.gameObject;
                    break;
                case "UI Item Purchase":
                    uiItemPurchase = panel.gameObject;
                    break;
                case "UI Tab":
                    uiTab = panel.gameObject;
                    break;
                case "UI Tab Detail":
                    uiTabDetail = panel.gameObject;
                    break;
                case "UI Tab Bar":
                    uiTabBar = panel.gameObject;
                    break;
                case "UI Item Box":
                    uiItemBox = panel.gameObject;
                    break;
            }
        }
        
        // Order matters here. The CashShopWindow constructor sets its exit handler on
        // m_TabBarWindow through the manager instance, so the tab bar must be built first. The tab
        // bar window and the money info window share one panel.
        m_tabBarWindow = new Window.TabBarWindow(uiTabBar);
        m_moneyInfoWindow = new Window.MoneyInfoWindow(uiTabBar);
        m_cashShopWindow = new Window.CashShopWindow(uiInven);
        m_NpcDialog = new Window.NPCDialog(uiBg);
        m_cashShopTabWindow = new Window.CashShopTabWindow(uiTab, uiTabDetail);
        m_cashShopContentWindow = new Window.CashShopContentWindow(uiItem);
        m_shopItemsPurchaseWindow = new Window.ShopItemsPurchaseWindow(uiItemPurchase);
        // The item info window is given the purchase window, so the purchase window has to be
        // built before it.
        m_itemInfoWindow = new Window.ItemInfoWindow(uiItemInfo, m_shopItemsPurchaseWindow);
        m_itemBoxWindow = new Window.ItemBoxWindow(uiItemBox);

        // Buy results and quantity-arrow presses from the purchase window come back here. A cancel
        // in item info changes the NPC line, and opening a box refreshes the money shown.
        m_shopItemsPurchaseWindow.onResultBuy = this.resultBuy;
        m_shopItemsPurchaseWindow.onPressedL = this.onPressedBuyItemAmountL;
        m_shopItemsPurchaseWindow.onPressedR = this.onPressedBuyItemAmountR;
        m_itemInfoWindow.onCancel = ResultCancel;
        m_itemBoxWindow.onResultOpenBox = m_moneyInfoWindow.UpdateData;


        // windowList is cleared first, so calling FindObject again does not register the windows
        // twice.
        windowList.Clear();
        windowList.Add(m_tabBarWindow);
        windowList.Add(m_moneyInfoWindow);
        windowList.Add(m_cashShopWindow);
        windowList.Add(m_NpcDialog);
        windowList.Add(m_cashShopTabWindow);
        windowList.Add(m_cashShopContentWindow);
        windowList.Add(m_itemInfoWindow);
        windowList.Add(m_shopItemsPurchaseWindow);
        windowList.Add(m_itemBoxWindow);

        // The opening NPC line is set only when the background panel was found, because the dialog
        // window was built on it.
        if (uiBg != null)
        {
            m_NpcDialog.SetNPCDialog(NPCDialogData.ShopName.CashShop,
                new NPCDialogData.PrintCondition(E_ITEM_TYPE.NONE, E_ITEM_GRADE.NONE, 0, NPCDialogData.PrintTiming.Everything)
                );
        }
    }

    public override void UpdateData() 
    {
        base.UpdateData();
    }

    //첫인식, 계속 인식되면 -1
    public void onPressedBuyItemAmountL(GameObject go, bool state)
    {
        // A press starts stepping down, and a release stops both coroutines. They are started by
        // name because StopCoroutine with a string stops only coroutines started with the string
        // overload.
        if (state == true)
        {
            StartCoroutine("IncreaseItemAmount", -1);
        }
        else
        {
            StopCoroutine("IncreaseItemAmount");
            StopCoroutine("ItemAmountIncrease");
        }
    }

    //첫인식, 다음인식부터 +1
    public void onPressedBuyItemAmountR(GameObject go, bool state)
    {
        // Same as the left handler, but stepping up by one.
        if (state == true)
        {
            StartCoroutine("IncreaseItemAmount", 1);
        }
        else
        {
            StopCoroutine("IncreaseItemAmount");
            StopCoroutine("ItemAmountIncrease");
        }
    }

    //첫시행이 마이너스면
    private IEnumerator IncreaseItemAmount(int sign)
    {
        // Steps once at once, then again after each waitTime until a limit is reached or the
        // button is released. Example going up with money 1000 and price 100, starting from 1:
        // amounts 2 to 9 go on. At 10 the total 1000 plus another 100 is more than 1000, so it
        // stops at the most the player can afford.
        SoundManager.Instance.PlayEffect("Effect/UI/button(class)", 0);

        int count = 0;
        waitTime = 0.25f;
        // Stepping down from 1 wraps to the most the player can afford. The first loop pass
        // subtracts one, so this adds one first. Example: money 1000, price 100 gives 10,
        // then 11, then 10 after the step.
        if (mItemAmount <= 1 && sign <= 0)
        {
            mItemAmount = Mathf.Max(mPlayerMoney / mItemPrice, 1);
            ++mItemAmount;
            m_ShopItemsPurchaseWindow.UpdateData();
        }

        while (true)
        {
            // On the fourth pass the delay starts to shrink, so a held button speeds up. It keeps
            // shrinking until the release stops it.
            if (count == 3)
                StartCoroutine("ItemAmountIncrease");
            ++count;

            // Any positive sign becomes 1 and any negative sign becomes -1. Zero counts as upward.
            if (sign >= 0)
                sign = 1;
            else
                sign = -1;

            mItemAmount += sign;

            // Above 99 the amount is clamped to 99 when stepping down and wrapped to 1 when
            // stepping up. Either value then ends the loop below.
            if (mItemAmount > 99)
            {
                mItemAmount = 99;

                if (sign == 1)
                    mItemAmount = 1;
            }

            mItemPriceResult = mItemPrice * mItemAmount;

            m_ShopItemsPurchaseWindow.UpdateData();

            // Stops when one more item would cost more than the player has, or at either end of
            // the 1 to 99 range. The step that reached the limit has already been shown.
            if (mPlayerMoney < mItemPriceResult + mItemPrice
                || mItemAmount <= 1
                || mItemAmount >= 99)
            {
                break;
            }

            yield return new WaitForSeconds(waitTime);
        }
    }

    private IEnumerator ItemAmountIncrease()
    {
        while (true)
        {
            // Every 0.3 s the delay drops by 0.05 s, with a floor of 0.02 s: 0.25, 0.20, 0.15,
            // 0.10, 0.05, then 0.00 raised to 0.02.
            waitTime -= 0.05f;
            if (waitTime <= 0.02f)
                waitTime = 0.02f;
            yield return new WaitForSeconds(0.3f);
        }
    }

    private void resultBuy(bool isSuccess_)
    {
        // A failed purchase changes nothing here.
        if (isSuccess_)
        {
            if (m_ShopItemsPurchaseWindow.mItemData != null)
            {
                // A VIP item gets the A408 message here and also the A422 message further down,
                // because VIP is not RandomBox.
                if (m_ShopItemsPurchaseWindow.mItemData.E_Type == E_ITEM_TYPE.VIP)
                    GlobalMessageBox.Show(NGUILocalization.instance.Get(E_LocalizeKey.A408), string.Empty);
            }
            // The NPC line is chosen with fixed type and grade values and with the last total
            // computed by the quantity stepper.
            m_NpcDialog.npcLabel.text =
                NPCDialogManager.Instance.GetDIalog(NPCDialogData.ShopName.CashShop,
                new NPCDialogData.PrintCondition(E_ITEM_TYPE.OneHand, E_ITEM_GRADE.Legend,
                mItemPriceResult, NPCDialogData.PrintTiming.Buy));

            // The money display and the inventory are reloaded only after a successful purchase.
            m_MoneyInfoWindow.UpdateData();
            InventoryManager.Instance.Reload();

            if (m_ShopItemsPurchaseWindow.mItemData != null)
            {
                if (m_ShopItemsPurchaseWindow.mItemData.E_Type == E_ITEM_TYPE.RandomBox)
                {
                    GlobalMessageBox.ButtonColorYes = GlobalMessageBox.E_ButtonColor.BtnGreen;
                    GlobalMessageBox.ButtonColorNo = GlobalMessageBox.E_ButtonColor.BtnYellow;
                    // For a random box, confirming the message opens the item box window with the
                    // bought item's Num and Name. The callback reads mItemData when pressed, not
                    // when the message is shown.
                    GlobalMessageBox.Show(NGUILocalization.instance.Get(E_LocalizeKey.A422),
                        NGUILocalization.instance.Get(E_LocalizeKey.A849), Constants.Localize.OK,
                        (GameObject go) =>
                        {
                            m_ItemBoxWindow.SetRandomBoxItem(m_ShopItemsPurchaseWindow.mItemData.Num, m_ShopItemsPurchaseWindow.mItemData.Name);
                        }
                    );
                }
                else
                {
                    GlobalMessageBox.Show(NGUILocalization.instance.Get(E_LocalizeKey.A422), string.Empty);
                }
            }
        }
    }

    private void ResultCancel(ItemData.Item itemData)
    {
        // A cancel in the item info window only swaps the NPC line. The item passed in is not
        // used.
        m_NpcDialog.npcLabel.text =
            NPCDialogManager.Instance.GetDIalog(NPCDialogData.ShopName.CashShop,
            new NPCDialogData.PrintCondition(E_ITEM_TYPE.NONE, E_ITEM_GRADE.NONE, 0, NPCDialogData.PrintTiming.Cancle));
    }
}
