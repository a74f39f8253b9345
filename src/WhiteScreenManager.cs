using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The full-screen fade used when screens open and close: the cover fades in, the action runs
/// while the screen is covered (with the show flag it was given), the cover stays for the delay
/// and until the wait condition holds, then fades out. The fade-out end runs the caller's callback
/// and then OnFadeOutEnd. The fade runs on unscaled time, so a paused game still fades.
/// </summary>
public class WhiteScreenManager : Singleton<WhiteScreenManager>
{
	private const float DefaultFadeInTime = 0.5f;

	private const float DefaultDelayTime = 0f;

	private const float DefaultFadeOutTime = 0.5f;

	/// <summary>Raised after every fade-out has ended, after the caller's own callback.</summary>
	public static event Action OnFadeOutEnd;

	private static float m_Alpha;

	private static int m_PlayCount;

	private static bool m_IsWhite = true;

	/// <summary>Cover opacity, 0 (clear) to 1 (covered).</summary>
	public static float Alpha
	{
		get
		{
			return m_Alpha;
		}
	}

	/// <summary>True while any fade runs.</summary>
	public static bool IsPlaying
	{
		get
		{
			return m_PlayCount > 0;
		}
	}

	/// <summary>The cover colour of the running fade: white, or black when the caller asked for it.</summary>
	public static Color CoverColor
	{
		get
		{
			return m_IsWhite ? Color.white : Color.black;
		}
	}

	public static void StartAnimation(bool isWhite, bool show, Action<bool> onCovered, Action onFadeOutEnd)
	{
		StartAnimation(isWhite, show, DefaultFadeInTime, DefaultDelayTime, DefaultFadeOutTime, onCovered, onFadeOutEnd);
	}

	public static void StartAnimation(bool isWhite, bool show, float fadeInTime, float delayTime, float fadeOutTime, Action<bool> onCovered, Action onFadeOutEnd = null)
	{
		play(isWhite, show, fadeInTime, delayTime, fadeOutTime, null, onCovered, onFadeOutEnd);
	}

	/// <summary>
	/// As StartAnimation, but the cover stays until isDone returns true (an asynchronous load
	/// that onCovered started).
	/// </summary>
	public static void StartAnimation2(bool isWhite, bool show, Func<bool> isDone, Action<bool> onCovered, Action onFadeOutEnd)
	{
		play(isWhite, show, DefaultFadeInTime, DefaultDelayTime, DefaultFadeOutTime, isDone, onCovered, onFadeOutEnd);
	}

	/// <summary>Fades that die with the object (a scene reset) leave the screen uncovered.</summary>
	private void OnDestroy()
	{
		m_PlayCount = 0;
		m_Alpha = 0f;
	}

	private static void play(bool isWhite, bool show, float fadeInTime, float delayTime, float fadeOutTime, Func<bool> isDone, Action<bool> onCovered, Action onFadeOutEnd)
	{
		WhiteScreenManager manager = Instance;
		if (manager == null)
		{
			// Quitting: nothing is faded, the actions still run in order.
			if (onCovered != null)
			{
				onCovered(show);
			}
			if (onFadeOutEnd != null)
			{
				onFadeOutEnd();
			}
			return;
		}
		m_IsWhite = isWhite;
		manager.StartCoroutine(manager.fade(show, fadeInTime, delayTime, fadeOutTime, isDone, onCovered, onFadeOutEnd));
	}

	private IEnumerator fade(bool show, float fadeInTime, float delayTime, float fadeOutTime, Func<bool> isDone, Action<bool> onCovered, Action onFadeOutEnd)
	{
		m_PlayCount++;
		try
		{
			float time = 0f;
			while (time < fadeInTime)
			{
				m_Alpha = Mathf.Max(m_Alpha, time / fadeInTime);
				yield return null;
				time += Time.unscaledDeltaTime;
			}
			m_Alpha = 1f;

			if (onCovered != null)
			{
				onCovered(show);
			}

			time = 0f;
			while (time < delayTime || (isDone != null && !isDone()))
			{
				yield return null;
				time += Time.unscaledDeltaTime;
			}

			time = 0f;
			while (time < fadeOutTime)
			{
				// Another fade that is still covering keeps the screen covered.
				if (m_PlayCount == 1)
				{
					m_Alpha = 1f - time / fadeOutTime;
				}
				yield return null;
				time += Time.unscaledDeltaTime;
			}
		}
		finally
		{
			if (m_PlayCount > 0)
			{
				m_PlayCount--;
			}
			if (m_PlayCount == 0)
			{
				m_Alpha = 0f;
			}
		}

		if (onFadeOutEnd != null)
		{
			onFadeOutEnd();
		}
		if (OnFadeOutEnd != null)
		{
			OnFadeOutEnd();
		}
	}
}
