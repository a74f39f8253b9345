/*
 * Shows a single party result window. FindObject finds the child panel named "UI Result Popup",
 * wraps it in a PartyScoreWindow and makes it the only entry in windowList. Init then shows that
 * window.
 */
using UnityEngine;
using Window;

public sealed class PartyScoreUIManager : UIManagerBase<PartyScoreUIManager>
{
	#region member
	PartyScoreWindow		m_partyScoreWindow;
	#endregion

	// property
	public PartyScoreWindow mPartyScoreWindow { get {return m_partyScoreWindow;} }

	// protected ---------
	protected override void Awake()
	{
		base.Awake();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy ();
	}

	protected override void Init()
	{
		base.Init ();
		m_partyScoreWindow.ShowWindow(true);
	}

	protected override void Destroy()
	{
		base.Destroy ();
	}
	// ------------------

	//---------------------------------------------------------------------------------------------
	//	virtual methods
	//---------------------------------------------------------------------------------------------
	protected override void FindObject()
	{
		GameObject winResult = null;
		
		UIPanel[] panels = gameObject.GetComponentsInChildren<UIPanel>();
		foreach (var panel in panels)
		{
			switch (panel.name)
			{
				case "UI Result Popup":
					winResult = panel.gameObject;
					break;
				default:
					break;
			}
		}
		
		// If no panel has that name, winResult stays null and the window is built with null.
		m_partyScoreWindow = new PartyScoreWindow(winResult);

		windowList.Clear();
		windowList.Add(m_partyScoreWindow);
	}

	public override void UpdateData()
	{
		base.UpdateData();
	}
}
