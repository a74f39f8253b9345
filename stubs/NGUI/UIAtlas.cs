// Stand-in for NGUI (2.x API): UIAtlas, the sprite sheet that UISprites name
// their sprites from. Holds its material (NGUI's usual "Unlit/Transparent Colored" shader until set)
// and the names of its sprites (none unless a view file lists them); no image.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	public List<string> spriteNames = new List<string>();

	[SerializeField]
	protected Material mMaterial;

	public Material spriteMaterial
	{
		get
		{
			if (mMaterial == null)
			{
				mMaterial = new Material();
				mMaterial.shader = Shader.Find("Unlit/Transparent Colored");
			}
			return mMaterial;
		}
		set { mMaterial = value; }
	}

	/// <summary>Names of the atlas's sprites that begin with the prefix, in name order.</summary>
	public List<string> GetListOfSprites(string prefix)
	{
		List<string> list = new List<string>();
		foreach (string name in spriteNames)
		{
			if (!string.IsNullOrEmpty(name) && (string.IsNullOrEmpty(prefix) || name.StartsWith(prefix)))
			{
				list.Add(name);
			}
		}
		list.Sort(string.CompareOrdinal);
		return list;
	}
}
