using UnityEngine;

/// <summary>
/// On-screen stick: pressing and dragging on it moves its thumb up to radius from the centre;
/// position is the thumb's offset over radius (length 0 to 1, x right, y up), which the player's
/// movement reads. Letting go, or ResetJoystick, puts the thumb back and position to zero.
/// </summary>
public class UIJoystick : MonoBehaviour
{
	/// <summary>The moving knob; the first child when not set.</summary>
	public Transform thumb;
	/// <summary>How far (in UI units) the thumb can go from the centre.</summary>
	public float radius = 60f;

	/// <summary>Direction and strength of the stick, zero when let go.</summary>
	public Vector3 position = Vector3.zero;

	private bool mPressed = false;
	private bool mFound = false;
	private Vector3 mThumbOrigin = Vector3.zero;
	private Vector3 mOffset = Vector3.zero;

	private void find()
	{
		if (mFound)
		{
			return;
		}
		mFound = true;
		if (thumb == null && transform.childCount > 0)
		{
			thumb = transform.GetChild(0);
		}
		if (thumb != null)
		{
			mThumbOrigin = thumb.localPosition;
		}
	}

	void OnPress(bool pressed)
	{
		find();
		if (pressed)
		{
			mPressed = true;
			mOffset = Vector3.zero;
		}
		else
		{
			ResetJoystick();
		}
	}

	void OnDrag(Vector2 delta)
	{
		if (!mPressed)
		{
			return;
		}
		float adjust = UIRoot.GetPixelSizeAdjustment(gameObject);
		mOffset += new Vector3(delta.x * adjust, delta.y * adjust, 0f);
		if (radius > 0f && mOffset.magnitude > radius)
		{
			mOffset = mOffset.normalized * radius;
		}
		position = radius > 0f ? mOffset / radius : Vector3.zero;
		if (thumb != null)
		{
			thumb.localPosition = mThumbOrigin + mOffset;
		}
	}

	public void ResetJoystick()
	{
		find();
		mPressed = false;
		mOffset = Vector3.zero;
		position = Vector3.zero;
		if (thumb != null)
		{
			thumb.localPosition = mThumbOrigin;
		}
	}
}
