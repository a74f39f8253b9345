/*
 * Drives the armor shop screen. FindObject looks up the shop's UI panels by name, wraps each one
 * in a window object, fills windowList and connects the purchase, cancel and box-opening
 * callbacks. Init then shows the main shop windows, hides the battle UI's cameras, plays a
 * greeting and reports entering the armor shop; Destroy reverses these steps and reports the town.
 * The purchase quantity is held on the purchase window, and holding either amount arrow steps it
 * through coroutines whose delay shrinks over time. After a successful purchase the money and
 * inventory are refreshed, and a bought random box can be opened.
 */
using UnityEngine;
using System.Collections;
using static Constants.Localize;
using System.Collections.Generic;
using ItemData;
using Window;
using static NPCDialogData;

/// <summary>
/// Other windows read these wrappers through the internal properties below. ArmorShopContentWindow,
/// for example, uses the shop window and the item info window.
/// </summary>
public sealed class ArmorShopUIManager : UIManagerBase<ArmorShopUIManager>
{
	private Window.TabBarWindow m_tabBarWindow;
	private Window.MoneyInfoWindow m_moneyInfoWindow;
	private Window.NPCDialog m_NpcDialog;

	private Window.ArmorShopWindow m_armorShopWindow;
	
	private Window.ArmorShopDetailTabWindow m_armorShopDetailTabWindow;
	private Window.ArmorShopTabWindow m_armorShopTabWindow;
	private Window.ArmorShopContentWindow m_armorShopContentWindow;
	
	private Window.ItemInfoWindow m_itemInfoWindow;
	private Window.ShopItemsPurchaseWindow m_shopItemsPurchaseWindow;
	private Window.ItemBoxWindow m_itemBoxWindow;

	internal Window.TabBarWindow m_TabBarWindow { get { return this.m_tabBarWindow; } }
	internal Window.MoneyInfoWindow m_MoneyInfoWindow { get { return this.m_moneyInfoWindow; } }
	internal Window.NPCDialog m_NPCDialog { get { return this.m_NpcDialog; } }
	
	internal Window.ArmorShopWindow m_ArmorShopWindow { get { return this.m_armorShopWindow; } }

	internal Window.ArmorShopDetailTabWindow m_ArmorShopDetailTabWindow { get { return this.m_armorShopDetailTabWindow; } }
	internal Window.ArmorShopTabWindow m_ArmorShopTabWindow { get { return this.m_armorShopTabWindow; } }
	internal Window.ArmorShopContentWindow m_ArmorShopContentWindow { get { return this.m_armorShopContentWindow; } }
	
	internal Window.ItemInfoWindow m_ItemInfoWindow { get { return this.m_itemInfoWindow; } }
	internal Window.ShopItemsPurchaseWindow m_ShopItemsPurchaseWindow { get { return this.m_shopItemsPurchaseWindow; } }
	internal Window.ItemBoxWindow m_ItemBoxWindow { get { return m_itemBoxWindow; } }

	/// <summary>
	/// These properties keep no state of their own. They read and write the purchase window's
	/// fields, which requires that window to exist.
	/// </summary>
	private int mItemAmount { 
		get { return m_ShopItemsPurchaseWindow.ItemAmount; }
		set { m_ShopItemsPurchaseWindow.ItemAmount = value; }
	}
	private int mPlayerMoney {
		get { return m_ShopItemsPurchaseWindow.PlayerMoney; }
	}
	private int mItemPrice {
		get { return m_ShopItemsPurchaseWindow.ItemPrice; }
	}
	private int mItemPriceResult { 
		get { return m_ShopItemsPurchaseWindow.ItemPriceResult; }
		set { m_ShopItemsPurchaseWindow.ItemPriceResult = value; }
	}
	/// <summary>
	/// Pause between quantity steps. It starts at 0.25 s on each press and is lowered by
	/// ItemAmountIncrease while the button is held.
	/// </summary>
	private float waitTime;

	private static Dictionary<string, int> axi;

	public ArmorShopUIManager()
	{
	}

	#region override method
	protected override void Awake()
	{
		base.Awake();
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
	}
	
	/// <summary>
	/// Relies on the windows that FindObject constructs, so FindObject must have run before this.
	/// </summary>
	protected override void Init()
	{
		base.Init();

		this.m_armorShopWindow.ShowWindow(true);
		
		this.m_armorShopDetailTabWindow.ShowWindow(true);
		this.m_NpcDialog.ShowWindow(true);
		this.m_tabBarWindow.ShowWindow(true);
		this.m_moneyInfoWindow.ShowWindow(true);
		this.m_armorShopTabWindow.ShowWindow(true);
		this.m_armorShopContentWindow.ShowWindow(true);
		
		// When a battle UI manager exists, its main and battle cameras are disabled for as long as
		// the shop is open.
		if( UIManagerBase<BattleUIManager>.Instance != null )
		{
			UIManagerBase<BattleUIManager>.Instance.MainCamera = false;
			UIManagerBase<BattleUIManager>.Instance.BattleCamera = false;
		}

		m_moneyInfoWindow.SetEvent(true);
		
		// Selects one of the two greeting voice lines at random.
		int numRand = NGUITools.RandomRange(1,2);
		switch(numRand) {
		case 1:
			SoundManager.Instance.PlayVoice("NPC/Crispin/Crispin_Say2");
			break;
			
		case 2:			
			SoundManager.Instance.PlayVoice("NPC/Crispin/Crispin_Say3");
			break;
		}
		MultiTownManager.Instance.SendCharacterEnterTypeInfo(MultiTownManager.eEnterType.ENTERTYPE_ARMORSHOP);
	}
	
	/// <summary>
	/// Turns off the money window's event, restores the cameras, plays a farewell voice line and
	/// reports that the character is back in town.
	/// </summary>
	protected override void Destroy()
	{
		base.Destroy();

		m_moneyInfoWindow.SetEvent(false);

		// The cameras are switched back on only when a battle UI manager exists and IsDestory is
		// false.
		if( UIManagerBase<BattleUIManager>.Instance != null && !IsDestory)
		{
			UIManagerBase<BattleUIManager>.Instance.MainCamera = true;
			UIManagerBase<BattleUIManager>.Instance.BattleCamera = true;
		}

		int numRand = NGUITools.RandomRange(1,2);
		switch(numRand) {
		case 1:
			SoundManager.Instance.PlayVoice("NPC/Crispin/Crispin_Say1");
			break;
			
		case 2:			
			SoundManager.Instance.PlayVoice("NPC/Crispin/Crispin_Click_End2");
			break;
		}
		MultiTownManager.Instance.SendCharacterEnterTypeInfo(MultiTownManager.eEnterType.ENTERTYPE_TOWN);
	}

	protected override void FindObject()
	{
		// A name that matches no panel leaves its variable null, and the window built from it is
		// passed null.
		GameObject uiInven = null, uiItem = null, uiItemPurchase = null, uiBackground = null, uiTap = null, uiTapBar = null, uiItemInfo = null, uiTabDetail = null, uiItemBox = null;
		UIPanel[] objs = base.gameObject.GetComponentsInChildren<UIPanel>();
		foreach (UIPanel obj in objs)
		{
					
			// Only the names listed in this switch are used; panels with any other name are
			// skipped.
			switch (obj.name)
			{
			case "UI Background":
				uiBackground = obj.gameObject;
				break;
			case "UI Inven":
				uiInven = obj.gameObject;
				break;
			case "UI Item":
				uiItem = obj.gameObject;
				break;
			case "UI Item Info":
				uiItemInfo = obj.gameObject;
				break;
			case "UI Item Purchase":
				uiItemPurchase = obj.gameObject; 
				break;	
			case "UI Tab":
				uiTap = obj.gameObject; 
				break;
			case "UI Tab Bar":
				uiTapBar = obj.gameObject;
				break;
			case "UI Tab Detail":
				uiTabDetail = obj.gameObject;
				break;
			case "UI Item Box":
				uiItemBox = obj.gameObject;
				break;
			}
		}

		this.m_tabBarWindow = new Window.TabBarWindow(uiTapBar);
		// The money window uses the same panel as the tab bar.
		this.m_moneyInfoWindow = new Window.MoneyInfoWindow(uiTapBar);
		
		this.m_armorShopWindow = new Window.ArmorShopWindow(uiInven);
		this.m_armorShopDetailTabWindow = new Window.ArmorShopDetailTabWindow(uiTabDetail);
		this.m_NpcDialog = new Window.NPCDialog(uiBackground);
		
		this.m_armorShopTabWindow= new Window.ArmorShopTabWindow(uiTap);
		// This window's constructor looks up m_ArmorShopWindow through the manager's Instance, so
		// that field has to be set before this line runs.
		this.m_armorShopContentWindow = new Window.ArmorShopContentWindow(uiItem);
		this.m_shopItemsPurchaseWindow = new Window.ShopItemsPurchaseWindow(uiItemPurchase);
		
		// Takes the purchase window as an argument, so that window is created first.
		this.m_itemInfoWindow = new ItemInfoWindow(uiItemInfo, m_shopItemsPurchaseWindow);
		this.m_itemBoxWindow = new ItemBoxWindow(uiItemBox);

		// Completing a purchase and pressing or releasing either amount arrow call back into this
		// manager.
		this.m_shopItemsPurchaseWindow.onResultBuy = resultBuy;
		this.m_shopItemsPurchaseWindow.onPressedL = onPressedBuyItemAmountL;
		this.m_shopItemsPurchaseWindow.onPressedR = onPressedBuyItemAmountR;

		this.m_itemInfoWindow.onCancel = ResultCancel;
		// The money display is refreshed whenever a box is opened.
		this.m_itemBoxWindow.onResultOpenBox = m_moneyInfoWindow.UpdateData;

		// Clearing first means a repeated FindObject call does not leave duplicate entries in the
		// list.
		this.windowList.Clear();
		this.windowList.Add(this.m_tabBarWindow);
		this.windowList.Add(this.m_moneyInfoWindow);
		
		this.windowList.Add(this.m_armorShopWindow);
		this.windowList.Add(this.m_armorShopDetailTabWindow);
		this.windowList.Add(this.m_NpcDialog);
		
		this.windowList.Add(this.m_armorShopTabWindow);	
		this.windowList.Add(this.m_armorShopContentWindow);
		
		this.windowList.Add(this.m_itemInfoWindow);	
		this.windowList.Add(this.m_shopItemsPurchaseWindow);
		this.windowList.Add(this.m_itemBoxWindow);
		
		//새로 추가된 NPC 클래스 추가
		if(uiBackground != null)
		{
			//NPC 맨처음 시작 대사
			m_NpcDialog.SetNPCDialog(ShopName.ArmorShop, new PrintCondition(
				Constants.ItemEnum.E_ITEM_TYPE.Earring, Constants.ItemEnum.E_ITEM_GRADE.NONE, 0, PrintTiming.Everything));
		}
	}

	public override void UpdateData()
	{
		base.UpdateData();
	}
	#endregion

	#region public method

	public void onPressedBuyItemAmountL(GameObject go, bool state)
	{
		if (state)
		{
			// Started by its name so that releasing the button can stop it with the matching
			// StopCoroutine call.
			StartCoroutine("IncreaseItemAmount", -1);
		}
		else
		{
			StopCoroutine("IncreaseItemAmount");
			// The delay-shrinking coroutine keeps running until release, even after
			// IncreaseItemAmount has already stopped.
			StopCoroutine("ItemAmountIncrease");
		}
	}
		
	public void  onPressedBuyItemAmountR(GameObject go, bool state)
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
	/// Changes the amount by one per step, recomputes the total as price times amount and redraws
	/// the purchase window. Because the first step comes before any wait, a single tap always moves
	/// the amount once.
	/// </summary>
	private IEnumerator IncreaseItemAmount(int sign)
	{
		SoundManager.Instance.PlayEffect("Effect/UI/button(class)",0f);
		int count = 0;
		waitTime = 0.25f;

		// Pressing down at quantity 1 wraps toward the affordable maximum: with 1000 money and a
		// price of 300 the amount becomes 4, and the first loop step takes it to 3.
		if (mItemAmount <= 1 && sign <= 0)
		{
			// Divides by the item price; at least 1, so the amount never drops to 0.
			mItemAmount = Mathf.Max(mPlayerMoney / mItemPrice, 1);
			mItemAmount++;
			m_shopItemsPurchaseWindow.UpdateData();
		}

		while (true)
		{
			// The delay begins to shrink on the fourth step, so the count speeds up while the
			// button is held.
			if (count == 3)
			{
				StartCoroutine("ItemAmountIncrease");
			}

			++count;
			// Any non-negative value counts as up.
			sign = (sign >= 0) ? 1 : -1;
			mItemAmount += sign;

			// Above 99, the amount is clamped to 99 when going down and wraps to 1 when going up.
			// For example, 99 going up becomes 100 and then 1, and the loop stops. With 50000
			// money and a price of 100, going down jumps to 501, steps to 500 and is clamped to
			// 99.
			if (99 < mItemAmount)
			{
				mItemAmount = 99;
				if (sign == 1)
				{
					mItemAmount = 1;
				}
			}

			mItemPriceResult = mItemPrice * mItemAmount;
			m_shopItemsPurchaseWindow.UpdateData();
			
			// Ends when another unit would exceed the player's money, or at 1 or 99. For example,
			// with 1000 money and a price of 300, counting up from 1 gives 2 (600 plus 300 is
			// affordable) and then 3, where 900 plus 300 is not affordable, so the loop stops.
			if ((mPlayerMoney < mItemPriceResult + mItemPrice) || (mItemAmount <= 1) || (99 <= mItemAmount))
			{
				break;
			}

			yield return new WaitForSeconds(waitTime);
		}
	}
	
	/// <summary>
	/// Lowers the delay by 0.05 every 0.3 s, with a floor of 0.02. From 0.25 the sequence is 0.20,
	/// 0.15, 0.10, 0.05 and then 0.02.
	/// </summary>
	private IEnumerator ItemAmountIncrease()
	{
		while (true)
		{
			waitTime -= 0.05f;
			if( waitTime <= 0.02f)
			{
				waitTime = 0.02f;
			}
			yield return new WaitForSeconds(0.3f);
		}
	}

	#endregion

	#region event method
	/// <summary>
	/// On success, shows the NPC's buy line for the total price and refreshes the money display and
	/// the inventory. A random box then gets an open prompt, and any other item gets a plain
	/// message. A failed purchase does nothing here.
	/// </summary>
	private void resultBuy(bool isSuccess_)
	{
		if( isSuccess_ )
		{
			m_NpcDialog.npcLabel.text = NPCDialogManager.Instance.GetDIalog(ShopName.ArmorShop, new NPCDialogData.PrintCondition(Constants.ItemEnum.E_ITEM_TYPE.Earring, Constants.ItemEnum.E_ITEM_GRADE.Rare, mItemPriceResult, PrintTiming.Buy));

			this.m_MoneyInfoWindow.UpdateData();
			InventoryManager.Instance.Reload();

			if( this.m_ShopItemsPurchaseWindow.mItemData != null )
			{
				if( this.m_ShopItemsPurchaseWindow.mItemData.E_Type == Constants.ItemEnum.E_ITEM_TYPE.RandomBox )
				{
					GlobalMessageBox.ButtonColorYes = GlobalMessageBox.E_ButtonColor.BtnGreen;
					GlobalMessageBox.ButtonColorNo = GlobalMessageBox.E_ButtonColor.BtnYellow;
					// The lambda reads mItemData when OK is pressed, not at the time of purchase.
					GlobalMessageBox.Show(NGUILocalization.instance.Get(E_LocalizeKey.A422), NGUILocalization.instance.Get(E_LocalizeKey.A849), Constants.Localize.OK, new UIEventListener.VoidDelegate((go)=>{
						this.m_ItemBoxWindow.SetRandomBoxItem(this.m_ShopItemsPurchaseWindow.mItemData.Num, this.m_ShopItemsPurchaseWindow.mItemData.Name);
					}));
				}
				else
				{
					GlobalMessageBox.Show(NGUILocalization.instance.Get(E_LocalizeKey.A422), string.Empty, null);
				}
			}
		}
	}

	/// <summary>
	/// Only grades from Common to Rare inclusive, in enum order, set a cancel line; any other grade
	/// leaves the NPC text unchanged.
	/// </summary>
	private void ResultCancel(ItemData.Item itemData)
	{
		//NPC 대화
		if (itemData.E_Grade >= Constants.ItemEnum.E_ITEM_GRADE.Common && itemData.E_Grade <= Constants.ItemEnum.E_ITEM_GRADE.Rare)
		{
			m_NpcDialog.npcLabel.text = NPCDialogManager.Instance.GetDIalog(ShopName.ArmorShop, new NPCDialogData.PrintCondition(Constants.ItemEnum.E_ITEM_TYPE.Earring, itemData.E_Grade, 0, PrintTiming.Cancle));
		}
	}
	#endregion
}
