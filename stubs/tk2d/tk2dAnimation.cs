// Stand-in for 2D Toolkit (tk2d): sprite animation. tk2dAnimatedSprite (the legacy
// animated sprite) and tk2dSpriteAnimator keep the clip they play in a tk2dClip, which reports isPlaying
// for its length (clipLength seconds; the clips' frames are not shipped). Nothing is drawn.
using UnityEngine;

/// <summary>The clip a tk2d animation plays, playing for clipLength seconds.</summary>
public class tk2dClip
{
	public float clipLength = 1f;

	protected string mClip;
	protected float mEndTime = 0f;

	public string currentClip
	{
		get { return mClip; }
	}

	public bool isPlaying
	{
		get { return mClip != null && Time.time < mEndTime; }
	}

	public void Play(string name)
	{
		mClip = name;
		mEndTime = Time.time + clipLength;
	}

	public void Stop()
	{
		mEndTime = 0f;
	}
}

public class tk2dAnimatedSprite : tk2dSprite
{
	public readonly tk2dClip clip = new tk2dClip();

	public void Play(string name)
	{
		clip.Play(name);
	}

	public void Stop()
	{
		clip.Stop();
	}
}

public class tk2dSpriteAnimator : MonoBehaviour
{
	public readonly tk2dClip clip = new tk2dClip();

	public void Play(string name)
	{
		clip.Play(name);
	}

	public void Stop()
	{
		clip.Stop();
	}
}
