/*
 * Wraps the shop inventory root: it shows or hides that object, hides the whole shop UI from the
 * tab bar's exit button, and forwards the page arrow clicks to delegates that other code assigns,
 * playing a click sound only when a delegate is set.
 */
namespace Window
{
    using static Constants;
    using System;
    using UnityEngine;
    using InvenEnum = Constants.InvenEnum;

    public class WeaponShopWindow : WindowObject
    {
        private GameObject uiInven;

        /// <summary>
        /// Public so that code paging through items can write the page text.
        /// </summary>
        public UILabel pageLabel;
        public UIEventListener.VoidDelegate onClickedArrowL;
        public UIEventListener.VoidDelegate onClickedArrowR;

        public WeaponShopWindow(GameObject uiInven)
        {
            this.uiInven = uiInven;

            // Registers the exit handler on the shared tab bar when this window is constructed.
            UIManagerBase<WeaponShopUIManager>.Instance.m_TabBarWindow.onClickedExit = onClickedExit;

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
            this.uiInven.SetActive(show);
            base.ShowWindow(show);
        }


        private void onClickedExit(GameObject go)
        {
            UIManagerBase<WeaponShopUIManager>.ShowUI(false);

            SoundManager.Instance.PlayEffect("Effect/UI/button(server)", 0f);
        }

        private void onClickedShopArrowL(GameObject go)
        {
            // With no delegate assigned the arrow does nothing, not even the sound.
            if (onClickedArrowL != null)
            {
                onClickedArrowL(go);

                SoundManager.Instance.PlayEffect("Effect/UI/button(class)", 0f);
            }
        }


        private void onClickedShopArrowR(GameObject go)
        {
            if (onClickedArrowR != null)
            {
                onClickedArrowR(go);
                
                SoundManager.Instance.PlayEffect("Effect/UI/button(class)", 0f);
            }
        }
    }
}
