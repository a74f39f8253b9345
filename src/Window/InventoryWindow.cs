/*
 * Owns the page label and the left and right arrows of the paged grid, found under the "Object"
 * child. Arrow clicks call the public onClickedArrowL or onClickedArrowR delegates, which
 * InventoryContentWindow sets while it is shown, and then play a sound. With no delegate set, a
 * click does nothing, not even the sound.
 */
using UnityEngine;

namespace Window
{
	public class InventoryWindow : WindowObject
	{
		private GameObject uiInven;

		/// <summary>
		/// Written by InventoryContentWindow.UpdateData.
		/// </summary>
		public UILabel pageLabel;

		/// <summary>
		/// Public so the content window can replace or remove its handler.
		/// </summary>
		public UIEventListener.VoidDelegate onClickedArrowL;

		public UIEventListener.VoidDelegate onClickedArrowR;

        public InventoryWindow(GameObject uiInven)
        {
            this.uiInven = uiInven;
            Transform transform = uiInven.transform.FindChild("Object");
            pageLabel = transform.FindChild("Page Label").GetComponent<UILabel>();
            UIEventListener.Get(transform.FindChild("Inven Arrow L").gameObject).onClick = onClickedShopArrowL;
            UIEventListener.Get(transform.FindChild("Inven Arrow R").gameObject).onClick = onClickedShopArrowR;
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

        private void onClickedShopArrowL(GameObject go)
        {
            if (onClickedArrowL != null) {
                onClickedArrowL(go);
                SoundManager.Instance.PlayEffect("Effect/UI/button(class)");
            }
        }

        private void onClickedShopArrowR(GameObject go)
        {
            if (onClickedArrowR != null) {
                onClickedArrowR(go);
                SoundManager.Instance.PlayEffect("Effect/UI/button(class)");
            }
        }
    }
}
