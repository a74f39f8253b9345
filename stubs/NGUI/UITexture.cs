// Stand-in for NGUI (2.x API): UITexture, a widget showing a whole texture.
// Keeps the texture; MakePixelPerfect sizes the widget to the texture's pixels. Nothing is drawn.
using UnityEngine;

public class UITexture : UIWidget
{
	[SerializeField]
	protected Texture mTexture;

	public override Texture mainTexture
	{
		get { return mTexture; }
		set { mTexture = value; }
	}

	public override void MakePixelPerfect()
	{
		if (mTexture != null)
		{
			Transform t = cachedTransform;
			Vector3 scale = t.localScale;
			scale.x = mTexture.width;
			scale.y = mTexture.height;
			scale.z = 1f;
			t.localScale = scale;
		}
		base.MakePixelPerfect();
	}
}
