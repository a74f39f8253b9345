using UnityEngine;

/// <summary>
/// The game's table: NGUI's UITable (Reposition, repositionNow) that, when CallMethodName is set,
/// sends that message to each of its active rows after every layout and whenever the draggable
/// panel above it finishes a drag (rows use it to start work only once they are shown, e.g.
/// "Download" for their pictures).
/// </summary>
public class UITableAdvanced : UITable
{
	/// <summary>Message sent to every active row after a layout and a drag; none when empty.</summary>
	public string CallMethodName = string.Empty;

	private UIDraggablePanel m_Drag;

	protected override void Start()
	{
		base.Start();

		m_Drag = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
		if (m_Drag != null)
		{
			m_Drag.onDragFinished += onDragFinished;
		}
	}

	void OnDestroy()
	{
		if (m_Drag != null)
		{
			m_Drag.onDragFinished -= onDragFinished;
		}
	}

	public override void Reposition()
	{
		base.Reposition();

		if (mStarted)
		{
			callMethod();
		}
	}

	private void onDragFinished()
	{
		callMethod();
	}

	/// <summary>Sends CallMethodName to every active row.</summary>
	private void callMethod()
	{
		if (string.IsNullOrEmpty(CallMethodName))
		{
			return;
		}
		Transform myTrans = transform;
		for (int i = 0; i < myTrans.childCount; i++)
		{
			GameObject row = myTrans.GetChild(i).gameObject;
			if (row.activeInHierarchy)
			{
				row.SendMessage(CallMethodName, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
