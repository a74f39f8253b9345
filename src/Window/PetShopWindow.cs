/*
 * Frames the pet shop grid. It owns the page label and both arrow buttons, and exposes the arrow
 * clicks as public delegates that PetShopContentWindow attaches to while it is shown. The tab
 * bar's exit button is routed here to close the whole pet shop UI. The constructor reads
 * m_TabBarWindow from the manager, so that window must already exist.
 */
using UnityEngine;

namespace Window
{
    public class PetShopWindow : WindowObject
    {
        private GameObject uiInven;
        public UILabel pageLabel;
        public UIEventListener.VoidDelegate onClickedArrowL;
        public UIEventListener.VoidDelegate onClickedArrowR;

        public PetShopWindow(GameObject uiInven)
        {
            this.uiInven = uiInven;
            // Assignment replaces any exit handler the tab bar already had.
            UIManagerBase<PetShopUIManager>.Instance.m_TabBarWindow.onClickedExit = onClickedExit;

            var trans = uiInven.transform.FindChild("Object");
            // The label is public so PetShopContentWindow can write the "page / max" text.
            pageLabel = trans.FindChild("Page Label").GetComponent<UILabel>();
            Transform child = trans.FindChild("Inven Arrow L");
            UIEventListener.Get(child.gameObject).onClick = onClickedShopArrowL;
            child = trans.FindChild("Inven Arrow R");
            UIEventListener.Get(child.gameObject).onClick = onClickedShopArrowR;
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
            UIManagerBase<PetShopUIManager>.ShowUI(false);
            SoundManager.Instance.PlayEffect("Effect/UI/button(server)");
        }

        private void onClickedShopArrowL(GameObject go)
        {
            // With no subscriber, the click plays no sound. A sound is played only when some
            // window is listening.
            if (onClickedArrowL != null)
            {
                onClickedArrowL(go);
                SoundManager.Instance.PlayEffect("Effect/UI/button(class)");
            }
        }

        private void onClickedShopArrowR(GameObject go)
        {
            if (onClickedArrowR != null)
            {
                onClickedArrowR(go);
                SoundManager.Instance.PlayEffect("Effect/UI/button(class)");
            }
        }
    }
}
