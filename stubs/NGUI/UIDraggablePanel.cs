// Stand-in for NGUI (2.x API): the scrolled list. UIDraggablePanel moves its
// panel's transform and shifts the panel's clip range back by the same amount, so the content slides
// under a fixed view; the content's size comes from its widgets (see NGUITools.CalculateRelativeBounds).
// It keeps its scroll bars in step both ways, springs back inside the content when released, and calls
// onDragFinished. UIDragPanelContents passes the presses and drags its object receives to the panel
// above it. UICenterOnChild springs the panel so that the child nearest the view's centre is centred.
// SpringPanel moves a panel to a target over unscaled time and calls onFinished. Nothing is drawn.
using UnityEngine;

public class UIDraggablePanel : MonoBehaviour
{
	public delegate void OnDragFinished();

	/// <summary>Spring strength used to bring the content back inside the view.</summary>
	const float RestrictStrength = 13f;

	public bool restrictWithinPanel = true;
	/// <summary>How far a drag moves the content on each axis (0: that axis does not move).</summary>
	public Vector3 scale = new Vector3(0f, 1f, 0f);
	public Vector2 relativePositionOnReset = Vector2.zero;
	public UIScrollBar horizontalScrollBar;
	public UIScrollBar verticalScrollBar;
	public OnDragFinished onDragFinished;

	protected UIPanel mPanel;
	protected bool mPressed = false;
	protected bool mIgnoreCallbacks = false;

	public UIPanel panel
	{
		get
		{
			if (mPanel == null)
			{
				mPanel = NGUITools.Peek<UIPanel>(gameObject);
				if (mPanel == null)
				{
					mPanel = gameObject.AddComponent<UIPanel>();
				}
			}
			return mPanel;
		}
	}

	protected virtual void Awake()
	{
		if (horizontalScrollBar != null)
		{
			horizontalScrollBar.onChange += OnScrollBar;
		}
		if (verticalScrollBar != null)
		{
			verticalScrollBar.onChange += OnScrollBar;
		}
	}

	protected virtual void Start()
	{
		UpdateScrollbars(true);
	}

	/// <summary>The content's rectangle in the panel's local space; false if there is no content.</summary>
	protected bool GetBounds(out Vector2 min, out Vector2 max)
	{
		return NGUITools.CalculateRelativeBounds(transform, out min, out max);
	}

	/// <summary>Moves the content so that the view shows x (0 left, 1 right) and y (0 top, 1 bottom) of it.</summary>
	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		Vector2 min;
		Vector2 max;
		if (!GetBounds(out min, out max))
		{
			return;
		}
		Vector4 cr = panel.clipRange;
		float hx = cr.z * 0.5f;
		float hy = cr.w * 0.5f;
		float left = min.x + hx;
		float right = max.x - hx;
		float top = max.y - hy;
		float bottom = min.y + hy;
		float ox = right > left ? Mathf.Lerp(left, right, x) : left;
		float oy = bottom < top ? Mathf.Lerp(top, bottom, y) : top;

		Transform t = transform;
		Vector3 pos = t.localPosition;
		if (scale.x != 0f)
		{
			pos.x += cr.x - ox;
			cr.x = ox;
		}
		if (scale.y != 0f)
		{
			pos.y += cr.y - oy;
			cr.y = oy;
		}
		t.localPosition = pos;
		panel.clipRange = cr;
		if (updateScrollbars)
		{
			UpdateScrollbars(false);
		}
	}

	/// <summary>Puts the content back at relativePositionOnReset.</summary>
	public void ResetPosition()
	{
		SetDragAmount(relativePositionOnReset.x, relativePositionOnReset.y, false);
		SetDragAmount(relativePositionOnReset.x, relativePositionOnReset.y, true);
	}

	/// <summary>Sets the scroll bars from where the view is over the content.</summary>
	public void UpdateScrollbars(bool recalculateBounds)
	{
		Vector2 min;
		Vector2 max;
		if (!GetBounds(out min, out max))
		{
			return;
		}
		Vector4 cr = panel.clipRange;
		mIgnoreCallbacks = true;
		if (horizontalScrollBar != null)
		{
			float content = max.x - min.x;
			if (content > cr.z)
			{
				horizontalScrollBar.barSize = content > 0f ? cr.z / content : 1f;
				horizontalScrollBar.scrollValue = (cr.x - cr.z * 0.5f - min.x) / (content - cr.z);
			}
			else
			{
				horizontalScrollBar.barSize = 1f;
				horizontalScrollBar.scrollValue = 0f;
			}
		}
		if (verticalScrollBar != null)
		{
			float content = max.y - min.y;
			if (content > cr.w)
			{
				verticalScrollBar.barSize = content > 0f ? cr.w / content : 1f;
				verticalScrollBar.scrollValue = (max.y - (cr.y + cr.w * 0.5f)) / (content - cr.w);
			}
			else
			{
				verticalScrollBar.barSize = 1f;
				verticalScrollBar.scrollValue = 0f;
			}
		}
		mIgnoreCallbacks = false;
	}

	void OnScrollBar(UIScrollBar sb)
	{
		if (mIgnoreCallbacks)
		{
			return;
		}
		float x = horizontalScrollBar != null ? horizontalScrollBar.scrollValue : 0f;
		float y = verticalScrollBar != null ? verticalScrollBar.scrollValue : 0f;
		SetDragAmount(x, y, false);
	}

	/// <summary>Moves the content by the amount, keeping the view where it is.</summary>
	public void MoveRelative(Vector3 relative)
	{
		Transform t = transform;
		t.localPosition = t.localPosition + relative;
		Vector4 cr = panel.clipRange;
		cr.x -= relative.x;
		cr.y -= relative.y;
		panel.clipRange = cr;
		UpdateScrollbars(false);
	}

	/// <summary>Brings the view back inside the content (at once, or by a SpringPanel); true if it had to move.</summary>
	public bool RestrictWithinBounds(bool instant)
	{
		Vector2 min;
		Vector2 max;
		if (!GetBounds(out min, out max))
		{
			return false;
		}
		Vector4 cr = panel.clipRange;
		float viewLeft = cr.x - cr.z * 0.5f;
		float viewRight = cr.x + cr.z * 0.5f;
		float viewBottom = cr.y - cr.w * 0.5f;
		float viewTop = cr.y + cr.w * 0.5f;
		float dx = 0f;
		float dy = 0f;
		if (scale.x != 0f)
		{
			if (max.x - min.x <= cr.z || viewLeft < min.x)
			{
				dx = min.x - viewLeft;
			}
			else if (viewRight > max.x)
			{
				dx = max.x - viewRight;
			}
		}
		if (scale.y != 0f)
		{
			if (max.y - min.y <= cr.w || viewTop > max.y)
			{
				dy = max.y - viewTop;
			}
			else if (viewBottom < min.y)
			{
				dy = min.y - viewBottom;
			}
		}
		if (Mathf.Abs(dx) < 0.001f && Mathf.Abs(dy) < 0.001f)
		{
			return false;
		}
		Vector3 move = new Vector3(-dx, -dy, 0f);
		if (instant)
		{
			MoveRelative(move);
		}
		else
		{
			SpringPanel.Begin(gameObject, transform.localPosition + move, RestrictStrength);
		}
		return true;
	}

	/// <summary>A press on the content begins (stopping any spring) or ends (springing back, then onDragFinished).</summary>
	public void Press(bool pressed)
	{
		if (!enabled || !gameObject.activeInHierarchy)
		{
			return;
		}
		mPressed = pressed;
		if (pressed)
		{
			SpringPanel sp = NGUITools.Peek<SpringPanel>(gameObject);
			if (sp != null)
			{
				sp.enabled = false;
			}
			return;
		}
		if (restrictWithinPanel)
		{
			RestrictWithinBounds(false);
		}
		if (onDragFinished != null)
		{
			onDragFinished();
		}
	}

	/// <summary>A drag on the content moves it by delta on the axes that scale allows.</summary>
	public void Drag(Vector2 delta)
	{
		if (!enabled || !gameObject.activeInHierarchy || !mPressed)
		{
			return;
		}
		MoveRelative(new Vector3(delta.x * scale.x, delta.y * scale.y, 0f));
	}
}

public class UIDragPanelContents : MonoBehaviour
{
	public UIDraggablePanel draggablePanel;

	protected virtual void Start()
	{
		if (draggablePanel == null)
		{
			draggablePanel = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
		}
	}

	protected virtual void OnPress(bool pressed)
	{
		if (enabled && gameObject.activeInHierarchy && draggablePanel != null)
		{
			draggablePanel.Press(pressed);
		}
	}

	protected virtual void OnDrag(Vector2 delta)
	{
		if (enabled && gameObject.activeInHierarchy && draggablePanel != null)
		{
			draggablePanel.Drag(delta);
		}
	}
}

public class UICenterOnChild : MonoBehaviour
{
	public float springStrength = 8f;
	public SpringPanel.OnFinished onFinished;

	protected UIDraggablePanel mDrag;
	protected GameObject mCenteredObject;

	protected virtual void OnEnable()
	{
		Recenter();
	}

	protected virtual void OnDragFinished()
	{
		if (enabled)
		{
			Recenter();
		}
	}

	/// <summary>Springs the panel so that the active child nearest the view's centre comes to the centre.</summary>
	public virtual void Recenter()
	{
		if (mDrag == null)
		{
			mDrag = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
			if (mDrag == null)
			{
				return;
			}
			mDrag.onDragFinished += OnDragFinished;
		}
		Transform panelTrans = mDrag.transform;
		Vector4 cr = mDrag.panel.clipRange;
		Vector2 center = new Vector2(cr.x, cr.y);
		Transform myTrans = transform;
		Transform closest = null;
		Vector2 closestPos = Vector2.zero;
		float best = float.MaxValue;
		for (int i = 0; i < myTrans.childCount; i++)
		{
			Transform t = myTrans.GetChild(i);
			if (!t.gameObject.activeInHierarchy)
			{
				continue;
			}
			Vector2 pos = NGUITools.ToRoot(t, panelTrans, Vector2.zero);
			float dist = (pos - center).sqrMagnitude;
			if (dist < best)
			{
				best = dist;
				closest = t;
				closestPos = pos;
			}
		}
		if (closest == null)
		{
			return;
		}
		mCenteredObject = closest.gameObject;
		Vector2 offset = closestPos - center;
		if (mDrag.scale.x == 0f)
		{
			offset.x = 0f;
		}
		if (mDrag.scale.y == 0f)
		{
			offset.y = 0f;
		}
		SpringPanel.Begin(mDrag.gameObject, panelTrans.localPosition - new Vector3(offset.x, offset.y, 0f), springStrength).onFinished = onFinished;
	}
}

public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;

	/// <summary>Starts (or retargets) the spring on the panel object.</summary>
	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = NGUITools.Peek<SpringPanel>(go);
		if (sp == null)
		{
			sp = go.AddComponent<SpringPanel>();
		}
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}

	protected virtual void Update()
	{
		Transform t = transform;
		Vector3 before = t.localPosition;
		float k = 1f - Mathf.Exp(-strength * Time.unscaledDeltaTime);
		Vector3 after = Vector3.Lerp(before, target, k);
		bool done = (after - target).sqrMagnitude < 0.01f;
		if (done)
		{
			after = target;
		}
		t.localPosition = after;
		Vector3 offset = after - before;
		UIPanel panel = NGUITools.Peek<UIPanel>(gameObject);
		if (panel != null)
		{
			Vector4 cr = panel.clipRange;
			cr.x -= offset.x;
			cr.y -= offset.y;
			panel.clipRange = cr;
		}
		UIDraggablePanel drag = NGUITools.Peek<UIDraggablePanel>(gameObject);
		if (drag != null)
		{
			drag.UpdateScrollbars(false);
		}
		if (done)
		{
			enabled = false;
			if (onFinished != null)
			{
				onFinished();
			}
		}
	}
}
