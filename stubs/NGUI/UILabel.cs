// Stand-in for NGUI (2.x API): UILabel, a text widget.
// Keeps its text, font, colour and effect; relativeSize is the printed size of the text (wrapped to
// lineWidth and cut to maxLineCount) by UIFont's plain metric. Nothing is drawn.
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Effect
	{
		None,
		Shadow,
		Outline,
	}

	[SerializeField]
	protected UIFont mFont;
	[SerializeField]
	protected string mText = string.Empty;
	[SerializeField]
	protected Effect mEffectStyle = Effect.None;
	[SerializeField]
	protected int mMaxLineCount = 0;
	[SerializeField]
	protected int mLineWidth = 0;

	public virtual string text
	{
		get { return mText; }
		set { mText = value != null ? value : string.Empty; }
	}

	public UIFont font
	{
		get { return mFont; }
		set { mFont = value; }
	}

	public Effect effectStyle
	{
		get { return mEffectStyle; }
		set { mEffectStyle = value; }
	}

	/// <summary>Most lines the label prints (0: any number).</summary>
	public int maxLineCount
	{
		get { return mMaxLineCount; }
		set { mMaxLineCount = Mathf.Max(0, value); }
	}

	/// <summary>Widest line in pixels before the text wraps (0: no wrapping).</summary>
	public int lineWidth
	{
		get { return mLineWidth; }
		set { mLineWidth = Mathf.Max(0, value); }
	}

	/// <summary>The text as printed: wrapped and cut to the line limits.</summary>
	public string processedText
	{
		get
		{
			float size = Mathf.Abs(cachedTransform.localScale.x);
			float width = (mLineWidth > 0 && size > 0f) ? mLineWidth / size : 0f;
			return UIFont.Wrap(mText, width, mMaxLineCount);
		}
	}

	public override Vector2 relativeSize
	{
		get
		{
			Vector2 size = UIFont.Measure(processedText, true);
			if (size.x < 1f)
			{
				size.x = 1f;
			}
			if (size.y < 1f)
			{
				size.y = 1f;
			}
			return size;
		}
	}

	public override void MakePixelPerfect()
	{
		Transform t = cachedTransform;
		Vector3 scale = t.localScale;
		scale.x = Mathf.Round(scale.x);
		scale.y = Mathf.Round(scale.y);
		scale.z = 1f;
		t.localScale = scale;
		base.MakePixelPerfect();
	}
}
