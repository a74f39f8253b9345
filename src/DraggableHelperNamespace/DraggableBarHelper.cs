using System.Collections.Generic;
using UnityEngine;

namespace DraggableHelperNamespace
{
	/// <summary>
	/// A scrolled list of bars: each bar is made from a prefab (a BaseDraggableBar on its root) under
	/// a table that a draggable panel or a draggable camera scrolls. SetData gives one bar to each
	/// element of the list (making bars as needed and hiding the rest), lays the table out and puts
	/// the view back at the top.
	/// </summary>
	public class DraggableBarHelper
	{
		private UITable m_Table;
		private UIDraggablePanel m_Panel;
		private UIDraggableCamera m_Camera;
		private Vector3 m_CameraStart;

		private string m_PrefabPath;
		private GameObject m_Prefab;

		private bool m_PlayLabelAnimation;
		private bool m_MarkOddRows;

		private List<BaseDraggableBar> m_Bars = new List<BaseDraggableBar>();

		/// <param name="playLabelAnimation">each bar filled plays its label animation and is lined up with the first bar</param>
		/// <param name="markOddRows">tells each bar whether it is an odd row (1st, 3rd, ...), for alternating looks</param>
		public DraggableBarHelper(UITable table, UIDraggablePanel panel, string prefabPath, bool playLabelAnimation = false, bool markOddRows = false)
		{
			m_Table = table;
			m_Panel = panel;
			m_PrefabPath = prefabPath;
			m_PlayLabelAnimation = playLabelAnimation;
			m_MarkOddRows = markOddRows;
		}

		public DraggableBarHelper(UITable table, UIDraggableCamera camera, string prefabPath, bool playLabelAnimation = false, bool markOddRows = false)
		{
			m_Table = table;
			m_Camera = camera;
			if (m_Camera != null)
			{
				m_CameraStart = m_Camera.transform.localPosition;
			}
			m_PrefabPath = prefabPath;
			m_PlayLabelAnimation = playLabelAnimation;
			m_MarkOddRows = markOddRows;
		}

		/// <summary>Shows the list with flag 0, lays the table out and resets the view.</summary>
		public void SetData<T>(IList<T> list)
		{
			SetData<T>(list, 0, true, false, true);
		}

		/// <summary>
		/// Gives the bars the list's elements (bar.SetData(element, flag)) and hides the bars left over.
		/// </summary>
		/// <param name="flag">passed to each bar (e.g. the window's mode)</param>
		/// <param name="reposition">lay the table out again</param>
		/// <param name="reverse">fill the bars from the end of the list</param>
		/// <param name="resetPosition">scroll the view back to the top</param>
		public void SetData<T>(IList<T> list, int flag, bool reposition, bool reverse, bool resetPosition)
		{
			int count = list != null ? list.Count : 0;
			int shown = 0;

			for (int i = 0; i < count; i++)
			{
				BaseDraggableBar bar = getBar(i);
				if (bar == null)
				{
					break;
				}
				if (m_MarkOddRows)
				{
					bar.SetOddNumber(i % 2 == 0);
				}
				bar.SetData<T>(list[reverse ? count - 1 - i : i], flag);
				shown++;
			}
			for (int i = shown; i < m_Bars.Count; i++)
			{
				if (m_Bars[i] != null)
				{
					m_Bars[i].HideBar();
				}
			}

			if (reposition && m_Table != null)
			{
				m_Table.Reposition();
			}
			if (m_PlayLabelAnimation && shown > 0)
			{
				Vector3 line = m_Bars[0].DefaultPosition;
				for (int i = 0; i < shown; i++)
				{
					m_Bars[i].PlayLabelAnimation(line);
				}
			}
			if (resetPosition)
			{
				resetView();
			}
		}

		/// <summary>Scrolls the view back to the start of the list.</summary>
		private void resetView()
		{
			if (m_Panel != null)
			{
				m_Panel.ResetPosition();
			}
			else if (m_Camera != null)
			{
				m_Camera.transform.localPosition = m_CameraStart;
			}
		}

		/// <summary>The index-th bar, made from the prefab under the table when there are fewer.</summary>
		private BaseDraggableBar getBar(int index)
		{
			if (index < m_Bars.Count)
			{
				return m_Bars[index];
			}
			if (m_Table == null)
			{
				Debug.LogError("DraggableBarHelper: no table for " + m_PrefabPath);
				return null;
			}
			if (m_Prefab == null)
			{
				m_Prefab = Resources.Load<GameObject>(m_PrefabPath);
				if (m_Prefab == null)
				{
					Debug.LogError("DraggableBarHelper: no prefab at " + m_PrefabPath);
					return null;
				}
			}

			Transform parent = m_Table.transform;
			GameObject go = (GameObject)Object.Instantiate(m_Prefab);
			go.name = index.ToString("0000");
			go.layer = parent.gameObject.layer;
			Transform t = go.transform;
			t.parent = parent;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			if (!go.activeSelf)
			{
				// The bar finds its parts when it is first set up, which needs it active.
				go.SetActive(true);
			}

			BaseDraggableBar bar = go.GetComponent<BaseDraggableBar>();
			if (bar == null)
			{
				bar = go.GetComponentInChildren<BaseDraggableBar>();
			}
			if (bar == null)
			{
				Debug.LogError("DraggableBarHelper: the prefab " + m_PrefabPath + " has no bar component");
				Object.Destroy(go);
				return null;
			}
			bar.FirstInit();
			m_Bars.Add(bar);
			return bar;
		}
	}
}
