/*
 * Runs the accessory shop screen. FindObject sorts the scene's UIPanel children by name into
 * window objects, wires the quantity and buy callbacks and fills windowList. Init then shows the
 * browsing windows, turns off the battle cameras, plays a greeting voice and reports the shop as
 * entered; Destroy undoes these steps. Holding a quantity arrow runs IncreaseItemAmount, which
 * steps the amount kept in ShopItemsPurchaseWindow, while ItemAmountIncrease shortens the shared
 * waitTime delay between steps.
 */
using System.Collections;
using ItemData;
using UnityEngine;
using Window;

public sealed class AccessoryShopUIManager : UIManagerBase<AccessoryShopUIManager>
{
	private float waitTime;

	private MoneyInfoWindow m_moneyInfoWindow;

	private TabBarWindow m_tabBarWindow;

	private NPCDialog m_NpcDialog;

	private AccessoryShopWindow m_accessoryShopWindow;

	private AccessoryShopTabWindow m_accessoryShopTabWindow;

	private AccessoryShopContentWindow m_accessoryShopContentWindow;

	private ItemInfoWindow m_itemInfoWindow;

	private ShopItemsPurchaseWindow m_shopItemsPurchaseWindow;

	/// <summary>
	/// Quantity, money and price are kept in the purchase window; these properties only read or
	/// write them there.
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

	internal MoneyInfoWindow m_MoneyInfoWindow
	{
		get
		{
			return m_moneyInfoWindow;
		}
	}

	internal TabBarWindow m_TabBarWindow
	{
		get
		{
			return m_tabBarWindow;
		}
	}

	internal NPCDialog m_NPCDialog
	{
		get
		{
			return m_NpcDialog;
		}
	}

	internal AccessoryShopWindow m_AccessoryShopWindow
	{
		get
		{
			return m_accessoryShopWindow;
		}
	}

	internal AccessoryShopTabWindow m_AccessoryShopTabWindow
	{
		get
		{
			return m_accessoryShopTabWindow;
		}
	}

	internal AccessoryShopContentWindow m_AccessoryShopContentWindow
	{
		get
		{
			return m_accessoryShopContentWindow;
		}
	}

	internal ItemInfoWindow m_ItemInfoWindow
	{
		get
		{
			return m_itemInfoWindow;
		}
	}

	internal ShopItemsPurchaseWindow m_ShopItemsPurchaseWindow
	{
		get
		{
			return m_shopItemsPurchaseWindow;
		}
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
		// Only the browsing windows are shown here; the item info and purchase windows are not.
		m_accessoryShopWindow.ShowWindow(true);
		m_NpcDialog.ShowWindow(true);
		m_tabBarWindow.ShowWindow(true);
		m_moneyInfoWindow.ShowWindow(true);
		m_accessoryShopTabWindow.ShowWindow(true);
		m_accessoryShopContentWindow.ShowWindow(true);
        if (BattleUIManager.Instance != null)
        {
            BattleUIManager.Instance.MainCamera = false;
            BattleUIManager.Instance.BattleCamera = false;
        }
		m_moneyInfoWindow.SetEvent(true);
		int num = NGUITools.RandomRange(1, 2);
		switch (num)
		{
		case 1:
			SoundManager.Instance.PlayVoice("NPC/Cindy/Cindy_Click1");
			break;
		case 2:
			SoundManager.Instance.PlayVoice("NPC/Cindy/Cindy_Say1");
			break;
		}
		MultiTownManager.Instance.SendCharacterEnterTypeInfo(MultiTownManager.eEnterType.ENTERTYPE_ACCESSORYSHOP);
	}

	protected override void Destroy()
	{
		base.Destroy();
		m_moneyInfoWindow.SetEvent(false);
        // Battle cameras come back on only when BattleUIManager exists and IsDestory is false.
        if (BattleUIManager.Instance != null && !IsDestory)
        {
            BattleUIManager.Instance.MainCamera = true;
            BattleUIManager.Instance.BattleCamera = true;
        }
		int num = NGUITools.RandomRange(1, 2);
		switch (num)
		{
		case 1:
			SoundManager.Instance.PlayVoice("NPC/Cindy/Cindy_Click_End1");
			break;
		case 2:
			SoundManager.Instance.PlayVoice("NPC/Cindy/Cindy_Click_End2");
			break;
		}
		MultiTownManager.Instance.SendCharacterEnterTypeInfo(MultiTownManager.eEnterType.ENTERTYPE_TOWN);
	}

	protected override void FindObject()
	{
		GameObject gameObject = null;
		GameObject gameObject2 = null;
		GameObject gameObject3 = null;
		GameObject gameObject4 = null;
		GameObject gameObject5 = null;
		GameObject gameObject6 = null;
		GameObject gameObject7 = null;
		UIPanel[] componentsInChildren = base.gameObject.GetComponentsInChildren<UIPanel>();
		foreach (UIPanel uIPanel in componentsInChildren)
		{
			switch (uIPanel.name)
			{
			case "UI Inven":
				gameObject = uIPanel.gameObject;
				break;
			case "UI Item":
				gameObject2 = uIPanel.gameObject;
				break;
			case "UI Item Info":
				gameObject3 = uIPanel.gameObject;
				break;
			case "UI Item Purchase":
				gameObject4 = uIPanel.gameObject;
				break;
			case "UI Tab":
				gameObject5 = uIPanel.gameObject;
				break;
			case "UI Tab Bar":
				gameObject6 = uIPanel.gameObject;
				break;
			case "UI Background":
				gameObject7 = uIPanel.gameObject;
				break;
			}
		}
		// Construction order matters: AccessoryShopWindow reads m_TabBarWindow, and
		// AccessoryShopContentWindow reads m_AccessoryShopWindow, both through the manager's
		// Instance, so each is built after what it reads. The tab bar and money windows share the
		// "UI Tab Bar" panel, and a panel name that is not found leaves its object null.
		m_tabBarWindow = new TabBarWindow(gameObject6);
		m_moneyInfoWindow = new MoneyInfoWindow(gameObject6);
		m_accessoryShopWindow = new AccessoryShopWindow(gameObject);
		m_NpcDialog = new NPCDialog(gameObject7);
		m_accessoryShopTabWindow = new AccessoryShopTabWindow(gameObject5);
		m_accessoryShopContentWindow = new AccessoryShopContentWindow(gameObject2);
		m_shopItemsPurchaseWindow = new ShopItemsPurchaseWindow(gameObject4);
		m_itemInfoWindow = new ItemInfoWindow(gameObject3, m_shopItemsPurchaseWindow);
		m_shopItemsPurchaseWindow.onPressedL = this.onPressedBuyItemAmountL;
		m_shopItemsPurchaseWindow.onPressedR = this.onPressedBuyItemAmountR;
		m_shopItemsPurchaseWindow.onResultBuy = this.resultBuy;
		m_itemInfoWindow.onCancel = this.ResultCancel;
		windowList.Clear();
		windowList.Add(m_tabBarWindow);
		windowList.Add(m_moneyInfoWindow);
		windowList.Add(m_accessoryShopWindow);
		windowList.Add(m_NpcDialog);
		windowList.Add(m_accessoryShopTabWindow);
		windowList.Add(m_accessoryShopContentWindow);
		windowList.Add(m_itemInfoWindow);
		windowList.Add(m_shopItemsPurchaseWindow);
	}

	public override void UpdateData()
	{
		base.UpdateData();
	}

	/// <summary>
	/// A press starts stepping down by one; a release stops both the stepping and the speed-up.
	/// Both coroutines are started by name, which is what lets StopCoroutine with the same name end
	/// them.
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
	/// Takes one step at once and then one every waitTime seconds until a stop check holds. The
	/// count check starts ItemAmountIncrease on the fourth step, so short holds never speed up.
	/// </summary>
	private IEnumerator IncreaseItemAmount(int sign)
	{
		SoundManager.Instance.PlayEffect("Effect/UI/button(class)");
		int count = 0;
		waitTime = 0.25f;
		// Pressing minus at a quantity of 1 or less wraps round to the largest affordable amount.
		// The loop below takes one off, so with 1000 money and a price of 100 the amount goes
		// 10+1=11, then 10.
		if (mItemAmount <= 1 && sign <= 0)
		{
			mItemAmount = Mathf.Max(mPlayerMoney / mItemPrice, 1);
			mItemAmount++;
			m_shopItemsPurchaseWindow.UpdateData();
		}
		while (true)
		{
			if (count == 3)
			{
				StartCoroutine("ItemAmountIncrease");
			}
			count++;
			if (sign >= 0)
			{
				sign = 1;
			}
			else
			{
				sign = -1;
			}
			mItemAmount += sign;
			// Going up past 99 wraps to 1: plus at 99 gives 100, then 1, and the check below ends
			// the loop.
			if (mItemAmount > 99)
			{
				mItemAmount = 99;
				if (sign == 1)
				{
					mItemAmount = 1;
				}
			}
			mItemPriceResult = mItemPrice * mItemAmount;
			m_shopItemsPurchaseWindow.UpdateData();
			// Stops when one more item is not affordable, or at either end of 1..99. With 500
			// money and a price of 100, plus from 3 goes to 4 (total 400, and 500 is not below
			// 500), then to 5 (500 < 600) and stops.
			if (mPlayerMoney < mItemPriceResult + mItemPrice || mItemAmount <= 1 || mItemAmount >= 99)
			{
				break;
			}
			yield return new WaitForSeconds(waitTime);
		}
	}

	/// <summary>
	/// Runs until the button is released. Starting from 0.25, the delay goes to 0.20, 0.15, 0.10
	/// and 0.05, then to about 0, which is raised to the 0.02 floor, with one cut every 0.3
	/// seconds.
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

	private void resultBuy(bool isSuccess_)
	{
		// After a successful buy, the dialog line is looked up with a fixed type and grade and the
		// total price; then the money display and inventory are refreshed.
		if (isSuccess_)
		{
			m_NpcDialog.npcLabel.text = NPCDialogManager.Instance.GetDIalog(NPCDialogData.ShopName.AccessoryShop, new NPCDialogData.PrintCondition(Constants.ItemEnum.E_ITEM_TYPE.Shield, Constants.ItemEnum.E_ITEM_GRADE.Rare, mItemPriceResult, NPCDialogData.PrintTiming.Buy));
            m_MoneyInfoWindow.UpdateData();
            InventoryManager.Instance.Reload();
		}
	}

	private void ResultCancel(Item itemData)
	{
		// Only grade values 2 through 4 give a cancel line; other grades leave the dialog text
		// unchanged.
		if (2 <= (int)itemData.E_Grade && 4 >= (int)itemData.E_Grade)
		{
			m_NpcDialog.npcLabel.text = NPCDialogManager.Instance.GetDIalog(NPCDialogData.ShopName.AccessoryShop, new NPCDialogData.PrintCondition(Constants.ItemEnum.E_ITEM_TYPE.Shield, itemData.E_Grade, 0, NPCDialogData.PrintTiming.Cancle));
		}
	}
}
