/*
 * Holds the mail popup's current tab and switches which windows are visible when it changes. Tab
 * clicks assign mTabMode, whose setter plays a click sound and calls UpdateData only on an actual
 * change. UpdateData shows the mail list window for Cheer, Friend and Present, and the letter box
 * windows for Letter. LetterListWindow reads the mode back through mTabMode, so the mode is
 * already set when its refresh runs.
 */
using System;
using UnityEngine;

namespace Window
{
    public class LetterTabWindow : WindowObject
    {
        #region Nested Type
        public enum E_TabMode
        {
            Cheer,
            Present,
            Friend,
            Letter,
        }
        #endregion

        /// <summary>
        /// Starts as Cheer, the enum's zero value, until init runs. Writing this field directly, as
        /// init does, skips the sound and the window switch.
        /// </summary>
        public E_TabMode tabMode = new E_TabMode();

        GameObject uiTab;

        /// <summary>
        /// tab01 holds the checkbox named tab_02 (Friend) and tab04 the one named tab_04 (Letter);
        /// only these two are kept because init chooses between them.
        /// </summary>
        UICheckboxAdvanced tab01;
        UICheckboxAdvanced tab04;

        public LetterTabWindow(GameObject uiTab)
        {
            this.uiTab = uiTab;

            foreach (var tab in uiTab.GetComponentsInChildren<UICheckboxAdvanced>())
            {
                switch (tab.name)
                {
                    case "tab_01" :
                        // Each tab maps to a mode through its click listener; Label and Label2 get
                        // the same localized text.
                        UIEventListener.Get(tab.gameObject).onClick = delegate(UnityEngine.GameObject go) { mTabMode = E_TabMode.Cheer; };
                        tab.transform.FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A337);
                        tab.transform.FindChild("Label2").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A337);
                        break;
                    case "tab_02" :
                        tab01 = tab;
                        UIEventListener.Get(tab.gameObject).onClick = delegate(UnityEngine.GameObject go) { mTabMode = E_TabMode.Friend; };
                        tab.transform.FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A338);
                        tab.transform.FindChild("Label2").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A338);
                        break;
                    case "tab_03" :
                        UIEventListener.Get(tab.gameObject).onClick = delegate(UnityEngine.GameObject go) { mTabMode = E_TabMode.Present; };
                        tab.transform.FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A339);
                        tab.transform.FindChild("Label2").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A339);
                        break;
                    case "tab_04" :
                        UIEventListener.Get(tab.gameObject).onClick = delegate(UnityEngine.GameObject go) { mTabMode = E_TabMode.Letter; };
                        tab04 = tab;
                        tab.transform.FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A603);
                        tab.transform.FindChild("Label2").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A603);
                        break;
                }
            }
        }

        public E_TabMode mTabMode
        {
            get { return tabMode; }
            set 
            { 
                // Re-selecting the current tab does nothing: no sound and no refresh.
                if (tabMode != value)
                {
                    tabMode = value;
                    SoundManager.Instance.PlayEffect("Effect/UI/button(click)");

                    UpdateData();
                }
            }
        }

        #region override
        public override void Destroy(){}

        public override void ShowWindow(bool show)
        {
            uiTab.SetActive(show);

            if (show)   // 활성화 되는 처음상황에서 초기화
            {
                init();
            }

            base.ShowWindow(show);
        }

        private void init() // 씬에 따라 보일 팝업을 결정하기
        {
            // 친구 리스트를 불러올 수 있으면 메일함 쪽을 표시한다.
            if (UIManagerBase<FriendUIManager>.Instance)
            {
                // startsChecked only marks which checkbox begins selected; the mode itself is set
                // separately just below.
                tab01.startsChecked = false;
                tab04.startsChecked = true;

                // Set through the field, so no sound plays and no windows are switched here.
                tabMode = E_TabMode.Letter;
            }
            else
            {
                tab01.startsChecked = true;
                tab04.startsChecked = false;

                tabMode = E_TabMode.Friend;
            }
        }

        public override void UpdateData()
        {
            // Exactly one side is shown: the list window in Cheer, Friend or Present, the letter
            // box and letter windows in Letter.
            bool isMailBox = tabMode == E_TabMode.Letter;

            // In a non-Letter mode, CustomShowWindow on the list window fetches or renders the
            // list for this mode.
            UIManagerBase<LetterUIManager>.Instance.m_LetterListWindow.CustomShowWindow(!isMailBox);

            UIManagerBase<LetterUIManager>.Instance.m_LetterBoxWindow.CustomShowWindow(isMailBox);
            UIManagerBase<LetterUIManager>.Instance.m_LetterWindow.CustomShowWindow(isMailBox);
        }
        #endregion
    }
}
