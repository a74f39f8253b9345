using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's button: NGUI's UIButton (isEnabled, hover, pressed and disabled colours,
/// UpdateColor) tinting several widgets at once. tweenTargetList holds the objects whose widgets
/// take the colours; left empty it holds the button's tweenTarget (the button itself by default).
/// Each target goes back to its own colour when neither hovered nor pressed.
/// </summary>
public class UIButtonAdvanced : UIButton
{
	[SerializeField]
	private List<GameObject> m_TweenTargetList = new List<GameObject>();
	private List<Color> m_DefaultColors = new List<Color>();
	private bool m_Tinted = false;

	public List<GameObject> tweenTargetList
	{
		get
		{
			Init();
			return m_TweenTargetList;
		}
	}

	protected override void Init()
	{
		if (mInitDone)
		{
			return;
		}
		base.Init();

		if (m_TweenTargetList.Count == 0)
		{
			m_TweenTargetList.Add(tweenTarget);
		}
		captureColors();
	}

	/// <summary>Remembers each target's own colour, to give back when the tint ends.</summary>
	private void captureColors()
	{
		m_DefaultColors.Clear();
		foreach (GameObject target in m_TweenTargetList)
		{
			UIWidget widget = findWidget(target);
			m_DefaultColors.Add(widget != null ? widget.color : mColor);
		}
	}

	private static UIWidget findWidget(GameObject target)
	{
		if (target == null)
		{
			return null;
		}
		UIWidget[] widgets = target.GetComponents<UIWidget>();
		return (widgets != null && widgets.Length > 0) ? widgets[0] : null;
	}

	/// <summary>
	/// Gives every target the colour, or its own colour where c is null. The own colours are taken
	/// when a tint starts, so colours the code sets on the targets meanwhile are kept.
	/// </summary>
	private void setColors(Color? c)
	{
		if (c.HasValue && !m_Tinted)
		{
			captureColors();
		}
		m_Tinted = c.HasValue;
		for (int i = 0; i < m_TweenTargetList.Count; i++)
		{
			UIWidget widget = findWidget(m_TweenTargetList[i]);
			if (widget == null)
			{
				continue;
			}
			if (c.HasValue)
			{
				widget.color = c.Value;
			}
			else if (i < m_DefaultColors.Count)
			{
				widget.color = m_DefaultColors[i];
			}
		}
	}

	public override void UpdateColor(bool shouldBeEnabled, bool immediate)
	{
		Init();
		setColors(shouldBeEnabled ? (Color?)null : disabledColor);
	}

	protected override void OnEnable()
	{
		Init();
		if (isEnabled)
		{
			setColors(mHighlighted ? (Color?)hover : null);
		}
		else
		{
			UpdateColor(false, true);
		}
	}

	protected override void OnDisable()
	{
		if (mInitDone)
		{
			setColors(null);
		}
	}

	protected override void OnHover(bool isOver)
	{
		if (enabled && isEnabled)
		{
			Init();
			setColors(isOver ? (Color?)hover : null);
			mHighlighted = isOver;
		}
	}

	protected override void OnPress(bool isPressed)
	{
		if (enabled && isEnabled)
		{
			Init();
			setColors(isPressed ? (Color?)pressed : (mHighlighted ? (Color?)hover : null));
		}
	}
}
