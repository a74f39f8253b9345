/*
 * Drives the 12-slot paged item grid shared by the inventory and storage screens. The constructor
 * finds the children "Item_01" to "Item_12", attaches an InventoryItemInfo to each and routes
 * clicks to onClickedItem or to the storage manager's handler. SetTab changes mode, resets to page
 * 1 and calls UpdateData. UpdateData toggles the sibling windows for the mode, fills the slots
 * from the current page of that mode's data, and writes "page / max" to the InventoryWindow's
 * label. While shown, this window's page handlers sit on that InventoryWindow's arrow delegates.
 */
using System.Collections.Generic;
using static Constants;
using static Constants.InvenEnum;
using static Constants.ItemEnum;
using UnityEngine;
using Window;

namespace Window
{
	public class InventoryContentWindow : WindowObject
	{
		/// <summary>
		/// UpdateData fills slots for Bag, Costume and MyPet; PetLibrary only switches the sibling
		/// windows and leaves the slots as they were.
		/// </summary>
		public enum TabMode
		{
			Bag,
			Costume,
			MyPet,
			PetLibrary
		}

		/// <summary>
		/// Chooses which UI manager supplies the InventoryWindow, the slot click handler and the
		/// lock window.
		/// </summary>
		public enum UIType
		{
			Iventory,
			Storage
		}

		/// <summary>
		/// Recomputed by setMaxPage on each UpdateData; the right arrow will not move past it.
		/// </summary>
		private int maxPage;

		public int currentInvenPage = 1;

		private List<InventoryItemInfo> itemList = new List<InventoryItemInfo>();

		private TabMode mode;

		private UIType type;

		private GameObject uiItem;

		private InventoryWindow inventoryWindow;

		private GameObject goPlayerUI;

		private UIOccupationIcon mOccupationIcon;

		/// <summary>
		/// Reused for the page label; its Length is set to 0 before each write.
		/// </summary>
		private System.Text.StringBuilder sb = new System.Text.StringBuilder(8);

		public InventoryContentWindow(GameObject uiItem, UIType uitype, GameObject goPlayerUI = null)
		{
			this.uiItem = uiItem;
			type = uitype;
			this.goPlayerUI = goPlayerUI;
			// Storage instances drive the storage screen's InventoryWindow, so its arrows and page
			// label belong to that screen.
			inventoryWindow = ((type != UIType.Iventory) ? UIManagerBase<StorageUIManager>.Instance.m_InventoryWindow : UIManagerBase<InventoryUIManager>.Instance.m_InventoryWindow);
			if (uiItem != null)
			{
				itemList.Clear();
				// Names are zero-padded: i = 3 looks up "Item_03". Missing children are skipped,
				// so itemList can hold fewer than 12 slots.
				for (int i = 1; i <= 12; i++)
				{
					Transform transform = uiItem.transform.FindChild("Item_" + string.Format("{0:D2}", i));
					if (transform != null)
					{
						itemList.Add(transform.gameObject.AddComponent<InventoryItemInfo>());
						if (type == UIType.Iventory)
						{
							UIEventListener.Get(transform.gameObject).onClick = onClickedItem;
						}
						else
						{
							UIEventListener.Get(transform.gameObject).onClick = UIManagerBase<StorageUIManager>.Instance.onClickedItem;
						}
					}
				}
			}
			if (goPlayerUI != null)
			{
				// The "userName" child is used without a check, so any non-null goPlayerUI must
				// contain it.
				Transform transform2 = goPlayerUI.transform.FindChild("userName").FindChild("Icon Occupation");
				if (transform2 != null)
				{
					mOccupationIcon = transform2.GetComponent<UIOccupationIcon>();
					if (mOccupationIcon == null)
					{
						mOccupationIcon = transform2.gameObject.AddComponent<UIOccupationIcon>();
					}
					if (mOccupationIcon != null)
					{
						mOccupationIcon.SetActiveIcon(SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.isTrialTowerChar);
					}
				}
			}
		}

		public override void Destroy()
		{
		}

		/// <summary>
		/// init calls SetTab(Bag), which does nothing when the mode is already Bag, so the current
		/// page and slots are then kept.
		/// </summary>
		public override void ShowWindow(bool show)
		{
			uiItem.SetActive(show);
			if (show)
			{
				init();
				// Plain assignment replaces any handler another window had put on the shared
				// arrows; hiding removes only these two.
				inventoryWindow.onClickedArrowL = onClickedInvArrowL;
				inventoryWindow.onClickedArrowR = onClickedkInvArrowR;
			}
			else
			{
				inventoryWindow.onClickedArrowL -= onClickedInvArrowL;
				inventoryWindow.onClickedArrowR -= onClickedkInvArrowR;
			}
			base.ShowWindow(show);
		}

		private void init()
		{
			setMaxPage();
			SetTab(TabMode.Bag, false);
		}

		public override void UpdateData()
		{
			int num = 0;
			// Storage instances skip the sibling windows and goPlayerUI, which may be null for
			// them; inventory instances need a non-null goPlayerUI.
			if (type == UIType.Iventory)
			{
				UIManagerBase<InventoryUIManager>.Instance.m_BagInvenWindow.ShowWindow(mode == TabMode.Bag);
				UIManagerBase<InventoryUIManager>.Instance.m_CostumeInvenWindow.ShowWindow(mode == TabMode.Costume);
				UIManagerBase<InventoryUIManager>.Instance.m_PetInvenWindow.ShowWindow(mode == TabMode.MyPet);
				UIManagerBase<InventoryUIManager>.Instance.m_PetLibraryWindow.ShowWindow(mode == TabMode.PetLibrary);
				UIManagerBase<InventoryUIManager>.Instance.m_PetLibraryInfoWindw.ShowWindow(mode == TabMode.PetLibrary);
				UIManagerBase<InventoryUIManager>.Instance.m_StatusInfoWindow.ShowWindow(mode != TabMode.PetLibrary);
				if (mode == TabMode.Bag || mode == TabMode.Costume)
				{
					goPlayerUI.SetActive(true);
				}
				else
				{
					goPlayerUI.SetActive(false);
				}
			}
			switch (mode)
			{
			case TabMode.Bag:
			{
				for (int j = 0; j < itemList.Count; j++)
				{
					// Example with 12 slots on page 3: slot j = 4 reads ItemList[4 + 2 * 12],
					// which is ItemList[28]. Slots past the end of the list are disabled.
					num = j + (currentInvenPage - 1) * itemList.Count;
					if (SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.ItemList.Count > num)
					{
						itemList[j].SetItem(SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.ItemList[num].ItemCode, SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.ItemList[num].ItemCount, SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.ItemList[num].ItemDBID);
						if (type == UIType.Iventory)
						{
							// Each of these codes is 0 when its target has nothing equipped.
							int num2 = SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic.ContainsKey(EquipTarget.HPPotion) ? SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic[EquipTarget.HPPotion].ItemCode : 0;
							int num3 = SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic.ContainsKey(EquipTarget.MPPotion) ? SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic[EquipTarget.MPPotion].ItemCode : 0;
							int num4 = SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic.ContainsKey(EquipTarget.Food) ? SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic[EquipTarget.Food].ItemCode : 0;
							// A bag item whose code matches the equipped HP potion, MP potion or
							// food is marked Linked.
							bool isRemark = itemList[j].ItemCode == num2 || itemList[j].ItemCode == num3 || itemList[j].ItemCode == num4;
							if (isRemark)
							{
								itemList[j].e_RemarkType = InventoryItemInfo.E_RemarkType.Linked;
							}
							else
							{
								itemList[j].e_RemarkType = InventoryItemInfo.E_RemarkType.None;
							}
						}
					}
					else
					{
						itemList[j].IsEnable = false;
					}
				}
				// The lock overlay is refreshed by the manager that matches this instance's UI
				// type.
				if (type == UIType.Iventory)
				{
					UIManagerBase<InventoryUIManager>.Instance.m_ItemLockWindow.UpdateData();
				}
				else
				{
					UIManagerBase<StorageUIManager>.Instance.m_ItemLockWindow.UpdateData();
				}
				break;
			}
			case TabMode.Costume:
			{
				// Costume and pet pages index itemList with a fixed 12, unlike Bag, so these modes
				// need all 12 slots to have been found.
				for (int k = 0; k < 12; k++)
				{
					num = k + (currentInvenPage - 1) * 12;
					if (SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.CostumeItemList.Count > num)
					{
						itemList[k].SetItem(SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.CostumeItemList[num].ItemCode, SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.CostumeItemList[num].ItemCount, SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.CostumeItemList[num].ItemDBID);
						// Sealed state is looked up by the slot's ItemDBID after SetItem has set
						// it.
						if (SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.IsCostumeSealed(itemList[k].ItemDBID))
						{
							itemList[k].e_RemarkType = InventoryItemInfo.E_RemarkType.Sealed;
						}
						else
						{
							itemList[k].e_RemarkType = InventoryItemInfo.E_RemarkType.None;
						}
					}
					else
					{
						itemList[k].IsEnable = false;
					}
				}
				UIManagerBase<InventoryUIManager>.Instance.m_ItemLockWindow.HideLock();
				break;
			}
			case TabMode.MyPet:
			{
				for (int i = 0; i < 12; i++)
				{
					num = i + (currentInvenPage - 1) * 12;
					PetData petInven = NonCreateSingleton<PetManager>.Instance.GetPetInven(num);
					// A null pet for this index disables the slot.
					if (petInven != null)
					{
						itemList[i].SetItem(petInven.PetID, 1, petInven.PetDBID);
						if (NonCreateSingleton<PetManager>.Instance.IsLinkPet(petInven.PetDBID))
						{
							itemList[i].e_RemarkType = InventoryItemInfo.E_RemarkType.LinkedPet;
						}
						else
						{
							itemList[i].e_RemarkType = InventoryItemInfo.E_RemarkType.None;
						}
					}
					else
					{
						itemList[i].IsEnable = false;
					}
				}
				UIManagerBase<InventoryUIManager>.Instance.m_ItemLockWindow.HideLock();
				break;
			}
			}
			// maxPage is refreshed after the fill. For example, page 2 with 5 pages writes "2 /
			// 5".
			setMaxPage();
			sb.Length = 0;
			sb.Append(currentInvenPage).Append(" / ").Append(maxPage);
			inventoryWindow.pageLabel.text = sb.ToString();
		}

		/// <summary>
		/// Selecting the current mode is a no-op: no sound, no page reset and no refresh.
		/// </summary>
		public void SetTab(TabMode mode, bool isSound = true)
		{
			if (this.mode != mode)
			{
				if (isSound)
				{
					SoundManager.Instance.PlayEffect("Effect/UI/chat-out");
				}
				this.mode = mode;
				currentInvenPage = 1;
				UpdateData();
			}
		}

		/// <summary>
		/// PetLibrary has no case here, so maxPage keeps its previous value in that mode.
		/// </summary>
		private void setMaxPage()
		{
			switch (mode)
			{
			case TabMode.Bag:
				maxPage = SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.InventoryPage;
				break;
			case TabMode.Costume:
				// Rounds up: 25 costumes give 25 / 12 = 2 plus 1 for the remainder, so 3 pages; 24
				// give 2. An empty list gives 0, which the next line raises to 1.
				maxPage = SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.CostumeItemList.Count / 12 + ((SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.CostumeItemList.Count % 12 == 0) ? 0 : 1);
				maxPage = ((maxPage == 0) ? 1 : maxPage);
				break;
			case TabMode.MyPet:
				maxPage = NonCreateSingleton<PetManager>.Instance.GetPetInvenMaxPage();
				break;
			}
		}

		/// <summary>
		/// Checks run in this order. A -99 code is ignored and pet items open the pet info window.
		/// A random box opens BoxOpen, a useable item opens UseItem for the listed codes and Equip
		/// for the rest, and VIP opens UseItem. An equipped slot opens UnRegister if its target is
		/// linked, otherwise UnEquip. Any other item of a linked type opens UnRegister if remarked,
		/// otherwise Register. Anything left opens UnSeal in Costume mode and Equip elsewhere.
		/// </summary>
		public void onClickedItem(GameObject go)
		{
			ItemInfoWindow itemInfoWindow = UIManagerBase<InventoryUIManager>.Instance.m_ItemInfoWindow;
			InventoryItemInfo component = go.GetComponent<InventoryItemInfo>();
			// -99 is the code BagInvenWindow puts on shield slots that should not react.
			if (component.ItemCode == -99)
			{
				return;
			}
			if (ItemDataManager.Instance.GetItem(component.ItemCode).GetMyType() == ItemData.E_EntityType.PetItem)
			{
				UIManagerBase<InventoryUIManager>.Instance.m_PetInfoWindow.ShowWindow(PetInfoWindow.UIType.Inventory, component.ItemDBID);
			}
			else if (ItemDataManager.Instance.GetItem(component.ItemCode).E_Type == Constants.ItemEnum.E_ITEM_TYPE.RandomBox)
			{
				itemInfoWindow.ShowWindow(E_ButtonMode.BoxOpen, component);
			}
			else if (ItemDataManager.Instance.GetItem(component.ItemCode).E_Type == Constants.ItemEnum.E_ITEM_TYPE.Useable)
			{
				switch (component.ItemCode)
				{
				case 311600001:
				case 311600002:
				case 311600004:
				case 311600005:
				case 311600006:
				case 311600007:
				case 316600001:
				case 316600002:
					itemInfoWindow.ShowWindow(E_ButtonMode.UseItem, component);
					break;
				default:
					itemInfoWindow.ShowWindow(E_ButtonMode.Equip, component);
					break;
				}
			}
			else if (ItemDataManager.Instance.GetItem(component.ItemCode).E_Type == Constants.ItemEnum.E_ITEM_TYPE.VIP)
			{
				itemInfoWindow.ShowWindow(E_ButtonMode.UseItem, component);
			}
			else if (component.IsEquip)
			{
				if (InventoryManager.Instance.IsLinkItem(component.E_EquipTarget))
				{
					itemInfoWindow.ShowWindow(E_ButtonMode.UnRegister, component);
				}
				else
				{
					itemInfoWindow.ShowWindow(E_ButtonMode.UnEquip, component);
				}
			}
			else
			{
				ItemData.Item item = ItemDataManager.Instance.GetItem(component.ItemCode);
				if (InventoryManager.Instance.IsLinkItem(item.E_Type))
				{
					if (component.IsRemark)
					{
						// Sets the target to the first EquipItemDic key whose item code matches,
						// giving UnRegister a slot to act on; if none matches, the target is left
						// unchanged.
						foreach (KeyValuePair<EquipTarget, UserItemData> item2 in SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic)
						{
							if (item.Num == item2.Value.ItemCode)
							{
								component.E_EquipTarget = item2.Key;
								break;
							}
						}
						itemInfoWindow.ShowWindow(E_ButtonMode.UnRegister, component);
					}
					else
					{
						itemInfoWindow.ShowWindow(E_ButtonMode.Register, component);
					}
				}
				else if (mode == TabMode.Costume)
				{
					itemInfoWindow.ShowWindow(E_ButtonMode.UnSeal, component);
				}
				else
				{
					itemInfoWindow.ShowWindow(E_ButtonMode.Equip, component);
				}
			}
		}

		/// <summary>
		/// Moves back only above page 1, but the sound plays even when the page does not change.
		/// </summary>
		private void onClickedInvArrowL(GameObject go)
		{
			if (currentInvenPage > 1)
			{
				currentInvenPage--;
				UpdateData();
			}
			SoundManager.Instance.PlayEffect("Effect/UI/button(class)");
		}

		private void onClickedkInvArrowR(GameObject go)
		{
			// Moves forward only while below maxPage, so the last page stays in place.
			if (currentInvenPage < maxPage)
			{
				currentInvenPage++;
				UpdateData();
			}
			SoundManager.Instance.PlayEffect("Effect/UI/button(class)");
		}
	}
}
