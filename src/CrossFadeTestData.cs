/// <summary>
/// How a skill or casting clip starts: cross-faded over FadeLength seconds, or played at once.
/// </summary>
public class CrossFadeTestData
{
	public string AnimationName;
	public float FadeLength;
	public bool IsCrossFade;

	public CrossFadeTestData(string animationName, float fadeLength, bool isCrossFade)
	{
		AnimationName = animationName;
		FadeLength = fadeLength;
		IsCrossFade = isCrossFade;
	}
}
