// Stand-in for NGUI (2.x API): UISlider and UIScrollBar.
// UISlider keeps sliderValue (0 to 1, snapped to numberOfSteps), scales its foreground to it, and on a
// change calls onValueChange and sends functionName (default "OnSliderChange") to eventReceiver; a drag
// on it moves the value by the drag over fullSize. UIScrollBar keeps scrollValue and barSize (0 to 1)
// and calls onChange when either changes; a drag on it moves scrollValue. Nothing is drawn.
using UnityEngine;

public class UISlider : MonoBehaviour
{
	public enum Direction
	{
		Horizontal,
		Vertical,
	}

	public delegate void OnValueChange(float val);

	/// <summary>The slider whose value is changing, while its events run.</summary>
	public static UISlider current;

	public Transform foreground;
	public Direction direction = Direction.Horizontal;
	public GameObject eventReceiver;
	public string functionName = "OnSliderChange";
	public OnValueChange onValueChange;
	public int numberOfSteps = 0;
	public Vector2 fullSize = Vector2.zero;

	[SerializeField]
	protected float mValue = 1f;

	public float sliderValue
	{
		get { return mValue; }
		set { Set(value, false); }
	}

	protected virtual void Awake()
	{
		if (foreground != null && fullSize == Vector2.zero)
		{
			Vector3 scale = foreground.localScale;
			fullSize = new Vector2(scale.x, scale.y);
		}
	}

	/// <summary>Sets the value; a change (or force) rescales the foreground and fires the events.</summary>
	protected virtual void Set(float input, bool force)
	{
		float val = Mathf.Clamp01(input);
		if (numberOfSteps > 1)
		{
			val = Mathf.Round(val * (numberOfSteps - 1)) / (numberOfSteps - 1);
		}
		if (!force && mValue == val)
		{
			return;
		}
		mValue = val;
		if (foreground != null && fullSize != Vector2.zero)
		{
			Vector3 scale = foreground.localScale;
			if (direction == Direction.Horizontal)
			{
				scale.x = fullSize.x * val;
			}
			else
			{
				scale.y = fullSize.y * val;
			}
			foreground.localScale = scale;
		}
		UISlider previous = current;
		current = this;
		if (onValueChange != null)
		{
			onValueChange(mValue);
		}
		GameObject receiver = eventReceiver != null ? eventReceiver : gameObject;
		if (!string.IsNullOrEmpty(functionName))
		{
			receiver.SendMessage(functionName, mValue, SendMessageOptions.DontRequireReceiver);
		}
		current = previous;
	}

	protected virtual void OnDrag(Vector2 delta)
	{
		if (!enabled)
		{
			return;
		}
		float length = direction == Direction.Horizontal ? fullSize.x : fullSize.y;
		float move = direction == Direction.Horizontal ? delta.x : delta.y;
		if (length > 0f)
		{
			Set(mValue + move / length, false);
		}
	}
}

public class UIScrollBar : MonoBehaviour
{
	public enum Direction
	{
		Horizontal,
		Vertical,
	}

	public delegate void OnScrollBarChange(UIScrollBar sb);

	/// <summary>The scroll bar whose value is changing, while its events run.</summary>
	public static UIScrollBar current;

	public UISprite background;
	public UISprite foreground;
	public Direction direction = Direction.Horizontal;
	public OnScrollBarChange onChange;

	[SerializeField]
	protected float mScroll = 0f;
	[SerializeField]
	protected float mSize = 1f;
	protected float mAlpha = 1f;

	public float scrollValue
	{
		get { return mScroll; }
		set
		{
			float val = Mathf.Clamp01(value);
			if (mScroll != val)
			{
				mScroll = val;
				Changed();
			}
		}
	}

	/// <summary>Part of the bar that the handle takes, 0 to 1.</summary>
	public float barSize
	{
		get { return mSize; }
		set
		{
			float val = Mathf.Clamp01(value);
			if (mSize != val)
			{
				mSize = val;
				Changed();
			}
		}
	}

	/// <summary>Alpha of the bar's sprites.</summary>
	public float alpha
	{
		get { return mAlpha; }
		set
		{
			mAlpha = Mathf.Clamp01(value);
			if (background != null)
			{
				background.alpha = mAlpha;
			}
			if (foreground != null)
			{
				foreground.alpha = mAlpha;
			}
		}
	}

	protected virtual void Changed()
	{
		UIScrollBar previous = current;
		current = this;
		if (onChange != null)
		{
			onChange(this);
		}
		current = previous;
	}

	protected virtual void OnDrag(Vector2 delta)
	{
		if (!enabled)
		{
			return;
		}
		float length = 0f;
		if (background != null)
		{
			Vector3 scale = background.cachedTransform.localScale;
			length = direction == Direction.Horizontal ? scale.x : scale.y;
		}
		float free = length * (1f - mSize);
		if (free > 0f)
		{
			float move = direction == Direction.Horizontal ? delta.x : -delta.y;
			scrollValue = mScroll + move / free;
		}
	}
}
