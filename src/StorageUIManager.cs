using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Storage UI Manager.
/// </summary>
public sealed class StorageUIManager : UIManagerBase<StorageUIManager>
{
	private Window.MoneyInfoWindow		m_moneyInfoWindow;		// 돈 정보 창
	private Window.TabBarWindow 		m_tabBarWindow;			// 네비게이션 창
	private Window.StorageWindow		m_storageWindow;		// 저장소 창
	private Window.InventoryWindow		m_inventoryWindow;		// 인벤토리 창
	private Window.InventoryContentWindow	m_inventoryContentWindow;	// 인벤토리 내용물 창
	private Window.StorageInfoWindow	m_storageInfoWindow;	// 저장소 정보 입력 창
	private Window.StorageLockWindow	m_storageLockWindow;	// 잠금상태 표시 창
	private Window.ItemInfoWindow		m_itemInfoWindow;		// 아이템 정보 창
	private Window.ItemSellWindow		m_itemSellWindow;		// 아이템 판매 창
	private Window.ItemLockWindow		m_itemLockWindow;		// 아이템 잠금상태 표시 창
	
	/// <summary>
	/// Colliders under "Inven Anchor" and "Item Info Anchor" are gathered once in FindObject and
	/// toggled together by colliderEnable.
	/// </summary>
	private List<UnityEngine.Collider> invenColliderList = new List<UnityEngine.Collider>(); // Collider List
	private List<UnityEngine.Collider> infoColliderList = new List<UnityEngine.Collider>(); // Collider List
	
	public int itemPrice;		// 아이템 가격
	public int itemAmount = 1;	// 아이템 개수

	/// <summary>
	/// 돈 정보 창
	/// </summary>
	public Window.MoneyInfoWindow m_MoneyInfoWindow
	{
		get { return m_moneyInfoWindow; }
		set { m_moneyInfoWindow = value; }
	}
	/// <summary>
	/// 네비게이션 창
	/// </summary>
	public Window.TabBarWindow m_TabBarWindow
	{
		get { return m_tabBarWindow; }
	}
	/// <summary>
	/// 저장소 창
	/// </summary>
	public Window.StorageWindow m_StorageWindow
	{
		get { return m_storageWindow; }
		set { m_storageWindow = value; }
	}
	/// <summary>
	/// 인벤토리 창
	/// </summary>
	public Window.InventoryWindow m_InventoryWindow
	{
		get { return m_inventoryWindow; }
	}
	/// <summary>
	/// 인벤토리 내용물
	/// </summary>
	public Window.InventoryContentWindow m_InventoryContentWindow
	{
		get { return m_inventoryContentWindow; }
	}
	/// <summary>
	/// 저장소 정보 입력 창
	/// </summary>
	public Window.StorageInfoWindow m_StorageInfoWindow
	{
		get { return m_storageInfoWindow; }
		set { m_storageInfoWindow = value; }
	}
	/// <summary>
	/// 잠금상태 표시 창
	/// </summary>
	public Window.StorageLockWindow m_StorageLockWindow
	{
		get { return m_storageLockWindow; }
	}
	/// <summary>
	/// 아이템 정보 창
	/// </summary>
	public Window.ItemInfoWindow m_ItemInfoWindow
	{
		get { return m_itemInfoWindow; }
	}
	/// <summary>
	/// 아이템 판매 창
	/// </summary>
	public Window.ItemSellWindow m_ItemSellWindow
	{
		get { return m_itemSellWindow; }
	}
	/// <summary>
	/// 아이템 잠금상태 표시 창
	/// </summary>
	public Window.ItemLockWindow m_ItemLockWindow
	{
		get { return m_itemLockWindow; }
	}
	/// <summary>
	/// 현재 정보 창의 아이템
	/// </summary>
	public InventoryItemInfo infoItem
	{
		get { return m_itemInfoWindow.InfoItem; }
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
		
		m_moneyInfoWindow.ShowWindow(true);
		m_tabBarWindow.ShowWindow(true);
		m_StorageWindow.ShowWindow(true);
		m_inventoryWindow.ShowWindow(true);
		m_inventoryContentWindow.ShowWindow(true);
		// The battle cameras are turned off while storage is open. Destroy turns them back on
		// unless the manager is being destroyed.
		if(UIManagerBase<BattleUIManager>.Instance != null)
		{
			UIManagerBase<BattleUIManager>.Instance.MainCamera = false;
			UIManagerBase<BattleUIManager>.Instance.BattleCamera = false;
		}
		m_moneyInfoWindow.SetEvent(true);
		// Tells the server the character has entered the inventory. Destroy reports the return to
		// town.
		MultiTownManager.Instance.SendCharacterEnterTypeInfo(MultiTownManager.eEnterType.ENTERTYPE_INVENTORY);
	}
	
	protected override void Destroy()
	{
		base.Destroy();
		
		m_moneyInfoWindow.SetEvent(false);
		if(UIManagerBase<BattleUIManager>.Instance != null && !IsDestory)
		{
			UIManagerBase<BattleUIManager>.Instance.MainCamera = true;
			UIManagerBase<BattleUIManager>.Instance.BattleCamera = true;
		}
		MultiTownManager.Instance.SendCharacterEnterTypeInfo(MultiTownManager.eEnterType.ENTERTYPE_TOWN);
	}

	protected override void FindObject()
	{
		// Anchor Component를 찾아내서 Collider를 검색	
		foreach(UIAnchor GO in base.GetComponentsInChildren<UIAnchor>())
		{
			switch(GO.name)
			{
			case "Inven Anchor":
				invenColliderList.AddRange(GO.GetComponentsInChildren<UnityEngine.Collider>());
				break;
			case "Item Info Anchor":
				infoColliderList.AddRange(GO.GetComponentsInChildren<UnityEngine.Collider>());
				break;
			}
		}
		
		GameObject temp = null;			// Inventory Item UnityEngine.Object
		GameObject temp1 = null;		// Item Info UnityEngine.Object
		GameObject temp2 = null;		// Item Sell UnityEngine.Object
		GameObject temp3 = null;		// Inventory UnityEngine.Object
		GameObject temp4 = null;		// Storage UnityEngine.Object
		GameObject temp5 = null;		// Item Keep UnityEngine.Object
		GameObject temp6 = null;		// Money Info UnityEngine.Object
		GameObject temp7 = null;		// Item Lock UnityEngine.Object
		GameObject temp8 = null;		// Storage Item Lock UnityEngine.Object
		
		UIPanel[] panels = base.gameObject.GetComponentsInChildren<UIPanel>();
		foreach(UIPanel GO in panels)
		{
			switch(GO.name)
			{
			case "UI Item Delete":
				temp2 = GO.gameObject;
				break;
			case "UI Item Info":
				temp1 = GO.gameObject;
				break;
			case "UI Inven":
				temp3 = GO.gameObject;
				break;
			case "UI Storage":
				temp4 = GO.gameObject;
				break;
			case "UI Item Keep":
				temp5 = GO.gameObject;
				break;
			case "UI Item":
				temp = GO.gameObject;
				break;
			case "UI Tab Bar":
				temp6 = GO.gameObject;
				break;
			case "UI Item Lock":
				temp7 = GO.gameObject;
				break;
			case "UI Storage Item Lock":
				temp8 = GO.gameObject;
				break;
			case "UI Tab":
				GO.transform.GetComponentInChildren<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A476);
				break;
			}
		}
		
		// Call Window Object Constructor
		m_moneyInfoWindow = new Window.MoneyInfoWindow(temp6);
		// The money info and tab bar windows are both built on the "UI Tab Bar" panel.
		m_tabBarWindow = new Window.TabBarWindow(temp6);
		m_storageWindow = new Window.StorageWindow(temp4);
		m_inventoryWindow = new Window.InventoryWindow(temp3);
		m_inventoryContentWindow = new Window.InventoryContentWindow(temp, Window.InventoryContentWindow.UIType.Storage, null);
		m_storageInfoWindow = new Window.StorageInfoWindow(temp5);
		m_storageLockWindow = new Window.StorageLockWindow(temp8);
		m_itemInfoWindow = new Window.ItemInfoWindow(temp1, null);
		m_itemSellWindow = new Window.ItemSellWindow(temp2);
		m_itemLockWindow = new Window.ItemLockWindow(temp7);
		
		// The info window's sell action opens the sell window, and the tab bar's exit button
		// closes this UI.
		m_itemInfoWindow.onSell = m_itemSellWindow.ShowWindow;
		m_tabBarWindow.onClickedExit = onClickedInvExit;
		// 윈도우에 추가
		base.windowList.Clear();
		
		base.windowList.Add(m_moneyInfoWindow);
		base.windowList.Add(m_tabBarWindow);
		base.windowList.Add(m_storageWindow);
		base.windowList.Add(m_inventoryWindow);
		base.windowList.Add(m_inventoryContentWindow);
		base.windowList.Add(m_storageInfoWindow);
		base.windowList.Add(m_storageLockWindow);
		base.windowList.Add(m_itemInfoWindow);
		base.windowList.Add(m_itemSellWindow);
		base.windowList.Add(m_itemLockWindow);
	}

	/// <summary>
	/// 데이터 갱신
	/// </summary>
	public override void UpdateData()
	{
		base.UpdateData();
	}
	
	/// <summary>
	/// Collider 활성화 / 비활성화
	/// </summary>
	/// <param name='enable'>
	/// Is enable.
	/// 활성화 여부
	/// </param>
	/// <param name='code'>
	/// Code.
	/// 1 = Inventory Content UI
	/// 2 = Item Info UI
	/// </param>
	public void colliderEnable(bool enable, int code)
	{	
		// Code 1 and any unknown code both toggle the inventory colliders.
		switch(code)
		{
		case 1:
		default:
			foreach(UnityEngine.Collider colliderObject in invenColliderList)
			{
				colliderObject.enabled = enable;
			}
			break;
		case 2:
			foreach(UnityEngine.Collider colliderObject in infoColliderList)
			{
				colliderObject.enabled = enable;
			}
			break;
		}
	}
	
	/// <summary>
	/// Raises the clicked item event.
	/// </summary>
	/// <param name='go'>
	/// Go.
	/// 클릭된 오브젝트
	/// </param>
	public void onClickedItem(GameObject go)
	{
		InventoryItemInfo info = go.GetComponent<InventoryItemInfo>();
		// An item under "UI Storage" gets a take-back button. Any other item gets a keep button.
		if( go.transform.parent.name == "UI Storage")
		{
			m_ItemInfoWindow.ShowWindow(Window.E_ButtonMode.GetBack, info);
		}
		else
		{
			m_ItemInfoWindow.ShowWindow(Window.E_ButtonMode.Keep, info);
		}
	}
	
	private void onClickedInvExit(GameObject go)
	{
		UIManagerBase<StorageUIManager>.ShowUI(false);
		SoundManager.Instance.PlayEffect("Effect/UI/button(server)", 0f);
	}
	
	/// <summary>
	/// Raises the pressed sell item amount l event.
	/// </summary>
	/// <param name='go'>
	/// Go.
	/// </param>
	/// <param name='state'>
	/// State.
	/// </param>
	public void onPressedSellItemAmountL (GameObject go, bool state)
	{
		if (state == true)
		{
			// The coroutine is started by name so that releasing the button can stop it by name.
			// Release stops the accelerator too.
			StartCoroutine("IncreaseItemAmount", -1);
		}
		else
		{
			StopCoroutine("IncreaseItemAmount");
			StopCoroutine("ItemAmountIncrease");
		}
	}
	
	/// <summary>
	/// Raises the pressed sell item amount r event.
	/// </summary>
	/// <param name='go'>
	/// Go.
	/// </param>
	/// <param name='state'>
	/// State.
	/// </param>
	public void onPressedSellItemAmountR (GameObject go, bool state)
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
	
	private float waitTime;
	/// <summary>
	/// Steps the amount by the sign while the button is held. The upper bound is ItemCount clamped
	/// to 1..99, so 150 items gives 99. Pressing minus at 1 jumps to the bound and pressing plus at
	/// the bound jumps to 1. Both are single steps with no repeat.
	/// </summary>
	private System.Collections.IEnumerator IncreaseItemAmount(int sign)
	{
		int count = 0;
		
		waitTime = 0.25f;
		
		SoundManager.Instance.PlayEffect("Effect/UI/button(class)", 0f);
		
		if (itemAmount == 1 && sign < 0)
		{
			itemAmount = Mathf.Clamp(infoItem.ItemCount, 1, 99);
			itemPrice = ItemDataManager.Instance.GetItem(infoItem.ItemCode).SellCost * itemAmount;
			if (m_storageInfoWindow.IsShow)
			{
				m_storageInfoWindow.UpdateData();
			}
			else
			{
				m_itemSellWindow.UpdateData();
			}
			yield break;
		}
		
		if (itemAmount == Mathf.Clamp(infoItem.ItemCount, 1, 99) && sign > 0)
		{
			itemAmount = 1;
			itemPrice = ItemDataManager.Instance.GetItem(infoItem.ItemCode).SellCost * itemAmount;
			if (m_storageInfoWindow.IsShow)
			{
				m_storageInfoWindow.UpdateData();
			}
			else
			{
				m_itemSellWindow.UpdateData();
			}
			yield break;
		}
		
		while (true)
		{
			// The accelerator starts on the fourth step, when count is 3.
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
			
			itemAmount += sign;
			
			// Keeps the amount within 1..bound.
			if (itemAmount > Mathf.Clamp(infoItem.ItemCount, 1, 99))
			{
				itemAmount = Mathf.Clamp(infoItem.ItemCount, 1, 99);
			}
			if (itemAmount <= 0)
			{
				itemAmount = 1;
			}
			
			// Total is the unit sell cost times the amount. For example, 30 × 5 = 150.
			itemPrice = ItemDataManager.Instance.GetItem(infoItem.ItemCode).SellCost * itemAmount;
			
			// Refreshes whichever amount window is open: keep if the storage info window is shown,
			// sell otherwise.
			if (m_storageInfoWindow.IsShow)
			{
				m_storageInfoWindow.UpdateData();
			}
			else
			{
				m_itemSellWindow.UpdateData();
			}
			
			yield return new WaitForSeconds(waitTime);
		}
	}
	
	private System.Collections.IEnumerator ItemAmountIncrease()
	{
		while(true)
		{
			// Every 0.3 s the step delay drops by 0.05 from 0.25 (0.20, 0.15, 0.10, 0.05). It
			// never goes below 0.02.
			waitTime -= 0.05f;
			
			if(waitTime <= 0.02f)
				waitTime = 0.02f;
			
			yield return new WaitForSeconds(0.3f);
		}
	}
}
