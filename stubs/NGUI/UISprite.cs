// Stand-in for NGUI (2.x API): UISprite, a widget showing one sprite of an
// atlas, and UIFilledSprite, the 2.x sprite drawn partly filled. They keep the atlas, the sprite name,
// the type and the fill amount. Nothing is drawn.
using UnityEngine;

public class UISprite : UIWidget
{
	public enum Type
	{
		Simple,
		Sliced,
		Tiled,
		Filled,
	}

	[SerializeField]
	protected UIAtlas mAtlas;
	[SerializeField]
	protected string mSpriteName = string.Empty;
	[SerializeField]
	protected Type mType = Type.Simple;
	[SerializeField]
	protected float mFillAmount = 1f;

	public UIAtlas atlas
	{
		get { return mAtlas; }
		set { mAtlas = value; }
	}

	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value != null ? value : string.Empty; }
	}

	public virtual Type type
	{
		get { return mType; }
		set { mType = value; }
	}

	/// <summary>Part of the sprite shown, 0 to 1.</summary>
	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); }
	}

	public override Texture mainTexture
	{
		get { return null; }
		set { }
	}
}

public class UIFilledSprite : UISprite
{
	public override Type type
	{
		get { return Type.Filled; }
		set { }
	}
}
