/*
 * Hooks the three tab checkboxes found by name, so that a click sets
 * AccessoryShopContentWindow.Mode to 1, 2 or 3 (Ring, Earring or Ingredient) through the
 * SetTabMode setter, which also plays a click sound. The first two tabs get localized text on both
 * their Label and Label2 children; the third keeps its own text.
 */
using UnityEngine;

namespace Window
{
	public class AccessoryShopTabWindow : WindowObject
	{
		private GameObject uiTabObj;

		/// <summary>
		/// Write-only: the int is cast straight to TabMode, so only 1 to 3 have a list behind them.
		/// </summary>
		private int SetTabMode
		{
			set
			{
				SoundManager.Instance.PlayEffect("Effect/UI/button(click)");
				UIManagerBase<AccessoryShopUIManager>.Instance.m_AccessoryShopContentWindow.Mode = (AccessoryShopContentWindow.TabMode)value;
			}
		}

		public AccessoryShopTabWindow(GameObject uiTabObj)
		{
			this.uiTabObj = uiTabObj;
			UICheckboxAdvanced[] componentsInChildren = uiTabObj.GetComponentsInChildren<UICheckboxAdvanced>();
			foreach (UICheckboxAdvanced uICheckboxAdvanced in componentsInChildren)
			{
				switch (uICheckboxAdvanced.name)
				{
				case "tab_01":
					// Assignment replaces any onClick already set on the checkbox.
					UIEventListener.Get(uICheckboxAdvanced.gameObject).onClick = delegate
					{
						SetTabMode = 1;
					};
					uICheckboxAdvanced.transform.FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A612);
					uICheckboxAdvanced.transform.FindChild("Label2").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A612);
					break;
				case "tab_02":
					UIEventListener.Get(uICheckboxAdvanced.gameObject).onClick = delegate
					{
						SetTabMode = 2;
					};
					uICheckboxAdvanced.transform.FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A613);
					uICheckboxAdvanced.transform.FindChild("Label2").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A613);
					break;
				case "tab_03":
					UIEventListener.Get(uICheckboxAdvanced.gameObject).onClick = delegate
					{
						SetTabMode = 3;
					};
					break;
				}
			}
		}

		public override void Destroy()
		{
		}

		public override void UpdateData()
		{
		}

		public override void ShowWindow(bool show)
		{
			uiTabObj.SetActive(show);
			base.ShowWindow(show);
		}
	}
}
