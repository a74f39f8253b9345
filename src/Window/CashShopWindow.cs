/*
 * Controls the cash shop's inventory frame. It takes the page label and the two page arrows from
 * the panel's Object child, passes arrow clicks to whatever subscribed to onClickedArrowL and
 * onClickedArrowR, and closes the whole shop from the tab bar's exit button.
 */
using UnityEngine;
using System;

namespace Window
{
    public class CashShopWindow : WindowObject
    {
        GameObject uiInven;
        public UILabel pageLabel;

        public UIEventListener.VoidDelegate onClickedArrowL;
        public UIEventListener.VoidDelegate onClickedArrowR;

        public CashShopWindow(GameObject uiInven)
        {
            this.uiInven = uiInven;
            // The exit handler is set on the tab bar through the manager, so the tab bar window
            // must already be built.
            UIManagerBase<CashShopUIManager>.Instance.m_TabBarWindow.onClickedExit = this.onClickedExit;

            Transform t = uiInven.transform.FindChild("Object");
            this.pageLabel = t.FindChild("Page Label").GetComponent<UILabel>();

            GameObject go;
            go = t.FindChild("Inven Arrow L").gameObject;
            UIEventListener.Get(go).onClick = onClickedShopArrowL;
            go = t.FindChild("Inven Arrow R").gameObject;
            UIEventListener.Get(go).onClick = onClickedShopArrowR;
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
            // Hides the whole cash shop UI, not just this frame.
            UIManagerBase<CashShopUIManager>.ShowUI(false);
            SoundManager.Instance.PlayEffect("Effect/UI/button(server)", 0);
        }

        private void onClickedShopArrowL(GameObject go)
        {
            // A click with no subscriber is ignored, and its sound is skipped too.
            if (onClickedArrowL != null)
            {
                onClickedArrowL(go);
                SoundManager.Instance.PlayEffect("Effect/UI/button(class)", 0);
            }
        }

        private void onClickedShopArrowR(GameObject go)
        {
            if (onClickedArrowR != null)
            {
                onClickedArrowR(go);
                SoundManager.Instance.PlayEffect("Effect/UI/button(class)", 0);
            }
        }
    }
}
