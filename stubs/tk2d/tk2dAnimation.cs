// Stand-in for 2D Toolkit (tk2d): sprite animation. tk2dAnimatedSprite (the legacy
// animated sprite) and tk2dSpriteAnimator keep the clip they play and report isPlaying for its length
// (clipLength seconds; the clips' frames are not shipped). Nothing is drawn.
using UnityEngine;

public class tk2dAnimatedSprite : tk2dSprite
{
	public float clipLength = 1f;

	protected string mClip;
	protected float mTimeLeft = 0f;

	public string currentClip
	{
		get { return mClip; }
	}

	public bool isPlaying
	{
		get { return mClip != null && mTimeLeft > 0f; }
	}

	public void Play(string name)
	{
		mClip = name;
		mTimeLeft = clipLength;
	}

	public void Stop()
	{
		mTimeLeft = 0f;
	}

	protected virtual void Update()
	{
		if (mTimeLeft > 0f)
		{
			mTimeLeft -= Time.deltaTime;
		}
	}
}

public class tk2dSpriteAnimator : MonoBehaviour
{
	public float clipLength = 1f;

	protected string mClip;
	protected float mTimeLeft = 0f;

	public string currentClip
	{
		get { return mClip; }
	}

	public bool isPlaying
	{
		get { return mClip != null && mTimeLeft > 0f; }
	}

	public void Play(string name)
	{
		mClip = name;
		mTimeLeft = clipLength;
	}

	public void Stop()
	{
		mTimeLeft = 0f;
	}

	protected virtual void Update()
	{
		if (mTimeLeft > 0f)
		{
			mTimeLeft -= Time.deltaTime;
		}
	}
}
