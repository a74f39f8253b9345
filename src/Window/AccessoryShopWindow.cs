/*
 * Owns the shop's page label and arrow buttons, and routes the tab bar's exit to closing the whole
 * shop UI. Arrow clicks are passed on to onClickedArrowL and onClickedArrowR, which
 * AccessoryShopContentWindow sets while it is shown.
 */
using UnityEngine;

namespace Window
{
	public class AccessoryShopWindow : WindowObject
	{
		private GameObject uiInven;

		public UILabel pageLabel;

		public UIEventListener.VoidDelegate onClickedArrowL;

		public UIEventListener.VoidDelegate onClickedArrowR;

		public AccessoryShopWindow(GameObject uiInven)
		{
			this.uiInven = uiInven;
			// Needs m_TabBarWindow built first, since it is read here through the manager's
			// Instance.
			UIManagerBase<AccessoryShopUIManager>.Instance.m_TabBarWindow.onClickedExit = this.onClickedExit;
			Transform transform = uiInven.transform.FindChild("Object");
			pageLabel = transform.FindChild("Page Label").GetComponent<UILabel>();
			UIEventListener.Get(transform.FindChild("Inven Arrow L").gameObject).onClick = this.onClickedShopArrowL;
			UIEventListener.Get(transform.FindChild("Inven Arrow R").gameObject).onClick = this.onClickedShopArrowR;
		}

		public override void Destroy()
		{
		}

		public override void UpdateData()
		{
		}

		public override void ShowWindow(bool show)
		{
			uiInven.SetActive(show);
			base.ShowWindow(show);
		}

		private void onClickedExit(GameObject go)
		{
			UIManagerBase<AccessoryShopUIManager>.ShowUI(false);
			SoundManager.Instance.PlayEffect("Effect/UI/button(server)");
		}

		private void onClickedShopArrowL(GameObject go)
		{
			// With no handler set, the click does nothing and no sound plays.
			if (onClickedArrowL != null)
			{
				onClickedArrowL.Invoke(go);
				SoundManager.Instance.PlayEffect("Effect/UI/button(class)");
			}
		}

		private void onClickedShopArrowR(GameObject go)
		{
			if (onClickedArrowR != null)
			{
				onClickedArrowR.Invoke(go);
				SoundManager.Instance.PlayEffect("Effect/UI/button(class)");
			}
		}
	}
}
