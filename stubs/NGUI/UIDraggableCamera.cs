// Stand-in for NGUI (2.x API, as the game changed it): UIDraggableCamera, a
// camera that a drag moves over a list (rootForBounds). A drag moves the camera against the drag by
// scale; on release the camera's centre springs back within the list's widgets. The game added
// mEventType and OnBound: with EventType.ResetDown, a release with the camera's centre dragged below
// the bottom of the list calls OnBound (the code loads the next page there). Nothing is drawn.
using System;
using UnityEngine;

public class UIDraggableCamera : MonoBehaviour
{
	public enum EventType
	{
		None,
		ResetDown,
	}

	/// <summary>Spring strength used to bring the camera back over the list.</summary>
	const float SpringStrength = 13f;

	public Transform rootForBounds;
	public Vector2 scale = Vector2.one;
	public EventType mEventType = EventType.None;
	public Action OnBound;

	protected bool mPressed = false;
	protected bool mSpringing = false;
	protected Vector3 mTarget;

	/// <summary>A press begins a drag (stopping any spring back) or ends it (springing back, maybe OnBound).</summary>
	public void Press(bool isPressed)
	{
		if (!enabled || !gameObject.activeInHierarchy)
		{
			return;
		}
		mPressed = isPressed;
		if (isPressed)
		{
			mSpringing = false;
			return;
		}
		bool below = false;
		Vector2 min;
		Vector2 max;
		if (rootForBounds != null && NGUITools.CalculateRelativeBounds(rootForBounds, out min, out max))
		{
			Vector3 p = rootForBounds.InverseTransformPoint(transform.position);
			below = p.y < min.y;
		}
		ConstrainToBounds(false);
		if (below && mEventType == EventType.ResetDown && OnBound != null)
		{
			OnBound();
		}
	}

	/// <summary>A drag by delta moves the camera the other way.</summary>
	public void Drag(Vector2 delta)
	{
		if (!enabled || !gameObject.activeInHierarchy || !mPressed)
		{
			return;
		}
		Transform t = transform;
		t.localPosition = t.localPosition - new Vector3(delta.x * scale.x, delta.y * scale.y, 0f);
	}

	/// <summary>Brings the camera's centre back within the list (at once or by a spring); true if it had to move.</summary>
	public bool ConstrainToBounds(bool immediate)
	{
		Vector2 min;
		Vector2 max;
		if (rootForBounds == null || !NGUITools.CalculateRelativeBounds(rootForBounds, out min, out max))
		{
			return false;
		}
		Vector3 p = rootForBounds.InverseTransformPoint(transform.position);
		Vector3 c = p;
		if (scale.x != 0f)
		{
			c.x = Mathf.Clamp(p.x, min.x, max.x);
		}
		if (scale.y != 0f)
		{
			c.y = Mathf.Clamp(p.y, min.y, max.y);
		}
		if ((c - p).sqrMagnitude < 0.000001f)
		{
			return false;
		}
		Vector3 world = rootForBounds.TransformPoint(c);
		Transform parent = transform.parent;
		Vector3 local = parent != null ? parent.InverseTransformPoint(world) : world;
		if (immediate)
		{
			transform.localPosition = local;
			mSpringing = false;
		}
		else
		{
			mTarget = local;
			mSpringing = true;
		}
		return true;
	}

	protected virtual void Update()
	{
		if (!mSpringing)
		{
			return;
		}
		Transform t = transform;
		float k = 1f - Mathf.Exp(-SpringStrength * Time.unscaledDeltaTime);
		Vector3 pos = Vector3.Lerp(t.localPosition, mTarget, k);
		if ((pos - mTarget).sqrMagnitude < 0.01f)
		{
			pos = mTarget;
			mSpringing = false;
		}
		t.localPosition = pos;
	}
}
