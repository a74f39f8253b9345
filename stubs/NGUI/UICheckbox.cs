// Stand-in for NGUI (2.x API): UICheckbox, a toggle that a click flips.
// Checkboxes under the same radioButtonRoot form a radio group: checking one unchecks the others, and
// one cannot be unchecked by hand unless optionCanBeNone. A change calls onStateChange and sends
// functionName (default "OnActivate") with the new state to eventReceiver (default: its own object).
using UnityEngine;

public class UICheckbox : MonoBehaviour
{
	public delegate void OnStateChange(bool state);

	/// <summary>The checkbox whose state is changing, while its events run.</summary>
	public static UICheckbox current;

	public UISprite checkSprite;
	public bool startsChecked = true;
	public Transform radioButtonRoot;
	public bool optionCanBeNone = false;
	public GameObject eventReceiver;
	public string functionName = "OnActivate";
	public OnStateChange onStateChange;

	protected bool mChecked = true;
	protected bool mStarted = false;

	public virtual bool isChecked
	{
		get { return mStarted ? mChecked : startsChecked; }
		set
		{
			if (radioButtonRoot == null || value || optionCanBeNone || !mStarted)
			{
				Set(value);
			}
		}
	}

	protected virtual void Awake()
	{
		if (checkSprite != null)
		{
			checkSprite.alpha = startsChecked ? 1f : 0f;
		}
	}

	protected virtual void Start()
	{
		if (eventReceiver == null)
		{
			eventReceiver = gameObject;
		}
		mChecked = !startsChecked;
		mStarted = true;
		Set(startsChecked);
	}

	protected virtual void OnClick()
	{
		if (enabled)
		{
			isChecked = !isChecked;
		}
	}

	/// <summary>Sets the state; once started, a change unchecks the rest of the radio group and fires the events.</summary>
	protected virtual void Set(bool state)
	{
		if (!mStarted)
		{
			mChecked = state;
			startsChecked = state;
			if (checkSprite != null)
			{
				checkSprite.alpha = state ? 1f : 0f;
			}
			return;
		}
		if (mChecked == state)
		{
			return;
		}
		if (radioButtonRoot != null && state)
		{
			UICheckbox[] group = radioButtonRoot.GetComponentsInChildren<UICheckbox>(true);
			foreach (UICheckbox other in group)
			{
				if (other != this && other.radioButtonRoot == radioButtonRoot)
				{
					other.Set(false);
				}
			}
		}
		mChecked = state;
		if (checkSprite != null)
		{
			checkSprite.alpha = state ? 1f : 0f;
		}
		UICheckbox previous = current;
		current = this;
		if (onStateChange != null)
		{
			onStateChange(mChecked);
		}
		GameObject receiver = eventReceiver != null ? eventReceiver : gameObject;
		if (!string.IsNullOrEmpty(functionName))
		{
			receiver.SendMessage(functionName, mChecked, SendMessageOptions.DontRequireReceiver);
		}
		current = previous;
	}
}
