// Stand-in for NGUI (2.x API): UIRoot, the top of an NGUI hierarchy, which
// scales its UI to the screen height. Keeps the scaling style and works out the pixel-size
// adjustment from Screen.height as NGUI does.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public enum Scaling
	{
		PixelPerfect,
		FixedSize,
		FixedSizeOnMobiles,
	}

	public Scaling scalingStyle = Scaling.FixedSize;
	public int manualHeight = 720;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;

	/// <summary>Height of the screen in the UI's own pixels.</summary>
	public int activeHeight
	{
		get
		{
			int height = Mathf.Max(2, Screen.height);
			if (scalingStyle == Scaling.FixedSize)
			{
				return manualHeight;
			}
			if (scalingStyle == Scaling.FixedSizeOnMobiles)
			{
				// The game is built for phones, where this style keeps the fixed height.
				return manualHeight;
			}
			if (height < minimumHeight)
			{
				return minimumHeight;
			}
			if (height > maximumHeight)
			{
				return maximumHeight;
			}
			return height;
		}
	}

	/// <summary>UI pixels per screen pixel.</summary>
	public float pixelSizeAdjustment
	{
		get { return (float)activeHeight / Mathf.Max(1, Screen.height); }
	}

	/// <summary>Pixel-size adjustment of the UIRoot above the object; 1 where there is none.</summary>
	public static float GetPixelSizeAdjustment(GameObject go)
	{
		UIRoot root = NGUITools.FindInParents<UIRoot>(go);
		return root != null ? root.pixelSizeAdjustment : 1f;
	}
}
