/*
 * Runs the top-level inventory tabs: bag, cash and pet. The constructor creates a TabHelper for
 * each named checkbox, with a localized key and a click callback that sets mMode. The setter plays
 * a sound and calls UpdateData only when the mode actually changes. UpdateData shows the bag or
 * costume equip panel, then either moves the content window to Bag or Costume, or opens the pet
 * detail window, which selects MyPet itself.
 */
using static Constants.Localize;
using TabHelperNamespace;
using UnityEngine;

namespace Window
{
    public class InventoryTabWindow : WindowObject
    {
        private GameObject uiTabObj;

        /// <summary>
        /// Defaults to Bag, the first enum value, so a first click on the bag tab changes nothing.
        /// </summary>
        private TabMode mode;

        public InventoryTabWindow(GameObject uiTabObj)
        {
            this.uiTabObj = uiTabObj;
            foreach (UICheckboxAdvanced uICheckboxAdvanced in uiTabObj.GetComponentsInChildren<UICheckboxAdvanced>()) {
                switch (uICheckboxAdvanced.name) {
                case "tabBag":
                    new TabHelper(uICheckboxAdvanced, E_LocalizeKey.A568, delegate(GameObject go) {
                        this.mMode = InventoryTabWindow.TabMode.Bag;
                    });
                    break;
                case "tabCash":
                    new TabHelper(uICheckboxAdvanced, E_LocalizeKey.A569, delegate(GameObject go) {
                        this.mMode = InventoryTabWindow.TabMode.Costume;
                    });
                    break;
                case "tabPet":
                    new TabHelper(uICheckboxAdvanced, E_LocalizeKey.A952, delegate(GameObject go) {
                        this.mMode = InventoryTabWindow.TabMode.Pet;
                    });
                    break;
                }
            }
        }

        /// <summary>
        /// Fetched from the manager on each access instead of being cached.
        /// </summary>
        private InventoryContentWindow contentWindow
        {
            get
            {
                return UIManagerBase<InventoryUIManager>.Instance.m_InventoryContentWindw;
            }
        }

        private InventoryTabWindow.TabMode mMode
        {
            set
            {
                if (this.mode != value) {
                    SoundManager.Instance.PlayEffect("Effect/UI/button(click)");
                    this.mode = value;
                    UpdateData();
                }
            }
        }

        public override void Destroy()
        {

        }

        public override void ShowWindow(bool show)
        {
            this.uiTabObj.SetActive(show);
            base.ShowWindow(show);
        }

        public override void UpdateData()
        {
            // In Pet mode both equip panels are hidden.
            UIManagerBase<InventoryUIManager>.Instance.m_BagInvenWindow.ShowWindow(mode == InventoryTabWindow.TabMode.Bag);
            UIManagerBase<InventoryUIManager>.Instance.m_CostumeInvenWindow.ShowWindow(mode == InventoryTabWindow.TabMode.Costume);
            switch (mode) {
            case InventoryTabWindow.TabMode.Bag:
                this.contentWindow.SetTab(InventoryContentWindow.TabMode.Bag, true);
                UIManagerBase<InventoryUIManager>.Instance.m_InventoryTabDetailWindow.ShowWindow(false);
                break;
            case InventoryTabWindow.TabMode.Costume:
                this.contentWindow.SetTab(InventoryContentWindow.TabMode.Costume, true);
                UIManagerBase<InventoryUIManager>.Instance.m_InventoryTabDetailWindow.ShowWindow(false);
                break;
            // The content window's mode is left to InventoryTabDetailWindow.ShowWindow(true),
            // which sets it to MyPet.
            case InventoryTabWindow.TabMode.Pet:
                UIManagerBase<InventoryUIManager>.Instance.m_InventoryTabDetailWindow.ShowWindow(true);
                break;
            }
        }

        /// <summary>
        /// Separate from InventoryContentWindow.TabMode; Pet here covers both MyPet and PetLibrary
        /// there.
        /// </summary>
        private enum TabMode
        {
            Bag,
            Costume,
            Pet
        }
    }
}
