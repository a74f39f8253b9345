/*
 * Two-tab header for the trial tower view, with Person and Guild tabs. The constructor finds both
 * buttons under the tab object, sets their localized labels and sends each click to onChangeTab.
 * onChangeTab forwards only a real change of tab, passing the new mode to both the floor window
 * and the floor info window of the trial tower UI manager, so those two windows always get the
 * same mode.
 */
using E_LocalizeKey = Constants.Localize.E_LocalizeKey;
using UnityEngine;

namespace Window
{
    public class TrialTowerTabWindow : WindowObject
    {

        public enum TabMode
        {
            Person,
            Guild
        }

        private GameObject uiTab;

        private ButtonAdvancedHelper btnPerson;
        private ButtonAdvancedHelper btnGuild;

        /// <summary>
        /// Starts at Person, so a first click on Person does nothing and a first click on Guild
        /// switches.
        /// </summary>
        private TabMode mode = TabMode.Person;

        public TrialTowerTabWindow(GameObject uiTab)
        {
            this.uiTab = uiTab;

            var tr = uiTab.transform;
            btnPerson = new ButtonAdvancedHelper(tr.FindChild("Btn Person").gameObject);
            btnGuild = new ButtonAdvancedHelper(tr.FindChild("Btn Guild").gameObject);

            btnPerson.ButtonText = _getText(E_LocalizeKey.A1260);
            btnGuild.ButtonText = _getText(E_LocalizeKey.A1261);

            btnPerson.onClick += delegate(GameObject go)
            {
                onChangeTab(TabMode.Person);
            };

            btnGuild.onClick += delegate(GameObject go)
            {
                onChangeTab(TabMode.Guild);
            };
        }

        public override void ShowWindow(bool show)
        {
            uiTab.SetActive(show);
            base.ShowWindow(show);
        }

        public override void UpdateData()
        {
        }

        public override void Destroy()
        {
        }


        private void onChangeTab(TabMode mode)
        {
            // A click on the tab that is already active is ignored: no sound plays and neither
            // floor window is told to change mode.
            if (this.mode != mode)
            {
                SoundManager.Instance.PlayEffect("Effect/UI/button(server)", 0);
                this.mode = mode;
                var ui = UIManagerBase<TrialTowerUIManager>.Instance;
                ui.m_TrialTowerFloorWindow.ChangeMode(mode);
                ui.m_TrialTowerFloorInfoWindow.ChangeMode(mode);
            }
        }
    }
}
