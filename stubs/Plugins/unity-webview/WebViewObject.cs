// Stand-in for unity-webview (WebViewObject): a web view that shows nothing. It keeps what is set on
// it (the page, its history, visibility, margins, the scripts to run) and, in the frame after a page
// is loaded (LoadURL, back, forward, refresh), reports that page's URL through the message callback
// given to Init. SetVisibility answers through the visibility callback at once.
using System;
using System.Collections.Generic;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	private Action<string> m_Callback;
	private Action<bool> m_VisibilityCallback;
	private readonly List<string> m_History = new List<string>();
	private readonly List<string> m_Scripts = new List<string>();
	private int m_HistoryIndex = -1;
	private bool m_IsLoadPending;
	private readonly int[] m_Margins = new int[4];

	public void Init(Action<string> cb, Action<bool> visibilityCallback)
	{
		m_Callback = cb;
		m_VisibilityCallback = visibilityCallback;
	}

	public void LoadURL(string url)
	{
		// A new page drops the pages that ControlBack had stepped over.
		if (m_HistoryIndex + 1 < m_History.Count)
		{
			m_History.RemoveRange(m_HistoryIndex + 1, m_History.Count - m_HistoryIndex - 1);
		}
		m_History.Add(url);
		m_HistoryIndex = m_History.Count - 1;
		m_IsLoadPending = true;
	}

	/// <summary>
	/// The script is kept; nothing runs it.
	/// </summary>
	public void EvaluateJS(string js)
	{
		m_Scripts.Add(js);
	}

	public void SetVisibility(bool v)
	{
		if (m_VisibilityCallback != null)
		{
			m_VisibilityCallback(v);
		}
	}

	public void SetMargins(int left, int top, int right, int bottom)
	{
		m_Margins[0] = left;
		m_Margins[1] = top;
		m_Margins[2] = right;
		m_Margins[3] = bottom;
	}

	public void ControlBack()
	{
		if (m_HistoryIndex > 0)
		{
			m_HistoryIndex--;
			m_IsLoadPending = true;
		}
	}

	public void ControlForward()
	{
		if (m_HistoryIndex + 1 < m_History.Count)
		{
			m_HistoryIndex++;
			m_IsLoadPending = true;
		}
	}

	public void ControlRefresh()
	{
		if (m_HistoryIndex >= 0)
		{
			m_IsLoadPending = true;
		}
	}

	private void Update()
	{
		if (!m_IsLoadPending)
		{
			return;
		}
		m_IsLoadPending = false;
		if (m_Callback != null)
		{
			m_Callback(m_History[m_HistoryIndex]);
		}
	}
}
