/*
 * Configures one inventory action button: either the OK button, whose label, color and enabled
 * state follow a button mode and the selected item, or the Delete button, which is enabled unless
 * the item is not for sale. SetItem assigns the mode, which sets text and sprite through the base
 * helper, then asks isButtonEnable whether the item qualifies. That check writes its reason into
 * the optional no-keep label. setButtonEnable then picks the sprite for the button kind and passes
 * the state on to the base.
 */
using UnityEngine;
using Window;

namespace Window
{
	public class InventoryButtonInfo : ButtonAdvancedHelper
	{
		public enum ButtonType
		{
			OK,
			Delete
		}

		/// <summary>
		/// Fixed at construction. SetItem only affects OK buttons and SetNotForSale only affects
		/// Delete buttons.
		/// </summary>
		private ButtonType buttonType;

		private E_ButtonMode buttonMode;

		private UILabel labelNoKeep;

		public E_ButtonMode mButtonMode
		{
			get
			{
				return buttonMode;
			}
			// UnEquip and UnRegister use the red sprite and every other listed mode uses green.
			// Modes without a case change neither text nor sprite, but the field is still updated,
			// so isButtonEnable sees the new mode.
			set
			{
				buttonMode = value;
				switch (buttonMode)
				{
				case E_ButtonMode.Equip:
					_setButtonInfo(Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A234), "BtnGreen");
					break;
				case E_ButtonMode.UnEquip:
					_setButtonInfo(Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A235), "BtnRed");
					break;
				case E_ButtonMode.Keep:
					_setButtonInfo(Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A236), "BtnGreen");
					break;
				case E_ButtonMode.GetBack:
					_setButtonInfo(Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A237), "BtnGreen");
					break;
				case E_ButtonMode.BoxOpen:
					_setButtonInfo(Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A238), "BtnGreen");
					break;
				case E_ButtonMode.BuyItem:
					_setButtonInfo(Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A239), "BtnGreen");
					break;
				case E_ButtonMode.Enchant:
					_setButtonInfo(Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A240), "BtnGreen");
					break;
				case E_ButtonMode.UseItem:
					_setButtonInfo(Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A241), "BtnGreen");
					break;
				case E_ButtonMode.Register:
					_setButtonInfo(Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A242), "BtnGreen");
					break;
				case E_ButtonMode.UnRegister:
					_setButtonInfo(Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A243), "BtnRed");
					break;
				case E_ButtonMode.UnSeal:
					_setButtonInfo(Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A244), "BtnGreen");
					break;
				case E_ButtonMode.ChangeOption:
					_setButtonInfo(Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A245), "BtnGreen");
					break;
				// Each disabled mode shares the label of its active counterpart; isButtonEnable
				// then reports it as not enabled.
				case E_ButtonMode.Process:
				case E_ButtonMode.DisableProcess:
					_setButtonInfo(Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A637), "BtnGreen");
					break;
				case E_ButtonMode.Disassemble:
					_setButtonInfo(Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A802), "BtnGreen");
					break;
				case E_ButtonMode.WeaponUpgrade:
				case E_ButtonMode.CostumeUpgrade:
				case E_ButtonMode.DisableUpgrade:
					_setButtonInfo(Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A907), "BtnGreen");
					break;
				case E_ButtonMode.Select:
					_setButtonInfo(Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A482), "BtnGreen");
					break;
				case E_ButtonMode.SelectCancel:
					_setButtonInfo(Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A930), "BtnGreen");
					break;
				}
			}
		}

		public InventoryButtonInfo(GameObject go, ButtonType buttonType_, Transform tf_NoKeep)
			: base(go)
		{
			buttonType = buttonType_;
			// Without a label transform no reason text is ever written, but the checks still run.
			if (tf_NoKeep != null)
			{
				labelNoKeep = tf_NoKeep.GetComponent<UILabel>();
			}
		}

		public void SetItem(E_ButtonMode mode, ItemData.Item item)
		{
			if (buttonType == ButtonType.OK)
			{
				// The mode must be assigned first, since isButtonEnable reads buttonMode.
				mButtonMode = mode;
				setButtonEnable(isButtonEnable(item));
			}
		}

		public void SetNotForSale(bool isNotForSale)
		{
			if (buttonType == ButtonType.Delete)
			{
				// Items that are not for sale disable the Delete button.
				setButtonEnable(!isNotForSale);
			}
		}

		private void setButtonEnable(bool isEnabled)
		{
			// An enabled OK button gets its sprite back through the base helper's reset, and a
			// disabled one turns "BtnGray". The Delete button switches between its own two
			// sprites.
			if (buttonType == ButtonType.OK)
			{
				if (isEnabled)
				{
					_resetSpriteName();
				}
				else
				{
					_sprite.spriteName = "BtnGray";
				}
			}
			else if (buttonType == ButtonType.Delete)
			{
				if (isEnabled)
				{
					_sprite.spriteName = "BtnDelete";
				}
				else
				{
					_sprite.spriteName = "BtnDeleteDisabled";
				}
			}
			_setButtonEnable(isEnabled);
		}

		/// <summary>
		/// Each failing check writes its reason to labelNoKeep, when present, and returns false.
		/// Passing every check clears the label and returns true. Modes without checks, such as
		/// UseItem, always pass.
		/// </summary>
		private bool isButtonEnable(ItemData.Item item)
		{
			if (buttonMode == E_ButtonMode.Keep)
			{
				if (!item.ItemSave)
				{
					if (labelNoKeep != null)
					{
						labelNoKeep.text = Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A246);
					}
					return false;
				}
			}
			else if (buttonMode == E_ButtonMode.Equip)
			{
				// Equip rejects recipe materials and a fixed set of item numbers. It then allows
				// only Common items or items whose class matches ChainComboManager's current
				// class, and only when the player's level reaches NeedLevel: level 20 against
				// NeedLevel 25 fails with the level reason.
				if (item.E_Type == Constants.ItemEnum.E_ITEM_TYPE.RecipeStuff)
				{
					if (labelNoKeep != null)
					{
						labelNoKeep.text = Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A247);
					}
					return false;
				}
				switch (item.Num)
				{
				case 311100001:
				case 311100002:
				case 311100003:
				case 311100004:
				case 311100005:
				case 311100006:
				case 311100007:
				case 311600003:
				case 311600008:
				case 316600001:
				case 316600002:
					if (labelNoKeep != null)
					{
						labelNoKeep.text = Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A247);
					}
					return false;
				}
				if (item.E_Class == Constants.ItemEnum.E_ITEM_CLASS.Common || item.E_Class == (Constants.ItemEnum.E_ITEM_CLASS)ChainComboManager.Instance.e_Class)
				{
					if (SaveDataManager.Instance.m_PlayerLevel < item.NeedLevel)
					{
						if (labelNoKeep != null)
						{
							labelNoKeep.text = Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A248);
						}
						return false;
					}
				}
				else
				{
					if (labelNoKeep != null)
					{
						labelNoKeep.text = Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A249);
					}
					return false;
				}
			}
			else if (buttonMode == E_ButtonMode.Enchant)
			{
				// Enhance of 10 or more blocks further enchanting, so 9 passes and 10 fails. Two
				// item numbers are also refused, with the reason prefixed by the NGUI red color
				// tag.
				if (item.Enhance >= 10)
				{
					if (labelNoKeep != null)
					{
						labelNoKeep.text = Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A250);
					}
					return false;
				}
				if (item.Num == 316600002 || item.Num == 316600001)
				{
					if (labelNoKeep != null)
					{
						labelNoKeep.text = "[FF0000]" + Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A280);
					}
					return false;
				}
			}
			else if (buttonMode == E_ButtonMode.DisableProcess)
			{
				// These two modes return false without touching labelNoKeep, so the label keeps
				// whatever text it had.
				return false;
			}
			else if (buttonMode == E_ButtonMode.DisableUpgrade)
			{
				return false;
			}
			if (labelNoKeep != null)
			{
				labelNoKeep.text = string.Empty;
			}
			// Items that are not for sale still pass; the label only shows a note about them.
			if (item.NFS && labelNoKeep != null)
			{
				labelNoKeep.text = Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A251);
			}
			return true;
		}
	}
}
