using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Animation of a label (put on the UILabel's object): PlayAni plays the object's animation from
/// the start, if it has one, keeps the label up for Delay seconds, then calls OnComplete.
/// Playing again restarts it.
/// </summary>
public class LabelAnimation : MonoBehaviour
{
	/// <summary>Seconds the label stays up after PlayAni before OnComplete.</summary>
	public float Delay = 3f;

	/// <summary>Called once the label's time is up.</summary>
	public Action OnComplete;

	private Coroutine mRoutine;

	public void PlayAni()
	{
		if (mRoutine != null)
		{
			StopCoroutine(mRoutine);
			mRoutine = null;
		}

		Animation ani = GetComponent<Animation>();
		if (ani != null)
		{
			ani.Play();
		}

		if (gameObject.activeInHierarchy)
		{
			mRoutine = StartCoroutine(waitAndComplete());
		}
		else
		{
			complete();
		}
	}

	private IEnumerator waitAndComplete()
	{
		if (Delay > 0f)
		{
			yield return new WaitForSeconds(Delay);
		}
		mRoutine = null;
		complete();
	}

	private void complete()
	{
		Action callback = OnComplete;
		if (callback != null)
		{
			callback();
		}
	}
}
