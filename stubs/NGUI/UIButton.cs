// Stand-in for NGUI (2.x API): the button components. UIButtonColor tints its
// target widget on hover and press, UIButton adds the enabled state (with its disabled colour),
// UIButtonScale scales its target on hover and press, UIImageButton swaps its sprite. Colours and
// scales are set at once rather than tweened; nothing is drawn.
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public GameObject tweenTarget;
	public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
	public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
	public float duration = 0.2f;

	protected Color mColor = Color.white;
	protected bool mInitDone = false;
	protected bool mHighlighted = false;

	/// <summary>Colour of the target when it is neither hovered nor pressed.</summary>
	public Color defaultColor
	{
		get
		{
			Init();
			return mColor;
		}
		set
		{
			Init();
			mColor = value;
		}
	}

	protected virtual void Init()
	{
		if (mInitDone)
		{
			return;
		}
		mInitDone = true;
		if (tweenTarget == null)
		{
			tweenTarget = gameObject;
		}
		UIWidget widget = NGUITools.Peek<UIWidget>(tweenTarget);
		if (widget != null)
		{
			mColor = widget.color;
		}
	}

	/// <summary>Sets the colour of the widget on the target object, if it has one.</summary>
	protected static void SetColor(GameObject target, Color c)
	{
		UIWidget widget = NGUITools.Peek<UIWidget>(target);
		if (widget != null)
		{
			widget.color = c;
		}
	}

	protected virtual void OnEnable()
	{
		Init();
		SetColor(tweenTarget, mHighlighted ? hover : mColor);
	}

	protected virtual void OnDisable()
	{
		if (mInitDone)
		{
			SetColor(tweenTarget, mColor);
		}
	}

	protected virtual void OnHover(bool isOver)
	{
		if (enabled)
		{
			Init();
			SetColor(tweenTarget, isOver ? hover : mColor);
			mHighlighted = isOver;
		}
	}

	protected virtual void OnPress(bool isPressed)
	{
		if (enabled)
		{
			Init();
			SetColor(tweenTarget, isPressed ? pressed : (mHighlighted ? hover : mColor));
		}
	}
}

public class UIButton : UIButtonColor
{
	public Color disabledColor = Color.grey;

	[SerializeField]
	protected bool mIsEnabled = true;

	/// <summary>A disabled button takes no touches and shows its disabled colour; its collider follows.</summary>
	public virtual bool isEnabled
	{
		get { return mIsEnabled; }
		set
		{
			mIsEnabled = value;
			EnableColliders(gameObject, value);
			UpdateColor(value, false);
		}
	}

	/// <summary>Turns the colliders on the button's object on or off (UIButton's and UIImageButton's isEnabled).</summary>
	public static void EnableColliders(GameObject go, bool value)
	{
		Collider[] colliders = go.GetComponents<Collider>();
		if (colliders != null)
		{
			foreach (Collider c in colliders)
			{
				c.enabled = value;
			}
		}
	}

	/// <summary>Shows the enabled or disabled colour.</summary>
	public virtual void UpdateColor(bool shouldBeEnabled, bool immediate)
	{
		Init();
		SetColor(tweenTarget, shouldBeEnabled ? defaultColor : disabledColor);
	}

	protected override void OnEnable()
	{
		if (isEnabled)
		{
			base.OnEnable();
		}
		else
		{
			UpdateColor(false, true);
		}
	}

	protected override void OnHover(bool isOver)
	{
		if (isEnabled)
		{
			base.OnHover(isOver);
		}
	}

	protected override void OnPress(bool isPressed)
	{
		if (isEnabled)
		{
			base.OnPress(isPressed);
		}
	}
}

public class UIButtonScale : MonoBehaviour
{
	public Transform tweenTarget;
	public Vector3 hover = new Vector3(1.1f, 1.1f, 1.1f);
	public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);
	public float duration = 0.2f;

	protected Vector3 mScale;
	protected bool mInitDone = false;
	protected bool mHighlighted = false;

	protected virtual void Init()
	{
		if (mInitDone)
		{
			return;
		}
		mInitDone = true;
		if (tweenTarget == null)
		{
			tweenTarget = transform;
		}
		mScale = tweenTarget.localScale;
	}

	protected void SetScale(Vector3 factor)
	{
		tweenTarget.localScale = Vector3.Scale(mScale, factor);
	}

	protected virtual void OnDisable()
	{
		if (mInitDone && tweenTarget != null)
		{
			tweenTarget.localScale = mScale;
			mHighlighted = false;
		}
	}

	protected virtual void OnHover(bool isOver)
	{
		if (enabled)
		{
			Init();
			SetScale(isOver ? hover : Vector3.one);
			mHighlighted = isOver;
		}
	}

	protected virtual void OnPress(bool isPressed)
	{
		if (enabled)
		{
			Init();
			SetScale(isPressed ? pressed : (mHighlighted ? hover : Vector3.one));
		}
	}
}

public class UIImageButton : MonoBehaviour
{
	public UISprite target;
	public string normalSprite;
	public string hoverSprite;
	public string pressedSprite;
	public string disabledSprite;

	[SerializeField]
	protected bool mIsEnabled = true;

	/// <summary>A disabled image button takes no touches and shows its disabled sprite; its collider follows.</summary>
	public virtual bool isEnabled
	{
		get { return mIsEnabled; }
		set
		{
			mIsEnabled = value;
			UIButton.EnableColliders(gameObject, value);
			UpdateImage();
		}
	}

	protected virtual void Awake()
	{
		if (target == null)
		{
			target = NGUITools.Peek<UISprite>(gameObject);
		}
	}

	protected virtual void OnEnable()
	{
		UpdateImage();
	}

	/// <summary>Shows the normal or disabled sprite.</summary>
	protected virtual void UpdateImage()
	{
		SetSprite(mIsEnabled ? normalSprite : disabledSprite);
	}

	protected void SetSprite(string spriteName)
	{
		if (target != null && !string.IsNullOrEmpty(spriteName))
		{
			target.spriteName = spriteName;
		}
	}

	protected virtual void OnHover(bool isOver)
	{
		if (mIsEnabled)
		{
			SetSprite(isOver ? hoverSprite : normalSprite);
		}
	}

	protected virtual void OnPress(bool pressed)
	{
		if (mIsEnabled)
		{
			SetSprite(pressed ? pressedSprite : normalSprite);
		}
	}
}
