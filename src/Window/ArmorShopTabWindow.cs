/*
 * Builds the armor shop's top-level row, with one checkbox per class plus one for accessories.
 * Each checkbox opens the matching group in ArmorShopDetailTabWindow and puts the content window
 * on that group's first mode. The constructor finds the checkboxes by name, adds click handlers,
 * shifts three of them to the right, hides the archer tab and localizes the labels. It then checks
 * the tab for the player's class. Because the handlers reach both the detail and content windows
 * through ArmorShopUIManager, both must be registered there first.
 */
using UnityEngine;

namespace Window
{
    public class ArmorShopTabWindow : WindowObject
    {
        GameObject uiTabObj;
        /// <summary>
        /// Read only once, at the end of the constructor. The detail window must already be
        /// registered with the manager when this class is built; otherwise this field stays null
        /// and every click handler fails.
        /// </summary>
        ArmorShopDetailTabWindow shopWindow;

        /// <summary>
        /// Each of these is set only when a child with the matching name is found; if that name is
        /// absent, the field stays null.
        /// </summary>
        public UICheckboxAdvanced tabFigCheck;
        public UICheckboxAdvanced tabMagCheck;
        public UICheckboxAdvanced tabThiCheck;
        public UICheckboxAdvanced tabArcherCheck;
        public UICheckboxAdvanced tabAccessoryCheck;

        public ArmorShopTabWindow(GameObject uiTabObj)
        {
            this.uiTabObj = uiTabObj;

            UnityEngine.Vector3 adjecentPos;

            UICheckboxAdvanced[] tabs = uiTabObj.GetComponentsInChildren<UICheckboxAdvanced>();
            // Only active checkboxes are returned, so the archer tab is found here before it is
            // hidden below.
            foreach (UICheckboxAdvanced checkbox in tabs)
            {
                switch (checkbox.name)
                {
                    case "tab_01":
                        {
                            tabFigCheck = checkbox.GetComponent<UICheckboxAdvanced>();
                            // += adds to any onClick handlers already present instead of replacing
                            // them.
                            UIEventListener.Get(checkbox.gameObject).onClick += new UIEventListener.VoidDelegate(onClickedFighter);
                           
                            // Moves the tab 71 units right; for example, a tab at x = -100 ends at
                            // x = -29. The fighter, magician and thief tabs move by the same
                            // amount, while the archer and accessory tabs keep their positions.
                            adjecentPos = checkbox.transform.localPosition;
                            adjecentPos.x += 71f;
                            checkbox.transform.localPosition = adjecentPos;
                            checkbox.transform.FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A69);
                            checkbox.transform.FindChild("Label2").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A69);
                        }
                        break;
                    case "tab_02":
                        {
                            tabMagCheck = checkbox.GetComponent<UICheckboxAdvanced>();
                            UIEventListener.Get(checkbox.gameObject).onClick += new UIEventListener.VoidDelegate(onClickedMagician);

                            adjecentPos = checkbox.transform.localPosition;
                            adjecentPos.x += 71f;
                            checkbox.transform.localPosition = adjecentPos;
                            checkbox.transform.FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A70);
                            checkbox.transform.FindChild("Label2").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A70);
                        }
                        break;
                    case "tab_03":
                        {
                            tabThiCheck = checkbox.GetComponent<UICheckboxAdvanced>();
                            UIEventListener.Get(checkbox.gameObject).onClick += new UIEventListener.VoidDelegate(onClickedThief);

                            adjecentPos = checkbox.transform.localPosition;
                            adjecentPos.x += 71f;
                            checkbox.transform.localPosition = adjecentPos;
                            checkbox.transform.FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A202);
                            checkbox.transform.FindChild("Label2").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A202);
                        }
                        break;
                    case "tab_04":
                        {
                            tabArcherCheck = checkbox.GetComponent<UICheckboxAdvanced>();
                            UIEventListener.Get(checkbox.gameObject).onClick += new UIEventListener.VoidDelegate(onClickedArcher);
                            
                            // The archer tab is wired and localized but deactivated, so the archer
                            // group cannot be opened from this row.
                            checkbox.gameObject.SetActive(false);
                            checkbox.transform.FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A846);
                            checkbox.transform.FindChild("Label2").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A846);
                        }
                        break;
                    case "tab_05":
                        {
                            tabAccessoryCheck = checkbox.GetComponent<UICheckboxAdvanced>();
                            UIEventListener.Get(checkbox.gameObject).onClick += new UIEventListener.VoidDelegate(onClickedAccessory);
                            checkbox.transform.FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A664);
                            checkbox.transform.FindChild("Label2").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A664);
                        }
                        break;
                }
            }

            shopWindow = UIManagerBase<ArmorShopUIManager>.Instance.m_ArmorShopDetailTabWindow;

            // This only highlights the class tab; the detail group for the class is chosen
            // separately by ArmorShopDetailTabWindow's own constructor.
            switch (SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Class)
            {
                case Constants.ChainComboEnum.E_Class.Fighter:
                    tabFigCheck.isChecked = true;
                    break;
                case Constants.ChainComboEnum.E_Class.Magician:
                    tabMagCheck.isChecked = true;
                    break;
                case Constants.ChainComboEnum.E_Class.Thief:
                    tabThiCheck.isChecked = true;
                    break;
                default:
                    // Other classes log an error and leave the checkboxes as the prefab set them.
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
            uiTabObj.SetActive(show);

            base.ShowWindow(show);
        }

        /// <summary>
        /// Each handler first switches the detail group and then sets that group's first mode
        /// directly rather than through SetTabMode, so the click sound here is the only sound
        /// played.
        /// </summary>
        void onClickedFighter(GameObject go)
        {
            shopWindow.setActiveTab(ArmorShopDetailTabWindow.E_TabNum.Fighter);
            UIManagerBase<ArmorShopUIManager>.Instance.m_ArmorShopContentWindow.Mode = ArmorShopContentWindow.TabMode.FighterWeapon1;
            SoundManager.Instance.PlayEffect("Effect/UI/button(click)", 0);
        }
        void onClickedMagician(GameObject go)
        {
            shopWindow.setActiveTab(ArmorShopDetailTabWindow.E_TabNum.Magician);
            UIManagerBase<ArmorShopUIManager>.Instance.m_ArmorShopContentWindow.Mode = ArmorShopContentWindow.TabMode.MagicianWeapon1;
            SoundManager.Instance.PlayEffect("Effect/UI/button(click)", 0);
        }
        void onClickedThief(GameObject go)
        {
            shopWindow.setActiveTab(ArmorShopDetailTabWindow.E_TabNum.Thief);
            UIManagerBase<ArmorShopUIManager>.Instance.m_ArmorShopContentWindow.Mode = ArmorShopContentWindow.TabMode.ThiefWeapon1;
            SoundManager.Instance.PlayEffect("Effect/UI/button(click)", 0);
        }

        void onClickedArcher(GameObject go)
        {
            shopWindow.setActiveTab(ArmorShopDetailTabWindow.E_TabNum.Archer);
            UIManagerBase<ArmorShopUIManager>.Instance.m_ArmorShopContentWindow.Mode = ArmorShopContentWindow.TabMode.ArcherWeapon1;
            SoundManager.Instance.PlayEffect("Effect/UI/button(click)", 0);
        }

        void onClickedAccessory(GameObject go)
        {
            shopWindow.setActiveTab(ArmorShopDetailTabWindow.E_TabNum.Accessory);
            // Accessories open on the ring listing, which matches the accessory group's first tab.
            UIManagerBase<ArmorShopUIManager>.Instance.m_ArmorShopContentWindow.Mode = ArmorShopContentWindow.TabMode.Ring;
            SoundManager.Instance.PlayEffect("Effect/UI/button(click)", 0);
        }
    }

}
