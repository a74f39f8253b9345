// Stand-in for NGUI (2.x API): UIInput, a text field. It is selected when
// touched (UICamera sends OnSelect) and takes typed text through OnInput, which UICamera.Type sends:
// '\b' deletes the last character, '\n' or '\r' submits (onSubmit, then functionName, default
// "OnSubmit", sent to eventReceiver) and ends the selection; other characters are added up to maxChars.
// The text shows on the label, or the default text when empty and not selected; a text equal to the
// default text is cleared when the input is selected.
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public delegate void OnSubmit(string inputString);

	/// <summary>The input being submitted, while its events run.</summary>
	public static UIInput current;

	public UILabel label;
	public int maxChars = 0;
	public string caratChar = "|";
	public GameObject eventReceiver;
	public string functionName = "OnSubmit";
	public OnSubmit onSubmit;

	[SerializeField]
	protected string mText = string.Empty;
	[SerializeField]
	protected string mDefaultText = string.Empty;
	protected bool mSelected = false;
	protected bool mLabelFound = false;

	/// <summary>Text shown while the input is empty and not selected.</summary>
	public string defaultText
	{
		get { return mDefaultText; }
		set
		{
			mDefaultText = value != null ? value : string.Empty;
			UpdateLabel();
		}
	}

	public virtual string text
	{
		get { return mText; }
		set
		{
			mText = value != null ? value : string.Empty;
			if (maxChars > 0 && mText.Length > maxChars)
			{
				mText = mText.Substring(0, maxChars);
			}
			UpdateLabel();
		}
	}

	/// <summary>True while the input has the keyboard.</summary>
	public bool selected
	{
		get { return mSelected; }
		set
		{
			if (value)
			{
				UICamera.selectedObject = gameObject;
			}
			else if (UICamera.selectedObject == gameObject)
			{
				UICamera.selectedObject = null;
			}
		}
	}

	protected void FindLabel()
	{
		if (mLabelFound)
		{
			return;
		}
		mLabelFound = true;
		if (label == null)
		{
			UILabel[] labels = GetComponentsInChildren<UILabel>(true);
			if (labels != null && labels.Length > 0)
			{
				label = labels[0];
			}
		}
	}

	protected virtual void Awake()
	{
		FindLabel();
		if (label != null && string.IsNullOrEmpty(mText) && string.IsNullOrEmpty(mDefaultText))
		{
			mDefaultText = label.text;
		}
		UpdateLabel();
	}

	/// <summary>Shows the text on the label (with the caret while selected), or the default text.</summary>
	protected virtual void UpdateLabel()
	{
		FindLabel();
		if (label == null)
		{
			return;
		}
		if (mSelected)
		{
			label.text = mText + caratChar;
		}
		else if (string.IsNullOrEmpty(mText))
		{
			label.text = mDefaultText;
		}
		else
		{
			label.text = mText;
		}
	}

	protected virtual void OnSelect(bool isSelected)
	{
		mSelected = isSelected && enabled;
		// As NGUI does: selected, an input that shows its default text starts empty.
		if (mSelected && mText == mDefaultText)
		{
			mText = string.Empty;
		}
		UpdateLabel();
	}

	protected virtual void OnInput(string input)
	{
		if (!mSelected || !enabled || input == null)
		{
			return;
		}
		for (int i = 0; i < input.Length; i++)
		{
			char c = input[i];
			if (c == '\b')
			{
				if (mText.Length > 0)
				{
					mText = mText.Substring(0, mText.Length - 1);
				}
			}
			else if (c == '\r' || c == '\n')
			{
				UpdateLabel();
				Submit();
				return;
			}
			else if (c >= ' ' && (maxChars <= 0 || mText.Length < maxChars))
			{
				mText += c;
			}
		}
		UpdateLabel();
	}

	/// <summary>Ends the selection and fires onSubmit and the submit message with the text.</summary>
	protected virtual void Submit()
	{
		UIInput previous = current;
		current = this;
		string submitted = mText;
		if (onSubmit != null)
		{
			onSubmit(submitted);
		}
		GameObject receiver = eventReceiver != null ? eventReceiver : gameObject;
		if (!string.IsNullOrEmpty(functionName))
		{
			receiver.SendMessage(functionName, submitted, SendMessageOptions.DontRequireReceiver);
		}
		current = previous;
		selected = false;
	}
}
