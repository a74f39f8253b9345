/*
 * Fills the shop's item grid for the current tab, 12 slots per page. The constructor loads each
 * shop and recipe tab's list into shopContentDic once, attaches InventoryItemInfo to the slot
 * objects and selects the Potion tab. Setting Mode takes that tab's list, or for Disassemble
 * builds one from the player's inventory, then redraws. UpdateData fills each slot as a recipe, an
 * owned item or a priced shop item, and clicking a slot opens the item info window in the button
 * mode for the tab.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ItemData;

namespace Window
{
public class UsableShopContentWindow : WindowObject
{
    public enum TabMode
    {
		NONE = 0,
        Potion,
        Food,
        Ingredient,
        MakingFood,
        MakingPotion,
        MakingFunctionality,
        MakingEvent,
        Disassemble,
    }

    /// <summary>
    /// 1-based page number. Slot i on page p shows list index i + (p - 1) * 12, so slot 0 of page 2
    /// shows index 12.
    /// </summary>
    private int currentShopPage = 1;
    private int maxPage;

    private GameObject uiItem;


	private List<InventoryItemInfo> itemList = new List<InventoryItemInfo>();
    private List<ItemData.IEntity> shopList;

    private TabMode mode;

    /// <summary>
    /// Sized for every TabMode except NONE. Disassemble is never stored here; Mode builds its list
    /// fresh.
    /// </summary>
    private Dictionary<TabMode, List<ItemData.IEntity>> shopContentDic = new Dictionary<TabMode, List<ItemData.IEntity>>(Enum.GetValues(typeof(TabMode)).Length - 1);

    private UsableShopWindow shopWindow;
    private UILabel pageLabel;
    /// <summary>
    /// Recipe code confirmed in the item info window; UpdateData registers it with the making
    /// window when the slot holding that code is drawn.
    /// </summary>
    private int clickedRecipe;

    public UsableShopContentWindow(GameObject uiItem)
    {
        this.uiItem = uiItem;

        this.shopContentDic.Clear();
        foreach(TabMode mode in Enum.GetValues(typeof(TabMode)))
        {
            if (mode == TabMode.NONE || mode == TabMode.Disassemble)
                continue;

            // The recipe tabs use recipe list numbers 1, 2 and 3.
            if (mode == TabMode.MakingPotion)
            {
                this.shopContentDic.Add(mode,
                    RecipeDataManager.Instance.GetRecipeList(1));
            }
            if (mode == TabMode.MakingFunctionality)
            {
                this.shopContentDic.Add(mode,
                    RecipeDataManager.Instance.GetRecipeList(2));
            }
            if (mode == TabMode.MakingEvent)
            {
                this.shopContentDic.Add(mode,
                    RecipeDataManager.Instance.GetRecipeList(3));
            }
            // The shop tabs pass their enum value as the shop category: Potion 1, Food 2,
            // Ingredient 3.
            if (mode == TabMode.Food ||
                 mode == TabMode.Potion || 
                 mode == TabMode.Ingredient)
            {
                this.shopContentDic.Add(mode,
                    ItemDataManager.Instance.GetShopListEntity((int)mode, ItemDataManager.ShopType.UsableShop));
            }


        }


		Transform tf;
		// Looks for Item_01 to Item_12 and skips any missing child, so itemList can hold fewer
		// than 12 slots while paging still counts 12 per page.
		for (int i = 1; i <= 12; i++)
		{
			tf = uiItem.transform.FindChild ("Item_" + string.Format ("{0:D2}", i));
			if (tf != null)
			{
				itemList.Add(tf.gameObject.AddComponent<InventoryItemInfo>());
				UIEventListener.Get (tf.gameObject).onClick += this.onClickedItem;		
			}
		}

        // The manager's shop window must exist by now, because its page label is kept here.
        this.shopWindow = UIManagerBase<UsableShopUIManager>.Instance.m_UsableShopWindow;
        this.pageLabel = shopWindow.pageLabel;

        // mode starts as NONE, so this assignment passes the change check and loads the Potion
        // list.
        Mode = TabMode.Potion;
    }

    public TabMode Mode
    {
        get { return mode; }
        set {

            // Setting the same tab again does nothing, so a Disassemble list built earlier is not
            // rebuilt until the tab changes.
            if (mode != value)
            {
                mode = value;
                currentShopPage = 1;

                if (shopContentDic.ContainsKey(mode))
                {
                    shopList = shopContentDic[mode];
                }
                else if(mode == TabMode.Disassemble)
                {
                    List<ItemData.IEntity> tempShopList = new List<ItemData.IEntity>(SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.ItemList.Count);

                    foreach(var item in SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.ItemList)
                    {
                        // Only weapons, armor and accessories are listed for disassembly; other
                        // owned items are left out.
                        var itemType = ItemDataManager.Instance.GetItem(item.ItemCode).E_Type;

                        if (ItemDataManager.IsWeapon(itemType) || ItemDataManager.IsArmor(itemType) || ItemDataManager.IsAccessory(itemType))
                        {
                            tempShopList.Add(item);
                        }
                    }

                    shopList = tempShopList;
                }

                // Ceiling division: 25 items give (25 + 11) / 12 = 3 pages. An empty list gives 0,
                // which is raised to 1 so the label reads 1 / 1.
                maxPage = (shopList.Count + 12 - 1) / 12;
                if (maxPage == 0)
                {
                    maxPage = 1;
                }

                UpdateData();
            }
        }
    }

    
    public override void Destroy()
    {
    }

    

    public override void UpdateData()
    {
        for (int i = 0; i < itemList.Count; i++)
        {
            if(shopList.Count > i + (currentShopPage - 1) * 12)
            {
                if (shopList[i + (currentShopPage - 1) * 12].GetMyType() == ItemData.E_EntityType.Recipe)
                {
                    itemList[i].IsShowPrice = false;
                    itemList[i].SetItem((int)(shopList[i + (currentShopPage - 1) * 12] as RecipeData).RecipeID, Constants.ItemEnum.E_ITEM_PRICE_TYPE.Recipe);

                    if (clickedRecipe == itemList[i].ItemCode)
                    {
                        UIManagerBase<UsableShopUIManager>.Instance.m_UsableShopMakingWindow.RegisterRecipe();
                    }
                }
                else if (shopList[i + (currentShopPage - 1) * 12].GetMyType() == ItemData.E_EntityType.UserItemData)
                {
                    itemList[i].IsShowPrice = false;
					UserItemData userItemData = shopList[i + (currentShopPage - 1) * 12] as UserItemData;
					itemList[i].SetItem(userItemData.ItemCode,
					                    userItemData.ItemCount, 
					                    userItemData.ItemDBID);

					var item = itemList[i];
					var itemInfo = ItemDataManager.Instance.GetItem(userItemData.ItemCode);
					// Common-grade items are marked as not disassemblable. Items already placed in
					// the disassemble window are marked as registered.
					if (itemInfo.E_Grade == Constants.ItemEnum.E_ITEM_GRADE.Common)
					{
						item.e_RemarkType = InventoryItemInfo.E_RemarkType.NotDisassembleed;
					}
					else if (UIManagerBase<UsableShopUIManager>.Instance.m_DisassembleWindow.IsRegisterItem(item))
					{
						item.e_RemarkType = InventoryItemInfo.E_RemarkType.Disassembleed;
					}
                }
                else
                {
                    itemList[i].IsShowPrice = true;
                    itemList[i].SetItem((shopList[i + (currentShopPage - 1) * 12] as Item).Num);
                }
            }
            else
            {
                // Slots past the end of the list are disabled.
                itemList[i].IsEnable = false;
            }
        }

		this.pageLabel.text = currentShopPage + " / " + maxPage;
    }

    public override void ShowWindow(bool show)
    {
        uiItem.SetActive (show);

        if (show)
        {
            currentShopPage = 1;
            // The arrow handlers are assigned on show, replacing any others, and removed on hide.
            shopWindow.onClickedArrowL = this.onClickedShopArrowL;
            shopWindow.onClickedArrowR = this.onClickedShopArrowR;
        }
        else
        {
            shopWindow.onClickedArrowL -= this.onClickedShopArrowL;
            shopWindow.onClickedArrowR -= this.onClickedShopArrowR;
        }

        base.ShowWindow(show);
    }

	private void onClickedItem(GameObject go)
	{
        // Cleared first so OK handlers from earlier clicks don't pile up, because the recipe
        // branch adds its handler with +=.
        UIManagerBase<UsableShopUIManager>.Instance.m_ItemInfoWindow.onOK = null;

		InventoryItemInfo info = go.GetComponent<InventoryItemInfo>();

        // 제조법인 경우
        if (mode == TabMode.MakingFood || mode == TabMode.MakingPotion || mode == TabMode.MakingFunctionality || mode == TabMode.MakingEvent)
        {
            UIManagerBase<UsableShopUIManager>.Instance.m_ItemInfoWindow.ShowWindow(E_ButtonMode.Process, info);
			UIManagerBase<UsableShopUIManager>.Instance.m_ItemInfoWindow.onOK += () => 
			{
                 clickedRecipe = info.ItemCode;
			};
        }
		else if (mode == TabMode.Disassemble)
		{
			UIManagerBase<UsableShopUIManager>.Instance.m_ItemInfoWindow.onOK = () =>
			{
				UIManagerBase<UsableShopUIManager>.Instance.m_DisassembleWindow.RegisterItem(info); 
			};
			UIManagerBase<UsableShopUIManager>.Instance.m_ItemInfoWindow.ShowWindow(E_ButtonMode.Disassemble, info);
		}
        else
        {
            UIManagerBase<UsableShopUIManager>.Instance.m_ItemInfoWindow.ShowWindow(E_ButtonMode.BuyItem, info);
        }
	}


    private void onClickedShopArrowL(GameObject go)
    {
        if (currentShopPage > 1)
        {
            currentShopPage--;
            UpdateData();
        }
    }

    private void onClickedShopArrowR(GameObject go)
    {
        // Computes the same ceiling as maxPage but gives 0 for an empty list, so the right arrow
        // never moves past page 1 in that case.
        if (currentShopPage < shopList.Count / 12 + (shopList.Count % 12 == 0 ? 0 : 1))
        {
            currentShopPage++;
            UpdateData();
        }
    }
}

}
