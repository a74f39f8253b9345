using System;
using UnityEngine;

/// <summary>
/// The game's drag contents: NGUI's UIDragPanelContents (presses and drags on the object move its
/// draggable panel) that also drags a linked panel for each direction (DraggablePanel[(int)dir],
/// e.g. the page beside it) and calls onDrag on every drag.
/// </summary>
public class UIDragPanelContentsAdvanced : UIDragPanelContents
{
	public enum DragDir
	{
		Left = 0,
		Right = 1,
	}

	/// <summary>Panel also dragged when the drag goes that way, by DragDir; null for none.</summary>
	public UIDraggablePanel[] DraggablePanel = new UIDraggablePanel[2];

	/// <summary>Called on every drag of the object.</summary>
	public Action onDrag;

	protected override void OnPress(bool pressed)
	{
		base.OnPress(pressed);

		if (!enabled || !gameObject.activeInHierarchy)
		{
			return;
		}
		foreach (UIDraggablePanel linked in DraggablePanel)
		{
			if (linked != null && linked != draggablePanel)
			{
				linked.Press(pressed);
			}
		}
	}

	protected override void OnDrag(Vector2 delta)
	{
		base.OnDrag(delta);

		if (!enabled || !gameObject.activeInHierarchy)
		{
			return;
		}
		if (delta.x != 0f)
		{
			DragDir dir = delta.x > 0f ? DragDir.Right : DragDir.Left;
			UIDraggablePanel linked = DraggablePanel[(int)dir];
			if (linked != null && linked != draggablePanel)
			{
				linked.Drag(delta);
			}
		}
		if (onDrag != null)
		{
			onDrag();
		}
	}
}
