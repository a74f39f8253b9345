using UnityEngine;

/// <summary>
/// Scale tween (NGUI's TweenScale under the game's name): runs the object's local scale from
/// "from" to "to" over the tween's duration, then calls onFinished.
/// </summary>
public class NGUITweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	private Transform mTrans;

	private Transform cachedTransform
	{
		get
		{
			if (mTrans == null)
			{
				mTrans = transform;
			}
			return mTrans;
		}
	}

	public Vector3 scale
	{
		get { return cachedTransform.localScale; }
		set { cachedTransform.localScale = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		scale = from * (1f - factor) + to * factor;
	}

	/// <summary>Tweens the object's scale from where it is now to scale over duration seconds.</summary>
	public static NGUITweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		NGUITweenScale comp = UITweener.Begin<NGUITweenScale>(go, duration);
		comp.from = comp.scale;
		comp.to = scale;

		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
