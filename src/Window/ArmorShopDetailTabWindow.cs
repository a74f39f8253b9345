/*
 * Builds the second-level shop tabs. There are five tab groups, one per E_TabNum value, and each
 * holds checkboxes that switch the shared content window to a weapon, armor or accessory listing.
 * The constructor looks up the groups under the given root and wires each checkbox's click to the
 * setter-only SetTabMode. It also fills each checkbox's two labels from localization and stores
 * every group's tab_01 checkbox. setActiveTab shows one group, hides the rest and checks that
 * group's first tab. The constructor calls it once for the player's class, and ArmorShopTabWindow
 * calls it when a top-level tab is clicked.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Window
{
    public class ArmorShopDetailTabWindow : WindowObject
    {
        /// <summary>
        /// The values double as indexes into listGoTab and listCheckBox, so their order must match
        /// the order in which the constructor adds the groups.
        /// </summary>
        public enum E_TabNum
        {
            Fighter = 0,
            Magician,
            Thief,
            Archer,
            Accessory,
        }

        /// <summary>
        /// Tab group roots, filled in E_TabNum order by the constructor.
        /// </summary>
        List<GameObject> listGoTab = new List<GameObject>();
        /// <summary>
        /// Holds the tab_01 checkbox of each group, added in the order the groups are scanned.
        /// Entry i belongs to group i only if every group has exactly one active tab_01 child; a
        /// group without one shifts all later entries down by one.
        /// </summary>
        List<UICheckboxAdvanced> listCheckBox = new List<UICheckboxAdvanced>(4);
        GameObject uiTabDetail;
        /// <summary>
        /// Every detail-tab click goes through this setter. It plays the tab sound and then pushes
        /// the chosen mode into the content window held by ArmorShopUIManager, which must already
        /// exist when a click arrives.
        /// </summary>
        ArmorShopContentWindow.TabMode SetTabMode
        {
            set
            {
                SoundManager.Instance.PlayEffect("Effect/UI/chat-out", 0);
                UIManagerBase<ArmorShopUIManager>.Instance.m_ArmorShopContentWindow.Mode = value;
            }
        }

        public ArmorShopDetailTabWindow(GameObject uiTabDetail)
        {
            // Kept so ShowWindow can show or hide the whole tab area at once.
            this.uiTabDetail = uiTabDetail;

            // The exact match against "English" decides whether the fighter weapon labels are
            // rescaled below; any other language string leaves them at prefab scale.
            bool isEngMode = (NonCreateSingleton<OptionManager>.Instance.Language.Equals("English") == true) ? true : false;

            Transform myTransform = uiTabDetail.transform;
            // FindChild returns null for a missing child, so a renamed or absent tab group makes
            // the .gameObject access throw and stops construction before any handlers are wired.
            listGoTab.Add(myTransform.FindChild("Tab Fighter").gameObject);
            listGoTab.Add(myTransform.FindChild("Tab Magician").gameObject);
            listGoTab.Add(myTransform.FindChild("Tab Thief").gameObject);
            listGoTab.Add(myTransform.FindChild("Tab Archer").gameObject);            
            listGoTab.Add(myTransform.FindChild("Tab Acc").gameObject);

            //파이터 탭 버튼들
            UICheckboxAdvanced[] tabsgo = listGoTab[0].GetComponentsInChildren<UICheckboxAdvanced>();
            // GetComponentsInChildren without arguments skips inactive objects, so a group that is
            // inactive at this point yields no checkboxes and gets no handlers. The groups are
            // hidden only later, by setActiveTab at the end of the constructor.
            foreach (UICheckboxAdvanced checkbox in tabsgo) 
            {
                // Checkboxes are recognised only by their object name; any child named outside
                // these cases is left unwired and unlabelled.
                switch(checkbox.name)
                {
                    case "tab_01":
                        {
                            listCheckBox.Add(checkbox);
                            // Assigning onClick with = replaces any handler already on this
                            // object, unlike the += used by ArmorShopTabWindow. Each lambda
                            // captures a fixed mode, so a tab always sends the same mode.
                            UIEventListener.Get(checkbox.gameObject).onClick = (go => { SetTabMode = ArmorShopContentWindow.TabMode.FighterWeapon1; });

                            // Label and Label2 receive the same localized text, so both children
                            // must exist under every wired tab here or FindChild yields null and
                            // the GetComponent call throws.
                            checkbox.transform.FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A485);
                            checkbox.transform.FindChild("Label2").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A485);

                            // In English only the two fighter weapon tabs get this rescale; every
                            // other label in every group keeps its prefab scale.
                            if(isEngMode == true)
                            {
                                checkbox.transform.FindChild("Label").localScale = new Vector3(12f, 12f, 1f);
                                checkbox.transform.FindChild("Label2").localScale = new Vector3(12f, 12f, 1f);
                            }
                        }
                        break;
                    case "tab_02":
                        {
                            // Tabs other than tab_01 are wired but not stored, so setActiveTab can
                            // only ever select a group's first tab.
                            UIEventListener.Get(checkbox.gameObject).onClick = (go => { SetTabMode = ArmorShopContentWindow.TabMode.FighterWeapon2; });
                            checkbox.transform.FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A486);
                            checkbox.transform.FindChild("Label2").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A486);

                            if (isEngMode == true)
                            {
                                checkbox.transform.FindChild("Label").localScale = new Vector3(12f, 12f, 1f);
                                checkbox.transform.FindChild("Label2").localScale = new Vector3(12f, 12f, 1f);
                            }
                        }
                        break;
                    case "tab_03":
                        {
                            // The fighter group has two armor tabs, while the magician and thief
                            // groups have one each.
                            UIEventListener.Get(checkbox.gameObject).onClick = (go => { SetTabMode = ArmorShopContentWindow.TabMode.FighterArmor1; });
                            checkbox.transform.FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A614);
                            checkbox.transform.FindChild("Label2").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A614);
                        }
                        break;
                    case "tab_04":
                        {
                            UIEventListener.Get(checkbox.gameObject).onClick = (go => { SetTabMode = ArmorShopContentWindow.TabMode.FighterArmor2; });
                            checkbox.transform.FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A615);
                            checkbox.transform.FindChild("Label2").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A615);
                        }
                        break;
                }
            }

            //매지션 탭 버튼들
            tabsgo = listGoTab[1].GetComponentsInChildren<UICheckboxAdvanced>();
            foreach (UICheckboxAdvanced checkbox in tabsgo)
            {
                switch (checkbox.name)
                {
                    case "tab_01":
                        {
                            listCheckBox.Add(checkbox);
                            UIEventListener.Get(checkbox.gameObject).onClick = (go => { SetTabMode = ArmorShopContentWindow.TabMode.MagicianWeapon1; });

                            checkbox.transform.FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A487);
                            checkbox.transform.FindChild("Label2").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A487);
                        }
                        break;
                    case "tab_02":
                        {
                            UIEventListener.Get(checkbox.gameObject).onClick = (go => { SetTabMode = ArmorShopContentWindow.TabMode.MagicianWeapon2; });
                            checkbox.transform.FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A488);
                            checkbox.transform.FindChild("Label2").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A488);
                        }
                        break;
                    case "tab_03":
                        {
                            UIEventListener.Get(checkbox.gameObject).onClick = (go => { SetTabMode = ArmorShopContentWindow.TabMode.MagicianArmor; });
                            // The fighter, magician and thief tab_03 labels all use the same key,
                            // A614.
                            checkbox.transform.FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A614);
                            checkbox.transform.FindChild("Label2").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A614);
                        }
                        break;
                }
            }

            //시프 탭 버튼들
            tabsgo = listGoTab[2].GetComponentsInChildren<UICheckboxAdvanced>();
            foreach (UICheckboxAdvanced checkbox in tabsgo)
            {
                switch (checkbox.name)
                {
                    case "tab_01":
                        {
                            listCheckBox.Add(checkbox);
                            UIEventListener.Get(checkbox.gameObject).onClick = (go => { SetTabMode = ArmorShopContentWindow.TabMode.ThiefWeapon1; });
                            checkbox.transform.FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A489);
                            checkbox.transform.FindChild("Label2").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A489);
                        }
                        break;
                    case "tab_02":
                        {
                            UIEventListener.Get(checkbox.gameObject).onClick = (go => { SetTabMode = ArmorShopContentWindow.TabMode.ThiefWeapon2; });
                            checkbox.transform.FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A490);
                            checkbox.transform.FindChild("Label2").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A490);
                        }
                        break;
                    case "tab_03":
                        {
                            UIEventListener.Get(checkbox.gameObject).onClick = (go => { SetTabMode = ArmorShopContentWindow.TabMode.ThiefArmor; });
                            checkbox.transform.FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A614);
                            checkbox.transform.FindChild("Label2").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A614);

                        }
                        break;
                }
            }

            //아쳐 탭 버튼들
            tabsgo = listGoTab[3].GetComponentsInChildren<UICheckboxAdvanced>();
            foreach (UICheckboxAdvanced checkbox in tabsgo)
            {
                switch (checkbox.name)
                {
                    // The archer tabs are wired to modes, but their labels are not set here, so
                    // they show whatever text the prefab holds.
                    case "tab_01":
                        {
                            listCheckBox.Add(checkbox);
                            UIEventListener.Get(checkbox.gameObject).onClick = (go => { SetTabMode = ArmorShopContentWindow.TabMode.ArcherWeapon1; });
                        }
                        break;
                    case "tab_02":
                        {
                            UIEventListener.Get(checkbox.gameObject).onClick = (go => { SetTabMode = ArmorShopContentWindow.TabMode.ArcherWeapon2; });
                            
                        }
                        break;
                    case "tab_03":
                        {
                            UIEventListener.Get(checkbox.gameObject).onClick = (go => { SetTabMode = ArmorShopContentWindow.TabMode.ArcherArmor; });
                        }
                        break;
                }
            }

            //악세사리 탭버튼들
            tabsgo = listGoTab[4].GetComponentsInChildren<UICheckboxAdvanced>();
            foreach (UICheckboxAdvanced checkbox in tabsgo)
            {
                // The accessory group handles only tab_01 (ring) and tab_02 (earring); any further
                // tab under it is ignored.
                switch (checkbox.name)
                {
                    case "tab_01":
                        {
                            listCheckBox.Add(checkbox);
                            UIEventListener.Get(checkbox.gameObject).onClick = (go => { SetTabMode = ArmorShopContentWindow.TabMode.Ring; });
                            checkbox.transform.FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A612);
                            checkbox.transform.FindChild("Label2").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A612);
                        }
                        break;
                    case "tab_02":
                        {
                            UIEventListener.Get(checkbox.gameObject).onClick = (go => { SetTabMode = ArmorShopContentWindow.TabMode.Earring; });
                            checkbox.transform.FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A613);
                            checkbox.transform.FindChild("Label2").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A613);
                        }
                        break;
                }
            }

            // Only three classes pick an initial group. Any other class logs an error, and
            // setActiveTab is never called, so all five groups keep their prefab visibility and no
            // tab is checked from here.
            switch (SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Class)
            {
                case Constants.ChainComboEnum.E_Class.Fighter:
                    setActiveTab(E_TabNum.Fighter);
                    break;
                case Constants.ChainComboEnum.E_Class.Magician:
                    setActiveTab(E_TabNum.Magician);
                    break;
                case Constants.ChainComboEnum.E_Class.Thief:
                    setActiveTab(E_TabNum.Thief);
                    break;
                default:
                    Constants.LogError("정의되지 않은 직업입니다.");
                    break;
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
            // Toggles the whole tab root before WindowObject.ShowWindow runs.
            uiTabDetail.SetActive(show);

            base.ShowWindow(show);
        }

        /// <summary>
        /// Example: Magician (1) with five groups passes the bound check, so listGoTab[1] is
        /// activated and 0, 2, 3 and 4 are deactivated, then listCheckBox[1] is checked.
        /// </summary>
        public void setActiveTab(E_TabNum index)
        {            
            // An index at or beyond the group count leaves every group's visibility unchanged.
            if(listGoTab.Count > (int)index)
            {
                for (int i = 0; i < listGoTab.Count; ++i)
                {
                    if ((int)index == i)
                    { listGoTab[i].SetActive(true); }
                    else
                    { listGoTab[i].SetActive(false); }
                }
            }

            // Callers such as ArmorShopTabWindow set the content mode themselves right after this
            // call.
            listCheckBox[(int)index].isChecked = true;
        }
    }
}
