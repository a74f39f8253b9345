/*
 * Fills an item-detail panel with an item's grade, name, required level, type, main stat and stat
 * rows, for usable items, pets and equipment. A constructor looks up the panel's labels once and
 * builds five stat rows, plus six comparison rows when an icon root is also given. SetItem and
 * SetFriendItem then write the header labels and send the item down a usable, pet or equipment
 * path. That path fills the rows and returns how many it filled. The equipment path compares each
 * stat with the item in the player's matching equipped slot. StatusInfoEquipDataHelper draws one
 * comparison row: an icon and a colored difference.
 */
using UnityEngine;
using System.Collections.Generic;
using ItemData;
using System;
using ItemEnum = Constants.ItemEnum;
using InvenEnum = Constants.InvenEnum;
using ChainComboEnum = Constants.ChainComboEnum;
using Localize = Constants.Localize;
using E_LocalizeKey = Constants.Localize.E_LocalizeKey;

namespace Window
{
	public class StatusInfoEquipData
	{
		/// <summary>
		/// Header labels found by child name in setLabel; any label not found stays null, and only
		/// the description, NFS and (in SetFriendItem) grade labels are null-checked before use.
		/// </summary>
		private UILabel labelDescription;
		private UILabel labelGrade;
		private UILabel labelItemName;
		private UILabel labelLevel;
		private UILabel labelMainStatus;
		private UILabel labelNFS;
		private UILabel labelType;

		/// <summary>
		/// Five generic stat rows, named "Status Value 01" to "Status Value 05"; both item paths
		/// clear them first and then fill them from index 0.
		/// </summary>
		private List<StatusInfoData> statusDataList = new List<StatusInfoData>(5);
		/// <summary>
		/// Six comparison rows. They stay empty when the single-argument constructor is used, and
		/// setEquipItemStatus then builds the main stat text itself instead of reading row 0.
		/// </summary>
		private List<StatusInfoEquipDataHelper> helperList = new List<StatusInfoEquipDataHelper>(6);


		/// <summary>
		/// Builds six comparison rows from the label root and icon root, then the five stat rows;
		/// the loops run to Capacity, which equals the 6 and 5 passed to the list constructors, so
		/// nothing reallocates.
		/// </summary>
		public StatusInfoEquipData(Transform tf_Label, Transform tf_Icon)
		{
			this.setLabel(tf_Label);
			for (int i = 0; i < this.helperList.Capacity; i++) { this.helperList.Add(this.makeEquipDataHelper(tf_Label, tf_Icon, i)); }
			for (int i = 0; i < this.statusDataList.Capacity; i++) { this.statusDataList.Add(this.makeStatusInfoData(tf_Label, i + 1)); }
		}

		/// <summary>
		/// Builds only the five stat rows, so helperList.Count is 0 and the equipment path takes
		/// its no-helper branch.
		/// </summary>
		public StatusInfoEquipData(Transform tf_Label)
		{
			this.setLabel(tf_Label);
			for (int i = 0; i < this.statusDataList.Capacity; i++) { this.statusDataList.Add(this.makeStatusInfoData(tf_Label, i + 1)); }
		}


		private void setLabel(Transform tf_base)
		{
			// Passing true also finds labels on inactive children, so labels that are hidden at
			// construction are still picked up.
			UILabel[] labels = tf_base.GetComponentsInChildren<UILabel>(true);
			for (int i = 0; i < labels.Length; ++i)
			{
				switch (labels[i].name)
				{
				case "Description Label": this.labelDescription = labels[i]; break;
				case "Grade Label": this.labelGrade = labels[i]; break;
				case "Item Name Label": this.labelItemName = labels[i]; break;
				case "Level Label": this.labelLevel = labels[i]; break;
				case "Main Status Label": this.labelMainStatus = labels[i]; break;
				case "NFS Label": this.labelNFS = labels[i]; break;
				case "Type Label": this.labelType = labels[i]; break;
				}
			}
		}

		/// <summary>
		/// Index 0..5 is formatted as "00".."05"; the label is "Status Change Value Label 03" under
		/// the label root, and the icon is a child named just "03" under the icon root.
		/// </summary>
		private StatusInfoEquipDataHelper makeEquipDataHelper(Transform tf_base, Transform tf_icon, int index)
		{
			string str = index.ToString("00");
			UILabel label_ = tf_base.FindChild("Status Change Value Label " + str).GetComponent<UILabel>();
			UISprite sprite_ = tf_icon.FindChild(str).GetComponent<UISprite>();
			return new StatusInfoEquipDataHelper(label_, sprite_);
		}

		private StatusInfoData makeStatusInfoData(Transform tf_base, int index)
		{
			// Row numbers start at 1 here (the caller passes i + 1), so row 0 of the list maps to
			// the child "Status Value 01".
			return new StatusInfoData(tf_base.FindChild("Status Value " + index.ToString("00")));
		}




		/// <summary>
		/// 아이템 정보 셋
		/// </summary>
		public int SetItem(Item item, bool isEquip, long itemDBID, bool isClassNextLine = false)
		{
			// An item with Num 0 leaves every label and row as it was and reports 0 filled rows.
			if (item.Num == 0) return 0;

			string _statusText = null;
			int resultStatus = 0;

			//! Description
			if (this.labelDescription != null) { this.labelDescription.text = item.Description; }

			//! Grade
			this.labelGrade.text = Constants.ItemEnum.GetGradeColorToString(item.E_Grade, false) + (item is PetItem ?
				string.Format(Localize.GetText(Localize.E_LocalizeKey.A776), (int)item.E_Grade) : Constants.ItemEnum.GetItemGradeToString(item.E_Grade));

			//! ItemName
			this.labelItemName.text = Constants.ItemEnum.GetGradeColorToString(item.E_Grade, false) + item.Name;

			//! NeedLevel
			this.labelLevel.text = (SaveDataManager.Instance.m_PlayerLevel < item.NeedLevel ? "[FF0000]" : string.Empty) + item.NeedLevel + NGUILocalization.instance.Get(E_LocalizeKey.A148);

			//! NFS
			if (this.labelNFS != null) { this.labelNFS.text = item.NFS ? NGUILocalization.instance.Get(E_LocalizeKey.A252) : string.Empty; }

			//! Type
			this.labelType.text = (item.E_Class == ItemEnum.E_ITEM_CLASS.Common || (byte)item.E_Class == (byte)ChainComboManager.Instance.e_Class ? string.Empty : "[FF0000]")
				+ (item is PetItem ? (item as PetItem).GetTextPetType() : Constants.ItemEnum.GetItemTypeToString(item.E_Type)) + (isClassNextLine ? "\n" : string.Empty) + "("
					+ Constants.ItemEnum.GetItemClassToString(item.E_Class) + (item.E_Class == Constants.ItemEnum.E_ITEM_CLASS.Common ? ")" : " " + NGUILocalization.instance.Get(Localize.E_LocalizeKey.A253) + ')');
			// Usable items fill the rows from their non-zero effects; pets clear all rows;
			// everything else is treated as equipment and must be an EquipItem for the IsCostume
			// check below.
			if (ItemDataManager.IsUsable(item.E_Type))		// usable item
			{
				//! usable status setting
				resultStatus = this.setUsableItemStatus(item as UsableItem, out _statusText);
			}
			else if (item is PetItem)
			{
				// Pets show no stat rows, so both row sets are blanked and _statusText stays null.
				for (int i = 0; i < this.statusDataList.Count; ++i) { this.statusDataList[i].SetData(E_ItemStatusMode.None, 0); }
				for (int i = 0; i < this.helperList.Count; ++i) { this.helperList[i].SetData(E_ItemStatusMode.None); }
			}
			else											// equip item
			{
				//! equip status setting
				resultStatus = this.setEquipItemStatus(item as EquipItem, isEquip, out _statusText);
				// For costumes, the stat text from setEquipItemStatus is replaced by costume text
				// that the inventory builds from the item's DB id.
				EquipItem t_EquipItem = item as EquipItem;
				if (t_EquipItem.IsCostume)
				{
					_statusText = SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.GetCostumeStatusText(itemDBID, true, true, true);
					CostumeOption.E_CostumeGrade t_Grade;
					if (SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.GetCostumeGrade(itemDBID, out t_Grade))
					{
						// When the inventory reports a costume grade, the formatted grade is put
						// in front of the already colored item name.
						this.labelItemName.text = string.Format(NGUILocalization.instance.Get(Localize.E_LocalizeKey.A776), (int)t_Grade) + " " + this.labelItemName.text;
					}
				}
			}

			// An empty status text falls back to the first comparison row's main stat; with no
			// comparison rows the main label is cleared.
			this.labelMainStatus.text = (string.IsNullOrEmpty(_statusText) ? (this.helperList.Count > 0 ? this.helperList[0].GetMainState() : string.Empty) : _statusText);
			return resultStatus;
		}

		/// <summary>
		/// Mirrors SetItem for another player's item: costume text and grade come from the given
		/// CostumeOption, not the local inventory, and the equipment path always passes isEquip
		/// false.
		/// </summary>
		public int SetFriendItem(Item item, CostumeOption costumeOption, bool isClassNextLine = false)
		{
			if (item.Num == 0) return 0;

			string tmpMainText = null;
			string grade = Constants.ItemEnum.GetGradeColorToString(item.E_Grade, false);
			int resultStatus = 0;

			//! Description
			if (this.labelDescription != null) { this.labelDescription.text = item.Description; }

			//! Grade
			if(this.labelGrade != null) { this.labelGrade.text = $"{grade}{(item is PetItem ? string.Format(Localize.GetText(Localize.E_LocalizeKey.A776), (int)item.E_Grade) : Constants.ItemEnum.GetItemGradeToString(item.E_Grade))}"; }

			//! ItemName
			this.labelItemName.text = grade + item.Name;

			//! NeedLevel
			this.labelLevel.text = textColorItemLevel(item.NeedLevel) + item.NeedLevel + Localize.GetText(Localize.E_LocalizeKey.A148);

			//! NFS
			if (this.labelNFS != null) { this.labelNFS.text = item.NFS ? Localize.GetText(Localize.E_LocalizeKey.A252) : string.Empty; }

			//! Type
			this.labelType.text = textColorItemType(item.E_Class)
				+ (item is PetItem ? (item as PetItem).GetTextPetType() : Constants.ItemEnum.GetItemTypeToString(item.E_Type)) + (isClassNextLine ? "\n" : string.Empty) + "(" 
				+ Constants.ItemEnum.GetItemClassToString(item.E_Class) + (item.E_Class == Constants.ItemEnum.E_ITEM_CLASS.Common ? ")" : " " + Localize.GetText(Localize.E_LocalizeKey.A253) + ')');

			// Same three-way split as SetItem: usable, pet, then equipment.
			if (ItemDataManager.IsUsable(item.E_Type))
			{
				//! usable status setting
				resultStatus = this.setUsableItemStatus(item as UsableItem, out tmpMainText);
			}
			else if (item is PetItem)
			{
				// Pets show no stat rows, so both row sets are blanked.
				for (int i = 0; i < this.statusDataList.Count; ++i) { this.statusDataList[i].SetData(E_ItemStatusMode.None, 0); }
				for (int i = 0; i < this.helperList.Count; ++i) { this.helperList[i].SetData(E_ItemStatusMode.None); }
			}
			else
			{
				//! equip status setting
				resultStatus = this.setEquipItemStatus(item as EquipItem, false, out tmpMainText);
				EquipItem t_EquipItem = item as EquipItem;
				if (t_EquipItem.IsCostume)
				{
					// Costume stat text is built from the supplied option dictionary rather than
					// an inventory lookup.
					tmpMainText = SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.GetCostumeStatusText(costumeOption.OptionDic, true, true, true);
					// A NONE costume grade leaves the name unchanged; any other grade is formatted
					// and put in front of it.
					switch (costumeOption.e_CostumeGrade)
					{
						case CostumeOption.E_CostumeGrade.NONE: break;
						default: this.labelItemName.text = $"{string.Format(Localize.GetText(Localize.E_LocalizeKey.A776), (int)costumeOption.e_CostumeGrade)} {this.labelItemName.text}"; break;
					}
				}
			}

			// Same fallback as SetItem: row 0's main stat, or empty when there are no comparison
			// rows.
			this.labelMainStatus.text = (string.IsNullOrEmpty(tmpMainText) ? (this.helperList.Count > 0 ? this.helperList[0].GetMainState() : string.Empty) : tmpMainText);
			return resultStatus;
		}

		/// <summary>
		/// Returns the "[FF0000]" color tag when the local player's level is below the required
		/// level, otherwise no prefix.
		/// </summary>
		private string textColorItemLevel(int needLevel)
		{
			return SaveDataManager.Instance.m_PlayerLevel < needLevel ? "[FF0000]" : string.Empty;
		}
		/// <summary>
		/// Common-class items, or items whose class byte equals the current ChainComboManager class
		/// byte, get no color; any other class is tagged red. The casts let the two different enums
		/// be compared by value.
		/// </summary>
		private string textColorItemType(ItemEnum.E_ITEM_CLASS itemClass)
		{
			return itemClass == ItemEnum.E_ITEM_CLASS.Common || (byte)itemClass == (byte)ChainComboManager.Instance.e_Class ? string.Empty : "[FF0000]";
		}


		/// <summary>
		/// 소모품 아이템일때 셋팅
		/// </summary>
		private int setUsableItemStatus(UsableItem usableItem, out string statusText)
		{
			// The out value stays null when the item has no non-zero effect, so the caller falls
			// back to the comparison row.
			statusText = null;
			// Comparison rows are blanked because consumables show no equipped-item difference.
			for (int i = 0; i < this.helperList.Count; ++i) { this.helperList[i].SetData(E_ItemStatusMode.None); }
			for (int i = 0; i < this.statusDataList.Count; ++i) { this.statusDataList[i].SetData(E_ItemStatusMode.None, 0); }

			int resultStatus = 0;
			bool isMain = true;

			// The first effect becomes the main status text and does not take a row; later effects
			// fill rows in order. Example: HealHP 100, IncATK 5, IncDEF 3 gives main text from
			// HealHP 100, rows 0 and 1 for IncATK and IncDEF, and a return of 2.
			foreach (Tuple<E_ItemStatusMode, float> data in this.getUsableStatusList(usableItem))
			{
				if (isMain)
				{
					isMain = false;
					statusText = BaseStatusInfo.GetMainState(data.Item1, 0, data.Item2);
					continue;
				}

				// Stops after five rows, so any further effects are not shown.
				if (resultStatus >= this.statusDataList.Count)
				{
					break;
				}

				this.statusDataList[resultStatus++].SetData(data.Item1, data.Item2);
			}

			return resultStatus;
		}

		/// <summary>
		/// Collects only non-zero effects in a fixed order, heals before increases and percentage
		/// before flat. The percentage fields are added without a cast because they are already
		/// float; the flat ones are widened to float.
		/// </summary>
		private List<Tuple<E_ItemStatusMode, float>> getUsableStatusList(UsableItem uItem)
		{
			List<Tuple<E_ItemStatusMode, float>> list = new List<Tuple<E_ItemStatusMode, float>>();

			if (uItem.HealHPPer != 0) list.Add(Tuple.Create(E_ItemStatusMode.HealHPPer, uItem.HealHPPer));
			if (uItem.HealHP != 0) list.Add(Tuple.Create(E_ItemStatusMode.HealHP, (float)uItem.HealHP));
			if (uItem.HealMPPer != 0) list.Add(Tuple.Create(E_ItemStatusMode.HealMPPer, uItem.HealMPPer));
			if (uItem.HealMP != 0) list.Add(Tuple.Create(E_ItemStatusMode.HealMP, (float)uItem.HealMP));
			if (uItem.IncHP != 0) list.Add(Tuple.Create(E_ItemStatusMode.IncHP, (float)uItem.IncHP));
			if (uItem.IncMP != 0) list.Add(Tuple.Create(E_ItemStatusMode.IncMP, (float)uItem.IncMP));
			if (uItem.IncATKPer != 0) list.Add(Tuple.Create(E_ItemStatusMode.IncATKPer, uItem.IncATKPer));
			if (uItem.IncATK != 0) list.Add(Tuple.Create(E_ItemStatusMode.IncATK, (float)uItem.IncATK));
			if (uItem.IncDEFPer != 0) list.Add(Tuple.Create(E_ItemStatusMode.IncDEFPer, uItem.IncDEFPer));
			if (uItem.IncDEF != 0) list.Add(Tuple.Create(E_ItemStatusMode.IncDEF, (float)uItem.IncDEF));

			return list;
		}

		/// <summary>
		/// 장비 아이템일때 셋팅
		/// </summary>
		private int setEquipItemStatus(EquipItem equipItem, bool isEquip, out string statusText)
		{
			// Returns the number of stat rows filled with this item's positive stats, at most
			// five.
			statusText = null;
			int resultStatus = 0;

			//! Equip status.
			if (this.statusDataList.Count > 0)
			{
				for (int i = 0; i < this.statusDataList.Count; ++i) { this.statusDataList[i].SetData(E_ItemStatusMode.None, 0); }

				// Enum.GetValues lists modes in ascending order of their underlying values, which
				// fixes the row order; GetStatus is asked for every mode, and only values above 0
				// take a row.
				foreach (E_ItemStatusMode mode in System.Enum.GetValues(typeof(E_ItemStatusMode)))
				{
					if (resultStatus < this.statusDataList.Count)
					{
						float value = StatusInfoData.GetStatus(mode, equipItem);
						if (value > 0) this.statusDataList[resultStatus++].SetData(mode, value);
					}
					else
					{
						break;
					}
				}
			}

			//! (outEquip : 장착하기 전)
			EquipItem outEquip = null;

			//! (6개) Equip status.
			if (this.helperList.Count > 0)
			{
				// Costumes show no comparison rows at all.
				if (equipItem.IsCostume)
				{
					for (int i = 0; i < this.helperList.Count; ++i) { this.helperList[i].SetData(E_ItemStatusMode.None); }
				}
				else
				{
					InvenEnum.EquipTarget sameEquipTarget = InvenEnum.EquipTarget.NONE;
					// While the friend info window is open, the slot of the item shown there is
					// used for the earring and ring comparison below.
					if (UIManagerBase<FriendInfoUIManager>.IsVisible) { sameEquipTarget = UIManagerBase<FriendInfoUIManager>.Instance.ItemInfoWindow.InfoItem.E_EquipTarget; }

					switch (equipItem.E_Type)
					{
						case ItemEnum.E_ITEM_TYPE.OneHand:
						case ItemEnum.E_ITEM_TYPE.TwoHand:
						case ItemEnum.E_ITEM_TYPE.Claw:
						// All four weapon types compare against whatever is in the Weapon slot;
						// with nothing equipped every difference is measured against 0.
						case ItemEnum.E_ITEM_TYPE.Katar:
							//! last item
							if (SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic.ContainsKey(InvenEnum.EquipTarget.Weapon))
							{
								outEquip = SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic[InvenEnum.EquipTarget.Weapon].GetItemData as EquipItem;
							}

							// Each row gets this item's value, the equipped item's value (or 0)
							// and this item's PlusValue; the helper shows the difference and keeps
							// the plus value for GetMainState.
							this.helperList[0].SetData(E_ItemStatusMode.Attack, equipItem.ATK, outEquip == null ? 0 : outEquip.ATK, equipItem.PlusValue);
							// Row 1 depends on the player's current class: STR for Fighter and
							// Thief, INT for Magician; any other class logs an error and row 1 is
							// not updated in this call.
							switch (ChainComboManager.Instance.e_Class)
							{
								case ChainComboEnum.E_Class.Fighter:
								case ChainComboEnum.E_Class.Thief:
									this.helperList[1].SetData(E_ItemStatusMode.Strength, equipItem.STR, outEquip == null ? 0 : outEquip.STR, equipItem.PlusValue);
									break;
								case ChainComboEnum.E_Class.Magician:
									this.helperList[1].SetData(E_ItemStatusMode.Intelligence, equipItem.INT, outEquip == null ? 0 : outEquip.INT, equipItem.PlusValue);
									break;
								default:
									{
										Constants.LogError("정의되지 않은 직업입니다.");
										break;
									}
							}
							this.helperList[2].SetData(E_ItemStatusMode.Constitution, equipItem.CON, outEquip == null ? 0 : outEquip.CON, equipItem.PlusValue);
							this.helperList[3].SetData(E_ItemStatusMode.Critical, equipItem.Critical, outEquip == null ? 0 : outEquip.Critical, equipItem.PlusValue);
							this.helperList[4].SetData(E_ItemStatusMode.HPRegen, equipItem.HPRegen, outEquip == null ? 0 : outEquip.HPRegen, equipItem.PlusValue);
							// Weapons use five stats, so the sixth row is hidden.
							this.helperList[5].SetData(E_ItemStatusMode.None);
							break;
						case ItemEnum.E_ITEM_TYPE.Staff:
						case ItemEnum.E_ITEM_TYPE.Spear:
							//! last item
							if (SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic.ContainsKey(InvenEnum.EquipTarget.Weapon))
							{
								outEquip = SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic[InvenEnum.EquipTarget.Weapon].GetItemData as EquipItem;
							}

							// Staff and Spear rows match the weapon rows except magic attack leads
							// and HP takes the place of Critical.
							this.helperList[0].SetData(E_ItemStatusMode.M_Attack, equipItem.MATK, outEquip == null ? 0 : outEquip.MATK, equipItem.PlusValue);
							switch (ChainComboManager.Instance.e_Class)
							{
								case ChainComboEnum.E_Class.Fighter:
								case ChainComboEnum.E_Class.Thief:
									this.helperList[1].SetData(E_ItemStatusMode.Strength, equipItem.STR, outEquip == null ? 0 : outEquip.STR, equipItem.PlusValue);
									break;
								case ChainComboEnum.E_Class.Magician:
									this.helperList[1].SetData(E_ItemStatusMode.Intelligence, equipItem.INT, outEquip == null ? 0 : outEquip.INT, equipItem.PlusValue);
									break;
								default:
									{
										Constants.LogError("정의되지 않은 직업입니다.");
										break;
									}
							}
							this.helperList[2].SetData(E_ItemStatusMode.Constitution, equipItem.CON, outEquip == null ? 0 : outEquip.CON, equipItem.PlusValue);
							this.helperList[3].SetData(E_ItemStatusMode.HP, equipItem.HP, outEquip == null ? 0 : outEquip.HP, equipItem.PlusValue);
							this.helperList[4].SetData(E_ItemStatusMode.HPRegen, equipItem.HPRegen, outEquip == null ? 0 : outEquip.HPRegen, equipItem.PlusValue);
							this.helperList[5].SetData(E_ItemStatusMode.None);
							break;
						case ItemEnum.E_ITEM_TYPE.Shield:
							//! last item
							if (SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic.ContainsKey(InvenEnum.EquipTarget.Shield))
							{
								outEquip = SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic[InvenEnum.EquipTarget.Shield].GetItemData as EquipItem;
							}
							// Shield and Armor show the same five stats, DEF, INT, CON, HP and
							// HPRegen, each compared against its own slot.
							this.helperList[0].SetData(E_ItemStatusMode.Defence, equipItem.DEF, outEquip == null ? 0 : outEquip.DEF, equipItem.PlusValue);
							this.helperList[1].SetData(E_ItemStatusMode.Intelligence, equipItem.INT, outEquip == null ? 0 : outEquip.INT, equipItem.PlusValue);
							this.helperList[2].SetData(E_ItemStatusMode.Constitution, equipItem.CON, outEquip == null ? 0 : outEquip.CON, equipItem.PlusValue);
							this.helperList[3].SetData(E_ItemStatusMode.HP, equipItem.HP, outEquip == null ? 0 : outEquip.HP, equipItem.PlusValue);
							this.helperList[4].SetData(E_ItemStatusMode.HPRegen, equipItem.HPRegen, outEquip == null ? 0 : outEquip.HPRegen, equipItem.PlusValue);
							this.helperList[5].SetData(E_ItemStatusMode.None);
							break;
						case ItemEnum.E_ITEM_TYPE.Armor:
							//! last item
							if (SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic.ContainsKey(InvenEnum.EquipTarget.Armor))
							{
								outEquip = SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic[InvenEnum.EquipTarget.Armor].GetItemData as EquipItem;
							}

							this.helperList[0].SetData(E_ItemStatusMode.Defence, equipItem.DEF, outEquip == null ? 0 : outEquip.DEF, equipItem.PlusValue);
							this.helperList[1].SetData(E_ItemStatusMode.Intelligence, equipItem.INT, outEquip == null ? 0 : outEquip.INT, equipItem.PlusValue);
							this.helperList[2].SetData(E_ItemStatusMode.Constitution, equipItem.CON, outEquip == null ? 0 : outEquip.CON, equipItem.PlusValue);
							this.helperList[3].SetData(E_ItemStatusMode.HP, equipItem.HP, outEquip == null ? 0 : outEquip.HP, equipItem.PlusValue);
							this.helperList[4].SetData(E_ItemStatusMode.HPRegen, equipItem.HPRegen, outEquip == null ? 0 : outEquip.HPRegen, equipItem.PlusValue);
							this.helperList[5].SetData(E_ItemStatusMode.None);
							break;
						case ItemEnum.E_ITEM_TYPE.Earring:
							// An equipped earring is used for comparison only when both earring
							// slots are filled, and then it is the one in Earring1; with one slot
							// filled the differences are measured against 0.
							if (SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic.ContainsKey(InvenEnum.EquipTarget.Earring1) && SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic.ContainsKey(InvenEnum.EquipTarget.Earring2))
							{
								outEquip = SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic[InvenEnum.EquipTarget.Earring1].GetItemData as EquipItem;
							}

							// A slot taken from the friend info window replaces the Earring1
							// choice whenever that slot is filled.
							if (sameEquipTarget != InvenEnum.EquipTarget.NONE && SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic.ContainsKey(sameEquipTarget)) { outEquip = SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic[sameEquipTarget].GetItemData as EquipItem; }

							this.helperList[0].SetData(E_ItemStatusMode.Defence, equipItem.DEF, outEquip == null ? 0 : outEquip.DEF, equipItem.PlusValue);
							this.helperList[1].SetData(E_ItemStatusMode.Strength, equipItem.STR, outEquip == null ? 0 : outEquip.STR, equipItem.PlusValue);
							this.helperList[2].SetData(E_ItemStatusMode.Intelligence, equipItem.INT, outEquip == null ? 0 : outEquip.INT, equipItem.PlusValue);
							this.helperList[3].SetData(E_ItemStatusMode.Critical, equipItem.Critical, outEquip == null ? 0 : outEquip.Critical, equipItem.PlusValue);
							this.helperList[4].SetData(E_ItemStatusMode.HP, equipItem.HP, outEquip == null ? 0 : outEquip.HP, equipItem.PlusValue);
							// Earrings are the only type besides rings that fills all six rows,
							// with MPRegen last.
							this.helperList[5].SetData(E_ItemStatusMode.MPRegen, equipItem.MPRegen, outEquip == null ? 0 : outEquip.MPRegen, equipItem.PlusValue);
							break;
						case ItemEnum.E_ITEM_TYPE.Ring:
							// Rings follow the earring rules with Ring1 and Ring2; their fifth row
							// is MP instead of HP.
							if (SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic.ContainsKey(InvenEnum.EquipTarget.Ring1) && SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic.ContainsKey(InvenEnum.EquipTarget.Ring2))
							{
								outEquip = SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic[InvenEnum.EquipTarget.Ring1].GetItemData as EquipItem;
							}

							if (sameEquipTarget != InvenEnum.EquipTarget.NONE && SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic.ContainsKey(sameEquipTarget)) { outEquip = SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic[sameEquipTarget].GetItemData as EquipItem; }

							this.helperList[0].SetData(E_ItemStatusMode.Defence, equipItem.DEF, outEquip == null ? 0 : outEquip.DEF, equipItem.PlusValue);
							this.helperList[1].SetData(E_ItemStatusMode.Strength, equipItem.STR, outEquip == null ? 0 : outEquip.STR, equipItem.PlusValue);
							this.helperList[2].SetData(E_ItemStatusMode.Intelligence, equipItem.INT, outEquip == null ? 0 : outEquip.INT, equipItem.PlusValue);
							this.helperList[3].SetData(E_ItemStatusMode.Critical, equipItem.Critical, outEquip == null ? 0 : outEquip.Critical, equipItem.PlusValue);
							this.helperList[4].SetData(E_ItemStatusMode.MP, equipItem.MP, outEquip == null ? 0 : outEquip.MP, equipItem.PlusValue);
							this.helperList[5].SetData(E_ItemStatusMode.MPRegen, equipItem.MPRegen, outEquip == null ? 0 : outEquip.MPRegen, equipItem.PlusValue);
							break;
					}

					// Same class test as textColorItemType, applied to every comparison row.
					bool isMatchClass = equipItem.E_Class == ItemEnum.E_ITEM_CLASS.Common || (byte)equipItem.E_Class == (byte)ChainComboManager.Instance.e_Class;
					// IsMatchClass is set before IsEquip, so when both apply the equipped item's
					// plain "( - )" replaces the red one.
					for (int i = 0; i < this.helperList.Count; ++i) { this.helperList[i].IsMatchClass = isMatchClass; this.helperList[i].IsEquip = isEquip; }
				}
			}
			else
			{
				// With no comparison rows, one main stat is picked from the item type: ATK for
				// physical weapons, MATK for Staff and Spear, DEF for armor and accessories. Other
				// types keep mode None and value 0.
				E_ItemStatusMode statusMode_ = E_ItemStatusMode.None;
				int plusValue_ = equipItem.PlusValue;
				float equipStateNum_ = 0;

				switch (equipItem.E_Type)
				{
					case ItemEnum.E_ITEM_TYPE.OneHand: case ItemEnum.E_ITEM_TYPE.TwoHand: case ItemEnum.E_ITEM_TYPE.Claw: case ItemEnum.E_ITEM_TYPE.Katar:
						statusMode_ = E_ItemStatusMode.Attack; equipStateNum_ = equipItem.ATK; break;
					case ItemEnum.E_ITEM_TYPE.Staff: case ItemEnum.E_ITEM_TYPE.Spear:
						statusMode_ = E_ItemStatusMode.M_Attack; equipStateNum_ = equipItem.MATK; break;
					case ItemEnum.E_ITEM_TYPE.Shield: case ItemEnum.E_ITEM_TYPE.Armor: case ItemEnum.E_ITEM_TYPE.Earring: case ItemEnum.E_ITEM_TYPE.Ring:
						statusMode_ = E_ItemStatusMode.Defence; equipStateNum_ = equipItem.DEF; break;
				}

				statusText = BaseStatusInfo.GetMainState(statusMode_, plusValue_, equipStateNum_);
			}

			return resultStatus;
		}
	}

	/// <summary>
	/// 장비 아이템 능력치 헬퍼메서드
	/// </summary>
	public class StatusInfoEquipDataHelper : BaseStatusInfo
	{
		/// <summary>
		/// Both the sprite and its GameObject stay null when the label-only constructor is used;
		/// SetData checks for that.
		/// </summary>
		private UISprite sprite;
		private GameObject objLabel, objSprite;

		/// <summary>
		/// Kept from the last SetData call so GetMainState can format the item's plus value with
		/// the stat.
		/// </summary>
		protected int plusValue;

		/// <summary>
		/// statusLabel comes from BaseStatusInfo; the label and sprite GameObjects are cached so
		/// SetData can show or hide the whole row.
		/// </summary>
		public StatusInfoEquipDataHelper(UILabel label_, UISprite sprite_)
		{
			this.statusLabel = label_;
			this.sprite = sprite_;

			this.objLabel = label_.gameObject;
			this.objSprite = sprite_.gameObject;
		}
		public StatusInfoEquipDataHelper(UILabel label_)
		{
			this.statusLabel = label_;
			this.objLabel = label_.gameObject;
		}


		/// <summary>
		/// 장비 아이템에서 능력치 셋.
		/// </summary>
		/// <param name="type_">Item status mode.</param>
		/// <param name="stateNum">State number.</param>
		/// <param name="equipStateNum">Current item state num.</param>
		public void SetData(E_ItemStatusMode type_, float stateNum = 0, float equipStateNum = 0, int plusValue = 0)
		{
			// stateType and stateNum are BaseStatusInfo fields, reused by GetMainState and the
			// formatting calls below.
			this.stateType = type_;
			this.stateNum = stateNum;
			this.plusValue = plusValue;

			// The row is shown first and hidden again in the default case, so any mode without an
			// icon (None included) ends up hidden.
			if (objLabel) { objLabel.SetActive(true); }
			if (objSprite) { objSprite.SetActive(true); }

			string spriteName = string.Empty;
			switch (type_)
			{
				case E_ItemStatusMode.Attack: spriteName = "Icon Atk"; break;
				case E_ItemStatusMode.Strength: spriteName = "Icon Str"; break;
				case E_ItemStatusMode.M_Attack: spriteName = "Icon Matk"; break;
				case E_ItemStatusMode.Intelligence: spriteName = "Icon Int"; break;
				case E_ItemStatusMode.Defence: spriteName = "Icon Def"; break;
				case E_ItemStatusMode.Constitution: spriteName = "Icon Con"; break;
				case E_ItemStatusMode.Critical: spriteName = "Icon Cri"; break;
				case E_ItemStatusMode.HPRegen: spriteName = "Icon HpR"; break;
				case E_ItemStatusMode.MPRegen: spriteName = "Icon MpR"; break;
				case E_ItemStatusMode.HP: spriteName = "Icon Hp"; break;
				case E_ItemStatusMode.MP: spriteName = "Icon Mp"; break;
				default:
					{
						if (objLabel) { objLabel.SetActive(false); }
						if (objSprite) { objSprite.SetActive(false); }
						break;
					}
			}

			// MakePixelPerfect resizes the sprite to the new icon's native size; it is skipped
			// when no icon name was chosen.
			if (this.sprite != null && !string.IsNullOrEmpty(spriteName))
			{
				this.sprite.spriteName = spriteName;
				this.sprite.MakePixelPerfect();
			}

			// The difference is this item's value minus the equipped one. Example: ATK 120 against
			// an equipped 100 gives 20, shown in the blue color tag as "( +" then the formatted
			// 20, the percent suffix and " )". A negative difference is red, and zero shows "( -
			// )".
			float compareNum = stateNum - equipStateNum;
			string percentText = GetPercentageText(type_);

			if (this.statusLabel != null)
			{
				if (compareNum > 0) { this.statusLabel.text = "[0053BA]( +" + GetStatusResultValue(this.stateType, compareNum) + percentText + " )"; }
				else if (compareNum < 0) { this.statusLabel.text = "[FF0000]( " + GetStatusResultValue(this.stateType, compareNum) + percentText + " )"; }
				else { this.statusLabel.text = "( - )"; }
			}
		}

		/// <summary>
		/// Write-only. Setting true replaces the difference with a plain "( - )"; setting false
		/// leaves the text from SetData.
		/// </summary>
		public bool IsEquip
		{
			set
			{
				if (value && this.statusLabel != null) { this.statusLabel.text = "( - )"; }
			}
		}

		/// <summary>
		/// Write-only. Setting false marks the row as a red "( - )"; setting true leaves the text
		/// from SetData.
		/// </summary>
		public bool IsMatchClass
		{
			set
			{
				if (!value && this.statusLabel != null) { this.statusLabel.text = "[FF0000]( - )"; }
			}
		}

		/// <summary>
		/// Returns an empty string while the row holds None, which makes SetItem leave the main
		/// status label blank when no other text was given.
		/// </summary>
		public string GetMainState()
		{
			if (this.stateType == E_ItemStatusMode.None) return string.Empty;
			return BaseStatusInfo.GetMainState(this.stateType, this.plusValue, this.stateNum);
		}
	}
}
