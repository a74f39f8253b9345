using UnityEngine;

/// <summary>
/// The game's centre-on-child: NGUI's UICenterOnChild (after a drag the panel springs so that the
/// child nearest the view's centre is centred, then onFinished) that can leave inactive children
/// out of the choice (IgnoreDeactiveChild).
/// </summary>
public class UICenterOnChildAdvanced : UICenterOnChild
{
	/// <summary>True: only active children can be centred.</summary>
	public bool IgnoreDeactiveChild = false;

	public override void Recenter()
	{
		if (mDrag == null)
		{
			mDrag = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
			if (mDrag == null)
			{
				return;
			}
			mDrag.onDragFinished = OnDragFinished;
		}

		Transform panelTrans = mDrag.transform;
		Vector4 clip = mDrag.panel.clipRange;
		Vector3 center = new Vector3(clip.x, clip.y, 0f);
		Transform myTrans = transform;
		Transform closest = null;
		Vector3 closestPos = Vector3.zero;
		float best = float.MaxValue;

		for (int i = 0; i < myTrans.childCount; i++)
		{
			Transform child = myTrans.GetChild(i);
			if (IgnoreDeactiveChild && !child.gameObject.activeInHierarchy)
			{
				continue;
			}
			Vector3 pos = panelTrans.InverseTransformPoint(child.position);
			pos.z = 0f;
			float dist = (pos - center).sqrMagnitude;
			if (dist < best)
			{
				best = dist;
				closest = child;
				closestPos = pos;
			}
		}
		if (closest == null)
		{
			return;
		}

		mCenteredObject = closest.gameObject;
		Vector3 offset = closestPos - center;
		if (mDrag.scale.x == 0f)
		{
			offset.x = 0f;
		}
		if (mDrag.scale.y == 0f)
		{
			offset.y = 0f;
		}
		SpringPanel.Begin(mDrag.gameObject, panelTrans.localPosition - offset, springStrength).onFinished = onFinished;
	}
}
