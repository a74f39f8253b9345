// Stand-in for NGUI (2.x API): UIWidget, the base of every NGUI widget.
// Keeps colour, alpha, pivot and depth; nothing is drawn. In NGUI 2.x a widget's visible size is its
// local scale times its relativeSize, which UITable and UIDraggablePanel use for their bounds.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	[SerializeField]
	protected Color mColor = Color.white;
	[SerializeField]
	protected Pivot mPivot = Pivot.Center;
	[SerializeField]
	protected int mDepth = 0;

	protected Transform mTrans;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public float alpha
	{
		get { return mColor.a; }
		set
		{
			Color c = mColor;
			c.a = value;
			mColor = c;
		}
	}

	public Pivot pivot
	{
		get { return mPivot; }
		set { mPivot = value; }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public Transform cachedTransform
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

	/// <summary>Texture the widget shows; none for a plain widget.</summary>
	public virtual Texture mainTexture
	{
		get { return null; }
		set { }
	}

	/// <summary>Size of the content in units of the local scale (1 x 1 for sprites and textures).</summary>
	public virtual Vector2 relativeSize
	{
		get { return Vector2.one; }
	}

	/// <summary>Offset of the widget's top-left corner from its pivot, in units of its size (x right, y up).</summary>
	public Vector2 pivotOffset
	{
		get
		{
			float x = 0f;
			float y = 0f;
			switch (mPivot)
			{
				case Pivot.Top: case Pivot.Center: case Pivot.Bottom: x = -0.5f; break;
				case Pivot.TopRight: case Pivot.Right: case Pivot.BottomRight: x = -1f; break;
			}
			switch (mPivot)
			{
				case Pivot.Left: case Pivot.Center: case Pivot.Right: y = 0.5f; break;
				case Pivot.BottomLeft: case Pivot.Bottom: case Pivot.BottomRight: y = 1f; break;
			}
			return new Vector2(x, y);
		}
	}

	/// <summary>Rounds the local position to whole pixels; subclasses also size the widget to its content.</summary>
	public virtual void MakePixelPerfect()
	{
		Transform t = cachedTransform;
		Vector3 pos = t.localPosition;
		pos.x = Mathf.Round(pos.x);
		pos.y = Mathf.Round(pos.y);
		t.localPosition = pos;
	}
}
