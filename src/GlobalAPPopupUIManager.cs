/*
 * Finds the child panel named "UI ACP Use Popup", wraps it in an APWindow and makes it the
 * manager's only registered window. Init then turns touch delay off and shows that window at once,
 * so the popup appears as soon as initialization runs.
 */
using UnityEngine;
using Window.APPopup;

public sealed class GlobalAPPopupUIManager : UIManagerBase<GlobalAPPopupUIManager>
{
	public APWindow m_APWindow;
		
	#region 초기화 및 삭제(시작시, 종료시)
	protected override void Awake()
	{
		base.Awake();
	}
	/// <summary>
	/// 종료 되었을때
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	/// <summary>
	/// 오브젝트 찾기
	/// </summary>
	protected override void FindObject()
	{
		GameObject uiAPCPopupUI = null;

		foreach (var uiPanel in gameObject.GetComponentsInChildren<UIPanel>())
		{
			switch (uiPanel.name)
			{
			case "UI ACP Use Popup":
				uiAPCPopupUI = uiPanel.gameObject;
				break;

			}
		}

		// If no child panel has that name, the APWindow is built from null.
		m_APWindow = new APWindow(uiAPCPopupUI);

		windowList.Clear();
		windowList.Add(m_APWindow);

	}

	/// <summary>
	/// 초기화
	/// </summary>
	protected override void Init()
	{
		isDelayTouch = false;
		base.Init();
		m_APWindow.ShowWindow(true);
	}
	
	/// <summary>
	/// 리소스 날림
	/// </summary>
	protected override void Destroy()
	{
		base.Destroy();
	}
	#endregion
	
	public override void UpdateData()
	{
		base.UpdateData();
	}
}
