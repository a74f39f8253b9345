/*
 * Shows a character's equipped items in fixed slots spread over three panels and opens item
 * details when a slot is tapped. The constructor finds the slot buttons by name, attaches an
 * InventoryItemInfo with its equip target to each, and keeps them in equipItemList. ShowEquipList
 * clears every slot and fills those whose target matches an equipment entry. onClickedItem looks
 * up the stored entry for the tapped slot and passes it to FriendInfoUIManager's item info window.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Window
{
    /// <summary>
    /// 친구 장비 윈도우
    /// </summary>
    public class FriendEquipWindow : WindowObject
    {
        /// <summary>
        /// The panels are added in the order bottom, left, right in the constructor, and ShowWindow
        /// toggles all three.
        /// </summary>
        private List<GameObject> uiEquipList = new List<GameObject>();
        private List<InventoryItemInfo> equipItemList = new List<InventoryItemInfo>();
        private List<DCharEquip> equipList = new List<DCharEquip>();

        /// <summary>
        /// constructor
        /// </summary>
        public FriendEquipWindow(GameObject uiEquipBot,GameObject uiEquipLeft,
                                 GameObject uiEquipRight)
        {
            uiEquipList.Add(uiEquipBot);
            uiEquipList.Add(uiEquipLeft);
            uiEquipList.Add(uiEquipRight);

            foreach (var go in uiEquipList)
            {
                // Slots are found by their UIButtonScale component and exact name. A button with
                // any other name gets no InventoryItemInfo and is not clickable here.
                foreach (var equipSlot in go.GetComponentsInChildren<UIButtonScale>())
                {
                    switch (equipSlot.name)
                    {
                        case "Item Weapon":
                            setInventoryItemInfo(equipSlot, Constants.InvenEnum.EquipTarget.Weapon);
                            break;
                        case "Item Shield":
                            setInventoryItemInfo(equipSlot, Constants.InvenEnum.EquipTarget.Shield);
                            break;
                        case "Item Armor":
                            setInventoryItemInfo(equipSlot, Constants.InvenEnum.EquipTarget.Armor);
                            break;
                        case "Item Earring 01":
                            setInventoryItemInfo(equipSlot, Constants.InvenEnum.EquipTarget.Earring1);
                            break;
                        case "Item Earring 02":
                            setInventoryItemInfo(equipSlot, Constants.InvenEnum.EquipTarget.Earring2);
                            break;
                        case "Item Ring 01":
                            setInventoryItemInfo(equipSlot, Constants.InvenEnum.EquipTarget.Ring1);
                            break;
                        case "Item Ring 02":
                            setInventoryItemInfo(equipSlot, Constants.InvenEnum.EquipTarget.Ring2);
							break;
						case "Item Costume Armor":
							setInventoryItemInfo(equipSlot, Constants.InvenEnum.EquipTarget.CostumeArmor);
							break;
						case "Item Costume Weapon":
							setInventoryItemInfo(equipSlot, Constants.InvenEnum.EquipTarget.CostumeWeapon);
							break;
						case "Item Costume Helmet":
							setInventoryItemInfo(equipSlot, Constants.InvenEnum.EquipTarget.CostumeHelmet);
							break;
						// The mantle slot is bound to the CostumeBackpack target.
						case "Item Costume Mantle":
							setInventoryItemInfo(equipSlot, Constants.InvenEnum.EquipTarget.CostumeBackpack);
							break;
                    }
                }
            }
        }

        public override void Destroy()
        {
        }
        

       
        
        private void setInventoryItemInfo(UIButtonScale button, Constants.InvenEnum.EquipTarget target)
        {
            GameObject item = button.gameObject;
            InventoryItemInfo info = item.AddComponent<InventoryItemInfo>();
            // IsEquip starts as true here, and ShowEquipList later overwrites it with isMine for
            // each slot that receives an item.
            info.IsEquip = true;
            info.E_EquipTarget = target;
            equipItemList.Add(info);
            UIEventListener.Get(item).onClick = onClickedItem;
        }

        public override void UpdateData()
        {

        }

        public void onClickedItem(GameObject go)
        {
            var info = go.GetComponent<InventoryItemInfo>();
            if (info.ItemCode == - 99)
            {
                return;
            }

            // The entry is found by equip target, not by item id, so the first entry with the
            // slot's target is used. If the list has none, the tap is ignored.
            var dCharEquip = equipList.Find((DCharEquip a) => { return a.GetEquipTarget() == info.E_EquipTarget; });
            
            if (dCharEquip == null)
            {
                return;
            }
			// The costume option comes from the server entry, while the grade comes from the
			// slot's own InventoryItemInfo.
			UIManagerBase<FriendInfoUIManager>.Instance.ItemInfoWindow.ShowWindow(info, dCharEquip.GetCostumeOption(), info.ByteCostumeGrade);
        }

		public override void ShowWindow(bool show)
		{
			foreach(var go in uiEquipList)
			{
				_goSetActive(go, show);
			}
			base.ShowWindow(show);
		}

		public void ShowEquipList(List<DCharEquip> equipList, bool isMine)
        {
			this.equipList = equipList;
			// A null list returns before the reset below, so the slots keep showing what was last
			// loaded.
			if (equipList == null)
				return;

            // Every slot is reset with SetItem(0) first, so slots missing from the new list do not
            // keep the previous character's items.
            foreach (var item in equipItemList)
            {
                item.SetItem (0);
            }
            foreach (var element in equipList)
            {
                var item = element;
				// Entries whose target matches no slot are skipped. When two entries share a
				// target, the later one overwrites the slot.
				var info = equipItemList.Find(equip => equip.E_EquipTarget == item.GetEquipTarget());
				if (info != null)
				{
					info.SetItem(item.item_id, 1, item.item_no, item.costume_grade);
					// Only filled slots get IsEquip updated; reset slots keep whatever value they
					// had.
					info.IsEquip = isMine;
				}
            }
		}
    }
}
