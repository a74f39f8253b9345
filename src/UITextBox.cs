using UnityEngine;

/// <summary>
/// Speech bubble over a character: SetText shows the text on its label and sizes the bubble's
/// background sprite around the printed text.
/// </summary>
public class UITextBox : MonoBehaviour
{
	public UILabel label;
	public UISprite background;
	/// <summary>Room left around the text inside the background, on each side.</summary>
	public Vector2 padding = new Vector2(10f, 8f);

	private bool mFound = false;

	private void find()
	{
		if (mFound)
		{
			return;
		}
		mFound = true;
		if (label == null)
		{
			UILabel[] labels = GetComponentsInChildren<UILabel>(true);
			label = labels.Length > 0 ? labels[0] : null;
		}
		if (background == null)
		{
			UISprite[] sprites = GetComponentsInChildren<UISprite>(true);
			background = sprites.Length > 0 ? sprites[0] : null;
		}
	}

	public void SetText(string text)
	{
		find();
		if (label == null)
		{
			return;
		}
		label.text = text;

		if (background != null)
		{
			Vector3 labelScale = label.cachedTransform.localScale;
			Vector2 size = label.relativeSize;
			Vector3 scale = background.cachedTransform.localScale;
			scale.x = size.x * labelScale.x + padding.x * 2f;
			scale.y = size.y * labelScale.y + padding.y * 2f;
			background.cachedTransform.localScale = scale;
		}
	}
}
