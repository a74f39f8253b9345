/*
 * Runs the usable-item shop screen. FindObject finds the child UIPanels by name, wraps each in a
 * Window object, wires the purchase and item-box callbacks and registers the windows in
 * windowList. Init shows the base shop windows, turns off the battle cameras, enables the money
 * window's events, plays a greeting voice and reports the shop as the character's location;
 * Destroy undoes these steps and reports the town. While a purchase amount arrow is held,
 * IncreaseItemAmount steps the amount and ItemAmountIncrease shortens the delay between steps,
 * both through the private proxy properties. Purchase and cancel results set the NPC's line.
 */
using UnityEngine;
using System.Collections;
using ItemData;

public sealed class UsableShopUIManager : UIManagerBase<UsableShopUIManager> 
{	
	#region var

	/// <summary>
	/// Delay between amount steps while an arrow is held; IncreaseItemAmount resets it to 0.25 s on
	/// each press and ItemAmountIncrease shrinks it.
	/// </summary>
	private float waitTime = 0;



	/// <summary>
	/// Window wrappers; every one is assigned only in FindObject, so each stays null until that has
	/// run.
	/// </summary>
	Window.TabBarWindow m_tabBarWindow;
    Window.MoneyInfoWindow m_moneyInfoWindow;
	Window.NPCDialog m_NpcDialog;

    Window.UsableShopWindow m_usableShopWindow = null;
	Window.UsableShopTabWindow m_usableShopTabWindow = null;
	Window.UsableShopContentWindow m_usableShopContentWindow = null;
	Window.ItemInfoWindow m_itemInfoWindow = null;
	Window.ShopItemsPurchaseWindow m_shopItemsPurchaseWindow = null;
    Window.UsableShopMakingWindow m_usableShopMakingWindow = null;
    Window.UsableShopTabDetailWindow m_usableShopTabDetailWindow = null;
    Window.UsableShopPopupWindow m_usableShopPopupWindow = null;

	Window.UsableShopDisassembleWindow m_disassembleWindow = null;
    Window.UsableShopDisassembleResultWindow m_disassembleResultWindow = null;
	Window.ItemBoxWindow m_itemBoxWindow = null;

	#endregion

	#region prop

	/// <summary>
	/// Proxies over the purchase window's amount and price values, so the amount coroutines read
	/// and change that window's state directly; they need FindObject to have created the window.
	/// </summary>
	private int mItemAmount 
	{
		get 
		{
			return this.m_ShopItemsPurchaseWindow.ItemAmount;
		}
		set 
		{
			this.m_ShopItemsPurchaseWindow.ItemAmount = value;
		}
	}

	private int mPlayerMoney
	{ 
		get
		{
			return this.m_ShopItemsPurchaseWindow.PlayerMoney;
		}
	}
	private int mItemPrice 
	{
		get
		{
			return this.m_ShopItemsPurchaseWindow.ItemPrice;
		}
	}

	private int mItemPriceResult 
	{
		get
		{
			return this.m_ShopItemsPurchaseWindow.ItemPriceResult;
		}
		set
		{
			this.m_ShopItemsPurchaseWindow.ItemPriceResult = value;
		}
	}


	/// <summary>
	/// Read-only accessors that other windows reach through UsableShopUIManager.Instance, as the
	/// content window does for the shop, making, disassemble and item info windows.
	/// </summary>
	public Window.TabBarWindow m_TabBarWindow 
	{
		get { return m_tabBarWindow; }
	}

    /// <summary>
    /// The only accessor with a setter, so outside code can replace the money window.
    /// </summary>
    public Window.MoneyInfoWindow m_MoneyInfoWindow 
	{
        get { return m_moneyInfoWindow; }
		set { m_moneyInfoWindow = value; }
	}

	public Window.NPCDialog m_NPCDialog
	{
        get { return m_NpcDialog; }
	}

    public Window.UsableShopWindow m_UsableShopWindow 
	{
        get { return m_usableShopWindow; }
	}

	public Window.UsableShopTabWindow m_UsableShopTabWindow 
	{
		get { return m_usableShopTabWindow; }
	}

	public Window.UsableShopContentWindow m_UsableShopContentWindow
	{
		get { return m_usableShopContentWindow; }
	}

	public Window.ItemInfoWindow m_ItemInfoWindow
	{
		get { return m_itemInfoWindow; }
	}

	public Window.ShopItemsPurchaseWindow m_ShopItemsPurchaseWindow
	{
		get { return m_shopItemsPurchaseWindow; }
	}

    public Window.UsableShopMakingWindow m_UsableShopMakingWindow
	{
        get { return m_usableShopMakingWindow; }
	}

    public Window.UsableShopTabDetailWindow m_UsableShopTabDetailWindow
    {
        get { return m_usableShopTabDetailWindow; }
    }

    public Window.UsableShopPopupWindow m_UsableShopPopupWindow
    {
        get { return m_usableShopPopupWindow; }
    }

	public Window.UsableShopDisassembleWindow m_DisassembleWindow
	{
		get { return m_disassembleWindow; }
	}

    public Window.UsableShopDisassembleResultWindow m_DisassembleResultWindow
    {
        get { return m_disassembleResultWindow; }
    }

	public Window.ItemBoxWindow m_ItemBoxWindow
	{
		get { return m_itemBoxWindow; }
	}

	#endregion

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	/// <summary>
	/// Shows the main shop, NPC, tab bar, money, tab and content windows, and leaves the other
	/// windows as they are until something opens them.
	/// </summary>
	protected override void Init()
	{		
        base.Init();

        this.m_usableShopWindow.ShowWindow(true);
		this.m_NpcDialog.ShowWindow(true);
        this.m_tabBarWindow.ShowWindow(true);
		this.m_moneyInfoWindow.ShowWindow(true);
		this.m_usableShopTabWindow.ShowWindow(true);
		this.m_usableShopContentWindow.ShowWindow(true);
		        
        // The battle cameras stay hidden while the shop is open and come back in Destroy; this
        // step is skipped when no BattleUIManager exists.
        if (BattleUIManager.Instance != null)
        {
            BattleUIManager.Instance.MainCamera = false;
            BattleUIManager.Instance.BattleCamera = false;
        }

        this.m_moneyInfoWindow.SetEvent(true);

		// NGUI's RandomRange includes both ends, so either of the two greeting lines can play.
		int num = NGUITools.RandomRange(1, 2);
		switch (num)
		{
		case 1:
			SoundManager.Instance.PlayVoice (@"NPC/Daisy/Huerin_Click1");
			break;
		case 2:
			SoundManager.Instance.PlayVoice (@"NPC/Daisy/Huerin_Click2");
			break;
		}

		// Reports the character as inside the usable shop; Destroy reports the town again.
		MultiTownManager.Instance.SendCharacterEnterTypeInfo (MultiTownManager.eEnterType.ENTERTYPE_USABLESHOP);
	}

	/// <summary>
	/// Mirrors Init: stops the money window events, restores the cameras unless IsDestory is set,
	/// plays a farewell voice and reports the town.
	/// </summary>
	protected override void Destroy()
	{
		base.Destroy();

        this.m_moneyInfoWindow.SetEvent(false);

        if (BattleUIManager.Instance != null && !IsDestory)
        {
            BattleUIManager.Instance.MainCamera = true;
            BattleUIManager.Instance.BattleCamera = true;
        }

        int num = NGUITools.RandomRange(1, 2);
		switch (num)
		{
		case 1:
			SoundManager.Instance.PlayVoice (@"NPC/Daisy/Huerin_Click_End1");
			break;
		case 2:
			SoundManager.Instance.PlayVoice (@"NPC/Daisy/Huerin_Click_End2");
			break;
		}

		MultiTownManager.Instance.SendCharacterEnterTypeInfo (MultiTownManager.eEnterType.ENTERTYPE_TOWN);
	}

	/// <summary>
	/// Panels are matched by their exact GameObject name. A panel that isn't found leaves its
	/// variable null, and its window is then constructed with null.
	/// </summary>
	protected override void FindObject()
	{	
        GameObject uiInven = null;
        GameObject uiItem = null;
        GameObject uiItemInfo = null;
        GameObject uiItemPurchase = null;

        GameObject uiDisassemble = null;
        GameObject uiDisassembleResult = null;

        GameObject uiTab = null;
        GameObject uiTabBar = null;
        GameObject uiBackground = null;

		GameObject uiMaking = null;
        GameObject uiTabDetail = null;

        GameObject uiMakingPopup = null;

		GameObject uiItemBox = null;		



		// If two panels share a name, the later one overwrites the earlier one.
		for(int i = 0; i < this.gameObject.GetComponentsInChildren<UIPanel>().Length; i++) 
		{
			UIPanel panel = this.gameObject.GetComponentsInChildren<UIPanel>()[i];
			switch( panel.name )	
			{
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
			case "UI Tab Bar":
				uiTabBar = panel.gameObject;
				break;
			case "UI Background":
				uiBackground = panel.gameObject;
				break;

			case "UI Making":
				uiMaking = panel.gameObject;
				break;
            case "UI Tab Detail":
                uiTabDetail = panel.gameObject;
                break;

            case "UI Making Popup":
                uiMakingPopup = panel.gameObject;
                break;

			case "UI Disassemble":
				uiDisassemble = panel.gameObject;
				break;

            case "UI Disassemble Result":
                uiDisassembleResult = panel.gameObject;
                break;

			case "UI Item Box":
				uiItemBox = panel.gameObject;
				break;
			}
		}

		m_tabBarWindow = new Window.TabBarWindow(uiTabBar);
        // The money window wraps the same tab bar panel as the tab bar window.
        m_moneyInfoWindow = new Window.MoneyInfoWindow(uiTabBar);
        m_usableShopWindow = new Window.UsableShopWindow(uiInven);
        m_NpcDialog = new Window.NPCDialog(uiBackground);
        m_usableShopTabWindow = new Window.UsableShopTabWindow(uiTab);
        // Must come after the shop window, because the content window's constructor reads
        // m_UsableShopWindow through the manager instance to get its page label.
        m_usableShopContentWindow = new Window.UsableShopContentWindow(uiItem);
		m_shopItemsPurchaseWindow = new Window.ShopItemsPurchaseWindow(uiItemPurchase);
		// The purchase window is built first because the item info window takes it as a
		// constructor argument.
		m_itemInfoWindow = new Window.ItemInfoWindow(uiItemInfo, m_shopItemsPurchaseWindow);
        m_usableShopMakingWindow = new Window.UsableShopMakingWindow(uiMaking);
        m_usableShopTabDetailWindow = new Window.UsableShopTabDetailWindow(uiTabDetail);
        m_usableShopPopupWindow = new Window.UsableShopPopupWindow(uiMakingPopup);
		m_disassembleWindow = new Window.UsableShopDisassembleWindow (uiDisassemble);
        m_disassembleResultWindow = new Window.UsableShopDisassembleResultWindow(uiDisassembleResult);

		m_itemBoxWindow = new Window.ItemBoxWindow(uiItemBox);

		// Purchase results and the two held amount arrows are routed back here; the item info
		// window's cancel drives the NPC's cancel line.
		m_shopItemsPurchaseWindow.onResultBuy = this.resultBuy;
		m_shopItemsPurchaseWindow.onPressedL = this.onPressedBuyItemAmountL;
		m_shopItemsPurchaseWindow.onPressedR = this.onPressedBuyItemAmountR;
		m_itemInfoWindow.onCancel = this.ResultCancel;

		// After a box opens, the money window refreshes its data.
		m_itemBoxWindow.onResultOpenBox = this.m_moneyInfoWindow.UpdateData;
		
		// Cleared first so that calling FindObject again does not register any window twice.
		windowList.Clear();
		windowList.Add(m_tabBarWindow);
		windowList.Add(m_moneyInfoWindow);
		windowList.Add(m_usableShopWindow);
		windowList.Add(m_NpcDialog);
		windowList.Add(m_usableShopTabWindow);
		windowList.Add(m_usableShopContentWindow);
		windowList.Add(m_itemInfoWindow);
		windowList.Add(m_shopItemsPurchaseWindow);
		windowList.Add(m_usableShopMakingWindow);
        windowList.Add(m_usableShopTabDetailWindow);
        windowList.Add(m_usableShopPopupWindow);
		windowList.Add(m_disassembleWindow);
        windowList.Add(m_disassembleResultWindow);
		windowList.Add(m_itemBoxWindow);

		// The greeting is set only when the background panel exists, because the NPC window wraps
		// that panel.
		if(uiBackground != null)
		{
            m_NpcDialog.SetNPCDialog(NPCDialogData.ShopName.UsableShop
                , new NPCDialogData.PrintCondition(Constants.ItemEnum.E_ITEM_TYPE.NONE
					, Constants.ItemEnum.E_ITEM_GRADE.NONE
					, 0
                    , NPCDialogData.PrintTiming.Everything));
        }
	}


	public override void UpdateData()
	{
		base.UpdateData();
	}

    /// <summary>
    /// Pressing starts stepping down by one, and releasing stops both the stepping and the
    /// speed-up. Both coroutines are started by name, which is what lets StopCoroutine with the
    /// same string stop them.
    /// </summary>
    public void onPressedBuyItemAmountL(GameObject go, bool state)
    {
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

    /// <summary>
    /// Same as the left arrow, but steps up.
    /// </summary>
    public void onPressedBuyItemAmountR(GameObject go, bool state)
    {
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

    /// <summary>
    /// Takes one step right away, then another after each waitTime until a limit is reached. On the
    /// fourth step it starts ItemAmountIncrease, so after 0.75 s of holding the steps begin to
    /// speed up.
    /// </summary>
    private IEnumerator IncreaseItemAmount(int sign)
    {
		SoundManager.Instance.PlayEffect(@"Effect/UI/button(class)");
        int count = 0;
        waitTime = 0.25f;

        // Pressing down at amount 1 or less wraps to the most the player can afford. The loop's
        // first step then subtracts one again. For example, 1000 money and a price of 300
        // gives 1000/300 = 3, then 4, then the loop shows 3. At least 1, so the amount never
        // drops to 0.
        if (mItemAmount <= 1 && sign <= 0)
        {
            mItemAmount = Mathf.Max(mPlayerMoney / mItemPrice, 1);
            mItemAmount++;
            this.m_ShopItemsPurchaseWindow.UpdateData();
        }

        while (true)
        {
            if (count == 3)
            {
                StartCoroutine("ItemAmountIncrease");
            }
            count++;

            // Forces sign to +1 or -1, so any argument moves the amount by exactly one.
            if (sign >= 0)
            {
                sign = 1;
            }
            else
            {
                sign = -1;
            }

            mItemAmount += sign;

            // Above 99 the amount is clamped, but going up it wraps to 1, which then ends the
            // loop. Going down, it can only be above 99 after the wrap: 5000 money at price 20
            // sets 251, the step gives 250, and the clamp makes it 99.
            if (mItemAmount > 99)
            {
                mItemAmount = 99;

                if (sign == 1)
                {
                    mItemAmount = 1;
                }
            }

            mItemPriceResult = mItemPrice * mItemAmount;

            this.m_ShopItemsPurchaseWindow.UpdateData();

            // Stops once the money can't cover the shown total plus one more unit. With 1000 money
            // at price 300, going up from 2 shows 3 (900) and stops, because 1200 is more than
            // 1000.
            if (mPlayerMoney < (mItemPriceResult + mItemPrice))
            {
                break;
            }

            if (mItemAmount <= 1)
            {
                break;
            }
            else if (mItemAmount >= 99)
            {
                break;
            }
            yield return new WaitForSeconds(waitTime);
        }
    }

    /// <summary>
    /// Runs until the arrow is released. Every 0.3 s it takes 0.05 s off waitTime, down to 0.02 s,
    /// so from 0.25 it reaches the floor after five ticks.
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

	
	/// <summary>
	/// Purchase result callback from the purchase window; a failed purchase does nothing here.
	/// </summary>
	private void resultBuy(bool isSuccess_)
	{
		if(isSuccess_ == true)
		{
            if (m_ShopItemsPurchaseWindow.mItemData != null)
            {
                Constants.ItemEnum.E_ITEM_TYPE type = m_ShopItemsPurchaseWindow.mItemData.E_Type;

                if (type == Constants.ItemEnum.E_ITEM_TYPE.HPPotion
                    || type == Constants.ItemEnum.E_ITEM_TYPE.MPPotion
                    || type == Constants.ItemEnum.E_ITEM_TYPE.Food)
                {
                    // Potions and food get a purchase line from NPCDialogManager, chosen by item
                    // type and the total price paid.
                    m_NpcDialog.npcLabel.text = NPCDialogManager.Instance.GetDIalog(NPCDialogData.ShopName.UsableShop
                        , new NPCDialogData.PrintCondition(type
                            , Constants.ItemEnum.E_ITEM_GRADE.NONE
                            , this.mItemPriceResult
                            , NPCDialogData.PrintTiming.Buy));
                }

            }

			// Money and inventory are refreshed before the result message box appears.
			this.m_MoneyInfoWindow.UpdateData();
			InventoryManager.Instance.Reload();

			if(m_ShopItemsPurchaseWindow.mItemData != null)
			{
				// 랜덤박스 경우 
				if(m_ShopItemsPurchaseWindow.mItemData.E_Type == Constants.ItemEnum.E_ITEM_TYPE.RandomBox)
				{
					GlobalMessageBox.ButtonColorYes = GlobalMessageBox.E_ButtonColor.BtnGreen;
					GlobalMessageBox.ButtonColorNo = GlobalMessageBox.E_ButtonColor.BtnYellow;
					GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A422)
					                      , NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A849)
					                      , Constants.Localize.OK
					                      , (go) => {
						// Reads mItemData when OK is pressed, not when the box was shown, then
						// opens the item box with that random box's number and name.
						this.m_ItemBoxWindow.SetRandomBoxItem(this.m_ShopItemsPurchaseWindow.mItemData.Num, this.m_ShopItemsPurchaseWindow.mItemData.Name);
					}
					, null, null, null);
				}
				else
				{
					GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A422), string.Empty);
				}
			}
		}
	}

	/// <summary>
	/// Cancel callback from the item info window. Only potions and food change the NPC's line,
	/// using the cancel timing and a price of 0.
	/// </summary>
	private void ResultCancel(ItemData.Item itemData)
	{
        if (itemData.E_Type == Constants.ItemEnum.E_ITEM_TYPE.HPPotion
            || itemData.E_Type == Constants.ItemEnum.E_ITEM_TYPE.MPPotion
            || itemData.E_Type == Constants.ItemEnum.E_ITEM_TYPE.Food)
        {
            m_NpcDialog.npcLabel.text = NPCDialogManager.Instance.GetDIalog(NPCDialogData.ShopName.UsableShop
                , new NPCDialogData.PrintCondition(itemData.E_Type
                    , Constants.ItemEnum.E_ITEM_GRADE.NONE
                    , 0
                    , NPCDialogData.PrintTiming.Cancle));
        }
	}

	private void sendEvent()
	{
        m_UsableShopMakingWindow.ReceiveEvent();
	}

}
