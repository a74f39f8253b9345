/*
 * Binds the five pet shop tabs to their click handlers and keeps the selected mode. Selecting a
 * tab goes through the mMode setter, which acts only on a change: it plays a click sound and calls
 * UpdateData. UpdateData shows the one operation window for that mode, or none for Shop, and
 * passes the mode on to PetShopContentWindow.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Window
{
    public class PetShopTabWindow : WindowObject
    {
        /// <summary>
        /// Each value is copied from PetShopContentWindow.TabMode, so the cast in UpdateData maps
        /// one to one. A new tab needs an entry in both enums.
        /// </summary>
        private enum E_TabMode
        {
            Shop = (int)PetShopContentWindow.TabMode.Shop,
            Upgrade = (int)PetShopContentWindow.TabMode.Upgrade,
            Compose = (int)PetShopContentWindow.TabMode.Compose,
            SkillChange = (int)PetShopContentWindow.TabMode.SkillChange,
            Growth = (int)PetShopContentWindow.TabMode.Growth,
        }

        private PetShopContentWindow contentWindow { get { return UIManagerBase<PetShopUIManager>.Instance.m_PetShopContentWindow; } }

        private E_TabMode mode;

        /// <summary>
        /// A setter-only property. Clicking the tab that is already selected plays no sound and
        /// changes nothing.
        /// </summary>
        private E_TabMode mMode
        {
            set
            {
                if (mode != value)
                {
                    SoundManager.Instance.PlayEffect("Effect/UI/button(click)");
                    mode = value;
                    UpdateData();
                }
            }
        }

        public PetShopTabWindow(GameObject uiTab)
        {
            // Tabs are matched by object name. Checkboxes not named tab_01 through tab_05 get no
            // handler. The TabHelper objects are not stored here.
            List<UICheckboxAdvanced> tabList = new List<UICheckboxAdvanced>(uiTab.GetComponentsInChildren<UICheckboxAdvanced>());
            foreach (UICheckboxAdvanced item in tabList)
            {
                switch (item.name)
                {
                    case "tab_01":
                        new TabHelperNamespace.TabHelper(item, Constants.Localize.E_LocalizeKey.A952,
                            delegate(GameObject go)
                            {
                                mMode = E_TabMode.Shop;
                            });
                        break;
                    case "tab_02":
                        new TabHelperNamespace.TabHelper(item, Constants.Localize.E_LocalizeKey.A638,
                            delegate(GameObject go)
                            {
                                mMode = E_TabMode.Upgrade;
                            });
                        break;
                    case "tab_03":
                        new TabHelperNamespace.TabHelper(item, Constants.Localize.E_LocalizeKey.A783,
                            delegate(GameObject go)
                            {
                                mMode = E_TabMode.Compose;
                            });
                        break;
                    case "tab_04":
                        new TabHelperNamespace.TabHelper(item, Constants.Localize.E_LocalizeKey.A1032,
                            delegate(GameObject go)
                            {
                                mMode = E_TabMode.SkillChange;
                            });
                        break;
                    case "tab_05":
                        new TabHelperNamespace.TabHelper(item, Constants.Localize.E_LocalizeKey.A1033,
                            delegate(GameObject go)
                            {
                                mMode = E_TabMode.Growth;
                            });
                        break;
                }
            }
            // The mode is set directly rather than through mMode, so construction plays no sound
            // and shows no window.
            mode = E_TabMode.Shop;
        }

        public override void Destroy()
        {

        }

        public override void ShowWindow(bool show)
        {
            base.ShowWindow(show);
        }

        public override void UpdateData()
        {
            // Each operation window is shown only for its own mode, so Shop hides all four.
            UIManagerBase<PetShopUIManager>.Instance.m_PetUpgradeWindow.ShowWindow(mode == E_TabMode.Upgrade);
            UIManagerBase<PetShopUIManager>.Instance.m_PetComposeWindow.ShowWindow(mode == E_TabMode.Compose);
            UIManagerBase<PetShopUIManager>.Instance.m_PetSkillChangeWindow.ShowWindow(mode == E_TabMode.SkillChange);
            UIManagerBase<PetShopUIManager>.Instance.m_PetGrowthWindow.ShowWindow(mode == E_TabMode.Growth);

            // Passes false because the mMode setter has already played the click sound.
            UIManagerBase<PetShopUIManager>.Instance.m_PetShopContentWindow.SetTab((PetShopContentWindow.TabMode)mode, false);
        }
    }
}
