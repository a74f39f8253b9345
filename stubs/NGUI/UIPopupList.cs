// Stand-in for NGUI (2.x API): UIPopupList, a drop-down list.
// Keeps its items and selection; setting a different selection shows it on textLabel, calls
// onSelectionChange and sends functionName (default "OnSelectionChange") to eventReceiver. A click
// opens the list: a child object "Drop-down List" with one child per item, named and labelled by the
// item, that a click selects. The list closes when the selection moves away; onOpenSelect (a callback
// the game added to its NGUI) hears each open and close.
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : MonoBehaviour
{
	public delegate void OnSelectionChange(string item);
	public delegate void OnOpenSelect(bool isOpen);

	const string ListName = "Drop-down List";

	/// <summary>The popup list whose selection is changing, while its events run.</summary>
	public static UIPopupList current;

	public List<string> items = new List<string>();
	public UILabel textLabel;
	public GameObject eventReceiver;
	public string functionName = "OnSelectionChange";
	public OnSelectionChange onSelectionChange;
	public OnOpenSelect onOpenSelect;

	[SerializeField]
	protected string mSelectedItem;
	protected GameObject mChild;

	public bool isOpen
	{
		get { return mChild != null; }
	}

	public string selection
	{
		get { return mSelectedItem; }
		set
		{
			if (mSelectedItem == value)
			{
				return;
			}
			mSelectedItem = value;
			if (textLabel != null)
			{
				textLabel.text = value;
			}
			UIPopupList previous = current;
			current = this;
			if (onSelectionChange != null)
			{
				onSelectionChange(value);
			}
			GameObject receiver = eventReceiver != null ? eventReceiver : gameObject;
			if (!string.IsNullOrEmpty(functionName))
			{
				receiver.SendMessage(functionName, value, SendMessageOptions.DontRequireReceiver);
			}
			current = previous;
		}
	}

	protected virtual void Start()
	{
		if (string.IsNullOrEmpty(mSelectedItem) && items.Count > 0)
		{
			selection = items[0];
		}
	}

	protected virtual void OnClick()
	{
		if (!enabled || isOpen || items.Count == 0)
		{
			return;
		}
		mChild = NGUITools.AddChild(gameObject);
		mChild.name = ListName;
		for (int i = 0; i < items.Count; i++)
		{
			GameObject go = NGUITools.AddChild(mChild);
			go.name = items[i];
			go.transform.localPosition = new Vector3(0f, -(i + 1) * 30f, 0f);
			UILabel label = go.AddComponent<UILabel>();
			label.text = items[i];
			UIEventListener.Get(go).onClick = OnItemClick;
		}
		UICamera.selectedObject = gameObject;
		if (onOpenSelect != null)
		{
			onOpenSelect(true);
		}
	}

	void OnItemClick(GameObject go)
	{
		string item = go.GetComponent<UILabel>().text;
		Close();
		selection = item;
	}

	protected virtual void OnSelect(bool isSelected)
	{
		if (!isSelected)
		{
			Close();
		}
	}

	/// <summary>Removes the open list, if any.</summary>
	public void Close()
	{
		if (mChild == null)
		{
			return;
		}
		Destroy(mChild);
		mChild = null;
		if (onOpenSelect != null)
		{
			onOpenSelect(false);
		}
	}
}
