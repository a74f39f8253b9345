using UnityEngine;

namespace TabHelperNamespace
{
	/// <summary>
	/// One tab of a window: a UICheckboxAdvanced in a radio group with its sibling tabs. Its labels
	/// (the normal and the checked one) show the tab's text, and a click on it runs the window's
	/// callback; the checkbox itself takes the click and unchecks the other tabs.
	/// </summary>
	public class TabHelper
	{
		private UICheckboxAdvanced m_Checkbox;

		public TabHelper(UICheckboxAdvanced checkbox, Constants.Localize.E_LocalizeKey textKey, UIEventListener.VoidDelegate onClick)
		{
			m_Checkbox = checkbox;
			if (m_Checkbox == null)
			{
				return;
			}

			// Every label of the tab, hidden ones included.
			string text = NGUILocalization.instance.Get(textKey);
			foreach (UILabel label in m_Checkbox.GetComponentsInChildren<UILabel>(true))
			{
				label.text = text;
			}
			UIEventListener.Get(m_Checkbox.gameObject).onClick = onClick;
		}

		public UICheckboxAdvanced Checkbox
		{
			get { return m_Checkbox; }
		}
	}
}
