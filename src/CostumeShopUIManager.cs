/*
 * Drives the costume shop screen as a UIManagerBase singleton. FindObject finds named UIPanel
 * children, wraps each in a window object and registers it in windowList. Init then shows the main
 * windows, wires the purchase and item-box callbacks, blocks the battle cameras and reports the
 * costume entry type; Destroy reverses those steps. Purchase results come back from
 * ShopItemsPurchaseWindow into resultBuy, which refreshes money and inventory and can open the
 * random box window. While the purchase window's left or right button is held, IncreaseItemAmount
 * steps the amount through the mItem* properties, and ItemAmountIncrease shortens the shared
 * waitTime between steps.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;
using ItemData;
using static Constants;

using Window;

public sealed class CostumeShopUIManager : UIManagerBase<CostumeShopUIManager> 
{
    /// <summary>
    /// Delay between repeated amount steps while a buy button is held; IncreaseItemAmount resets it
    /// to 0.25 seconds and ItemAmountIncrease lowers it toward 0.02.
    /// </summary>
    float waitTime = 0;						// 대기 시간

	/// <summary>
	/// The Costume names alias the Beauty values (CostumeWeapon and BeautyDye are both 100,
	/// CostumeArmor and BeautyHair 101, and so on), so the two groups cannot be told apart by value
	/// and cannot both be case labels in one switch; only CostumeBackpack has its own value, 103.
	/// </summary>
	public enum CostumeShopEquipTarget
	{
		BeautyDye		= 100,
		BeautyHair		= 101,
		BeautyFace		= 102,
		CostumeWeapon	= BeautyDye,
		CostumeArmor	= BeautyHair,
		CostumeHelmet	= BeautyFace,
		CostumeBackpack	= 103
	}

	private CostumeShopWindow m_costumeShopWindow;								// 코스튬샵 Window
	public CostumeShopWindow m_CostumeShopWindow { get { return m_costumeShopWindow; } }

    private TabBarWindow m_tabBarWindow;										// 상점, 창고, 도감 등의 텝 바
    public TabBarWindow m_TabBarWindow { get { return m_tabBarWindow; } }

    private CostumeShopTabWindow m_costumeShopTabWindow;						// 서클 버튼, 설정 버튼, 등 
    public CostumeShopTabWindow m_CostumeShopTabWindow { get { return m_costumeShopTabWindow; } }

    private CostumeShopItemBillWindow m_costumeShopItemBillWindow;      		// 주문서 UI
    public CostumeShopItemBillWindow m_CostumeShopItemBillWindow { get { return m_costumeShopItemBillWindow; } }

	private CostumeShopEquipWindow m_costumeShopEquipWindow;					// 장비 리스트
    public CostumeShopEquipWindow m_CostumeshopEquipWindow { get { return m_costumeShopEquipWindow; } }

    private MoneyInfoWindow m_moneyInfoWindow;									// 재화 보여주는 윈도우
    public MoneyInfoWindow m_MoneyInfoWindow { get { return m_moneyInfoWindow; } }

    private CostumeTabContentWindow m_costumeTabContentWindow;					// 우측의 탭 화면
    public CostumeTabContentWindow m_CostumeTabContentWindow { get { return m_costumeTabContentWindow; } }

    private CostumeShopTotalPurchaseWindow m_costumeTotalPurchaseWindow;		// 전체 구매 윈도우 - 구매 목록, 구매하기 버튼, 닫기 버튼
    public CostumeShopTotalPurchaseWindow m_CostumeTotalPurchaseWindow { get { return m_costumeTotalPurchaseWindow; } }

	private ItemUnsealWindow m_itemUnsealWindow;								// 아이템 봉인 해제 윈도우 (성장의 서, 그레이드업 서 등)
	public ItemUnsealWindow m_ItemUnsealWindow { get { return m_itemUnsealWindow; } }
	
	private ItemInfoWindow m_itemInfoWindow;										// 아이템 정보 
	public ItemInfoWindow m_ItemInfoWindow { get { return m_itemInfoWindow; } }

	private CostumeStatusChangeWindow m_costumeStatusChangeWindow;				// 코스튬 능력치 변경 - Replace, 스탯 뽑기
	public CostumeStatusChangeWindow m_CostumeStatusChangeWindow { get { return m_costumeStatusChangeWindow; } }

	private CostumeComposeResultWindow m_costumeComposeResultWindow;			// 코스튬 합성 완료창
	public CostumeComposeResultWindow m_CostumeComposeResultWindow { get { return m_costumeComposeResultWindow; } }

	private CostumeComposeWindow m_costumeComposeWindow;						// 코스튬 합성
	public CostumeComposeWindow m_CostumeComposeWindow { get { return m_costumeComposeWindow; } }

	private ShopItemsPurchaseWindow m_costumeShopItemPurchaseWindow;			// 아이템 구매 창
	public ShopItemsPurchaseWindow m_CostumeShopItemPurchaseWindow { get { return m_costumeShopItemPurchaseWindow; } set { m_costumeShopItemPurchaseWindow = value; } }

	private ItemBoxWindow m_itemBoxWindow;										// 패키지 상품에서 자동 랜덤으로 뽑는 창
	public ItemBoxWindow m_ItemBoxWindow { get { return m_itemBoxWindow; } }

	/// <summary>
	/// These properties read and write straight through to the purchase window, so they only work
	/// after FindObject has created it; IncreaseItemAmount uses them to change the amount shown
	/// there.
	/// </summary>
	int mItemAmount
	{
		get { return m_costumeShopItemPurchaseWindow.ItemAmount; }
		set { m_costumeShopItemPurchaseWindow.ItemAmount = value; }
	}

	int mPlayerMoney
	{
		get { return m_costumeShopItemPurchaseWindow.PlayerMoney; }
	}

	int mItemPrice
	{
		get { return m_costumeShopItemPurchaseWindow.ItemPrice; }
	}

	int mItemPriceResult
	{
		get { return m_costumeShopItemPurchaseWindow.ItemPriceResult; }
		set { m_costumeShopItemPurchaseWindow.ItemPriceResult = value; }
	}

	#region | Messages |

	protected override void Awake()
    {
        base.Awake();
	}

	protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    /// <summary>
    /// Panels are matched by exact GameObject name; a panel that is not found leaves its variable
    /// null, and that null is passed to the window constructor.
    /// </summary>
    protected override void FindObject()
    {
		#region 오브젝트
		/// UIManager에서 하위 오브젝트 연결시키기
		GameObject uiInven = null;
		GameObject uiItem = null;
		GameObject uiItemBill = null;

        GameObject uiTab = null;
        GameObject uiTabDetail = null;
        GameObject uiTabBar = null;

		GameObject uiEquip = null;

		GameObject uiItemPurchase = null;

		GameObject uiTotalPurchase = null;
		GameObject uiUnseal = null;
		GameObject uiItemInfo = null;
		GameObject uiStatusChange = null;
		GameObject uiStatusChangePopup = null;
		GameObject uiComposeResult = null;
		GameObject uiCostumeCompose = null;
		GameObject uiItemBox = null;

		GameObject uiHighGradeItem = null;

		foreach (UIPanel panel in gameObject.GetComponentsInChildren<UIPanel>())
        {
            switch (panel.name)
            {
                case "UI Inven":
                    uiInven = panel.gameObject;
                    break;
                case "UI Item":
                    uiItem = panel.gameObject;
                    break;
                case "UI Item Bill":
                    uiItemBill = panel.gameObject;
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
                case "UI Equip":
                    uiEquip = panel.gameObject;
                    break;
                case "UI Total Purchase":
                    uiTotalPurchase = panel.gameObject;
                    break;
				case "UI Unseal":
                    uiUnseal = panel.gameObject;
                    break;
				case "UI Item Info":
					uiItemInfo = panel.gameObject;
					break;
				case "UI Status Change":
					uiStatusChange = panel.gameObject;
					break;
				case "UI Status Change Popup":
					uiStatusChangePopup = panel.gameObject;
					break;
				case "UI Compose Result":
					uiComposeResult= panel.gameObject;
					break;
				case "UI Costume Compose":
					uiCostumeCompose = panel.gameObject;
					break;
				case "UI Item Box":
					uiItemBox = panel.gameObject;
					break;
				// This popup panel is handed to the status change window as its third panel.
				case "UI High Status Change Popup":
					uiHighGradeItem = panel.gameObject;
					break;
			}
		}
		#endregion
        m_tabBarWindow = new TabBarWindow(uiTabBar);
        m_costumeShopWindow = new CostumeShopWindow(uiInven);
        m_costumeShopTabWindow = new CostumeShopTabWindow(uiTab, uiTabDetail);
        m_costumeShopItemBillWindow = new CostumeShopItemBillWindow(uiItemBill);
        m_costumeShopEquipWindow = new CostumeShopEquipWindow(uiEquip);
        // The money display is built on the same tab bar panel as TabBarWindow.
        m_moneyInfoWindow = new MoneyInfoWindow(uiTabBar);
        m_costumeTabContentWindow = new CostumeTabContentWindow(uiItem);
        m_costumeTotalPurchaseWindow = new CostumeShopTotalPurchaseWindow(uiTotalPurchase);
		m_itemUnsealWindow = new ItemUnsealWindow(uiUnseal);
		m_costumeStatusChangeWindow = new CostumeStatusChangeWindow(uiStatusChange, uiStatusChangePopup, uiHighGradeItem);
		m_costumeComposeResultWindow = new CostumeComposeResultWindow(uiComposeResult);
		m_costumeComposeWindow = new CostumeComposeWindow(uiCostumeCompose);
		m_costumeShopItemPurchaseWindow = new ShopItemsPurchaseWindow(uiItemPurchase);
		// Must come after the purchase window is created, because the info window is given that
		// instance.
		m_itemInfoWindow = new ItemInfoWindow(uiItemInfo, m_costumeShopItemPurchaseWindow);
		m_itemBoxWindow = new ItemBoxWindow(uiItemBox);

		// Clearing first keeps the list from holding windows from an earlier FindObject call.
		windowList.Clear();
        windowList.Add(m_costumeShopWindow);
        windowList.Add(m_tabBarWindow);
        windowList.Add(m_costumeShopTabWindow);
        windowList.Add(m_costumeShopItemBillWindow);
        windowList.Add(m_costumeShopEquipWindow);
        windowList.Add(m_moneyInfoWindow);
        windowList.Add(m_costumeTabContentWindow);
        windowList.Add(m_costumeTotalPurchaseWindow);
		windowList.Add(m_itemUnsealWindow);
		windowList.Add(m_itemInfoWindow);
		windowList.Add(m_costumeStatusChangeWindow);
		windowList.Add(m_costumeComposeResultWindow);
		windowList.Add(m_costumeComposeWindow);
		windowList.Add(m_costumeShopItemPurchaseWindow);
		windowList.Add(m_itemBoxWindow);
    }

    /// <summary>
    /// Shows the core shop windows listed below and assigns the purchase window's callbacks here,
    /// not in FindObject. The item box reports opened boxes straight to the money display so the
    /// balances refresh.
    /// </summary>
    protected override void Init()
    {
        base.Init();

        m_costumeShopWindow.ShowWindow(true);
        m_costumeShopTabWindow.ShowWindow(true);
        m_TabBarWindow.ShowWindow(true);
        m_moneyInfoWindow.ShowWindow(true);
        m_costumeTabContentWindow.ShowWindow(true);
		m_costumeShopEquipWindow.ShowWindow(true);				// 장비 리스트창
		m_costumeTotalPurchaseWindow.ShowWindow(true);
		m_CostumeShopItemPurchaseWindow.onResultBuy = resultBuy;

		m_CostumeShopItemPurchaseWindow.onPressedL = onPressedBuyItemAmountL;
		m_CostumeShopItemPurchaseWindow.onPressedR = onPressedBuyItemAmountR;

		m_itemBoxWindow.onResultOpenBox = m_moneyInfoWindow.UpdateData;

		// The battle UI's cameras are switched off while the shop is open and switched back on in
		// Destroy.
		if(UIManagerBase<BattleUIManager>.Instance != null)
		{
			// 카메라 막기
			UIManagerBase<BattleUIManager>.Instance.MainCamera = false;
			UIManagerBase<BattleUIManager>.Instance.BattleCamera = false;
		}

		m_moneyInfoWindow.SetEvent(true);

		// Sound
		int randVoice = NGUITools.RandomRange( 1, 2 );

		// NGUITools.RandomRange includes both ends, so each case is picked about half the time.
		switch( randVoice )
		{
			// 음성 파일 이름 바꾸면 여기도 수정 필요
			case 1:
			SoundManager.Instance.PlayVoice("NPC/Gatto/Gatto_Say");
				break;

			case 2:
			SoundManager.Instance.PlayVoice("NPC/Gatto/Gatto_Click2");
				break;
		}

		// Tells the town manager the character entered the costume shop; Destroy sends the town
		// type to undo it.
		NonCreateSingleton<MultiTownManager>.Instance.SendCharacterEnterTypeInfo(MultiTownManager.eEnterType.ENTERTYPE_COSTUME);
	}
	
	/// <summary>
	/// Reverses Init: stops the money display's events, restores the cameras, plays a closing voice
	/// and reports the town entry type.
	/// </summary>
	protected override void Destroy()
	{
		base.Destroy();
		
		m_moneyInfoWindow.SetEvent(false);

		// Cameras are restored only while IsDestory is false.
		if(UIManagerBase<BattleUIManager>.Instance != null && !IsDestory)
		{
			UIManagerBase<BattleUIManager>.Instance.MainCamera = true;
			UIManagerBase<BattleUIManager>.Instance.BattleCamera = true;
		}

		// Sound 
		int randVoice = NGUITools.RandomRange( 1, 2 );
			
		switch( randVoice )
		{
			case 1:
				SoundManager.Instance.PlayVoice("NPC/Gatto/Gatto_Say2");
				break; 
			    
			case 2:
				SoundManager.Instance.PlayVoice("NPC/Gatto/Gatto_Click_End1");
				break; 
		}

		NonCreateSingleton<MultiTownManager>.Instance.SendCharacterEnterTypeInfo(MultiTownManager.eEnterType.ENTERTYPE_TOWN);
	}
	
	public override void UpdateData()
	{
		base.UpdateData();
	}
	
	#endregion

	#region | Callback |

	/// <summary>
	/// Handles a bill purchase result. On success it plays the coin sound, shows the A422 message,
	/// reloads the inventory and calls UpdateData. In either case the bill window closes and the
	/// equipment list is reset.
	/// </summary>
	public void resultBuyBill(bool isSuccess_)
    {
		if (isSuccess_)
        {
			SoundManager.Instance.PlayEffect("Effect/UI/BuySell_Coin");

			GlobalMessageBox.Show(NGUILocalization.instance.Get(Localize.E_LocalizeKey.A422));
			
			InventoryManager.Instance.Reload();

			UpdateData();
		}

		m_costumeShopItemBillWindow.ShowWindow(false);
        m_costumeShopEquipWindow.Reset();
    }

	/// <summary>
	/// Assigned to the purchase window's onResultBuy in Init; a failure does nothing here. On
	/// success the money and inventory are refreshed before the message. A RandomBox purchase gets
	/// a two-button box whose OK action opens the item box window with that item's Num and Name.
	/// </summary>
	void resultBuy(bool isSuccess_)
	{
		if( isSuccess_ )
		{
            m_MoneyInfoWindow.UpdateData();
			InventoryManager.Instance.Reload();

            if (m_CostumeShopItemPurchaseWindow.mItemData != null)
            {
                if (m_CostumeShopItemPurchaseWindow.mItemData.E_Type == ItemEnum.E_ITEM_TYPE.RandomBox)
                {
                    GlobalMessageBox.ButtonColorYes = GlobalMessageBox.E_ButtonColor.BtnGreen;
                    GlobalMessageBox.ButtonColorNo = GlobalMessageBox.E_ButtonColor.BtnYellow;
					GlobalMessageBox.Show(NGUILocalization.instance.Get(Localize.E_LocalizeKey.A422),
					                      NGUILocalization.instance.Get(Localize.E_LocalizeKey.A849),
					                      Localize.OK,
					                      (go)=>
					{
						    m_ItemBoxWindow.SetRandomBoxItem(m_CostumeShopItemPurchaseWindow.mItemData.Num, m_CostumeShopItemPurchaseWindow.mItemData.Name);
					});
                }
                else
                {
                    GlobalMessageBox.Show(NGUILocalization.instance.Get(Localize.E_LocalizeKey.A422));
                }
            }
		}
	}

	/// <summary>
	/// Pressing starts IncreaseItemAmount by name with sign -1, and releasing stops it and the
	/// accelerator. The string form matters because StopCoroutine with a name only stops coroutines
	/// that were started by that name.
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
	/// Same as the left handler, with sign +1.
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
	/// Steps the amount once at once, then again after each waitTime while the button is held. It
	/// stops on its own at the bounds or when one more item is unaffordable.
	/// </summary>
	IEnumerator IncreaseItemAmount(int sign)
	{
		SoundManager.Instance.PlayEffect("Effect/UI/button(class)");

		int count = 0;
		waitTime = 0.25f;

		// Decreasing from 1 wraps to the most the player can afford. With 1000 money and a price
		// of 100, the amount becomes 1000 / 100 + 1 = 11, and the first loop pass lowers it to 10.
		if (mItemAmount <= 1 && sign <= 0)
		{
			mItemAmount = mPlayerMoney / mItemPriceResult;
			mItemAmount++;
			m_costumeShopItemPurchaseWindow.UpdateData();
		}

		while (true)
		{
			// On the fourth pass, after three 0.25 second waits, the accelerator starts; it keeps
			// running until the button is released.
			if (count == 3)
			{
				StartCoroutine("ItemAmountIncrease");
			} 
			count++;

			if (sign >= 0)
				sign = 1;
			else
				sign = -1;

			mItemAmount += sign;

			if (mItemAmount < 1)
				mItemAmount = 1;

			// Only an increase can pass 99, so stepping up from 99 wraps the amount to 1.
			if(mItemAmount > 99)
			{
				mItemAmount = 99;

				if(sign == 1)
				{
					mItemAmount = 1;
				}
			}

			mItemPriceResult = mItemPrice * mItemAmount;

			m_costumeShopItemPurchaseWindow.UpdateData();

			// Stops when another item would exceed the player's money, or at either bound. So a
			// held button halts at 1 or 99 instead of wrapping, and a fresh press is needed to
			// wrap. Example: money 1000, price 100, amount 10 gives 1000 < 1100, so it stops.
			if(mPlayerMoney < mItemPriceResult + mItemPrice || mItemAmount <= 1 || mItemAmount >= 99)
				break;

			yield return new WaitForSeconds(waitTime);
		}		
	}

	/// <summary>
	/// Lowers waitTime by 0.05 every 0.3 seconds, with a floor of 0.02: 0.25 becomes 0.20, 0.15,
	/// 0.10, about 0.05, then 0.02. It never ends by itself.
	/// </summary>
	IEnumerator ItemAmountIncrease()
	{
		while (true)
		{
			waitTime -= 0.05f;
			
			if (waitTime <= 0.02f)
				waitTime = 0.02f;
			
			yield return new WaitForSeconds(0.3f);
		}
	}

	#endregion
}
