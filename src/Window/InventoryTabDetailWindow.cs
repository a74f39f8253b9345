/*
 * Handles the pet sub-tabs of the inventory. The constructor finds "tab_01" and "tab_02" under the
 * "Tab Pet" child and sets both of their label texts. It wires their clicks to switch the content
 * window to MyPet or PetLibrary through the write-only SetTabMode. Showing the window checks the
 * first registered tab and selects MyPet.
 */
using System.Collections.Generic;
using static Constants.Localize;
using UnityEngine;

namespace Window
{
    public class InventoryTabDetailWindow : WindowObject
    {
        private GameObject uiTabDetail;
        /// <summary>
        /// Filled in the order the tabs are found, so index 0 is whichever matched tab comes first.
        /// </summary>
        private System.Collections.Generic.List<UICheckboxAdvanced> checkBoxList = new System.Collections.Generic.List<UICheckboxAdvanced>(6);

        public InventoryTabDetailWindow(GameObject uiTabDetail)
        {
            this.uiTabDetail = uiTabDetail;
            foreach (UICheckboxAdvanced uICheckboxAdvanced in uiTabDetail.transform.FindChild("Tab Pet").GetComponentsInChildren<UICheckboxAdvanced>()) {
                switch (uICheckboxAdvanced.name) {
                case "tab_01":
                    checkBoxList.Add(uICheckboxAdvanced);
                    UIEventListener.Get(uICheckboxAdvanced.gameObject).onClick = delegate(GameObject go) {
                        this.SetTabMode = InventoryContentWindow.TabMode.MyPet;
                    };
                    uICheckboxAdvanced.transform.FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(E_LocalizeKey.A953);
                    uICheckboxAdvanced.transform.FindChild("Label2").GetComponent<UILabel>().text = NGUILocalization.instance.Get(E_LocalizeKey.A953);
                    break;
                case "tab_02":
                    checkBoxList.Add(uICheckboxAdvanced);
                    UIEventListener.Get(uICheckboxAdvanced.gameObject).onClick = delegate(GameObject go) {
                        this.SetTabMode = InventoryContentWindow.TabMode.PetLibrary;
                    };
                    uICheckboxAdvanced.transform.FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(E_LocalizeKey.A954);
                    uICheckboxAdvanced.transform.FindChild("Label2").GetComponent<UILabel>().text = NGUILocalization.instance.Get(E_LocalizeKey.A954);
                    break;
                }
            }
        }

        /// <summary>
        /// Forwards to the content window's SetTab with sound, which does nothing if that mode is
        /// already active.
        /// </summary>
        private InventoryContentWindow.TabMode SetTabMode
        {
            set
            {
                UIManagerBase<InventoryUIManager>.Instance.m_InventoryContentWindw.SetTab(value, true);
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
            if (show) {
                // This needs at least one tab to have been found, or indexing checkBoxList[0]
                // throws.
                this.checkBoxList[0].isChecked = true;
                this.SetTabMode = InventoryContentWindow.TabMode.MyPet;
            }
            this.uiTabDetail.SetActive(show);
            base.ShowWindow(show);
        }
    }
}
