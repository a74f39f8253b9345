using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's grid: NGUI's UIGrid (Reposition, repositionNow) that can also lay its children out
/// in reverse name order (reverseSorted), e.g. the newest match first.
/// </summary>
public class UIGridAdvanced : UIGrid
{
	/// <summary>Lays the children out by name from last to first (whether or not sorted is set).</summary>
	public bool reverseSorted = false;

	protected override List<Transform> GetChildList()
	{
		List<Transform> list = base.GetChildList();

		if (reverseSorted)
		{
			if (!sorted)
			{
				SortChildren(list);
			}
			list.Reverse();
		}
		return list;
	}
}
