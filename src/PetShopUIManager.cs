/*
 * Drives the pet shop screen. FindObject finds the child UIPanels by GameObject name, wraps each
 * one in its window object, wires the purchase and item-info callbacks and fills windowList. Init
 * then shows the main shop windows, turns off the battle cameras, plays a greeting voice and
 * reports the pet-shop enter type, and Destroy undoes those steps. Init dereferences window fields
 * that only FindObject assigns, so FindObject has to run first. While a quantity button is held,
 * two coroutines share waitTime: one steps the amount and the other shortens the delay between
 * steps.
 */
using Sfs2X.Entities.Data;
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using static Constants;
using static Constants.ItemEnum;
using static Constants.Localize;
using static Constants.QuestEnum;
using Window;

public sealed class PetShopUIManager : UIManagerBase<PetShopUIManager>
{
    /// <summary>
    /// Delay in seconds between repeated quantity steps. IncreaseItemAmount resets it to 0.25 on
    /// each press, and ItemAmountIncrease lowers it while the button stays held.
    /// </summary>
    private float waitTime;
    public static Action<E_CompletionCategory, string> onQuestUpdate;

    /// <summary>
    /// The amount, money, price and total properties below read and write the purchase window's own
    /// values, so the manager keeps no copy of its own.
    /// </summary>
    private int mItemAmount
    {
        get
        {
            return m_ShopItemsPurchaseWindow.ItemAmount;
        }
        set
        {
            m_ShopItemsPurchaseWindow.ItemAmount = value;
        }
    }

    private int mPlayerMoney
    {
        get
        {
            return m_ShopItemsPurchaseWindow.PlayerMoney;
        }
    }

    private int mItemPrice
    {
        get
        {
            return m_ShopItemsPurchaseWindow.ItemPrice;
        }
    }

    private int mItemPriceResult
    {
        get
        {
            return m_ShopItemsPurchaseWindow.ItemPriceResult;
        }
        set
        {
            m_ShopItemsPurchaseWindow.ItemPriceResult = value;
        }
    }


    /// <summary>
    /// Accessors that the window classes reach through PetShopUIManager.Instance, for example
    /// PetComposeWindow calling m_PetShopContentWindow and m_PetInfoWindow.
    /// </summary>
    internal TabBarWindow m_TabBarWindow { get { return m_tabBarWindow; } }
    internal MoneyInfoWindow m_MoneyInfoWindow { get { return m_moneyInfoWindow; } }
    internal NPCDialog m_NPCDialog { get { return m_NpcDialog; } }
    public PetShopWindow m_PetShopWindow { get { return m_petShopWindow; } }
    internal PetShopContentWindow m_PetShopContentWindow { get { return m_petShopContentWindow; } }
    internal PetShopTabWindow m_PetShopTabWindow { get { return m_petShopTabWindow; } }
    internal ItemInfoWindow m_ItemInfoWindow { get { return m_itemInfoWindow; } }
    internal ShopItemsPurchaseWindow m_ShopItemsPurchaseWindow { get { return m_shopItemsPurchaseWindow; } }
    public ItemBoxWindow m_ItemBoxWindow { get { return m_itemBoxWindow; } }
    public PetInfoWindow m_PetInfoWindow { get { return m_petInfoWindow; } }
    public PetUpgradeWindow m_PetUpgradeWindow { get { return m_petUpgradeWindow; } }
    public PetComposeWindow m_PetComposeWindow { get { return m_petComposeWindow; } }
    public PetSkillChangeWindow m_PetSkillChangeWindow { get { return m_petSkillChangeWindow; } }
    public PetGrowthWindow m_PetGrowthWindow { get { return m_petGrowthWindow; } }
    public PetGrowthPopupWindow m_PetGrowthPopupWindow { get { return m_petGrowthPopupWindow; } }

    /// <summary>
    /// Each of these is assigned only in FindObject and stays null until then.
    /// </summary>
    TabBarWindow m_tabBarWindow = null;
    MoneyInfoWindow m_moneyInfoWindow = null;
    NPCDialog m_NpcDialog = null;
    PetShopWindow m_petShopWindow = null;
    PetShopContentWindow m_petShopContentWindow = null;
    PetShopTabWindow m_petShopTabWindow = null;
    ItemInfoWindow m_itemInfoWindow = null;
    ShopItemsPurchaseWindow m_shopItemsPurchaseWindow = null;
    ItemBoxWindow m_itemBoxWindow = null;
    PetInfoWindow m_petInfoWindow = null;
    PetUpgradeWindow m_petUpgradeWindow = null;
    PetComposeWindow m_petComposeWindow = null;
    PetSkillChangeWindow m_petSkillChangeWindow = null;
    PetGrowthWindow m_petGrowthWindow = null;
    PetGrowthPopupWindow m_petGrowthPopupWindow = null;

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
        m_petShopWindow.ShowWindow(true);
        m_NpcDialog.ShowWindow(true);
        m_tabBarWindow.ShowWindow(true);
        m_moneyInfoWindow.ShowWindow(true);
        m_petShopTabWindow.ShowWindow(true);
        m_petShopContentWindow.ShowWindow(true);

        // The battle UI may not exist. When it does, its main and battle cameras are off while the
        // shop is open and are turned back on in Destroy.
        if (UIManagerBase<BattleUIManager>.Instance != null)
        {
            UIManagerBase<BattleUIManager>.Instance.MainCamera = false;
            UIManagerBase<BattleUIManager>.Instance.BattleCamera = false;
        }

        // Paired with SetEvent(false) in Destroy.
        m_moneyInfoWindow.SetEvent(true);

        // NGUITools.RandomRange includes both bounds, so either greeting clip can play.
        int number = NGUITools.RandomRange(1, 2);

        switch(number)
        {
            case 1:
                SoundManager.Instance.PlayVoice("NPC/Amy/Amy_Click1");
                break;

            case 2:
                SoundManager.Instance.PlayVoice("NPC/Amy/Amy_Click2");
                break;
        }

        // Reports that the character is now in the pet shop. Destroy sends the town enter type
        // back.
        MultiTownManager.Instance.SendCharacterEnterTypeInfo(MultiTownManager.eEnterType.ENTERTYPE_PETSHOP);
    }

    protected override void Destroy()
    {
        base.Destroy();

        m_moneyInfoWindow.SetEvent(false);

        // Unlike in Init, turning the cameras back on also needs the base IsDestory flag to be
        // false.
        if (UIManagerBase<BattleUIManager>.Instance != null && !IsDestory)
        {
            UIManagerBase<BattleUIManager>.Instance.MainCamera = true;
            UIManagerBase<BattleUIManager>.Instance.BattleCamera = true;
        }

        // Same inclusive 1–2 pick as in Init, here choosing a farewell clip.
        int number = NGUITools.RandomRange(1, 2);

        switch(number)
        {
            case 1:
                SoundManager.Instance.PlayVoice("NPC/Amy/Amy_Click_End1");
                break;

            case 2:
                SoundManager.Instance.PlayVoice("NPC/Amy/Amy_Click_End2");
                break;
        }

        MultiTownManager.Instance.SendCharacterEnterTypeInfo(MultiTownManager.eEnterType.ENTERTYPE_TOWN);
    }

    protected override void FindObject()
    {
        GameObject uiInven = null;
        GameObject uiItem = null;
        GameObject uiBuy = null;
        GameObject uiBackground = null;
        GameObject uiTab = null;
        GameObject uiTabBar = null;
        GameObject uiItemInfo = null;
        GameObject uiItemBox = null;
        GameObject uiPetInfoPopup = null;
        GameObject uiUpgrade = null;
        GameObject uiCompose = null;
        GameObject uiSkillChange = null;
        GameObject uiGrowth = null;
        GameObject uiSkillChangePopupWindow = null;
        GameObject uiGrowthPopup = null;

        // Panels are matched by exact GameObject name. A panel that isn't found leaves its
        // variable null, and that null is passed to the window constructor below. If two panels
        // share a name, the last one found wins.
        foreach (UIPanel panel in this.gameObject.GetComponentsInChildren<UIPanel>())
        {
            switch(panel.name)
            {
                case "UI Background":
                    uiBackground = panel.gameObject;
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
                    uiBuy = panel.gameObject;
                    break;

                case "UI Tab":
                    uiTab = panel.gameObject;
                    break;

                case "UI Tab Bar":
                    uiTabBar = panel.gameObject;
                    break;

                case "UI Item Box":
                    uiItemBox = panel.gameObject;
                    break;

                case "UI Pet Info Popup":
                    uiPetInfoPopup = panel.gameObject;
                    break;

                case "UI Upgrade":
                    uiUpgrade = panel.gameObject;
                    break;

                case "UI Compose":
                    uiCompose = panel.gameObject;
                    break;

                case "UI SkillChange":
                    uiSkillChange = panel.gameObject;
                    break;

                case "UI Growth":
                    uiGrowth = panel.gameObject;
                    break;

                case "UI SkillChange Popup":
                    uiSkillChangePopupWindow = panel.gameObject;
                    break;

                case "UI Growth Popup":
                    uiGrowthPopup = panel.gameObject;
                    break;
            }
        }

        // TabBarWindow and MoneyInfoWindow wrap the same tab-bar panel. ItemInfoWindow receives
        // the purchase window, so the purchase window has to be built before it.
        m_tabBarWindow = new TabBarWindow(uiTabBar);
        m_moneyInfoWindow = new MoneyInfoWindow(uiTabBar);
        m_petShopWindow = new PetShopWindow(uiInven);
        m_NpcDialog = new NPCDialog(uiBackground);
        m_petShopTabWindow = new PetShopTabWindow(uiTab);
        m_petShopContentWindow = new PetShopContentWindow(uiItem);
        m_shopItemsPurchaseWindow = new ShopItemsPurchaseWindow(uiBuy);
        m_itemInfoWindow = new ItemInfoWindow(uiItemInfo, m_shopItemsPurchaseWindow);
        m_itemBoxWindow = new ItemBoxWindow(uiItemBox);
        m_petInfoWindow = new PetInfoWindow(uiPetInfoPopup);
        m_petUpgradeWindow = new PetUpgradeWindow(uiUpgrade);
        m_petComposeWindow = new PetComposeWindow(uiCompose);
        m_petSkillChangeWindow = new PetSkillChangeWindow(uiSkillChange, uiSkillChangePopupWindow);
        m_petGrowthWindow = new PetGrowthWindow(uiGrowth);
        m_petGrowthPopupWindow = new PetGrowthPopupWindow(uiGrowthPopup);

        // Purchase results, the hold-to-repeat quantity buttons and item-info cancel all route
        // back into this manager's methods.
        m_shopItemsPurchaseWindow.onResultBuy = resultBuy;
        m_shopItemsPurchaseWindow.onPressedL = onPressedBuyItemAmountL;
        m_shopItemsPurchaseWindow.onPressedR = onPressedBuyItemAmountR;
        m_itemInfoWindow.onCancel = ResultCancel;

        // Opening a random box refreshes the money display.
        m_itemBoxWindow.onResultOpenBox = m_moneyInfoWindow.UpdateData;

        // The list is cleared first so a repeated FindObject call doesn't register the windows
        // twice.
        windowList.Clear();
        windowList.Add(m_tabBarWindow);
        windowList.Add(m_moneyInfoWindow);
        windowList.Add(m_petShopWindow);
        windowList.Add(m_NpcDialog);
        windowList.Add(m_petShopTabWindow);
        windowList.Add(m_petShopContentWindow);
        windowList.Add(m_petUpgradeWindow);
        windowList.Add(m_petComposeWindow);
        windowList.Add(m_petSkillChangeWindow);
        windowList.Add(m_petGrowthWindow);
        windowList.Add(m_petGrowthPopupWindow);
        windowList.Add(m_itemInfoWindow);
        windowList.Add(m_shopItemsPurchaseWindow);
        windowList.Add(m_itemBoxWindow);
        windowList.Add(m_petInfoWindow);

        // The NPC dialog text is set up only when the background panel exists, although
        // m_NpcDialog is constructed either way.
        if (uiBackground != null)
        {
            m_NpcDialog.SetNPCDialog(NPCDialogData.ShopName.PetShop,
                new NPCDialogData.PrintCondition(E_ITEM_TYPE.NONE, E_ITEM_GRADE.NONE, 0, NPCDialogData.PrintTiming.Everything));
        }
    }

    public override void UpdateData()
    {
        base.UpdateData();
    }

    /// <summary>
    /// A press starts stepping down by one. A release stops both the stepping coroutine and the
    /// delay-shortening coroutine it may have started. Both are started by name because Unity's
    /// StopCoroutine(string) only stops coroutines started with the string overload.
    /// </summary>
    public void onPressedBuyItemAmountL(GameObject go, bool state)
    {
        if (state)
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
    /// Mirror of the left button, stepping up by one.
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

    /// <summary>
    /// Steps the amount by sign once per waitTime until one more unit would cost more than the
    /// player's money, or until the amount reaches 1 or 99. On the fourth pass it starts
    /// ItemAmountIncrease to speed up. Example with price 100 and money 550: starting at 3,
    /// pressing right gives 4 (total 400, and 500 ≤ 550, so it keeps going), then 5 (total 500, and
    /// 600 &gt; 550, so it stops).
    /// </summary>
    IEnumerator IncreaseItemAmount(int sign)
    {
        SoundManager.Instance.PlayEffect("Effect/UI/button(class)");
        int count = 0;
        waitTime = 0.25f;

        // Pressing left at amount 1 wraps to the largest affordable amount. With money 550 and
        // price 100 the amount becomes 5, then 6, and the first loop pass below takes it back to 5
        // and stops because 600 > 550.
        if(mItemAmount <= 1 && sign <= 0)
        {
            // This divides by the unit price. The result is kept at 1 or more, so the amount never
            // drops below 1.
            mItemAmount = Math.Max(1, mPlayerMoney / mItemPrice);
            mItemAmount++;
            m_shopItemsPurchaseWindow.UpdateData();
        }

        while (true)
        {

            // count is checked before it is incremented, so speeding up begins on the fourth step,
            // about three waitTime delays after the press.
            if (count == 3)
            {
                StartCoroutine("ItemAmountIncrease");
            }
            count++;
            // Any sign is normalized to +1 or -1, and 0 counts as +1.
            if (sign >= 0)
            {
                sign = 1;
            }
            else
            {
                sign = -1;
            }
            mItemAmount = mItemAmount + sign;
            // Stepping up past 99 wraps the amount to 1, and the <= 1 check below then ends the
            // loop.
            if (mItemAmount > 99)
            {
                mItemAmount = 99;
                if (sign == 1)
                    mItemAmount = 1;
            }
            // The total is recomputed from the unit price on every step, e.g. price 100 at amount
            // 4 gives 400.
            mItemPriceResult = mItemPrice * mItemAmount;
            m_shopItemsPurchaseWindow.UpdateData();

            // Ends the run when buying one more unit would cost more than the player's money, or
            // when the amount is at either bound.
            if (mPlayerMoney < mItemPriceResult + mItemPrice || mItemAmount <= 1 || mItemAmount >= 99)
            {
                break;
            }
            yield return new WaitForSeconds(waitTime);
        }
    }

    /// <summary>
    /// Runs until a button release stops it. Every 0.3 s it cuts waitTime by 0.05, down to a floor
    /// of 0.02. Starting from 0.25 the delay goes 0.20, 0.15, 0.10, 0.05, then 0.02 after about 1.5
    /// s.
    /// </summary>
    IEnumerator ItemAmountIncrease()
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

    /// <summary>
    /// Only success is handled: the NPC line is fetched again, money and inventory are reloaded,
    /// and a message box is shown. A failed purchase changes nothing here.
    /// </summary>
    void resultBuy(bool isSuccess_)
    {
        if (isSuccess_)
        {
            m_NpcDialog.npcLabel.text = NPCDialogManager.Instance.GetDIalog(NPCDialogData.ShopName.PetShop,
                new NPCDialogData.PrintCondition(E_ITEM_TYPE.NONE, E_ITEM_GRADE.NONE, 0, NPCDialogData.PrintTiming.Everything));

            m_MoneyInfoWindow.UpdateData();

            InventoryManager.Instance.Reload();

            // A random box gets an OK button that opens the box window, and any other item gets a
            // plain notice. The callback reads mItemData when OK is pressed, not when the box is
            // shown.
            if (m_ShopItemsPurchaseWindow.mItemData != null)
            {
                if (m_ShopItemsPurchaseWindow.mItemData.E_Type == E_ITEM_TYPE.RandomBox)
                {
                    GlobalMessageBox.ButtonColorYes = GlobalMessageBox.E_ButtonColor.BtnGreen;
                    GlobalMessageBox.ButtonColorNo = GlobalMessageBox.E_ButtonColor.BtnYellow;
                    GlobalMessageBox.Show(NGUILocalization.instance.Get(E_LocalizeKey.A422), NGUILocalization.instance.Get(E_LocalizeKey.A849),
                        Constants.Localize.OK, (GameObject go) =>
                        {
                            m_ItemBoxWindow.SetRandomBoxItem(m_ShopItemsPurchaseWindow.mItemData.Num, m_ShopItemsPurchaseWindow.mItemData.Name);
                        });
                }
                else
                {
                    GlobalMessageBox.Show(NGUILocalization.instance.Get(E_LocalizeKey.A422), string.Empty);
                }
            }
        }
    }

    /// <summary>
    /// itemData is ignored. Cancelling only resets the NPC line, using the same print condition as
    /// FindObject.
    /// </summary>
    void ResultCancel(ItemData.Item itemData)
    {
        m_NpcDialog.npcLabel.text = NPCDialogManager.Instance.GetDIalog(NPCDialogData.ShopName.PetShop,
            new NPCDialogData.PrintCondition(E_ITEM_TYPE.NONE, E_ITEM_GRADE.NONE, 0, NPCDialogData.PrintTiming.Everything));
    }
}
