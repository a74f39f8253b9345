// Stand-in for NGUI (2.x API): UIGrid and UITable, which lay out their children.
// UIGrid puts the active children (all of them if !hideInactive), in child order or by name if sorted,
// on a grid of cellWidth x cellHeight cells, maxPerLine to a line (0: one line). UITable puts them in
// columns (0: one row), each cell as large as the widest child of its column and the tallest of its
// row (sizes from the children's widgets) plus padding, going down or up. Both lay out on Start and
// again on the frame after repositionNow is set, and tell a draggable panel above them.
using System.Collections.Generic;
using UnityEngine;

/// <summary>What UIGrid and UITable share: the children they lay out, laid out on Start and again when
/// repositionNow is set.</summary>
public abstract class UILayout : MonoBehaviour
{
	public bool repositionNow = false;
	public bool sorted = false;
	public bool hideInactive = true;

	protected bool mStarted = false;

	protected virtual void Start()
	{
		mStarted = true;
		Reposition();
	}

	/// <summary>Lays out again when repositionNow is set (UIGrid on Update, UITable on LateUpdate).</summary>
	protected void RepositionIfAsked()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	/// <summary>The children to lay out, in order.</summary>
	protected virtual List<Transform> GetChildList()
	{
		Transform myTrans = transform;
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < myTrans.childCount; i++)
		{
			Transform t = myTrans.GetChild(i);
			if (t != null && (!hideInactive || t.gameObject.activeSelf))
			{
				list.Add(t);
			}
		}
		if (sorted)
		{
			SortChildren(list);
		}
		return list;
	}

	/// <summary>Orders the children when sorted is set: by name.</summary>
	protected virtual void SortChildren(List<Transform> list)
	{
		list.Sort(delegate(Transform a, Transform b) { return string.CompareOrdinal(a.name, b.name); });
	}

	public abstract void Reposition();
}

public class UIGrid : UILayout
{
	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;

	protected virtual void Update()
	{
		RepositionIfAsked();
	}

	public override void Reposition()
	{
		if (!mStarted)
		{
			repositionNow = true;
			return;
		}
		List<Transform> list = GetChildList();
		int x = 0;
		int y = 0;
		foreach (Transform t in list)
		{
			float depth = t.localPosition.z;
			t.localPosition = (arrangement == Arrangement.Horizontal) ?
				new Vector3(cellWidth * x, -cellHeight * y, depth) :
				new Vector3(cellWidth * y, -cellHeight * x, depth);
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
		UIDraggablePanel drag = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
		if (drag != null)
		{
			drag.UpdateScrollbars(true);
		}
	}
}

public class UITable : UILayout
{
	public enum Direction
	{
		Down,
		Up,
	}

	public delegate void OnReposition();

	public int columns = 0;
	public Direction direction = Direction.Down;
	public Vector2 padding = Vector2.zero;
	public bool keepWithinPanel = false;
	public OnReposition onReposition;

	protected List<Transform> mChildren = new List<Transform>();

	/// <summary>The children laid out by the last Reposition, in order.</summary>
	public List<Transform> children
	{
		get
		{
			if (mChildren.Count == 0)
			{
				mChildren = GetChildList();
			}
			return mChildren;
		}
	}

	protected virtual void LateUpdate()
	{
		RepositionIfAsked();
	}

	public override void Reposition()
	{
		if (!mStarted)
		{
			repositionNow = true;
			return;
		}
		mChildren = GetChildList();
		int count = mChildren.Count;
		int cols = columns > 0 ? columns : count;
		int rows = cols > 0 ? (count + cols - 1) / cols : 0;
		Vector2[] mins = new Vector2[count];
		Vector2[] maxs = new Vector2[count];
		float[] widths = new float[Mathf.Max(cols, 0)];
		float[] heights = new float[Mathf.Max(rows, 0)];
		for (int i = 0; i < count; i++)
		{
			NGUITools.CalculateRelativeBounds(mChildren[i], out mins[i], out maxs[i]);
			int c = i % cols;
			int r = i / cols;
			widths[c] = Mathf.Max(widths[c], maxs[i].x - mins[i].x);
			heights[r] = Mathf.Max(heights[r], maxs[i].y - mins[i].y);
		}
		for (int i = 0; i < count; i++)
		{
			int c = i % cols;
			int r = i / cols;
			float x = padding.x;
			for (int k = 0; k < c; k++)
			{
				x += widths[k] + padding.x * 2f;
			}
			float y = padding.y;
			for (int k = 0; k < r; k++)
			{
				y += heights[k] + padding.y * 2f;
			}
			Transform t = mChildren[i];
			Vector3 pos = t.localPosition;
			pos.x = x - mins[i].x;
			pos.y = (direction == Direction.Down) ? -y - maxs[i].y : y - mins[i].y;
			t.localPosition = pos;
		}
		UIDraggablePanel drag = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
		if (drag != null)
		{
			if (keepWithinPanel)
			{
				drag.RestrictWithinBounds(true);
			}
			drag.UpdateScrollbars(true);
		}
		if (onReposition != null)
		{
			onReposition();
		}
	}
}
