/*
 * Switches the weapon shop between enchant, stone shop and upgrade modes. The three top tabs write
 * mMode, whose setter plays a click and calls UpdateData only when the mode changes. UpdateData
 * shows the matching window and detail tabs and points the content window at the matching list.
 * Mode starts as Inchant, the enum default, so choosing the first tab before any other does
 * nothing.
 */
using System.Collections.Generic;
using TabHelperNamespace;
using UnityEngine;

namespace Window
{
	public class WeaponShopTabWindow : WindowObject
	{
		private GameObject uiTabDetail;

		private WeaponShopContentWindow contentWindow
		{
			get { return UIManagerBase<WeaponShopUIManager>.Instance.m_WeaponShopContentWindow; }
		}

		/// <summary>
		/// Only Upgrade mode has detail tabs; their two checkboxes switch the content window
		/// between weapon and costume upgrade lists.
		/// </summary>
		private Dictionary<E_TabMode, DetailTabHelper> detailTabDic = new Dictionary<E_TabMode, DetailTabHelper>(1);

		private E_TabMode mode;

		public WeaponShopTabWindow(GameObject uiTabObj, GameObject uiTabDetail)
		{
			this.uiTabDetail = uiTabDetail;

			var uiCBs = uiTabObj.GetComponentsInChildren<UICheckboxAdvanced>();

			foreach (var uiCB in uiCBs)
			{
				switch (uiCB.name)
				{
					case "tab_01":
					{
						new TabHelper(uiCB, Constants.Localize.E_LocalizeKey.A638, go => { mMode = E_TabMode.Inchant; });
						break;
					}
					case "tab_02":
					{
						new TabHelper(uiCB, Constants.Localize.E_LocalizeKey.A852, go => { mMode = E_TabMode.InchantStone; });
						break;
					}
					case "tab_03":
					{
						new TabHelper(uiCB, Constants.Localize.E_LocalizeKey.A905, go => { mMode = E_TabMode.Upgrade; });
						break;
					}
				}
			}

			var tr = uiTabDetail.transform;
			detailTabDic.Add(E_TabMode.Upgrade, new DetailTabHelper(tr.FindChild("Tab Upgrade").gameObject));
			detailTabDic[E_TabMode.Upgrade].SetCheckBox("tab_01", Constants.Localize.E_LocalizeKey.A906, 
				go => { contentWindow.SetTab(WeaponShopContentWindow.TabMode.UpgradeWeapon, true); });
			detailTabDic[E_TabMode.Upgrade].SetCheckBox("tab_02", Constants.Localize.E_LocalizeKey.A569, 
				go => { contentWindow.SetTab(WeaponShopContentWindow.TabMode.UpgradeCostume, true); });
		}

		public override void Destroy()
		{
		}

		public override void ShowWindow(bool show)
		{
			base.ShowWindow(show);
		}

		private enum E_TabMode
		{
			Inchant,
			InchantStone,
			Upgrade
		}

		private E_TabMode mMode
		{
			set
			{
				if (mode != value)
				{
					SoundManager.Instance.PlayEffect("Effect/UI/button(click)", 0f);
					mode = value;
					UpdateData();
				}
			}
		}

		public override void UpdateData()
		{
			_goSetActive(uiTabDetail, mode == E_TabMode.Upgrade);
			// ShowWindow on the enchant window always runs Init(true), so every mode change clears
			// a registered item.
			UIManagerBase<WeaponShopUIManager>.Instance.m_WeaponShopInchantWindow.ShowWindow(mode == E_TabMode.Inchant);
            UIManagerBase<WeaponShopUIManager>.Instance.mWeaponShopUpgradeWindow.ShowWindow(mode == E_TabMode.Upgrade);

			switch (mode)
			{
				case E_TabMode.Inchant:
				{
					contentWindow.SetTab(WeaponShopContentWindow.TabMode.ItemEnchant, false);
					break;
				}
				case E_TabMode.InchantStone:
				{
					contentWindow.SetTab(WeaponShopContentWindow.TabMode.StoneShop, false);
					break;
				}
				case E_TabMode.Upgrade:
				{
					contentWindow.SetTab(WeaponShopContentWindow.TabMode.UpgradeWeapon, false);
					break;
				}
			}
			// Each detail tab group is told whether its mode is the active one.
			foreach (var kv in detailTabDic)
			{
				kv.Value.Update(kv.Key == mode);
			}
		}
	}
}
