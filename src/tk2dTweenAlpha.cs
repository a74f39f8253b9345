using UnityEngine;

/// <summary>
/// The game's fade of a tk2d sprite: runs the sprite's alpha from where it is to the given value
/// over the duration, as NGUI's tweens run a widget.
/// </summary>
public class tk2dTweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	private tk2dBaseSprite mSprite;

	public float alpha
	{
		get
		{
			if (mSprite == null)
			{
				mSprite = GetComponent<tk2dBaseSprite>();
			}
			return mSprite != null ? mSprite.color.a : 1f;
		}
		set
		{
			if (mSprite == null)
			{
				mSprite = GetComponent<tk2dBaseSprite>();
			}
			if (mSprite != null)
			{
				Color c = mSprite.color;
				c.a = value;
				mSprite.color = c;
			}
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		alpha = from + (to - from) * factor;
	}

	/// <summary> Fades the sprite to alpha over duration seconds. </summary>
	public static tk2dTweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		tk2dTweenAlpha comp = UITweener.Begin<tk2dTweenAlpha>(go, duration);
		comp.from = comp.alpha;
		comp.to = alpha;

		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
