/*
 * Shows a preview of up to four shop items on the UI character model and lets each one be removed
 * again. The constructor binds each equip target to a named child panel, wrapped in a
 * PreviewEquipData. That wrapper shows the item's icon, name and cash price, and puts the look on
 * or takes it off the model through CharacterManager. PreviewEquip picks a slot from the item
 * type. Each equip or removal then refreshes the content window's preview, and clearing the hair
 * slot re-checks the dye slot. PreviewEquipData reads the hair and dye slots through the shop
 * manager's m_CostumeshopEquipWindow, not through its owner.
 */
using System.Collections.Generic;
using UnityEngine;
using ItemData;
using static Constants.ItemEnum;


namespace Window
{
	public class CostumeShopEquipWindow : WindowObject
	{
		private GameObject uiItemInfo = null;
		/// <summary>
		/// Filled once in the constructor with all four targets, so the ContainsKey checks below
		/// pass for every target used in this file.
		/// </summary>
		private Dictionary<CostumeShopUIManager.CostumeShopEquipTarget, PreviewEquipData> previewEquipDataDic = new Dictionary<CostumeShopUIManager.CostumeShopEquipTarget, PreviewEquipData>(4);

		public CostumeShopEquipWindow(GameObject uiItemInfo) : base()
		{
			this.uiItemInfo = uiItemInfo;

			// The prefab must contain all four named children, because a missing one leaves
			// FindChild null and the .gameObject access then throws.
			this.previewEquipDataDic.Add(CostumeShopUIManager.CostumeShopEquipTarget.BeautyFace, new PreviewEquipData(this.uiItemInfo.transform.FindChild("01 Equip Helmet").gameObject, CostumeShopUIManager.CostumeShopEquipTarget.BeautyFace));
			this.previewEquipDataDic.Add(CostumeShopUIManager.CostumeShopEquipTarget.BeautyHair, new PreviewEquipData(this.uiItemInfo.transform.FindChild("02 Equip Armor").gameObject, CostumeShopUIManager.CostumeShopEquipTarget.BeautyHair));
			this.previewEquipDataDic.Add(CostumeShopUIManager.CostumeShopEquipTarget.BeautyDye, new PreviewEquipData(this.uiItemInfo.transform.FindChild("03 Equip Weapon").gameObject, CostumeShopUIManager.CostumeShopEquipTarget.BeautyDye));
			this.previewEquipDataDic.Add(CostumeShopUIManager.CostumeShopEquipTarget.CostumeBackpack, new PreviewEquipData(this.uiItemInfo.transform.FindChild("04 Equip Back").gameObject, CostumeShopUIManager.CostumeShopEquipTarget.CostumeBackpack));
		}

		/// <summary>
		/// Returns the live dictionary, not a copy, so the bill window and PreviewEquipData see
		/// every change to the slots at once.
		/// </summary>
		public Dictionary<CostumeShopUIManager.CostumeShopEquipTarget, PreviewEquipData> GetPreviewEquipData { get { return this.previewEquipDataDic; } }

		public override void Destroy()
		{
		}

		public override void ShowWindow(bool show)
		{
			this.uiItemInfo.SetActive(show);

			if (show == true)
			{
				// Runs after the root is activated, so Reset and the mode toggles work on visible
				// objects.
				this.init();
			}

			base.ShowWindow(show);
		}

		private void init()
		{
			this.Reset();
			// In beauty mode the backpack panel is hidden and shown otherwise, while every slot
			// only toggles its optional Beauty child.
			bool beautyMode = UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeShopTabWindow.TabState == CostumeShopTabWindow.kTabState.Beauty;
			this.setBeautyMode(CostumeShopUIManager.CostumeShopEquipTarget.BeautyFace, beautyMode);
			this.setBeautyMode(CostumeShopUIManager.CostumeShopEquipTarget.BeautyHair, beautyMode);
			this.setBeautyMode(CostumeShopUIManager.CostumeShopEquipTarget.BeautyDye, beautyMode);
			this.setBeautyMode(CostumeShopUIManager.CostumeShopEquipTarget.CostumeBackpack, beautyMode);
		}

		public override void UpdateData()
		{
		}

		/// <summary>
		/// Item types not listed fall through and change nothing. Helmet and both face types share
		/// the BeautyFace slot, armor goes to BeautyHair, and weapons and Dye share BeautyDye.
		/// </summary>
		public void PreviewEquip(E_ITEM_TYPE type, int itemCode)
		{
			switch (type)
			{
			case E_ITEM_TYPE.Helmet:
				this.previewEquip(CostumeShopUIManager.CostumeShopEquipTarget.BeautyFace, itemCode);
				break;
			case E_ITEM_TYPE.Armor:
			case E_ITEM_TYPE.CostumeArmor:
				this.previewEquip(CostumeShopUIManager.CostumeShopEquipTarget.BeautyHair, itemCode);
				break;
			case E_ITEM_TYPE.OneHand:
			case E_ITEM_TYPE.TwoHand:
			case E_ITEM_TYPE.Staff:
            case E_ITEM_TYPE.Spear:
			case E_ITEM_TYPE.CoustumeWeapon:
				this.previewEquip(CostumeShopUIManager.CostumeShopEquipTarget.BeautyDye, itemCode);
				break;
			case E_ITEM_TYPE.Backpack:
				this.previewEquip(CostumeShopUIManager.CostumeShopEquipTarget.CostumeBackpack, itemCode);
				break;
			case E_ITEM_TYPE.FaceMale:
			case E_ITEM_TYPE.FaceFemale:
				this.previewEquip(CostumeShopUIManager.CostumeShopEquipTarget.BeautyFace, itemCode);
				break;
			case E_ITEM_TYPE.Dye:
				this.previewEquip(CostumeShopUIManager.CostumeShopEquipTarget.BeautyDye, itemCode);
				break;
			case E_ITEM_TYPE.HairMale:
			case E_ITEM_TYPE.HairFemale:
				// Clears the dye slot's code and panel without calling UnEquip on the model, and
				// only then equips the new hair.
				this.PreviewUnEquip(CostumeShopUIManager.CostumeShopEquipTarget.BeautyDye, false);
				this.previewEquip(CostumeShopUIManager.CostumeShopEquipTarget.BeautyHair, itemCode);
				break;
			}
		}

		private void setBeautyMode(CostumeShopUIManager.CostumeShopEquipTarget target, bool active)
		{
			if (this.previewEquipDataDic.ContainsKey(target) == true)
			{
				if (target == CostumeShopUIManager.CostumeShopEquipTarget.CostumeBackpack)
				{
					this.previewEquipDataDic[target].SetActive(!active);
				}

				this.previewEquipDataDic[target].SetBeautyMode(active);
			}
		}

		/// <summary>
		/// Shows the panel, sets the code (which refreshes the icon and labels) and applies the
		/// look on the model. For a dye, if a hair is already previewed and the dye resolves to a
		/// BeautyItem whose HairColor is 0, the slot is cleared again at once. Example: hair code 5
		/// in the slot and a dye with HairColor 0 leads to the dye code becoming 0. The early
		/// return still refreshes, because PreviewUnEquip calls UpdatePreview itself.
		/// </summary>
		private void previewEquip(CostumeShopUIManager.CostumeShopEquipTarget target, int itemCode)
		{
			if (this.previewEquipDataDic.ContainsKey(target) == true)
			{
				this.previewEquipDataDic[target].SetItemActive(true);
				this.previewEquipDataDic[target].ItemCode = itemCode;
				this.previewEquipDataDic[target].Equip();

				if (target == CostumeShopUIManager.CostumeShopEquipTarget.BeautyDye)
				{
					if (this.previewEquipDataDic.ContainsKey(CostumeShopUIManager.CostumeShopEquipTarget.BeautyHair) == true)
					{
						bool isEquipedHair = this.previewEquipDataDic[CostumeShopUIManager.CostumeShopEquipTarget.BeautyHair].ItemCode != 0;

						if (isEquipedHair == true)
						{
							BeautyItem item = ItemDataManager.Instance.GetItem(itemCode) as BeautyItem;

							if (item != null)
							{
								if (item.HairColor == 0)
								{
									this.PreviewUnEquip(target, false);
									return;
								}
							}
						}
					}
				}
			}

			// Also reached when the target is not in the dictionary, so the preview is refreshed
			// either way.
			UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeTabContentWindow.UpdatePreview();
		}

		/// <summary>
		/// With isUnEquip true, as sent by the panel's button, the model is reverted through
		/// UnEquip. With false, only the slot's code and panel are cleared and the model is left
		/// alone.
		/// </summary>
		public void PreviewUnEquip(CostumeShopUIManager.CostumeShopEquipTarget target, bool isUnEquip = true)
		{
			if (this.previewEquipDataDic.ContainsKey(target) == true)
			{
				if (isUnEquip == true)
				{
					// UnEquip reads the slot's current item, so it must run before ItemCode is set
					// to 0, which replaces that item with the lookup for code 0.
					this.previewEquipDataDic[target].UnEquip();
				}

				this.previewEquipDataDic[target].ItemCode = 0;
				this.previewEquipDataDic[target].SetItemActive(false);

				// 염색을 초기화 해야 한다.
				if (target == CostumeShopUIManager.CostumeShopEquipTarget.BeautyHair)
				{
					// Clearing the hair slot only checks the dye slot. Clearing the dye slot does
					// not come back here, so the two calls cannot loop.
					this.updateDye();
				}
			}

			UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeTabContentWindow.UpdatePreview();
		}

		/// <summary>
		/// Clears the previewed dye without a model call when its HairColor equals the character's
		/// saved HairColor. Example: saved colour 3 and a dye with HairColor 3 empties the dye
		/// slot. When the content window is in Dye mode, its data is reloaded as well.
		/// </summary>
		private void updateDye()
		{
			if (this.previewEquipDataDic.ContainsKey(CostumeShopUIManager.CostumeShopEquipTarget.BeautyDye) == true)
			{
				BeautyItem item = this.previewEquipDataDic[CostumeShopUIManager.CostumeShopEquipTarget.BeautyDye].GetItem as BeautyItem;

				if (item != null)
				{
					if (item.HairColor == SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.HairColor)
					{
						this.PreviewUnEquip(CostumeShopUIManager.CostumeShopEquipTarget.BeautyDye, false);
					}
				}

				if (UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeTabContentWindow.Mode == CostumeTabContentWindow.TabMode.Dye)
				{
					UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeTabContentWindow.UpdateData();
				}
			}
		}

		/// <summary>
		/// Only the PreviewEquipData objects change inside the loop, not the dictionary, so the
		/// enumeration stays valid. The model is not touched per slot; CreateUIPlayer rebuilds it
		/// afterwards.
		/// </summary>
		public void Reset()
		{
			foreach (KeyValuePair<CostumeShopUIManager.CostumeShopEquipTarget, PreviewEquipData> pair in this.previewEquipDataDic)
			{
				if (pair.Value.ItemCode != 0)
				{
					this.PreviewUnEquip(pair.Key, false);
				}
			}

			// 원상복귀 시키기 위해서 공장사에서 다시 불러와야 한다.
			CharacterManager.Instance.CreateUIPlayer(true);
		}

		/// <summary>
		/// Wraps one slot panel: its item icon component, name and price labels, an optional Beauty
		/// child and an unequip button.
		/// </summary>
		public class PreviewEquipData
		{
			private InventoryItemInfo itemInfo = null;

			/// <summary>
			/// 0 means the slot is empty; the window's checks all compare against it.
			/// </summary>
			private int itemCode = 0;

			private UILabel itemNameLabel = null;
			private UILabel itemPriceLabel = null;

			private GameObject previewItemGo = null;
			private GameObject beautyGO = null;

			private GameObject equipGO = null;

			private CostumeShopUIManager.CostumeShopEquipTarget target;

			private Item item = null;

			public PreviewEquipData(GameObject go, CostumeShopUIManager.CostumeShopEquipTarget target)
			{
				this.target = target;

				this.equipGO = go;

				this.previewItemGo = go.transform.FindChild("Contents").gameObject;

				Transform beautyTF = go.transform.FindChild("Beauty");
				if (beautyTF != null)
				{
					this.beautyGO = beautyTF.gameObject;
				}

				// Attaches a new InventoryItemInfo to the panel's Item child each time a wrapper
				// is built.
				this.itemInfo = this.previewItemGo.transform.FindChild("Item").gameObject.AddComponent(typeof(InventoryItemInfo)) as InventoryItemInfo;

				// Labels are matched by object name, and any that are not found stay null, which
				// the ItemCode setter skips.
				UILabel[] attributes = this.previewItemGo.transform.FindChild("Label").GetComponentsInChildren<UILabel>();
				foreach (UILabel label in attributes)
				{
					switch (label.name)
					{
					case "Label Name":
						this.itemNameLabel = label;
						break;
					case "Label Price":
						this.itemPriceLabel = label;
						break;
					}
				}

				UIEventListener.Get(this.previewItemGo.transform.FindChild("Btn Unequip").gameObject).onClick = this.onClickedUnEquipBtn;

				this.SetItemActive(false);
			}

			public int ItemCode 
			{
				get { return this.itemCode; }
				// Stores the code, updates the icon and looks the item up. When the lookup gives
				// null, the labels keep their previous text.
				set 
				{
					this.itemCode = value;
					this.itemInfo.SetItem(value);

					this.item = ItemDataManager.Instance.GetItem(this.itemCode);

					if (this.item != null)
					{
						if (this.itemNameLabel != null)
						{
							this.itemNameLabel.text = this.item.Name;
						}

						if (this.itemPriceLabel != null)
						{
							this.itemPriceLabel.text = this.item.CashBuyCost.ToString();
						}
					}
				} 
			}

			public Item GetItem { get { return this.item; } }

			public void SetActive(bool active)
			{
				this.equipGO.SetActive(active);
			}

			public void SetItemActive(bool active)
			{
				this.previewItemGo.SetActive(active);
			}

			public void SetBeautyMode(bool active)
			{
				if (this.beautyGO != null)
				{
					this.beautyGO.SetActive(active);
				}
			}

			private void onClickedUnEquipBtn(GameObject go)
			{
				// Goes through the manager's window with the default isUnEquip true, so the model
				// is reverted too.
				UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeshopEquipWindow.PreviewUnEquip(this.target);

				SoundManager.Instance.PlayEffect("Effect/UI/button(server)", 0.0f);
			}

			/// <summary>
			/// For beauty types, ChangeBeaty gets a null icon. Removing a dye passes the previewed
			/// hair's icon, if any, and a null colour. Removing any other beauty item passes the
			/// previewed dye's HairColor, if any, and a null hair name. Other types go to
			/// ChangeItem with a null icon.
			/// </summary>
			public void UnEquip()
			{
				if (ItemDataManager.IsBeauty(this.item.E_Type) == true)
				{
					string hairName = null;
					string hairColor = null;

					if (this.item.E_Type == E_ITEM_TYPE.Dye)
					{
						PreviewEquipData previewEquipData = UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeshopEquipWindow.GetPreviewEquipData[CostumeShopUIManager.CostumeShopEquipTarget.BeautyHair];
						bool isWearedHair = previewEquipData.ItemCode != 0;

						if (isWearedHair == true)
						{
							hairName = previewEquipData.GetItem.Icon;
						}
					}
					else
					{
						PreviewEquipData previewEquipData = UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeshopEquipWindow.GetPreviewEquipData[CostumeShopUIManager.CostumeShopEquipTarget.BeautyDye];
						bool isWearedDye = previewEquipData.ItemCode != 0;

						if (isWearedDye == true)
						{
							BeautyItem beautyItem = previewEquipData.GetItem as BeautyItem;

							hairColor = beautyItem.HairColor.ToString();
						}
					}
					CharacterManager.Instance.ChangeBeaty(null, hairName, hairColor, "UIPlayer", LayerMask.NameToLayer("PlayerUI"), true, this.item.E_Type);
				}
				else
				{
					CharacterManager.Instance.ChangeItem(null, "UIPlayer", LayerMask.NameToLayer("PlayerUI"), true, this.item.E_Type, false);
				}
			}

			/// <summary>
			/// The hair name comes from the previewed hair's icon, otherwise the saved hair item's
			/// icon, otherwise the job's default hair name without its final character. The colour
			/// is the previewed dye's HairColor as text, such as 7 giving "7", or "0" when there is
			/// none.
			/// </summary>
			public void Equip()
			{
				if (ItemDataManager.IsBeauty(this.item.E_Type) == true)
				{
					string hairName = "";
					if (UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeshopEquipWindow.GetPreviewEquipData[CostumeShopUIManager.CostumeShopEquipTarget.BeautyHair].ItemCode != 0)
					{
						hairName = UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeshopEquipWindow.GetPreviewEquipData[CostumeShopUIManager.CostumeShopEquipTarget.BeautyHair].GetItem.Icon;
					}
					else
					{
						if (SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Hair != 0)
						{
							Item hair = ItemDataManager.Instance.GetItem(SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Hair);
							hairName = hair.Icon;
						}
						else
						{
							hairName = CharacterManager.Instance.CharacterJob.GetDefaultHairName();
							hairName = hairName.Remove(hairName.Length - 1);
						}
					}
					string hairColorName = "";
					if (UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeshopEquipWindow.GetPreviewEquipData[CostumeShopUIManager.CostumeShopEquipTarget.BeautyDye].ItemCode != 0
						&& UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeshopEquipWindow.GetPreviewEquipData[CostumeShopUIManager.CostumeShopEquipTarget.BeautyDye].GetItem is BeautyItem)
					{
						hairColorName = (UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeshopEquipWindow.GetPreviewEquipData[CostumeShopUIManager.CostumeShopEquipTarget.BeautyDye].GetItem as BeautyItem).HairColor.ToString();
					}
					else
					{
						hairColorName = "0";
					}

					CharacterManager.Instance.ChangeBeaty(this.item.Icon, hairName, hairColorName, "UIPlayer", LayerMask.NameToLayer("PlayerUI"), true, this.item.E_Type);
				}
				else
				{
					CharacterManager.Instance.ChangeItem(this.item.Icon
						, "UIPlayer"
						, LayerMask.NameToLayer("PlayerUI")
						, true
						, this.item.E_Type
						, (UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeshopEquipWindow.GetPreviewEquipData[CostumeShopUIManager.CostumeShopEquipTarget.BeautyDye].ItemCode != 0));
				}
			}
		}
	}
}
