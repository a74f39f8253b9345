using UnityEngine;

/// <summary>
/// Texture widget that shows one sprite of a 2D Toolkit sprite collection inside NGUI (icons,
/// grades, classes): SpriteName picks the sprite; MakePixelPerfect sizes the widget to it.
/// Nothing is drawn here, so the widget keeps the name and the texture it was given.
/// </summary>
public class UITextureForTk2d : UITexture
{
	[SerializeField]
	private string mSpriteName = string.Empty;

	public string SpriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value != null ? value : string.Empty; }
	}
}
