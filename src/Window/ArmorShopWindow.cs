/*
 * Drives the armor shop's inventory panel. It wires the exit button on the manager's tab bar and
 * the two page arrows, and exposes the page label and arrow callbacks for other code to fill.
 * Arrow clicks are forwarded to whichever delegates are assigned at click time.
 */
using UnityEngine;

namespace Window
{
    public class ArmorShopWindow : WindowObject
    {
        GameObject uiInven;

        public UILabel pageLabel;

        public UIEventListener.VoidDelegate onClickedArrowL;
        public UIEventListener.VoidDelegate onClickedArrowR;

        public ArmorShopWindow(GameObject uiInven)
        {
            this.uiInven = uiInven;
            // Requires m_TabBarWindow to exist before this constructor runs; the assignment
            // replaces any exit handler already set.
            UIManagerBase<ArmorShopUIManager>.Instance.m_TabBarWindow.onClickedExit = new UIEventListener.VoidDelegate(onClickedExit);

            Transform myTransform = uiInven.transform.FindChild("Object");
            pageLabel = myTransform.FindChild("Page Label").GetComponent<UILabel>();

            UIEventListener.Get(myTransform.FindChild("Inven Arrow L").gameObject).onClick = new UIEventListener.VoidDelegate(onClickedShopArrowL);
            UIEventListener.Get(myTransform.FindChild("Inven Arrow R").gameObject).onClick = new UIEventListener.VoidDelegate(onClickedShopArrowR);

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

        void onClickedExit(GameObject go)
        {
            UIManagerBase<ArmorShopUIManager>.ShowUI(false);
            SoundManager.Instance.PlayEffect("Effect/UI/button(server)", 0);
        }

        void onClickedShopArrowL(GameObject go)
        {
            // With no delegate assigned, the click is ignored and no sound plays.
            if(onClickedArrowL != null)
            {
                onClickedArrowL(go);
                SoundManager.Instance.PlayEffect("Effect/UI/button(class)", 0);
            }
        }
        void onClickedShopArrowR(GameObject go)
        {
            if (onClickedArrowR != null)
            {
                onClickedArrowR(go);
                SoundManager.Instance.PlayEffect("Effect/UI/button(class)", 0);
            }
        }

    }

}
