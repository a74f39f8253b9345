/*
 * Turns two tab checkboxes into a mode switch for the dungeon screen. Each tab sets mMode, whose
 * setter calls UpdateData only when the mode changes. Picking the TrialTower mode plays a sound,
 * tears down the dungeon UI and opens the trial tower UI; the Mission mode does nothing.
 */
using UnityEngine;
using TabHelperNamespace;

namespace Window
{
    public class DungeonTabWindow : WindowObject
    {
        public enum E_TabMode
        {
            Mission,
            TrialTower
        }

        /// <summary>
        /// Starts at Mission, the enum's default, so the first click on the Mission tab changes
        /// nothing.
        /// </summary>
        E_TabMode mode;

        E_TabMode mMode
        {
            set
            {
                // Assigning the current mode again is ignored, so clicking the same tab again does
                // not rerun UpdateData.
                if (mode != value)
                {
                    mode = value;
                    UpdateData();
                }
            }
        }

        public DungeonTabWindow(GameObject uiTab)
        {
            UICheckboxAdvanced[] uiCheckBoxes = uiTab.GetComponentsInChildren<UICheckboxAdvanced>();

            foreach (UICheckboxAdvanced ex_checkbox in uiCheckBoxes)
            {
                switch (ex_checkbox.name)
                {
                    case "tab_01":
                        new TabHelperNamespace.TabHelper(ex_checkbox, Constants.Localize.E_LocalizeKey.A885, (go) =>
                        {
                            mMode = E_TabMode.Mission;
                        });
                        break;

                    case "tab_02":
                        new TabHelperNamespace.TabHelper(ex_checkbox, Constants.Localize.E_LocalizeKey.A1291, (go) =>
                        {
                            mMode = E_TabMode.TrialTower;
                        });
                        break;
                }
            }
        }


        public override void ShowWindow(bool show)
        {
            base.ShowWindow(show);
        }

        public override void UpdateData()
        {
            switch (mode)
            {
                case E_TabMode.Mission:
                    break;
                case E_TabMode.TrialTower:
                    SoundManager.Instance.PlayEffect("Effect/UI/button(server)");

                    // DestoryUI runs against DungeonUIManager, and the trial tower screen is
                    // opened from its callback.
                    UIManagerBase<DungeonUIManager>.DestoryUI(() => UIManagerBase<TrialTowerUIManager>.ShowUI(true));

                    break;
            }
        }

        public override void Destroy()
        {
            
        }
    }
}
