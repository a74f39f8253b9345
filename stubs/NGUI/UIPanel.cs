// Stand-in for NGUI (2.x API): UIPanel, the container that NGUI draws its
// widgets through. Keeps the panel's alpha and clip range (x, y centre; z, w size), which the
// draggable panel and SpringPanel move. Nothing is drawn.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	[SerializeField]
	protected float mAlpha = 1f;
	[SerializeField]
	protected Vector4 mClipRange = Vector4.zero;

	public float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	public Vector4 clipRange
	{
		get { return mClipRange; }
		set { mClipRange = value; }
	}
}
