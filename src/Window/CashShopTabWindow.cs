/*
 * Builds the cash shop's three top tabs and their detail tabs, and maps the selected top tab onto
 * a content tab. The mMode setter reacts only when the top tab changes: it plays a click and calls
 * UpdateData. UpdateData sets the content window's tab without its sound and tells each detail-tab
 * group whether its top tab is current. Detail tabs call the content window's SetTab directly, so
 * that call plays its default sound.
 */
using UnityEngine;
using TabHelperNamespace;
using System.Collections.Generic;
using static Constants.Localize;
using static Constants.ChainComboEnum;

namespace Window
{
    public class CashShopTabWindow : WindowObject
    {
        E_TabMode mode = E_TabMode.Functionality;

        /// <summary>
        /// Only Functionality and Special get detail tabs. VIP has none.
        /// </summary>
        Dictionary<E_TabMode, DetailTabHelper> detailTabDic = new Dictionary<E_TabMode, DetailTabHelper>(2);

        /// <summary>
        /// Looked up at call time. FindObject builds this window before the content window, so the
        /// lambdas below must not capture it at construction.
        /// </summary>
        CashShopContentWindow contentWindow { get { return UIManagerBase<CashShopUIManager>.Instance.m_CashShopContentWindow; } }

        private enum E_TabMode
        {
            Functionality = 0,
            VIP = 1,
            Special = 2,
        }

        private E_TabMode mMode
        {
            set
            {
                // Because mode starts as Functionality, clicking the first tab before any other
                // tab does nothing.
                if (mode != value)
                {
                    SoundManager.Instance.PlayEffect("Effect/UI/button(click)", 0);
                    this.mode = value;
                    UpdateData();
                }
            }
        }

        #region [기능,VIP,제작 버튼 생성]
        public CashShopTabWindow(GameObject uiTab, GameObject uiTabDetail)
        {
            // Each top checkbox is matched by name. Any other name is ignored.
            foreach (UICheckboxAdvanced uiCheck in uiTab.GetComponentsInChildren<UICheckboxAdvanced>())
            {
                switch(uiCheck.name)
                {
                    case "tab_01":
                        new TabHelper(uiCheck, E_LocalizeKey.A810, (GameObject go) => { mMode = E_TabMode.Functionality; });
                        break;
                        
                    case "tab_02":
                        new TabHelper(uiCheck, E_LocalizeKey.A619, (GameObject go) => { mMode = E_TabMode.VIP; });
                        break;

                    case "tab_03":
                        new TabHelper(uiCheck, E_LocalizeKey.A676, (GameObject go) => { mMode = E_TabMode.Special; });
                        break;
                }
            }
        #endregion

            #region [기능 버튼 생성]
            Transform t = uiTabDetail.transform;

            // Both named children must exist under the detail panel, or reading .gameObject
            // throws.
            detailTabDic.Add(E_TabMode.Functionality, new DetailTabHelper(t.FindChild("Tab UsableItem").gameObject));
            detailTabDic.Add(E_TabMode.Special, new DetailTabHelper(t.FindChild("Tab Job").gameObject));  
            detailTabDic[E_TabMode.Functionality].SetCheckBox("tab_01", E_LocalizeKey.A616, (GameObject go) => { contentWindow.SetTab(CashShopContentWindow.TabMode.Usable); });
            detailTabDic[E_TabMode.Functionality].SetCheckBox("tab_02", E_LocalizeKey.A617, (GameObject go) => { contentWindow.SetTab(CashShopContentWindow.TabMode.Package); });  
            #endregion
            
            #region [제작 클래스별 제작 버튼 생성]
            detailTabDic[E_TabMode.Special].SetCheckBoxWithJob("tab_01", E_LocalizeKey.A69, E_Class.Fighter, (GameObject go) => { contentWindow.SetTab(CashShopContentWindow.TabMode.Fighter); });
            detailTabDic[E_TabMode.Special].SetCheckBoxWithJob("tab_02", E_LocalizeKey.A70, E_Class.Magician, (GameObject go) => { contentWindow.SetTab(CashShopContentWindow.TabMode.Magician); });
            detailTabDic[E_TabMode.Special].SetCheckBoxWithJob("tab_03", E_LocalizeKey.A202, E_Class.Thief, (GameObject go) => { contentWindow.SetTab(CashShopContentWindow.TabMode.Thief); });
            // Only three job tabs are used, and the fourth is hidden.
            detailTabDic[E_TabMode.Special].HideCheckBox("tab_04");
            #endregion

            // No UpdateData runs here. The content tab is first set by the content window's own
            // ShowWindow.
            this.mode = E_TabMode.Functionality;
        }

        public override void Destroy() {}

        public override void ShowWindow(bool show)
        {
            base.ShowWindow(show);
        }

        public override void UpdateData()
        {
            switch (mode)
            {
                case E_TabMode.Functionality:
                    UIManagerBase<CashShopUIManager>.Instance.m_CashShopContentWindow.SetTab(CashShopContentWindow.TabMode.Usable, false);
                    break;

                case E_TabMode.VIP:
                    UIManagerBase<CashShopUIManager>.Instance.m_CashShopContentWindow.SetTab(CashShopContentWindow.TabMode.VIPPackage, false);
                    break;
                case E_TabMode.Special:
                    // Special opens the content tab for the player's class. A class not listed
                    // leaves the content tab unchanged.
                    switch (SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Class)
                    {
                        case E_Class.Fighter:
                            UIManagerBase<CashShopUIManager>.Instance.m_CashShopContentWindow.SetTab(CashShopContentWindow.TabMode.Fighter, false);
                            break;

                        case E_Class.Magician:
                            UIManagerBase<CashShopUIManager>.Instance.m_CashShopContentWindow.SetTab(CashShopContentWindow.TabMode.Magician, false);
                            break;

                        case E_Class.Thief:
                            UIManagerBase<CashShopUIManager>.Instance.m_CashShopContentWindow.SetTab(CashShopContentWindow.TabMode.Thief, false);
                            break;
                    }
                    break;
            }

            // Each detail group is told whether it belongs to the current mode. In VIP mode every
            // group gets false.
            foreach (KeyValuePair<E_TabMode, DetailTabHelper> pair in detailTabDic)
            {
                pair.Value.Update(pair.Key == mode);
            }
        }
    }
}
