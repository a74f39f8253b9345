using UnityEngine;

/// <summary>
/// The game's checkbox: NGUI's UICheckbox (state, radio group through radioButtonRoot,
/// startsChecked, onStateChange), used for the tabs and toggles of the windows.
/// Tabs are normally built on it by TabHelperNamespace.TabHelper.
/// </summary>
public class UICheckboxAdvanced : UICheckbox
{
}
