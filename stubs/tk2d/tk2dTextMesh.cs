// Stand-in for 2D Toolkit (tk2d): tk2dTextMesh, a text mesh. Keeps its text and
// colour; ForceBuild commits them (there is no mesh to build). Nothing is drawn.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
	[SerializeField]
	protected string mText = string.Empty;
	[SerializeField]
	protected Color mColor = Color.white;
	protected string mBuiltText = string.Empty;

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

	/// <summary>Text as last built.</summary>
	public string builtText
	{
		get { return mBuiltText; }
	}

	public void ForceBuild()
	{
		mBuiltText = mText;
	}
}
