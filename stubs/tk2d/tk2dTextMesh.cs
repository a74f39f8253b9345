// Stand-in for 2D Toolkit (tk2d): tk2dTextMesh, a text mesh. Keeps its text and
// colour; ForceBuild has no mesh to build. Nothing is drawn.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
	[SerializeField]
	protected string mText = string.Empty;
	[SerializeField]
	protected Color mColor = Color.white;

	public string text
	{
		get { return mText; }
		set { mText = value != null ? value : string.Empty; }
	}

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	/// <summary>Nothing is drawn, so there is no mesh to build.</summary>
	public void ForceBuild()
	{
	}
}
