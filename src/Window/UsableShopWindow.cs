/*
 * Wraps the usable shop's inventory panel: it takes over the shared tab bar's exit button, finds
 * the page label and forwards its arrow clicks to the onClickedArrowL and onClickedArrowR
 * delegates that callers assign.
 */
using static Constants;
using UnityEngine;

namespace Window
{
    public class UsableShopWindow : WindowObject
    {
        GameObject uiInven;

        public UILabel pageLabel;
        
        public UIEventListener.VoidDelegate onClickedArrowL;
        public UIEventListener.VoidDelegate onClickedArrowR;

        public UsableShopWindow(GameObject uiInven)
        {
            this.uiInven = uiInven;

            // Needs UsableShopUIManager.Instance and its tab bar window to exist already; this
            // assignment replaces any earlier exit handler.
            UsableShopUIManager.Instance.m_TabBarWindow.onClickedExit = onClickedExit;

            // Expects an Object child holding Page Label, Inven Arrow L and Inven Arrow R.
            Transform uiObj = uiInven.transform.FindChild("Object");
            pageLabel = uiObj.FindChild("Page Label").GetComponent<UILabel>();
            UIEventListener.Get(uiObj.FindChild("Inven Arrow L").gameObject).onClick = onClickedShopArrowL;
            UIEventListener.Get(uiObj.FindChild("Inven Arrow R").gameObject).onClick = onClickedShopArrowR;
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
            UsableShopUIManager.ShowUI(false);
            SoundManager.Instance.PlayEffect("Effect/UI/button(server)");
        }

        /// <summary>
        /// With no delegate attached, the click does nothing, not even the sound; the right arrow
        /// works the same way.
        /// </summary>
        private void onClickedShopArrowL(GameObject go)
        {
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
