/*
 * Runs the inventory screen. FindObject finds child anchors and panels by name, wraps the panels
 * in window objects, wires callbacks between them and fills the base class's windowList. Init
 * shows the main windows, hides other managers' UI that is visible and switches battle cameras
 * off; Destroy undoes this. Awake and OnDestroy switch TagMatchUIManager off and back on. The
 * sell-amount buttons start coroutines that step itemAmount and itemPrice and refresh the sell
 * window, and a second coroutine shortens the step delay while a button stays held.
 */
using static Constants;
using Debug = UnityEngine.Debug;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ItemData;
using Window;

#pragma warning disable 108, 114
public sealed class InventoryUIManager : UIManagerBase<InventoryUIManager>
{

#region Property

	public MoneyInfoWindow m_MoneyInfoWindow
	{
		get { return m_moneyInfoWindow; }
		set { m_moneyInfoWindow = value; }
	}

	public TabBarWindow m_TabBarWindow
	{
		get { return m_tabBarWindow; }
	}

	public InventoryTabWindow m_InventoryTabWindow
	{
		get { return m_inventoryTabWindow; }
	}

	public InventoryTabDetailWindow m_InventoryTabDetailWindow
	{
		get { return m_inventoryTabDetailWindow; }
	}


	public InventoryWindow m_InventoryWindow
	{
		get { return m_inventoryWindow; }
	}

	public InventoryContentWindow m_InventoryContentWindw
	{
		get { return m_inventoryContentWindow; }
	}

	public StatusInfoWindow m_StatusInfoWindow
	{
		get { return m_statusInfoWindow; }
	}

	public BagInvenWindow m_BagInvenWindow
	{
		get { return m_bagInvenWindow; }
	}

	public CostumeInvenWindow m_CostumeInvenWindow
	{
		get { return m_costumeInvenWindow; }
	}

	public PetInvenWindow m_PetInvenWindow
	{
		get { return m_petInvenWindow; }
	}

	public ItemInfoWindow m_ItemInfoWindow
	{
		get { return m_itemInfoWindow; }
	}

	public ItemSellWindow m_ItemSellWindow
	{
		get { return m_itemSellWindow; }
	}

	public ItemBoxWindow m_ItemBoxWindow
	{
		get { return m_itemBoxWindow; }
	}

	public ItemLockWindow m_ItemLockWindow
	{
		get { return m_itemLockWindow; }
	}

	public ItemUnsealWindow m_ItemUnsealWindow
	{
		get { return m_itemUnsealWindow; }
	}

	public PetInfoWindow m_PetInfoWindow
	{
		get { return m_petInfoWindow; }
	}

	public PetLibraryWindow m_PetLibraryWindow
	{
		get { return m_petLibraryWindow; }
	}

	public PetLibraryInfoWindow m_PetLibraryInfoWindw
	{
		get { return m_petLibraryInfoWindow; }
	}

	/// <summary>
	/// Item the sell amount is based on: the pet info window's item while that window is showing,
	/// otherwise the item info window's item. Both are read through the singleton Instance rather
	/// than this object.
	/// </summary>
	public InventoryItemInfo infoItem
	{
		get
		{
			if (UIManagerBase<InventoryUIManager>.Instance.m_PetInfoWindow.IsShow)
				return UIManagerBase<InventoryUIManager>.Instance.m_PetInfoWindow.ItemInfo;
			else
				return m_ItemInfoWindow.InfoItem;
		}
	}

#endregion

#region Field

	MoneyInfoWindow m_moneyInfoWindow;

	TabBarWindow m_tabBarWindow;

	InventoryTabWindow m_inventoryTabWindow;

	InventoryTabDetailWindow m_inventoryTabDetailWindow;

	InventoryWindow m_inventoryWindow;

	InventoryContentWindow m_inventoryContentWindow;

	StatusInfoWindow m_statusInfoWindow;

	BagInvenWindow m_bagInvenWindow;

	CostumeInvenWindow m_costumeInvenWindow;

	PetInvenWindow m_petInvenWindow;

	ItemInfoWindow m_itemInfoWindow;

	ItemSellWindow m_itemSellWindow;
	
	ItemBoxWindow m_itemBoxWindow;

	ItemLockWindow m_itemLockWindow;

	ItemUnsealWindow m_itemUnsealWindow;

	PetInfoWindow m_petInfoWindow;

	PetLibraryWindow m_petLibraryWindow;

	PetLibraryInfoWindow m_petLibraryInfoWindow;

	/// <summary>
	/// Sell quantity and its total price, written only by IncreaseItemAmount. itemAmount starts at
	/// 1 and is kept between 1 and the held item count capped at 99.
	/// </summary>
	public int itemPrice;
	public int itemAmount = 1;
	/// <summary>
	/// Delay between steps of IncreaseItemAmount. Each press resets it to 0.25 seconds, and
	/// ItemAmountIncrease lowers it while the button is held.
	/// </summary>
	private float waitTime;

	/// <summary>
	/// Colliders under the equip and inventory anchors form group 1 of colliderEnable, and those
	/// under the item info anchor form group 2. Both lists are filled by AddRange in FindObject.
	/// </summary>
	private List<Collider> invenColliderList = new List<Collider>();
	private List<Collider> infoColliderList = new List<Collider>();
	#endregion

	#region Override
    protected override void Awake()
    {
        base.Awake();

        if (TagMatchUIManager.Instance != null)
            TagMatchUIManager.Instance.SetActive(false);
    }

	protected override void OnDestroy()
	{
		base.OnDestroy();

        if (TagMatchUIManager.Instance != null)
            TagMatchUIManager.Instance.SetActive(true);
	}

	protected override void FindObject()
	{
		// Anchors are matched by exact GameObject name, and an anchor with any other name is
		// ignored.
		UIAnchor[] anchors = GetComponentsInChildren<UIAnchor>();
		for (int i = 0; i < anchors.Length; ++i)
		{
			switch (anchors[i].name)
			{
			case "Equip Anchor":
				invenColliderList.AddRange(anchors[i].GetComponentsInChildren<Collider>());
				break;
			case "Inven Anchor":
				invenColliderList.AddRange(anchors[i].GetComponentsInChildren<Collider>());
				break;
			case "Item Info Anchor":
				infoColliderList.AddRange(anchors[i].GetComponentsInChildren<Collider>());
				break;
			}
		}

        GameObject invenUI = null;
        GameObject boxSlot = null;
        GameObject itemDeleteUI = null;
        GameObject itemInfoUI = null;
        GameObject cashUI = null;
		GameObject uiPetInfo = null;
        GameObject uiEquipBottom = null;
        GameObject uiEquipLeft = null;
        GameObject uiEquipRight = null;
		GameObject petBottomUI = null;
        GameObject statusUI = null;
        GameObject uiTab = null;
        GameObject tabBar = null;
        GameObject itemBox = null;
        GameObject itemLock = null;
        GameObject itemUnseal = null;
		GameObject uiLibraryInfo = null;
		GameObject uiLibrary = null;
		GameObject uiTabDetail = null;

		// Passing true includes inactive panels, so hidden panels are still found. A panel name
		// not listed here leaves its variable null, and that null is passed to the window built
		// from it.
		foreach (UIPanel uiPanel in base.gameObject.GetComponentsInChildren<UIPanel>(true))
		{
			switch (uiPanel.name)
			{
			case "UI Item Delete":
				itemDeleteUI = uiPanel.gameObject;
				break;
			case "UI Item Info":
				itemInfoUI = uiPanel.gameObject;
				break;
			case "UI Cash":
				cashUI = uiPanel.gameObject;
				break;
            case "UI Equip Bottom":
                uiEquipBottom = uiPanel.gameObject;
                break;
            case "UI Equip Left":
                uiEquipLeft = uiPanel.gameObject;
                break;
            case "UI Equip Right":
                uiEquipRight = uiPanel.gameObject;
                break;
            case "UI Pet Bottom":
				petBottomUI = uiPanel.gameObject;
                break;
            case "UI Status":
                statusUI = uiPanel.gameObject;
                break;
            case "UI Inven":
                invenUI = uiPanel.gameObject;
                break;
            case "UI Item":
                boxSlot = uiPanel.gameObject;
                break;
            case "UI Tab":
                uiTab = uiPanel.gameObject;
                break;
            case "UI Tab Bar":
                tabBar = uiPanel.gameObject;
                break;
            case "UI Item Box":
                itemBox = uiPanel.gameObject;
                break;
            case "UI Item Lock":
                itemLock = uiPanel.gameObject;
                break;
            case "UI Unseal":
                itemUnseal = uiPanel.gameObject;
                break;
            case "UI Pet Info":
				uiPetInfo = uiPanel.gameObject;
                break;
			case "UI Library":
				uiLibrary = uiPanel.gameObject;
				break;
			case "UI LibraryInfo":
				uiLibraryInfo = uiPanel.gameObject;
				break;
			case "UI Tab Detail":
                uiTabDetail = uiPanel.gameObject;
                break;
            }
        }

        // These three are looked up as direct children by name. Transform.FindChild returns null
        // when no child matches, so .gameObject would then throw.
        GameObject playerUI = gameObject.transform.FindChild("Player UI").gameObject;
        GameObject petUI = gameObject.transform.FindChild("Pet UI").gameObject;
        GameObject petLibraryUI = gameObject.transform.FindChild("Pet Library UI").gameObject;

        // The money window and the tab bar window are both built on the same "UI Tab Bar" panel.
        m_moneyInfoWindow = new MoneyInfoWindow(tabBar);
        m_tabBarWindow = new TabBarWindow(tabBar);
        m_inventoryTabWindow = new InventoryTabWindow(uiTab);
        m_inventoryWindow = new InventoryWindow(invenUI);
        m_inventoryContentWindow	=	new InventoryContentWindow(boxSlot, InventoryContentWindow.UIType.Iventory, playerUI);
        m_statusInfoWindow = new StatusInfoWindow(statusUI);
        m_bagInvenWindow		=	new BagInvenWindow(uiEquipBottom,uiEquipLeft, uiEquipRight);
        m_costumeInvenWindow	=	new CostumeInvenWindow(cashUI);
        m_itemInfoWindow		=	new ItemInfoWindow(itemInfoUI, null);
        m_itemSellWindow		=	new ItemSellWindow(itemDeleteUI);
        m_itemBoxWindow			=	new ItemBoxWindow(itemBox);
        m_itemLockWindow		=	new ItemLockWindow(itemLock);
        m_itemUnsealWindow		=	new ItemUnsealWindow(itemUnseal);
		m_petInfoWindow			=	new PetInfoWindow(uiPetInfo);
		m_petInvenWindow		=	new PetInvenWindow(petBottomUI,petUI);
		m_petLibraryWindow		=	new PetLibraryWindow(uiLibrary);
		m_petLibraryInfoWindow	=	new PetLibraryInfoWindow(uiLibraryInfo,petLibraryUI);
		m_inventoryTabDetailWindow = new InventoryTabDetailWindow(uiTabDetail);

		// Pressing sell in the item info window opens the sell window, a box-open result refreshes
		// the money display, and the tab bar's exit button closes this UI through
		// onClickedInvExit.
		m_itemInfoWindow.onSell = m_itemSellWindow.ShowWindow;
        m_itemBoxWindow.onResultOpenBox = m_moneyInfoWindow.UpdateData;
		m_tabBarWindow.onClickedExit = onClickedInvExit;

		// The list is cleared first so the base class holds exactly these 18 windows even if
		// FindObject runs again. Entry 17 goes through the property, which returns the same field.
		windowList.Clear();
		windowList.Add(m_moneyInfoWindow);
		windowList.Add(m_tabBarWindow);
		windowList.Add(m_inventoryTabWindow);
		windowList.Add(m_inventoryWindow);
		windowList.Add(m_inventoryContentWindow);
		windowList.Add(m_statusInfoWindow);
		windowList.Add(m_bagInvenWindow);
		windowList.Add(m_costumeInvenWindow);
		windowList.Add(m_itemInfoWindow);
		windowList.Add(m_itemSellWindow);
		windowList.Add(m_itemBoxWindow);
		windowList.Add(m_itemLockWindow);
		windowList.Add(m_itemUnsealWindow);
		windowList.Add(m_petInfoWindow);
		windowList.Add(m_petInvenWindow);
		windowList.Add(m_petLibraryWindow);
		windowList.Add(m_PetLibraryInfoWindw);
		windowList.Add(m_inventoryTabDetailWindow);
    }

    protected override void Init()
    {
        base.Init();

        // Only these seven windows are shown at start. The others, such as item info, sell, lock
        // and the pet windows, keep whatever state their constructors gave them.
        m_MoneyInfoWindow.ShowWindow(true);
        m_tabBarWindow.ShowWindow(true);
        m_inventoryWindow.ShowWindow(true);
        m_inventoryTabWindow.ShowWindow(true);
		m_inventoryContentWindow.ShowWindow(true);
		m_BagInvenWindow.ShowWindow(true);
		m_statusInfoWindow.ShowWindow(true);

        // Managers hidden with HideUI(true) report IsHide afterwards, and Destroy checks that to
        // show them again.
        if (MissionUIManager.IsVisible)
            MissionUIManager.Instance.HideUI(true);

	    if (TrialTowerUIManager.IsVisible)
		    TrialTowerUIManager.Instance.HideUI(true);

		if (LeagueUIManager.IsVisible)
			LeagueUIManager.Instance.HideUI(true);

		if (BattleUIManager.Instance != null)
		{
			BattleUIManager.Instance.MainCamera = false;
			BattleUIManager.Instance.BattleCamera = false;
		}

        CharacterManager.Instance.CreateUIPlayer();

        m_moneyInfoWindow.SetEvent(true);
    }

	protected override void Destroy()
	{
		base.Destroy();

        // skip stays true only when none of the three managers had been hidden by Init. The
        // cameras are turned back on only in that case, and only when IsDestory is false and the
        // tag match UI is not visible.
        bool skip = true;//게임에서 호출하지 않는 강제 연출 처리용...
        if (MissionUIManager.IsHide)
        {
            MissionUIManager.Instance.HideUI(false);
            skip = false;
        }

        if (TrialTowerUIManager.IsHide)
        {
            TrialTowerUIManager.Instance.HideUI(false);
            skip = false;
        }

        if (LeagueUIManager.IsHide)
        {
            LeagueUIManager.Instance.HideUI(false);
            skip = false;
        }

		// Pairs with SetEvent(true) at the end of Init.
		m_moneyInfoWindow.SetEvent(false);

		if (BattleUIManager.Instance != null && skip && !(IsDestory) && !TagMatchUIManager.IsVisible)
		{
			BattleUIManager.Instance.MainCamera = true;
			BattleUIManager.Instance.BattleCamera = true;
		}

	}

	/// <summary>
	/// code 2 toggles the item info colliders. Code 1 and every other value toggle the equip and
	/// inventory colliders, so colliderEnable(false, 5) disables group 1.
	/// </summary>
	public void colliderEnable(bool enable, int code)
	{
		switch (code)
		{
		case 1:
		default:
			foreach (Collider col in invenColliderList)
			{
				col.enabled = enable;
			}
			break;
		case 2:
			foreach (Collider col in infoColliderList)
			{
				col.enabled = enable;
			}
			break;
		}
	}

	public override void UpdateData()
	{
		base.UpdateData();
	}
	#endregion

	#region Callback

	/// <summary>
	/// Exit handler: it reactivates the event package UI if one exists, sends the pet slot change
	/// only when the pet window reports a change, hides this UI and plays a click sound.
	/// </summary>
	private void onClickedInvExit(GameObject go)
	{
		if (EventPackageUIManager.Instance)
			EventPackageUIManager.Instance.gameObject.SetActive(true);

		if (m_PetInvenWindow.IsChangePet)
			PetManager.Instance.SendPetSlotChange();

		UIManagerBase<InventoryUIManager>.ShowUI(false);
		SoundManager.Instance.PlayEffect("Effect/UI/button(server)", 0f);
	}

	/// <summary>
	/// The coroutines are started by name so that StopCoroutine by name can end them when the
	/// button is released. Both names are stopped because IncreaseItemAmount starts
	/// ItemAmountIncrease itself. The left button steps by -1 and the right button by +1.
	/// </summary>
	public void onPressedSellItemAmountL(GameObject go, bool state)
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

	public void onPressedSellItemAmountR(GameObject go, bool state)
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
	/// Example with ItemCount 150, so the cap is 99: pressing left at amount 1 wraps straight to
	/// 99, and pressing right at 99 wraps to 1. Both wraps end at once without repeating. Otherwise
	/// the loop steps once per waitTime until the button is released.
	/// </summary>
	IEnumerator IncreaseItemAmount(int sign)
	{
		int count = 0;
		waitTime = 0.25f;
		SoundManager.Instance.PlayEffect("Effect/UI/button(class)", 0f);

		if (itemAmount == 1 && sign < 0)
		{
			itemAmount = Mathf.Clamp(infoItem.ItemCount, 1, 99);
			itemPrice = ItemDataManager.Instance.GetItem(infoItem.ItemCode).SellCost * itemAmount;
			m_itemSellWindow.UpdateData();
			yield break;
		}
		else if (itemAmount == Mathf.Clamp(infoItem.ItemCount, 1, 99) && sign > 0)
		{
			itemAmount = 1;
			itemPrice = ItemDataManager.Instance.GetItem(infoItem.ItemCode).SellCost * itemAmount;
			m_itemSellWindow.UpdateData();
			yield break;
		}

		while (true)
		{
			// count reaches 3 on the fourth pass, so the first three steps wait 0.25 seconds
			// before the speed-up coroutine starts.
			if (count == 3)
			{
				StartCoroutine("ItemAmountIncrease");
			}
			count++;

			// Normalizes sign so every positive value steps by +1 and every negative value steps
			// by -1.
			if (sign >= 0) sign = 1;
			else sign = -1;
			itemAmount += sign;
			// The cap is ItemCount clamped to 1..99, so an ItemCount of 0 still gives a cap of 1.
			// The lower bound of 1 follows on the next line.
			if (itemAmount > Mathf.Clamp(infoItem.ItemCount, 1, 99)) itemAmount = Mathf.Clamp(infoItem.ItemCount, 1, 99);
			if (itemAmount <= 0) itemAmount = 1;
			// Total price is the item's SellCost times the amount, for example SellCost 30 × 5 =
			// 150.
			itemPrice = ItemDataManager.Instance.GetItem(infoItem.ItemCode).SellCost * itemAmount;
			m_itemSellWindow.UpdateData();
			yield return new WaitForSeconds(waitTime);
		}
	}

	/// <summary>
	/// Runs until it is stopped by name. It cuts 0.05 immediately and then every 0.3 seconds,
	/// giving 0.20, 0.15, 0.10, about 0.05, and then the 0.02 floor.
	/// </summary>
	IEnumerator ItemAmountIncrease()
	{
		while (true)
		{
			waitTime -= 0.05f;
			if (waitTime <= 0.02f) waitTime = 0.02f;
			yield return new WaitForSeconds(0.3f);
		}
	}
	#endregion

	#region Global Static
	private static Dictionary<string, int> equipItemCodeToInventoryIndex;

	private static Dictionary<string, int> costumeItemCodeToInventoryIndex;
	#endregion

}
