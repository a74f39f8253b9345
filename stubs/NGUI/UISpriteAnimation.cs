// Stand-in for NGUI (2.x API): UISpriteAnimation, which plays the sprites of its
// UISprite's atlas whose names begin with namePrefix, in name order, at framesPerSecond. The frames come
// from the atlas's sprite names (see UIAtlas); with none the sprite is left as it is.
using System.Collections.Generic;
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
	public int framesPerSecond = 30;
	public bool loop = true;

	[SerializeField]
	protected string mPrefix = string.Empty;
	protected UISprite mSprite;
	protected List<string> mFrames = new List<string>();
	protected float mDelta = 0f;
	protected int mIndex = 0;
	protected bool mActive = true;

	public string namePrefix
	{
		get { return mPrefix; }
		set
		{
			if (mPrefix != value)
			{
				mPrefix = value;
				RebuildSpriteList();
			}
		}
	}

	public bool isPlaying
	{
		get { return mActive; }
	}

	protected virtual void Start()
	{
		RebuildSpriteList();
	}

	protected virtual void Update()
	{
		if (!mActive || mFrames.Count < 2 || framesPerSecond <= 0)
		{
			return;
		}
		mDelta += Time.deltaTime;
		float rate = 1f / framesPerSecond;
		while (rate < mDelta)
		{
			mDelta -= rate;
			if (++mIndex >= mFrames.Count)
			{
				mIndex = 0;
				mActive = loop;
			}
			if (mActive)
			{
				mSprite.spriteName = mFrames[mIndex];
			}
		}
	}

	/// <summary>Collects the frames and shows the first.</summary>
	protected void RebuildSpriteList()
	{
		if (mSprite == null)
		{
			mSprite = NGUITools.Peek<UISprite>(gameObject);
		}
		mFrames.Clear();
		mIndex = 0;
		mDelta = 0f;
		mActive = true;
		if (mSprite != null && mSprite.atlas != null)
		{
			mFrames = mSprite.atlas.GetListOfSprites(mPrefix);
		}
		if (mFrames.Count > 0)
		{
			mSprite.spriteName = mFrames[0];
		}
	}
}
