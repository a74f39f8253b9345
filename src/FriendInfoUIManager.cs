/*
 * Displays another player's profile and equipment in a panel built from named UIPanel children.
 * FindObject locates the panels, builds six window objects and registers them in windowList. Init
 * then shows four of them and hides the whole panel until ShowFriendDetailInfo supplies profile
 * data and an equipment list. The close button hands control back to the friend screen or the
 * tag-match screen, whichever exists. Destroy restores the battle cameras unless another overlay
 * UI is still visible.
 */
using UnityEngine;
using System.Collections.Generic;
using Window;

public sealed class FriendInfoUIManager : UIManagerBase<FriendInfoUIManager> {

    /// <summary>
    /// Each window field is assigned once in FindObject and read through the matching read-only
    /// property below.
    /// </summary>
    private Window.MoneyInfoWindow moneyInfoWindow = null;
    private Window.TabBarWindow tabBarWindow = null;
    private Window.FriendInfoWindow friendInfoWindow = null;
    private Window.FriendEquipWindow friendEquipWindow = null;
    private Window.ItemInfoWindow itemInfoWindow = null;
    private Window.StatusInfoWindow statusInfoWindow = null;
    
    /// <summary>
    /// 머니 정보 윈도우 클래스 반환
    /// </summary>
    public Window.MoneyInfoWindow MoneyInfoWindow
    {
        get { return moneyInfoWindow; }
    }
    
    /// <summary>
    /// 탭바 윈도우 클래스 반환
    /// </summary>
    public Window.TabBarWindow TabBarWindow
    {
        get { return tabBarWindow; }
    }
    
    /// <summary>
    /// 친구 정보 윈도우 클래스 반환
    /// </summary>
    public Window.FriendInfoWindow FriendInfoWindow
    {
        get { return friendInfoWindow; }
    }
    
    /// <summary>
    /// 친구 장구 정보 윈도우 클래스 반환
    /// </summary>
    public Window.FriendEquipWindow FriendEquipWindow
    {
        get { return friendEquipWindow; }
    }
    
    /// <summary>
    /// 아이템 정보 윈도우 클래스 반환
    /// </summary>
    public Window.ItemInfoWindow ItemInfoWindow
    {
        get { return itemInfoWindow; }
    }
    /// <summary>
    /// 스테이터스 정보 윈도우 클래스 반환
    /// </summary>
    public Window.StatusInfoWindow StatusInfoWindow
    {
        get { return statusInfoWindow; }
    }

    protected override void Awake() {
		base.Awake();
	}

	protected override void OnDestroy() {
		base.OnDestroy();
	}
    
    /// <summary>
    /// 초기화.
    /// </summary>
    protected override void Init()
    {
        isDelayTouch = false;
        
        base.Init();
        // These calls use the window objects created in FindObject, so FindObject must have run by
        // now or the properties are still null.
        MoneyInfoWindow.SetEvent(true);
        
        MoneyInfoWindow.ShowWindow(true);
        TabBarWindow.ShowWindow(true);
        FriendInfoWindow.ShowWindow(true);
        FriendEquipWindow.ShowWindow(true);
        
        // The panel starts hidden, and ShowFriendDetailInfo reactivates it when data arrives.
        myGameObject.SetActive(false);
    }

    /// <summary>
    /// Object 삭제시 호출.
    /// </summary>
    protected override void Destroy() 
	{
        base.Destroy();
        
		// Money events are switched off before any of the early returns below, so they are
		// released even when another UI leaves the cameras as they are.
		MoneyInfoWindow.SetEvent(false);

        // While the inventory, tag-match or PvP UI is visible, the battle cameras are left
        // untouched.
        if (UIManagerBase<InventoryUIManager>.IsVisible)
            return;
        if (UIManagerBase<TagMatchUIManager>.IsVisible)
			return;
		if (UIManagerBase<PvPUIManager>.IsVisible)
			return;
        // Cameras are restored only when a battle UI instance exists and IsDestory is false.
        if (UIManagerBase<BattleUIManager>.Instance != null && !IsDestory)
        {
            UIManagerBase<BattleUIManager>.Instance.MainCamera = true;
            UIManagerBase<BattleUIManager>.Instance.BattleCamera = true;
        }
	}

    /// <summary>
    /// 윈도우 클래스에서 사용할 GameObject들 찾기.
    /// 알아서 스크립트 새로 만들어서 사용하셈.
    /// </summary>
	protected override void FindObject()
    {
        GameObject uiTabLeft = null;
        GameObject uiChallenge = null;
        GameObject uiUsesrName = null;
        GameObject uiEquipLeft = null;
        GameObject uiEquipRight = null;
        GameObject uiEquipBottom = null;
        GameObject uiItemInfo = null;
        GameObject uiStatus = null;

        // Panels are matched by exact GameObject name. A name with no match leaves its variable
        // null, and that null is passed into the window constructor.
        foreach (UIPanel uiObject in this.gameObject.GetComponentsInChildren<UIPanel>())
        {
            switch (uiObject.name)
            {
                case "UI Challenge":
                    uiChallenge = uiObject.gameObject;
                    break;
			case "UI Tab Bar":
					uiTabLeft = uiObject.gameObject;
					break;
                case "UI Equip Left":
                    uiEquipLeft = uiObject.gameObject;
                    break;
                case "UI Equip Right":
                    uiEquipRight = uiObject.gameObject;
                    break;
                case "UI Equip Bottom":
                    uiEquipBottom = uiObject.gameObject;
                    break;
                case "userName":
                    uiUsesrName = uiObject.gameObject;
                    break;
                case "UI Item Info":
                    uiItemInfo = uiObject.gameObject;
                    break;
                case "UI Status":
                    uiStatus = uiObject.gameObject;
                    break;
            }
            
        }

        // The money window and the tab bar window are both built on the same "UI Tab Bar" panel.
        moneyInfoWindow = new Window.MoneyInfoWindow(uiTabLeft);
        tabBarWindow = new Window.TabBarWindow(uiTabLeft);
        friendInfoWindow = new Window.FriendInfoWindow(uiChallenge,uiUsesrName);
        friendEquipWindow = new Window.FriendEquipWindow(uiEquipBottom,uiEquipLeft,uiEquipRight);
        itemInfoWindow = new Window.ItemInfoWindow(uiItemInfo,null);
        statusInfoWindow = new Window.StatusInfoWindow(uiStatus);
        
        // windowList is cleared first, so running FindObject again does not register the windows
        // twice.
        windowList.Clear();
        windowList.Add(moneyInfoWindow);
        windowList.Add(tabBarWindow);
        windowList.Add(friendInfoWindow);
        windowList.Add(FriendEquipWindow);
        windowList.Add(ItemInfoWindow);
        windowList.Add(statusInfoWindow);
        
        // The close handler is attached only when the tab bar panel was found, since tabBarWindow
        // wraps that panel.
        if (uiTabLeft != null)
        {
            tabBarWindow.onClickedExit = onClickedExit;
        }
    }
    
    /// <summary>
    /// 닫기 버튼 눌렸을 때 호출될 메소드.
    /// </summary>
    void onClickedExit(GameObject go)
    {
		SoundManager.Instance.PlayEffect("Effect/UI/button(server)");
		myGameObject.SetActive(false);
		// Control returns to the friend screen if it exists, otherwise to the tag-match screen. If
		// neither exists, the panel just closes.
		if (FriendUIManager.Instance != null)
		{
			FriendUIManager.Instance.SetActive(true);
		}
        else if (TagMatchUIManager.Instance != null)
        {
            TagMatchUIManager.Instance.SetActive(true);
        }
    }
    
    /// <summary>
    /// 데이터 업데이트 하기.
    /// </summary>
    public override void UpdateData()
    {
        base.UpdateData();
    }

    /// <summary>
    /// 친구 정보 윈도우 보여줌.
    /// </summary>
    public void ShowFriendDetailInfo(DFriendCostumeInfo costumeInfo, DFriendDetailInfo detailInfo,List<DCharEquip> equipList)
    {
        myGameObject.SetActive(true);
        FriendInfoWindow.ShowFriendDetailInfo(costumeInfo, detailInfo);
        // The second argument is true only when the shown character's fcid equals the local
        // player's CharacterID. FriendEquipWindow uses it to set IsEquip on each filled slot.
        FriendEquipWindow.ShowEquipList(equipList, costumeInfo.fcid == SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID);
    }

    /// <summary>
    /// 친구 정보 윈도우 보여줌.
    /// </summary>
    public void ShowFriendDetailInfo(DCharSimpleInfo simpleInfo, DFriendDetailInfo detailInfo, List<DCharEquip> equipList)
    {
        myGameObject.SetActive(true);
        FriendInfoWindow.ShowFriendDetailInfo(simpleInfo, detailInfo);
        // Same flow as the other overload, but it compares simpleInfo.cid with the local
        // CharacterID instead.
        FriendEquipWindow.ShowEquipList(equipList, simpleInfo.cid == SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID);
    }
	
}
