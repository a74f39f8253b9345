using UnityEngine;

/// <summary>
/// The game's text field: NGUI's UIInput (text, maxChars, caratChar, onSubmit) with
/// - DefaultText: the hint shown while the field is empty and not being typed in;
/// - onCancel: called with the text when typing ends without a submit (the keyboard closed);
/// - onTextCountUpdate: called with the number of characters whenever it changes.
/// </summary>
public class UIInputAdvanced : UIInput
{
	public delegate void OnCancel(string inputString);
	public delegate void OnTextCountUpdate(int textCount);

	public OnCancel onCancel;
	public OnTextCountUpdate onTextCountUpdate;

	private bool m_Submitted = false;
	private int m_LastCount = -1;

	public string DefaultText
	{
		get { return defaultText; }
		set { defaultText = value; }
	}

	public override string text
	{
		get { return base.text; }
		set
		{
			base.text = value;
			updateTextCount();
		}
	}

	protected override void OnSelect(bool isSelected)
	{
		bool wasSelected = mSelected;

		if (isSelected)
		{
			m_Submitted = false;
		}
		base.OnSelect(isSelected);

		if (wasSelected && !mSelected && !m_Submitted && onCancel != null)
		{
			onCancel(mText);
		}
	}

	protected override void OnInput(string input)
	{
		base.OnInput(input);
		updateTextCount();
	}

	protected override void Submit()
	{
		m_Submitted = true;
		base.Submit();
	}

	private void updateTextCount()
	{
		int count = mText.Length;
		if (count != m_LastCount)
		{
			m_LastCount = count;
			if (onTextCountUpdate != null)
			{
				onTextCountUpdate(count);
			}
		}
	}
}
