/*
 * Shows the recipe category tabs and turns a tab click into a content window mode. The constructor
 * binds checkboxes named "tab_01" to "tab_03" under "Tab Recipe" to the potion, functionality and
 * event modes and fills both of each box's labels; boxes with other names are skipped. Showing the
 * window checks the first collected box and selects the potion mode.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Window
{
    public class UsableShopTabDetailWindow : WindowObject
    {
        List<UICheckboxAdvanced> checkBoxList = new List<UICheckboxAdvanced>(6);
        GameObject uiTabDetail = null;
		
        public UsableShopTabDetailWindow(GameObject uiTabDetail)
        {
            this.uiTabDetail = uiTabDetail;

            // GetComponentsInChildren decides the list order, so index 0 in ShowWindow is the
            // first matching box found.
            var boxes = uiTabDetail.transform.FindChild("Tab Recipe").GetComponentsInChildren<UICheckboxAdvanced>();

            foreach(var box in boxes)
            {
                switch(box.name)
                {
                case "tab_01":
                    checkBoxList.Add(box);

                    UIEventListener.Get(box.gameObject).onClick = delegate(GameObject go) { SetTabMode = UsableShopContentWindow.TabMode.MakingPotion; };
                    box.transform.FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A635);
                    box.transform.FindChild("Label2").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A635);

                    break;
                    
                case "tab_02":
                    checkBoxList.Add(box);

                    UIEventListener.Get(box.gameObject).onClick = delegate(GameObject go) { SetTabMode = UsableShopContentWindow.TabMode.MakingFunctionality; };
                    box.transform.FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A810);
                    box.transform.FindChild("Label2").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A810);

                    break;
                case "tab_03":
                    checkBoxList.Add(box);

                    UIEventListener.Get(box.gameObject).onClick = delegate(GameObject go) { SetTabMode = UsableShopContentWindow.TabMode.MakingEvent; };
                    box.transform.FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A680);
                    box.transform.FindChild("Label2").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A680);
                    break;
                }
            }

        }
		
        /// <summary>
        /// Write-only: each assignment plays the tab sound and sets the content window's mode, even
        /// when the mode is unchanged.
        /// </summary>
        UsableShopContentWindow.TabMode SetTabMode {
            set {
                SoundManager.Instance.PlayEffect("Effect/UI/chat-out", 0);
                UIManagerBase<UsableShopUIManager>.Instance.m_UsableShopContentWindow.Mode = value;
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
            if(show)
            {
                // The first tab is selected on every show, so the previous tab choice is not kept.
                checkBoxList[0].isChecked = true;
                SetTabMode = UsableShopContentWindow.TabMode.MakingPotion;
            }

            uiTabDetail.SetActive(show);

            base.ShowWindow(show);
        }
	}
}
