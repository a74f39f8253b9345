/*
 * Builds the achievement window from a UI object. The constructor finds the title and progress
 * labels by name and registers each "Tab" child whose name parses as an integer. It takes the
 * lowest such number as the starting category and hands the list's UITable and draggable panel, or
 * camera, to a DraggableBarHelper. UpdateData fills that helper with the current category's list
 * and writes the finished count over the list's size. A tab click switches the category and calls
 * UpdateData again.
 */
using System.Collections.Generic;
using DraggableHelperNamespace;
using UnityEngine;

namespace Window
{
	/// <summary>
	/// The achievement list. The tabs under "Tab" are named by category number (the first digit of
	/// an achievement id); the list shows that category's achievements as AchievementDataManager orders
	/// them (rewards waiting first, then those in progress, then those done), and "Label Progress"
	/// counts the category's rewarded achievements.
	/// </summary>
	public class AchievementWindow : WindowObject
	{
		private GameObject uiBase;
		private UILabel labelTitle;
		private UILabel labelProgress;
		private DraggableBarHelper barHelper;
		private List<GameObject> tabList = new List<GameObject>();

		private Constants.AchievementEnum.E_Category category;

		public AchievementWindow(GameObject uiBase)
		{
			this.uiBase = uiBase;
			Transform tf_Base = uiBase.transform;

			labelTitle = findLabel(tf_Base, "Label Title");
			labelProgress = findLabel(tf_Base, "Label Progress");

			// Starts at int.MaxValue so any parsed tab is lower. If no tab parses, or there is no
			// "Tab" child, category 1 is used. For example, tabs "3", "1", "2" give category 1,
			// and tabs "2", "4" give 2.
			int firstCategory = int.MaxValue;
			Transform tabTF = tf_Base.FindChild("Tab");
			if (tabTF != null)
			{
				foreach (Transform child in tabTF)
				{
					int number;
					// Children whose names aren't integers are skipped and get no click handler.
					if (!int.TryParse(child.name, out number))
						continue;

					tabList.Add(child.gameObject);
					UIEventListener.Get(child.gameObject).onClick = onClickedTab;
					if (number < firstCategory)
						firstCategory = number;
				}
			}
			category = (Constants.AchievementEnum.E_Category)(firstCategory == int.MaxValue ? 1 : firstCategory);

			UITable table = uiBase.GetComponentInChildren<UITable>();
			UIDraggablePanel panel = uiBase.GetComponentInChildren<UIDraggablePanel>();
			// The helper is built on the panel when one exists, otherwise on a UIDraggableCamera
			// found under the same root.
			if (panel != null)
			{
				barHelper = new DraggableBarHelper(table, panel, AchievementUIManager.PrefabBarPath);
			}
			else
			{
				barHelper = new DraggableBarHelper(table, uiBase.GetComponentInChildren<UIDraggableCamera>(), AchievementUIManager.PrefabBarPath);
			}
		}

		public Constants.AchievementEnum.E_Category Category
		{
			get { return category; }
		}

		public override void Destroy()
		{
		}

		public override void ShowWindow(bool show)
		{
			_goSetActive(uiBase, show);
			base.ShowWindow(show);
		}

		public override void UpdateData()
		{
			// With no achievement data the list is emptied and the progress label keeps its old
			// text.
			if (AchievementDataManager.Instance == null || AchievementDataManager.Instance.AchieveDataDic == null)
			{
				barHelper.SetData<AchievementData>(null);
				return;
			}

			List<AchievementData> list = AchievementDataManager.Instance.GetAchievementDataList(category);
			barHelper.SetData<AchievementData>(list);

			if (labelProgress != null)
			{
				int finished = 0;
				foreach (AchievementData data in list)
				{
					if (data.ReceiveType == AchieveInfo.E_Mode.Finished)
						finished++;
				}
				// For example, 3 finished achievements in a list of 10 gives "3 / 10".
				labelProgress.text = finished + " / " + list.Count;
			}
		}

		public override void OnLocalize()
		{
			if (labelTitle != null)
				labelTitle.text = _getText(Constants.Localize.E_LocalizeKey.A493);
		}

		private void onClickedTab(GameObject go)
		{
			int number;
			if (!int.TryParse(go.name, out number))
				return;

			SoundManager.Instance.PlayEffect("Effect/UI/button(click)", 0f);
			// The tab's number is cast straight to the category enum, so a tab named "2" selects
			// category 2.
			category = (Constants.AchievementEnum.E_Category)number;
			UpdateData();
		}

		private static UILabel findLabel(Transform tf_Base, string name)
		{
			// Inactive labels are searched too. The first label with a matching name wins, and
			// null is returned if none matches.
			foreach (UILabel label in tf_Base.GetComponentsInChildren<UILabel>(true))
			{
				if (label.name == name)
					return label;
			}
			return null;
		}
	}
}
