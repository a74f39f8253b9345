using UnityEngine;

/// <summary>
/// The game's tween of a tk2d sliced sprite's size (a bar's length): runs the sprite's dimensions
/// from where they are to the given size over the duration, as NGUITweenScale runs a scale.
/// </summary>
public class tk2dSlicedTweenScale : UITweener
{
	public Vector2 from = Vector2.one;
	public Vector2 to = Vector2.one;

	private tk2dSlicedSprite mSprite;

	private tk2dSlicedSprite cachedSprite
	{
		get
		{
			if (mSprite == null)
			{
				mSprite = GetComponent<tk2dSlicedSprite>();
			}
			return mSprite;
		}
	}

	public Vector2 dimensions
	{
		get { return cachedSprite != null ? cachedSprite.dimensions : Vector2.zero; }
		set
		{
			if (cachedSprite != null)
			{
				cachedSprite.dimensions = value;
			}
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		dimensions = new Vector2(from.x + (to.x - from.x) * factor, from.y + (to.y - from.y) * factor);
	}

	/// <summary> Tweens the sprite's dimensions to size over duration seconds. </summary>
	public static tk2dSlicedTweenScale Begin(GameObject go, float duration, Vector2 size)
	{
		tk2dSlicedTweenScale comp = UITweener.Begin<tk2dSlicedTweenScale>(go, duration);
		comp.from = comp.dimensions;
		comp.to = size;

		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
