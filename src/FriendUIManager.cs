/*
 * Runs the friend screen: it finds the screen's NGUI panels, builds the window objects over them,
 * and wires the purchase, item-info and item-box windows to this manager's handlers. Init turns
 * the battle cameras off and shows the money, tab bar, friend tab and shop windows. Destroy undoes
 * that and plays a closing voice line. While an amount arrow is held, two coroutines step the
 * purchase quantity and speed up the stepping, sharing the waitTime field. Server replies for
 * friend requests and shop purchases come back here and are shown in message boxes.
 */
using static Constants.ItemEnum;
using static NPCDialogData;
using Sfs2X.Entities.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using static Constants;
using ItemData;
using Window;
public sealed class FriendUIManager : UIManagerBase<FriendUIManager>
{
    /// <summary>
    /// Raised with the Friend category and "invite" after the server accepts a friend request; left
    /// unraised when no handler is attached.
    /// </summary>
    public static Action<Constants.QuestEnum.E_CompletionCategory, string> onQuestUpdate;

    /// <summary>
    /// Path of the list-bar prefab that FriendManagementWindow hands to its DraggableBarHelper to
    /// build one row per friend entry.
    /// </summary>
    public const string PrefabBarPath = "Public/UI/Friend/Friend List Bar UI";
    /// <summary>
    /// Seconds between quantity steps. IncreaseItemAmount sets it to 0.25 on each press and
    /// ItemAmountIncrease shortens it while the arrow stays held.
    /// </summary>
    private float waitTime;

    private Window.FriendManagementWindow friendManagementWindow;
	private Window.MoneyInfoWindow moneyInfoWindow;
	private Window.TabBarWindow tabBarWindow;
    private Window.NPCDialog motherDialog;
    private Window.FriendWindow friendWindow;
    private Window.FriendTabWindow friendTabWindow;
    private Window.FriendShopWindow friendShopWindow;
    private Window.ItemInfoWindow m_itemInfoWindow;
    private Window.ShopItemsPurchaseWindow m_shopItemsPurchaseWindow;
    private Window.ItemBoxWindow m_itemBoxWindow;
    /// <summary>
    /// These four properties read and write the purchase window's own values, so they work only
    /// after FindObject has created that window.
    /// </summary>
    private int mItemAmount { get { return m_ShopItemsPurchaseWindow.ItemAmount; } set { m_ShopItemsPurchaseWindow.ItemAmount = value; } }
    private int mPlayerMoney { get { return m_ShopItemsPurchaseWindow.PlayerMoney; } }
    private int mItemPrice { get { return m_ShopItemsPurchaseWindow.ItemPrice; } }
    private int mItemPriceResult { get { return m_ShopItemsPurchaseWindow.ItemPriceResult; } set { m_ShopItemsPurchaseWindow.ItemPriceResult = value; } }

	internal Window.FriendManagementWindow FriendManagementWindow { get { return this.friendManagementWindow; } }
	internal Window.MoneyInfoWindow MoneyInfoWindow { get { return this.moneyInfoWindow; } }
	internal Window.TabBarWindow TabBarWindow { get { return this.tabBarWindow; } }
    internal Window.NPCDialog MotherDialog { get { return this.motherDialog; } }
    internal Window.FriendWindow FriendWindow { get { return this.friendWindow; } }
    internal Window.FriendTabWindow FriendTabWindow { get { return this.friendTabWindow; } }
    internal Window.FriendShopWindow FriendShopWindow { get { return this.friendShopWindow; } }
    public Window.ItemInfoWindow m_ItemInfoWindow { get { return m_itemInfoWindow; } }
    internal Window.ShopItemsPurchaseWindow m_ShopItemsPurchaseWindow { get { return m_shopItemsPurchaseWindow; } }
    internal Window.ItemBoxWindow m_ItemBoxWindow { get { return m_itemBoxWindow; } }

    protected override void Awake()
    {
        base.Awake();
    }
    protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	/// <summary>
	/// Hides both battle cameras before the base setup so the friend screen renders alone, and
	/// opens the friend info UI only if it is not already up.
	/// </summary>
	protected override void Init()
	{
        if (BattleUIManager.Instance != null)
        {
            BattleUIManager.Instance.MainCamera = false;
            BattleUIManager.Instance.BattleCamera = false;
        }
        if (FriendInfoUIManager.Instance == null)
        {
            FriendInfoUIManager.ShowUI(true);
        }
		base.Init();

		MoneyInfoWindow.ShowWindow(true);
		TabBarWindow.ShowWindow(true);
        FriendTabWindow.ShowWindow(true);
		FriendShopWindow.ShowWindow(true);
		// Subscribes the money window to its events, matched by SetEvent(false) in Destroy.
		MoneyInfoWindow.SetEvent(true);
	}
    /// <summary>
    /// The battle cameras come back only when the inventory UI is also closed, a battle UI manager
    /// exists and the inherited IsDestory flag is not set, so another screen that still covers the
    /// battle keeps them off.
    /// </summary>
    protected override void Destroy()
    {
        base.Destroy();
        MoneyInfoWindow.SetEvent(false);

        if (!InventoryUIManager.IsVisible && BattleUIManager.Instance != null && !IsDestory)
        {
            BattleUIManager.Instance.MainCamera = true;
            BattleUIManager.Instance.BattleCamera = true;
        }
        if (FriendInfoUIManager.Instance != null)
        {
            FriendInfoUIManager.ShowUI(false);
        }
        // The switch handles the values 1 and 2, each playing a different closing voice line for
        // the NPC.
        int randNum = NGUITools.RandomRange(1, 2);
        switch (randNum)
        {
            case 1:
                SoundManager.Instance.PlayVoice("NPC/Pamela/Pamela_Click_End1");
                break;
            case 2:
                SoundManager.Instance.PlayVoice("NPC/Pamela/Pamela_Click_End2");
                break;

        }
	}

    /// <summary>
    /// Panels are matched by their exact GameObject names, so renaming a panel in the prefab leaves
    /// its variable null and breaks the window built from it.
    /// </summary>
    protected override void FindObject()
    {
        GameObject itemInfoObj = null;
        GameObject itemPurchaseObj = null;
		GameObject tabBarObj = null;
        GameObject backGroundObj = null;
        GameObject tabObj = null;
        GameObject invenObj = null;
        GameObject itemObj = null;
        GameObject arrowLObj = null;
        GameObject arrowRObj = null;
        GameObject userObj = null;
        GameObject managementObj = null;
        GameObject friendListObj = null;
        GameObject itemBoxObj = null;

        foreach (UIPanel uiPanel in gameObject.GetComponentsInChildren<UIPanel>())
        {
            switch (uiPanel.name)
            {
                case "UI Tab Bar":
                    tabBarObj = uiPanel.gameObject;
                    break;
                case "UI Background":
                    backGroundObj = uiPanel.gameObject;
                    break;
                case "UI Tab":
                    tabObj = uiPanel.gameObject;
                    break;
                case "UI Inven":
                    invenObj = uiPanel.gameObject;
                    break;
                case "UI Item":
                    itemObj = uiPanel.gameObject;
                    break;
                case "UI Item Info":
                    itemInfoObj = uiPanel.gameObject;
                    break;
                case "UI Item Purchase":
                    itemPurchaseObj = uiPanel.gameObject;
                    break;
                case "UI Arrow L":
                    arrowLObj = uiPanel.gameObject;
                    break;
                case "UI Arrow R":
                    arrowRObj = uiPanel.gameObject;
                    break;
                case "Player UI":
                    userObj = uiPanel.gameObject;
                    break;
                case "UI Management":
                    managementObj = uiPanel.gameObject;
                    break;
                case "UI Friend List":
                    friendListObj = uiPanel.gameObject;
                    break;
                // This panel gets no window object; the label under the "Btn Letter" button is
                // only localized here.
                case "UI Char Popup":
                    foreach (UILabel label in uiPanel.GetComponentsInChildren<UILabel>())
                    {
                        if (label.transform.parent.name  == "Btn Letter")
                        {
                            label.text = NGUILocalization.instance.Get(Localize.E_LocalizeKey.A533);
                        }
                    }
                    break;
                case "UI Item Box":
                    itemBoxObj = uiPanel.gameObject;
                    break;
            }
        }

		// The tab bar panel is shared by the tab bar and money windows, and the background panel
		// by the NPC dialog and shop window.
		this.tabBarWindow = new TabBarWindow(tabBarObj);
        this.moneyInfoWindow = new MoneyInfoWindow(tabBarObj);
        this.motherDialog = new NPCDialog(backGroundObj);
        friendShopWindow = new FriendShopWindow(backGroundObj, invenObj, itemObj);
        friendTabWindow = new FriendTabWindow(tabObj);
        friendWindow = new FriendWindow(arrowLObj, arrowRObj, userObj, transform.FindChild("Camera").gameObject);
        this.friendManagementWindow = new FriendManagementWindow(managementObj, friendListObj);
        this.m_shopItemsPurchaseWindow = new ShopItemsPurchaseWindow(itemPurchaseObj);
        // The item info window gets the purchase window, so choosing an item there can hand its
        // data to the purchase step.
        this.m_itemInfoWindow = new ItemInfoWindow(itemInfoObj, this.m_shopItemsPurchaseWindow); 
        m_itemBoxWindow = new ItemBoxWindow(itemBoxObj);

        m_shopItemsPurchaseWindow.onResultBuy = new Action<bool>(resultBuy);
        // Both arrows feed the same IncreaseItemAmount coroutine, with -1 for the left arrow and 1
        // for the right.
        m_shopItemsPurchaseWindow.onPressedL = new UIEventListener.BoolDelegate(onPressedBuyItemAmountL);
        m_shopItemsPurchaseWindow.onPressedR = new UIEventListener.BoolDelegate(onPressedBuyItemAmountR);
        m_itemInfoWindow.onCancel = new ItemInfoWindow.ItemDelegate(ResultCancel);

        // Opening a box can change the player's money, so the money display is refreshed when the
        // box result arrives.
        m_itemBoxWindow.onResultOpenBox = moneyInfoWindow.UpdateData;

        // windowList is cleared first so a repeated FindObject does not register the same windows
        // twice.
        windowList.Clear();
        windowList.Add(moneyInfoWindow);
        windowList.Add(tabBarWindow);
        windowList.Add(motherDialog);
        windowList.Add(m_itemInfoWindow);
        windowList.Add(m_shopItemsPurchaseWindow);
		windowList.Add(friendShopWindow);
		windowList.Add(friendTabWindow);
        windowList.Add(friendWindow);
        windowList.Add(friendManagementWindow);
        windowList.Add(m_itemBoxWindow);

        // The player panel starts hidden.
        userObj.SetActive(false);
        
        if (tabBarObj)
        {
            tabBarWindow.onClickedExit = onClickedExit;
        }

        if (backGroundObj)
        {
            // Sets the NPC text for the friend shop with no item type or grade filter and the
            // Everything timing.
            motherDialog.SetNPCDialog(NPCDialogData.ShopName.FriendShop, new PrintCondition(E_ITEM_TYPE.NONE,
                E_ITEM_GRADE.NONE, 0, PrintTiming.Everything));
        }
    }
	private void onClickedExit(GameObject go)
	{
		SoundManager.Instance.PlayEffect("Effect/UI/button(server)", 0);
		ShowUI(false);
	}

	public override void UpdateData()
	{
		base.UpdateData();
	}

	/// <summary>
	/// Skips SetActive when the object is already in the requested state.
	/// </summary>
	public void SetActive(bool isEnable)
	{
		if (myGameObject.activeSelf == isEnable)
			return;
		myGameObject.SetActive(isEnable);
	}

    /// <summary>
    /// Coroutines are started and stopped by name because Unity's StopCoroutine(string) only stops
    /// coroutines started with the string overload. Releasing also stops the speed-up coroutine,
    /// which keeps running otherwise.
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
    /// Pressing left at an amount of 1 or less first wraps to the most the player can afford. For
    /// example, with 1000 money and a result price of 100, the amount becomes 10 and then 11, so
    /// the first step of the loop lands on 10. After each step the loop exits once another unit
    /// would cost more than the player has, or the amount reaches 1 or 99.
    /// </summary>
    private IEnumerator IncreaseItemAmount(int sign)
    {
        SoundManager.Instance.PlayEffect("Effect/UI/button(class)", 0);
        int count = 0;
        waitTime = 0.25f;
        if (mItemAmount <= 1 && sign <= 0)
        {
            mItemAmount = Mathf.Max(mPlayerMoney / mItemPriceResult, 1);
            mItemAmount++;
            m_shopItemsPurchaseWindow.UpdateData();
        }
        while (true)
        {
            // On the fourth step of a continuous press, the speed-up coroutine starts and keeps
            // shortening waitTime.
            if (count == 3)
            {
                StartCoroutine("ItemAmountIncrease");
            }
            ++count;
            if (sign >= 0)
            {
                sign = 1;
            }
            else
            {
                sign = -1;
            }
            mItemAmount += sign;
            // An increment past 99 wraps to 1, while any other overflow clamps to 99. For example,
            // 99 plus 1 gives 100 and ends at 1, which then ends the loop through the amount <= 1
            // exit.
            if (mItemAmount > 99)
            {
                mItemAmount = 99;
                if (sign == 1)
                {
                    mItemAmount = 1;
                }
            }
            // The total is recomputed from the unit price after every step, so the window always
            // shows price times amount.
            mItemPriceResult = mItemPrice * mItemAmount;

            m_shopItemsPurchaseWindow.UpdateData();
            if (mPlayerMoney < (mItemPriceResult + mItemPrice) ||
                mItemAmount <= 1 || mItemAmount >= 99)
                break;

            yield return new WaitForSeconds(waitTime);
        }
    }

    /// <summary>
    /// Every 0.3 seconds it takes 0.05 off the step delay, down to a floor of 0.02. Starting from
    /// 0.25, the floor is reached after five reductions. It runs until the arrow is released.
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
    /// Callback for the FRIEND_REQUEST message that FriendManagementWindow.SendAddOrDelete sends in
    /// search mode. An ALREADY_EXISTS result gets its own localized message; any other failure
    /// shows the server's message text.
    /// </summary>
    public void OnResponseFriendRequest(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
    {
        if (isSuccess)
        {
            GlobalMessageBox.Show(NGUILocalization.instance.Get(Localize.E_LocalizeKey.A203), string.Empty);

            if (onQuestUpdate != null)
            {
                onQuestUpdate(QuestEnum.E_CompletionCategory.Friend, "invite");
            }
        }
        else
        {
            if (rCode == ResultCode.ALREADY_EXISTS)
            {
                GlobalMessageBox.Show(NGUILocalization.instance.Get(Localize.E_LocalizeKey.A204), string.Empty);
            }
            else
            {
                GlobalMessageBox.Show(rCode.Message, string.Empty);
            }
        }
    }

    /// <summary>
    /// On success the money display and inventory are refreshed before any dialog. A random box
    /// gets a two-button prompt whose confirm opens the item box window with that item's number and
    /// name. Other item types get a plain notice, and a failed purchase shows nothing here.
    /// </summary>
    private void resultBuy(bool isSuccess_)
    {
        if (isSuccess_)
        {
            MoneyInfoWindow.UpdateData();
            InventoryManager.Instance.Reload();

            if (m_ShopItemsPurchaseWindow.mItemData != null)
            {
                if (m_ShopItemsPurchaseWindow.mItemData.E_Type == E_ITEM_TYPE.RandomBox)
                {
                    GlobalMessageBox.ButtonColorYes = GlobalMessageBox.E_ButtonColor.BtnGreen;
                    GlobalMessageBox.ButtonColorNo = GlobalMessageBox.E_ButtonColor.BtnYellow;
                    GlobalMessageBox.Show(NGUILocalization.instance.Get(Localize.E_LocalizeKey.A422), NGUILocalization.instance.Get(Localize.E_LocalizeKey.A849),
                        Localize.OK, _ =>
                        {
                            m_ItemBoxWindow.SetRandomBoxItem(m_ShopItemsPurchaseWindow.mItemData.Num, m_ShopItemsPurchaseWindow.mItemData.Name);
                        },
                        null);
                }
                else
                {
                    GlobalMessageBox.Show(NGUILocalization.instance.Get(Localize.E_LocalizeKey.A422), string.Empty);
                }
            }
        }
    }

	/// <summary>
	/// Cancelling a Legend-grade item in the item info window sets the cash shop manager's NPC
	/// label to the cash shop's cancel-timing line. Other grades change nothing.
	/// </summary>
	private void ResultCancel(ItemData.Item itemData)
	{
		if (itemData.E_Grade == Constants.ItemEnum.E_ITEM_GRADE.Legend)
		{
			UIManagerBase<CashShopUIManager>.Instance.m_NPCDialog.npcLabel.text = NPCDialogManager.Instance.GetDIalog(NPCDialogData.ShopName.CashShop, new NPCDialogData.PrintCondition(Constants.ItemEnum.E_ITEM_TYPE.NONE, Constants.ItemEnum.E_ITEM_GRADE.NONE, 0, NPCDialogData.PrintTiming.Cancle));
		}
	}
}
