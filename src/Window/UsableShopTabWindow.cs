/*
 * Wires the usable shop's tab strip. The constructor finds UICheckboxAdvanced children named
 * tab_01 to tab_05, gives each a mode handler followed by a shared sound handler, and writes one
 * localized caption to both of its labels. Each mode handler goes through
 * UsableShopUIManager.Instance to set the content window's TabMode, show or hide the making, tab
 * detail and disassemble windows, and report an entry type to MultiTownManager. The shared handler
 * then plays a click and refreshes the content window under the new mode.
 */
using System.Collections.Generic;
using UnityEngine;
using static Constants;

namespace Window
{
    public class UsableShopTabWindow : WindowObject
    {
        /// <summary>
        /// Root object that ShowWindow toggles.
        /// </summary>
        GameObject uiTabObj;

        /// <summary>
        /// Holds the matched tabs in the order they are found, not by tab number; it can grow past
        /// its initial capacity of 3.
        /// </summary>
        List<UICheckboxAdvanced> checkBoxList = new List<UICheckboxAdvanced>(3);

        public UsableShopTabWindow(GameObject uiTabObj)
        {
            this.uiTabObj = uiTabObj;
            // Checkboxes with any other name get no handler and no caption.
            UICheckboxAdvanced[] uiCheckBoxArrAdvanced = uiTabObj.GetComponentsInChildren<UICheckboxAdvanced>();

            foreach (UICheckboxAdvanced uiCheckBoxAdvanced in uiCheckBoxArrAdvanced)
            {
                switch (uiCheckBoxAdvanced.name)
                {
                    case "tab_01":
                        checkBoxList.Add(uiCheckBoxAdvanced);
                        // onClick is assigned with = first, which replaces any earlier handler,
                        // and the sound handler is added after it. Delegates run in the order
                        // added, so the mode is set before onClickedSoundTab refreshes the content
                        // window.
                        UIEventListener.Get(uiCheckBoxAdvanced.gameObject).onClick = onClickedPotion;
                        UIEventListener.Get(uiCheckBoxAdvanced.gameObject).onClick += onClickedSoundTab;
                        // Both labels receive the same localized text; each tab expects children
                        // named Label and Label2.
                        uiCheckBoxAdvanced.transform.FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A635);
                        uiCheckBoxAdvanced.transform.FindChild("Label2").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A635);
                        break;
                    case "tab_02":
                        checkBoxList.Add(uiCheckBoxAdvanced);
                        UIEventListener.Get(uiCheckBoxAdvanced.gameObject).onClick = onClickedFood;
                        UIEventListener.Get(uiCheckBoxAdvanced.gameObject).onClick += onClickedSoundTab;
                        uiCheckBoxAdvanced.transform.FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A636);
                        uiCheckBoxAdvanced.transform.FindChild("Label2").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A636);
                        break;
                    case "tab_03":
                        checkBoxList.Add(uiCheckBoxAdvanced);
                        UIEventListener.Get(uiCheckBoxAdvanced.gameObject).onClick = onClickedMaking;
                        UIEventListener.Get(uiCheckBoxAdvanced.gameObject).onClick += onClickedSoundTab;
                        uiCheckBoxAdvanced.transform.FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A637);
                        uiCheckBoxAdvanced.transform.FindChild("Label2").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A637);
                        break;
                    case "tab_04":
                        checkBoxList.Add(uiCheckBoxAdvanced);
                        UIEventListener.Get(uiCheckBoxAdvanced.gameObject).onClick = onClickedDisassemble;
                        UIEventListener.Get(uiCheckBoxAdvanced.gameObject).onClick += onClickedSoundTab;
                        uiCheckBoxAdvanced.transform.FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A803);
                        uiCheckBoxAdvanced.transform.FindChild("Label2").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A803);
                        break;
                    case "tab_05":
                        checkBoxList.Add(uiCheckBoxAdvanced);
                        UIEventListener.Get(uiCheckBoxAdvanced.gameObject).onClick = onClickedIngredient;
                        UIEventListener.Get(uiCheckBoxAdvanced.gameObject).onClick += onClickedSoundTab;
                        uiCheckBoxAdvanced.transform.FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A764);
                        uiCheckBoxAdvanced.transform.FindChild("Label2").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A764);
                        break;
                }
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
            // Toggles the tab root, then lets base.ShowWindow run.
            uiTabObj.SetActive(show);
            base.ShowWindow(show);
        }

        /// <summary>
        /// Runs after the tab's mode handler, so UpdateData sees the new TabMode.
        /// </summary>
        private void onClickedSoundTab(GameObject go)
        {
            SoundManager.Instance.PlayEffect("Effect/UI/button(click)", 0);
            UsableShopUIManager.Instance.m_UsableShopContentWindow.UpdateData();
        }

        /// <summary>
        /// The potion, food and ingredient handlers differ only in the mode they set: each closes
        /// making and tab detail when making is open, always closes disassemble, and reports
        /// ENTERTYPE_USABLESHOP.
        /// </summary>
        private void onClickedPotion(GameObject go)
        {
            UsableShopUIManager.Instance.m_UsableShopContentWindow.Mode = UsableShopContentWindow.TabMode.Potion;
            // Tab detail is hidden only inside this check, so if it is open while making is
            // closed, it stays open.
            if (UsableShopUIManager.Instance.m_UsableShopMakingWindow.IsShow)
            {
                UsableShopUIManager.Instance.m_UsableShopMakingWindow.ShowWindow(false);
                UsableShopUIManager.Instance.m_UsableShopTabDetailWindow.ShowWindow(false);
            }
            UsableShopUIManager.Instance.m_DisassembleWindow.ShowWindow(false);
            MultiTownManager.Instance.SendCharacterEnterTypeInfo(MultiTownManager.eEnterType.ENTERTYPE_USABLESHOP);
        }

        private void onClickedFood(GameObject go)
        {
            UsableShopUIManager.Instance.m_UsableShopContentWindow.Mode = UsableShopContentWindow.TabMode.Food;
            if (UsableShopUIManager.Instance.m_UsableShopMakingWindow.IsShow)
            {
                UsableShopUIManager.Instance.m_UsableShopMakingWindow.ShowWindow(false);
                UsableShopUIManager.Instance.m_UsableShopTabDetailWindow.ShowWindow(false);
            }
            UsableShopUIManager.Instance.m_DisassembleWindow.ShowWindow(false);
            MultiTownManager.Instance.SendCharacterEnterTypeInfo(MultiTownManager.eEnterType.ENTERTYPE_USABLESHOP);
        }

        private void onClickedIngredient(GameObject go)
        {
            UsableShopUIManager.Instance.m_UsableShopContentWindow.Mode = UsableShopContentWindow.TabMode.Ingredient;
            if (UsableShopUIManager.Instance.m_UsableShopMakingWindow.IsShow)
            {
                UsableShopUIManager.Instance.m_UsableShopMakingWindow.ShowWindow(false);
                UsableShopUIManager.Instance.m_UsableShopTabDetailWindow.ShowWindow(false);
            }
            UsableShopUIManager.Instance.m_DisassembleWindow.ShowWindow(false);
            MultiTownManager.Instance.SendCharacterEnterTypeInfo(MultiTownManager.eEnterType.ENTERTYPE_USABLESHOP);
        }

        /// <summary>
        /// Opens tab detail and making without checking whether they are already shown, closes
        /// disassemble, reports ENTERTYPE_MAKING and asks for the RecipeMake tutorial.
        /// </summary>
        private void onClickedMaking(GameObject go)
        {
            UsableShopUIManager.Instance.m_UsableShopContentWindow.Mode = UsableShopContentWindow.TabMode.MakingFood;
            UsableShopUIManager.Instance.m_UsableShopTabDetailWindow.ShowWindow(true);
            UsableShopUIManager.Instance.m_UsableShopMakingWindow.ShowWindow(true);
            UsableShopUIManager.Instance.m_DisassembleWindow.ShowWindow(false);
            MultiTownManager.Instance.SendCharacterEnterTypeInfo(MultiTownManager.eEnterType.ENTERTYPE_MAKING);
            TutorialManager.Instance.ShowTutorial(TutorialEnum.RecipeMake);
        }

        /// <summary>
        /// Closes making and tab detail if making is open, then opens the disassemble window,
        /// reports ENTERTYPE_DISASSEMBLE and asks for the TutorialDismantle tutorial.
        /// </summary>
        private void onClickedDisassemble(GameObject go)
        {
            UsableShopUIManager.Instance.m_UsableShopContentWindow.Mode = UsableShopContentWindow.TabMode.Disassemble;
            if (UsableShopUIManager.Instance.m_UsableShopMakingWindow.IsShow)
            {
                UsableShopUIManager.Instance.m_UsableShopMakingWindow.ShowWindow(false);
                UsableShopUIManager.Instance.m_UsableShopTabDetailWindow.ShowWindow(false);
            }
            UsableShopUIManager.Instance.m_DisassembleWindow.ShowWindow(true);
            MultiTownManager.Instance.SendCharacterEnterTypeInfo(MultiTownManager.eEnterType.ENTERTYPE_DISASSEMBLE);
            TutorialManager.Instance.ShowTutorial(TutorialEnum.TutorialDismantle);
        }
    }
}
