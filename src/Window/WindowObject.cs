/*
 * Common base for the windows that a UI manager shows, hides, refreshes and destroys. ShowWindow
 * tracks visibility, and it refreshes data and localisation only when the window changes from
 * hidden to shown.
 */
using UnityEngine;

namespace Window
{
	public abstract class WindowObject
	{
		bool isShow;

		public bool IsShow
		{
			get { return isShow; }
		}

		public abstract void Destroy();

		public abstract void UpdateData();

		public virtual void ShowWindow(bool show)
		{
			if(show && !isShow)
			{
				isShow = show;
				UpdateData();
				OnLocalize();
			}
			else
			{
				isShow = show;
			}
		}

		protected void _goSetActive(GameObject go, bool isActive)
		{
			if(go)
			{
				if(go.activeSelf == isActive)
					return;

				go.SetActive(isActive);
			}
		}

		protected string _getText(Constants.Localize.E_LocalizeKey key)
		{
			if(NGUILocalization.instance != null)
				return NGUILocalization.instance.Get(key);

			return string.Empty;
		}

		public virtual void OnLocalize()
		{
		}
	}
}
