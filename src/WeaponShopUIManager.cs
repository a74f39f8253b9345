/*
 * Builds and runs the weapon shop screen. FindObject finds child UIPanels by name, wraps each in a
 * window object, wires the purchase, cancel and item box callbacks and fills windowList. Init
 * dereferences those fields, so it needs FindObject to have run; it shows the main windows, clears
 * BattleUIManager's camera flags, plays a greeting voice and reports shop entry. Destroy unhooks
 * the events, restores the cameras and reports a return to town. Amount, money and price live in
 * the purchase window and are reached through private proxies; holding an amount arrow runs a
 * stepping coroutine whose delay a second coroutine shortens.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static Constants;


public sealed class WeaponShopUIManager : UIManagerBase<WeaponShopUIManager>
{
    /// <summary>
    /// Delay between amount steps, shared by both coroutines: IncreaseItemAmount resets it to 0.25
    /// on each press, and ItemAmountIncrease lowers it.
    /// </summary>
    private float waitTime;

    private Window.TabBarWindow m_tabBarWindow;
    private Window.MoneyInfoWindow m_moneyInfoWindow;
    private Window.NPCDialog m_NpcDialog;

    private Window.WeaponShopWindow m_weaponShopWindow;
    private Window.WeaponShopTabWindow m_weaponShopTabWindow;
    private Window.WeaponShopContentWindow m_weaponShopContentWindow;
    private Window.ItemInfoWindow m_itemInfoWindow;
    private Window.ShopItemsPurchaseWindow m_shopItemsPurchaseWindow;

    private Window.WeaponShopInchantWindow m_weaponShopInchantWindow;
    private Window.WeaponShopStoneWindow m_weaponShopStoneWindow;
    private Window.ItemBoxWindow m_itemBoxWindow;
    private Window.WeaponShopUpgradeWindow m_weaponShopUpgradeWindow;

    /// <summary>
    /// These proxies hold no state here; they read and write the purchase window's fields, so they
    /// need FindObject to have built that window.
    /// </summary>
    private int mItemAmount
    {
        get { return m_ShopItemsPurchaseWindow.ItemAmount; }
        set { m_ShopItemsPurchaseWindow.ItemAmount = value; }
    }
    private int mPlayerMoney
    {
        get { return m_ShopItemsPurchaseWindow.PlayerMoney; }
    }
    private int mItemPrice
    {
        get { return m_ShopItemsPurchaseWindow.ItemPrice; }
    }
    private int mItemPriceResult
    {
        get { return m_ShopItemsPurchaseWindow.ItemPriceResult; }
        set { m_ShopItemsPurchaseWindow.ItemPriceResult = value; }
    }

    /// <summary>
    /// Read-only accessors for the windows built in FindObject; each returns null until FindObject
    /// has run.
    /// </summary>
    internal Window.TabBarWindow m_TabBarWindow
    {
        get { return m_tabBarWindow; }
    }
    internal Window.MoneyInfoWindow m_MoneyInfoWindow
    {
        get { return m_moneyInfoWindow; }
    }
    internal Window.NPCDialog m_NPCDialog
    {
        get { return m_NpcDialog; }
    }
    internal Window.WeaponShopWindow m_WeaponShopWindow
    {
        get { return m_weaponShopWindow; }
    }
    internal Window.WeaponShopTabWindow m_WeaponShopTabWindow
    {
        get { return m_weaponShopTabWindow; }
    }
    internal Window.WeaponShopContentWindow m_WeaponShopContentWindow
    {
        get { return m_weaponShopContentWindow; }
    }
    internal Window.ItemInfoWindow m_ItemInfoWindow
    {
        get { return m_itemInfoWindow; }
    }
    internal Window.ShopItemsPurchaseWindow m_ShopItemsPurchaseWindow
    {
        get { return m_shopItemsPurchaseWindow; }
    }
    internal Window.WeaponShopInchantWindow m_WeaponShopInchantWindow
    {
        get { return m_weaponShopInchantWindow; }
    }
    internal Window.WeaponShopStoneWindow m_WeaponShopStoneWindow
    {
        get { return m_weaponShopStoneWindow; }
    }
    internal Window.ItemBoxWindow m_ItemBoxWindow
    {
        get { return m_itemBoxWindow; }
    }
    public Window.WeaponShopUpgradeWindow mWeaponShopUpgradeWindow
    {
        get { return m_weaponShopUpgradeWindow; }
    }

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

        // Only these eight windows are shown here; the item info, purchase, item box and upgrade
        // windows are not.
        m_weaponShopWindow.ShowWindow(true);
        m_weaponShopInchantWindow.ShowWindow(true);
        m_weaponShopStoneWindow.ShowWindow(true);
        m_weaponShopContentWindow.ShowWindow(true);
        m_NpcDialog.ShowWindow(true);
        m_tabBarWindow.ShowWindow(true);
        m_moneyInfoWindow.ShowWindow(true);
        m_weaponShopTabWindow.ShowWindow(true);

        // The battle cameras are off while this screen is open and back on in Destroy; the null
        // check lets the shop open without a BattleUIManager.
        if (BattleUIManager.Instance != null)
        {
            BattleUIManager.Instance.MainCamera = false;
            BattleUIManager.Instance.BattleCamera = false;
        }

        m_moneyInfoWindow.SetEvent(true);

        // The switch picks a greeting clip by the random value; any value other than 1 or 2 plays
        // nothing.
        int r = NGUITools.RandomRange(1, 2);
        switch (r)
        {
            case 1:
                SoundManager.Instance.PlayVoice("NPC/Darby/Darby_Click1");
                break;
            case 2:
                SoundManager.Instance.PlayVoice("NPC/Darby/Darby_Click2");
                break;
        }
        
        // Destroy reports ENTERTYPE_TOWN to reverse this.
        MultiTownManager.Instance.SendCharacterEnterTypeInfo(MultiTownManager.eEnterType.ENTERTYPE_WEAPONSHOP);
    }

    protected override void Destroy()
    {
        base.Destroy();

        // Detaches the money event that Init turned on and the two onResultOpenBox handlers that
        // FindObject added, so the item box window no longer calls into these windows.
        m_moneyInfoWindow.SetEvent(false);
        m_itemBoxWindow.onResultOpenBox -= m_moneyInfoWindow.UpdateData;
        m_itemBoxWindow.onResultOpenBox -= m_weaponShopStoneWindow.UpdateData;

        // The camera flags are restored only while IsDestory is false.
        if (BattleUIManager.Instance != null && IsDestory == false)
        {
            BattleUIManager.Instance.MainCamera = true;
            BattleUIManager.Instance.BattleCamera = true;
        }
		
        int r = NGUITools.RandomRange(1, 2);
        switch (r)
        {
            case 1:
                SoundManager.Instance.PlayVoice("NPC/Darby/Darby_Click_End1");
                break;
            case 2:
                SoundManager.Instance.PlayVoice("NPC/Darby/Darby_Click_End1");
                break;
        }

        MultiTownManager.Instance.SendCharacterEnterTypeInfo(MultiTownManager.eEnterType.ENTERTYPE_TOWN);
    }

    protected override void FindObject()
    {
        GameObject uiInven = null;
        GameObject uiItem = null;
        GameObject uiItemPurchase = null;
        GameObject uiBackground = null;
        GameObject uiInchant = null;
        GameObject uiTab = null;
        GameObject uiTabBar = null;
        GameObject uiItemInfo = null;
        GameObject uiStone = null;
        GameObject uiItemBox = null;
        GameObject uiUpgrade = null;
        GameObject uiTabDetail = null;

        // Each child UIPanel is matched by exact name, and unknown names are ignored. A panel that
        // is not found leaves its variable null, and that null still goes to its window's
        // constructor.
        foreach (UIPanel panelObject in gameObject.GetComponentsInChildren<UIPanel>())
        {
            switch (panelObject.name)
            {
                case "UI Background":
                    uiBackground = panelObject.gameObject;
                    break;
                case "UI Inchant":
                    uiInchant = panelObject.gameObject;
                    break;
                case "UI Inven":
                    uiInven = panelObject.gameObject;
                    break;
                case "UI Item":
                    uiItem = panelObject.gameObject;
                    break;
                case "UI Item Info":
                    uiItemInfo = panelObject.gameObject;
                    break;
                case "UI Item Purchase":
                    uiItemPurchase = panelObject.gameObject;
                    break;
                case "UI Tab":
                    uiTab = panelObject.gameObject;
                    break;
                case "UI Tab Bar":
                    uiTabBar = panelObject.gameObject;
                    break;
                case "UI Stone":
                    uiStone = panelObject.gameObject;
                    break;
                case "UI Item Box":
                    uiItemBox = panelObject.gameObject;
                    break;
                case "UI Upgrade":
                    uiUpgrade = panelObject.gameObject;
                    break;
                case "UI Tab Detail":
                    uiTabDetail = panelObject.gameObject;
                    break;
            }
        }

        // The tab bar and money info windows both wrap the same UI Tab Bar panel.
        m_tabBarWindow = new Window.TabBarWindow(uiTabBar);
        m_moneyInfoWindow = new Window.MoneyInfoWindow(uiTabBar);
        m_weaponShopWindow = new Window.WeaponShopWindow(uiInven);
        m_NpcDialog = new Window.NPCDialog(uiBackground);
        m_weaponShopTabWindow = new Window.WeaponShopTabWindow(uiTab, uiTabDetail);
        m_weaponShopInchantWindow = new Window.WeaponShopInchantWindow(uiInchant);
        m_weaponShopStoneWindow = new Window.WeaponShopStoneWindow(uiStone);
        m_weaponShopContentWindow = new Window.WeaponShopContentWindow(uiItem);
        m_shopItemsPurchaseWindow = new Window.ShopItemsPurchaseWindow(uiItemPurchase);
        // The item info window takes the purchase window, so it has to be built after it.
        m_itemInfoWindow = new Window.ItemInfoWindow(uiItemInfo, m_shopItemsPurchaseWindow);
        m_itemBoxWindow = new Window.ItemBoxWindow(uiItemBox);
        m_weaponShopUpgradeWindow = new Window.WeaponShopUpgradeWindow(uiUpgrade);

        // Purchase results, cancels and the amount arrows all route back to this manager; the
        // arrow handlers treat state true as a press and false as a release.
        m_shopItemsPurchaseWindow.onResultBuy = resultBuy;
        m_itemInfoWindow.onCancel = ResultCancel;

        m_shopItemsPurchaseWindow.onPressedL = onPressedBuyItemAmountL;
        m_shopItemsPurchaseWindow.onPressedR = onPressedBuyItemAmountR;

        // Opening a box refreshes the money and stone windows; Destroy removes these same two
        // handlers.
        m_itemBoxWindow.onResultOpenBox += m_moneyInfoWindow.UpdateData;
        m_itemBoxWindow.onResultOpenBox += m_weaponShopStoneWindow.UpdateData;

        // Cleared first so that a rebuild keeps no windows from an earlier build.
        windowList.Clear();
        windowList.Add(m_tabBarWindow);
        windowList.Add(m_moneyInfoWindow);
        windowList.Add(m_weaponShopWindow);
        windowList.Add(m_NpcDialog);
        windowList.Add(m_weaponShopTabWindow);
        windowList.Add(m_weaponShopInchantWindow);
        windowList.Add(m_weaponShopStoneWindow);
        windowList.Add(m_weaponShopContentWindow);
        windowList.Add(m_itemInfoWindow);
        windowList.Add(m_shopItemsPurchaseWindow);     
        windowList.Add(m_itemBoxWindow);
        windowList.Add(m_weaponShopUpgradeWindow);

        // The opening NPC line is set only when the background panel was found, although the
        // NPCDialog object is built either way.
        if (uiBackground != null)
        {
            m_NpcDialog.SetNPCDialog(NPCDialogData.ShopName.WeaponShop, new NPCDialogData.PrintCondition(Constants.ItemEnum.E_ITEM_TYPE.NONE, Constants.ItemEnum.E_ITEM_GRADE.NONE, 0, NPCDialogData.PrintTiming.Everything));
        }
    }

    public override void UpdateData()
    {
        base.UpdateData();
    }

    #region NPCDialog
    /// <summary>
    /// Runs after a purchase attempt; a failure returns before anything changes.
    /// </summary>
    private void resultBuy(bool isSuccess_)
    {
        if (isSuccess_ == false) return;

        // Picks a Buy line with the item type and grade fixed to OneHand and Rare plus the total
        // just paid, then refreshes the money, stones and inventory.
        m_NpcDialog.npcLabel.text = NPCDialogManager.Instance.GetDIalog(NPCDialogData.ShopName.WeaponShop, new NPCDialogData.PrintCondition(ItemEnum.E_ITEM_TYPE.OneHand, ItemEnum.E_ITEM_GRADE.Rare, mItemPriceResult, NPCDialogData.PrintTiming.Buy));
        m_MoneyInfoWindow.UpdateData();
        m_weaponShopStoneWindow.UpdateData();
        InventoryManager.Instance.Reload();

        // With no item data, no message is shown. For a RandomBox, the callback reads mItemData
        // when it runs, so it opens the item box for whatever item the purchase window holds at
        // that moment; any other item gets a plain notice.
        if (m_ShopItemsPurchaseWindow.mItemData != null)
        {
            if (m_ShopItemsPurchaseWindow.mItemData.E_Type == ItemEnum.E_ITEM_TYPE.RandomBox)
            {
                // 상자.
                GlobalMessageBox.ButtonColorYes = GlobalMessageBox.E_ButtonColor.BtnGreen;
                GlobalMessageBox.ButtonColorNo = GlobalMessageBox.E_ButtonColor.BtnYellow;

                GlobalMessageBox.Show
                (
                    NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A422),
                           NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A849),
                    Localize.OK,
                    (go =>
                    {
                        m_ItemBoxWindow.SetRandomBoxItem(m_ShopItemsPurchaseWindow.mItemData.Num,m_ShopItemsPurchaseWindow.mItemData.Name );
                    })
                );
            }
            else
            {
                GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A422));
            }
        }
    } 
    #endregion
    
    #region NPCDialog
    /// <summary>
    /// Shows a Cancel line only for grades whose integer value lies between Rare and Magic
    /// inclusive; other grades leave the NPC label unchanged.
    /// </summary>
    private void ResultCancel(ItemData.Item itemData)
    {
        if ((int)itemData.E_Grade >= (int)ItemEnum.E_ITEM_GRADE.Rare && (int)itemData.E_Grade <= (int)ItemEnum.E_ITEM_GRADE.Magic)
        {
            m_NpcDialog.npcLabel.text = NPCDialogManager.Instance.GetDIalog(NPCDialogData.ShopName.WeaponShop, new NPCDialogData.PrintCondition(ItemEnum.E_ITEM_TYPE.OneHand, itemData.E_Grade, 0, NPCDialogData.PrintTiming.Cancle));
        }
    } 
    #endregion

    #region 상점_구매_수량_변경
    /// <summary>
    /// A press starts stepping down, and a release stops both coroutines. StopCoroutine with a
    /// string only stops coroutines started with a string, which is why both are started by name.
    /// </summary>
    public void onPressedBuyItemAmountL(GameObject go, bool state)
    {
        if(state)
        {
            StartCoroutine("IncreaseItemAmount", -1);
        }
        else
        {
            StopCoroutine("IncreaseItemAmount");
            StopCoroutine("ItemAmountIncrease");
        }               
    }

    /// <summary>
    /// Same as the left arrow, but steps up.
    /// </summary>
    public void onPressedBuyItemAmountR(GameObject go, bool state)
    {
        if (state)
        {
            StartCoroutine("IncreaseItemAmount", 1);
        }
        else
        {
            StopCoroutine("IncreaseItemAmount");
            StopCoroutine("ItemAmountIncrease");
        }          
    }

    // 아이템 구매 수량 증감
    private IEnumerator IncreaseItemAmount(int sign)
    {
        SoundManager.Instance.PlayEffect("Effect/UI/button(class)", 0f);
        // Each press restarts the step count at zero and the delay at 0.25 seconds.
        int count = 0;
        waitTime = 0.25f;
        // Stepping down from 1 jumps to the largest affordable amount. For example, money 1000 and
        // price 100 gives 1000/100 + 1 = 11, and the first loop step brings it to 10.
        if (mItemAmount <= 1 && sign <= 0 && mItemPriceResult > 0)
        {
            mItemAmount = Mathf.Max(mPlayerMoney / mItemPrice, 1);
            ++mItemAmount;
            m_shopItemsPurchaseWindow.UpdateData();
        }

        // The unit price is read once, so every total in this loop uses the price at the time of
        // the press.
        int itemPrice = mItemPrice;

        while (true)
        {
            // From the fourth step on, ItemAmountIncrease starts shortening waitTime; it keeps
            // running after this loop ends, until a release stops it.
            if (count == 3)
            {
                StartCoroutine("ItemAmountIncrease");
            }
            ++count;

            // Any non-negative sign becomes +1 and any negative sign -1.
            if (sign >= 0)
                sign = 1;
            else
                sign = -1;

            mItemAmount += sign;

            // Above 99, the amount clamps to 99 when stepping down, which can follow the jump
            // above (501 - 1 = 500 becomes 99). When stepping up it wraps to 1 instead, so 99 plus
            // one gives 1 and the loop then stops.
            if (mItemAmount > 99)
            {
                mItemAmount = 99;
                if (sign == 1)
                {
                    mItemAmount = 1;
                }
            }
            // Total is unit price times amount, pushed to the purchase window before the stop
            // check.
            mItemPriceResult = itemPrice * mItemAmount;

            m_shopItemsPurchaseWindow.UpdateData();

            // Stops when one more unit is unaffordable or the amount reaches 1 or 99. With price
            // 100 and money 350, stepping from 2 to 3 gives 300, and 350 < 400 ends it; after the
            // jump to 11 shown above, the step to 10 gives 1000 and 1000 < 1100 stops it at once.
            if (mPlayerMoney < mItemPriceResult + itemPrice || mItemAmount <= 1 || mItemAmount >= 99)
            {
                yield break;
            }

            yield return new WaitForSeconds(waitTime);
        }      
    }
    #endregion

    /// <summary>
    /// Lowers waitTime by 0.05 every 0.3 seconds with a floor of 0.02: 0.25, 0.20, 0.15, 0.10,
    /// 0.05, then 0.02 from then on. It loops until it is stopped by name.
    /// </summary>
    private IEnumerator ItemAmountIncrease()
    {
        while (true)
        {
            waitTime -= 0.05f;
            if (waitTime <= 0.02f)
            {
                waitTime = 0.02f;
            }
            yield return new WaitForSeconds(0.3f);
        }      
    }
}
