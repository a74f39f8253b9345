public enum E_FADE_EFFECT
{
	/// <summary>
	/// None is zero, so an unset field means no fade.
	/// </summary>
	None, // 없음
	FadeIn, // fade in
	FadeOut, // fade out
	FadeInOut
}
