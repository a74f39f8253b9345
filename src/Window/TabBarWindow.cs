/*
 * Wraps the tab bar object. The constructor picks four labels by name, and the onClickedExit
 * setter binds a handler to the "Exit" child. ShowWindow toggles the object itself before the base
 * call, and OnLocalize fills the static texts.
 */
using UnityEngine;

namespace Window
{
public class TabBarWindow : WindowObject {
    private GameObject uiObject;
    private UIEventListener.VoidDelegate m_onClickedExit;

    private UILabel labelLevel;
    private UILabel labelBuyCash;
    private UILabel labelBuyGold;
    private UILabel labelTitleLevel;

    public TabBarWindow(GameObject uiTabBar) {
        uiObject = uiTabBar;

        foreach (var label in uiTabBar.GetComponentsInChildren<UILabel>()) {
            switch (label.name) {
            case "Level Label":
                labelLevel = label;
                break;
            case "BuyCash Label":
                labelBuyCash = label;
                break;
            case "BuyGold Label":
                labelBuyGold = label;
                break;
            case "Level Static Label":
                labelTitleLevel = label;
                break;
            }
        }
    }

    public UIEventListener.VoidDelegate onClickedExit {
        get {
            return m_onClickedExit;
        }
        // A null value is stored, but any handler already bound to "Exit" stays in place.
        set {
            m_onClickedExit = value;
            if (m_onClickedExit != null) {
                UIEventListener.Get(uiObject.transform.FindChild("Exit").gameObject).onClick = m_onClickedExit;
            }
        }
    }


    public override void Destroy() {
    }

    public override void ShowWindow(bool show) {
        uiObject.SetActive(show);

        base.ShowWindow(show);
    }

    /// <summary>
    /// Shows the larger of the saved player level and the experience window's virtual level. For
    /// example, saved 10 and virtual 12 show 12, while saved 15 and virtual 12 show 15.
    /// </summary>
    public override void UpdateData() {
        
        int characterLevel = SaveDataManager.Instance.m_PlayerLevel;

        int compareLevel = UIManagerBase<BattleUIManager>.Instance.m_BattleExpWindow.VirtualLevel;

        if (characterLevel > compareLevel)
            compareLevel = characterLevel;

        labelLevel.text = compareLevel.ToString();
    }

    public override void OnLocalize()
    {
        if (labelBuyCash != null) labelBuyCash.text = LanguageUtil.ToText(Constants.Localize.E_LocalizeKey.A494);
        if (labelBuyGold != null) labelBuyGold.text = LanguageUtil.ToText(Constants.Localize.E_LocalizeKey.A495);
        if(labelTitleLevel != null) labelTitleLevel.text = LanguageUtil.ToText(Constants.Localize.E_LocalizeKey.A148);
    }
}
}
