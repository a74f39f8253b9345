using System.Collections.Generic;
using E_Class = Constants.ChainComboEnum.E_Class;
using UnityEngine;

namespace TabHelperNamespace
{
	/// <summary>
	/// A row of sub-tabs (checkboxes found by name under one object) shown with one mode of a
	/// window. Update(true) shows the row and checks its first tab - or, among tabs given a job,
	/// the one of the player's class; Update(false) hides it.
	/// </summary>
	public class DetailTabHelper
	{
		private class Tab
		{
			public TabHelper Helper;
			public bool HasJob;
			public E_Class Job;
		}

		private GameObject m_GameObject;
		private List<Tab> m_Tabs = new List<Tab>();

		public DetailTabHelper(GameObject go)
		{
			m_GameObject = go;
		}

		/// <summary>Makes the named checkbox a tab with the key's text and the click callback.</summary>
		public void SetCheckBox(string name, Constants.Localize.E_LocalizeKey textKey, UIEventListener.VoidDelegate onClick)
		{
			addTab(name, textKey, onClick, false, default(E_Class));
		}

		/// <summary>As SetCheckBox, for the tab of one job: it is the tab shown first to a player of that class.</summary>
		public void SetCheckBoxWithJob(string name, Constants.Localize.E_LocalizeKey textKey, E_Class job, UIEventListener.VoidDelegate onClick)
		{
			addTab(name, textKey, onClick, true, job);
		}

		/// <summary>Hides the named checkbox.</summary>
		public void HideCheckBox(string name)
		{
			UICheckboxAdvanced checkbox = findCheckbox(name);
			if (checkbox != null && checkbox.gameObject.activeSelf)
			{
				checkbox.gameObject.SetActive(false);
			}
		}

		/// <summary>Shows (and resets to its first tab) or hides the row.</summary>
		public void Update(bool show)
		{
			if (m_GameObject == null)
			{
				return;
			}
			if (m_GameObject.activeSelf != show)
			{
				m_GameObject.SetActive(show);
			}
			if (show)
			{
				Tab first = firstTab();
				if (first != null)
				{
					// Checking the first tab unchecks the rest of its radio group; tabs not started
					// yet only take their starting state.
					first.Helper.Checkbox.isChecked = true;
					foreach (Tab tab in m_Tabs)
					{
						if (tab != first && tab.Helper.Checkbox != null)
						{
							tab.Helper.Checkbox.isChecked = false;
						}
					}
				}
			}
		}

		private void addTab(string name, Constants.Localize.E_LocalizeKey textKey, UIEventListener.VoidDelegate onClick, bool hasJob, E_Class job)
		{
			UICheckboxAdvanced checkbox = findCheckbox(name);
			if (checkbox == null)
			{
				return;
			}
			Tab tab = new Tab();
			tab.Helper = new TabHelper(checkbox, textKey, onClick);
			tab.HasJob = hasJob;
			tab.Job = job;
			m_Tabs.Add(tab);
		}

		private UICheckboxAdvanced findCheckbox(string name)
		{
			if (m_GameObject == null)
			{
				return null;
			}
			foreach (UICheckboxAdvanced checkbox in m_GameObject.GetComponentsInChildren<UICheckboxAdvanced>(true))
			{
				if (checkbox.name == name)
				{
					return checkbox;
				}
			}
			return null;
		}

		/// <summary>The tab of the player's class if there is one, else the first tab that is shown.</summary>
		private Tab firstTab()
		{
			bool hasClass = false;
			E_Class playerClass = default(E_Class);
			if (SaveDataManager.Instance != null && SaveDataManager.Instance.m_PlayerData != null)
			{
				playerClass = SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Class;
				hasClass = true;
			}

			Tab first = null;
			foreach (Tab tab in m_Tabs)
			{
				if (tab.Helper.Checkbox == null || !tab.Helper.Checkbox.gameObject.activeSelf)
				{
					continue;
				}
				if (hasClass && tab.HasJob && tab.Job == playerClass)
				{
					return tab;
				}
				if (first == null)
				{
					first = tab;
				}
			}
			return first;
		}
	}
}
