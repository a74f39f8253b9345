// Stand-in for NGUI (2.x API): UITweener, the base of NGUI's tweens.
// A tween runs its factor from 0 to 1 over duration seconds (after delay), unscaled time if
// ignoreTimeScale, eased by method, once, looping or ping-ponging; a subclass applies the factor in
// OnUpdate. When a Once tween ends it disables itself, calls onFinished and sends callWhenFinished to
// eventReceiver. Begin<T> starts (or restarts) a tween of type T on an object.
using System;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method
	{
		Linear,
		EaseIn,
		EaseOut,
		EaseInOut,
	}

	public enum Style
	{
		Once,
		Loop,
		PingPong,
	}

	public delegate void OnFinished(UITweener tween);

	/// <summary>The tween that is finishing, while its events run.</summary>
	public static UITweener current;

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public bool ignoreTimeScale = true;
	public float delay = 0f;
	public float duration = 1f;
	public GameObject eventReceiver;
	public string callWhenFinished;
	public OnFinished onFinished;

	protected bool mStarted = false;
	protected float mStartTime = 0f;
	protected float mDuration = 0f;
	protected float mAmountPerDelta = 1f;
	protected float mFactor = 0f;

	/// <summary>Change of the factor per second, negative when playing backwards.</summary>
	public float amountPerDelta
	{
		get
		{
			if (mDuration != duration)
			{
				mDuration = duration;
				float amount = duration > 0f ? 1f / duration : 1000f;
				mAmountPerDelta = mAmountPerDelta < 0f ? -amount : amount;
			}
			return mAmountPerDelta;
		}
	}

	protected virtual void Start()
	{
		Update();
	}

	protected virtual void Update()
	{
		float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		float time = ignoreTimeScale ? Time.unscaledTime : Time.time;
		if (!mStarted)
		{
			mStarted = true;
			mStartTime = time + delay;
			delta = 0f;
		}
		if (time < mStartTime)
		{
			return;
		}
		mFactor += amountPerDelta * delta;
		if (style == Style.Loop)
		{
			if (mFactor > 1f)
			{
				mFactor -= (float)Math.Floor(mFactor);
			}
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f)
			{
				mFactor = 1f - (mFactor - (float)Math.Floor(mFactor));
				mAmountPerDelta = -mAmountPerDelta;
			}
			else if (mFactor < 0f)
			{
				mFactor = -mFactor;
				mFactor -= (float)Math.Floor(mFactor);
				mAmountPerDelta = -mAmountPerDelta;
			}
		}
		if (style == Style.Once && (mFactor > 1f || mFactor < 0f))
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			enabled = false;
			UITweener previous = current;
			current = this;
			if (onFinished != null)
			{
				onFinished(this);
			}
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			{
				eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
			}
			current = previous;
		}
		else
		{
			Sample(mFactor, false);
		}
	}

	/// <summary>Applies the eased factor through OnUpdate.</summary>
	public void Sample(float factor, bool isFinished)
	{
		float val = Mathf.Clamp01(factor);
		switch (method)
		{
			case Method.EaseIn:
				val = 1f - (float)Math.Sin(0.5f * Mathf.PI * (1f - val));
				break;
			case Method.EaseOut:
				val = (float)Math.Sin(0.5f * Mathf.PI * val);
				break;
			case Method.EaseInOut:
				val = val - (float)Math.Sin(val * 2f * Mathf.PI) / (2f * Mathf.PI);
				break;
		}
		OnUpdate(val, isFinished);
	}

	/// <summary>Plays forward (factor to 1) or backward (to 0) from where the tween is.</summary>
	public void Play(bool forward)
	{
		float amount = Mathf.Abs(amountPerDelta);
		mAmountPerDelta = forward ? amount : -amount;
		enabled = true;
	}

	/// <summary>Puts the tween back at its start (0 forward, 1 backward) and waits for its delay again.</summary>
	public void Reset()
	{
		mStarted = false;
		mFactor = amountPerDelta < 0f ? 1f : 0f;
		Sample(mFactor, false);
	}

	/// <summary>Plays the other way.</summary>
	public void Toggle()
	{
		if (mFactor > 0f)
		{
			mAmountPerDelta = -amountPerDelta;
		}
		else
		{
			mAmountPerDelta = Mathf.Abs(amountPerDelta);
		}
		enabled = true;
	}

	/// <summary>Applies the eased factor (0 to 1) to what the tween animates.</summary>
	protected abstract void OnUpdate(float factor, bool isFinished);

	/// <summary>Starts a tween of type T on the object (adding it if needed) from its start, forward, once, with no finish callbacks.</summary>
	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = NGUITools.Peek<T>(go);
		if (comp == null)
		{
			comp = go.AddComponent<T>();
		}
		comp.mStarted = false;
		comp.duration = duration;
		comp.mFactor = 0f;
		comp.mAmountPerDelta = Mathf.Abs(comp.amountPerDelta);
		comp.style = Style.Once;
		comp.eventReceiver = null;
		comp.callWhenFinished = null;
		comp.onFinished = null;
		comp.enabled = true;
		return comp;
	}
}
