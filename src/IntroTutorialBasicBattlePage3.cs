/*
 * Final tutorial page: it runs the same hit-point countdown as page 2, then hides itself, plays
 * the camera fade-in and waits for it to finish. After that it clears the battle UI's main camera
 * flag, advances DirectionSetting to the next event and destroys the tutorial host.
 */
using System;
using System.Collections;
using UnityEngine;

using Window;

[Serializable]
public class IntroTutorialBasicBattlePage3 : WindowObject {

	public int HitCount = 5;
	
	private int hit;
	
	private GameObject uiObject;
	private ObstacleHitpoint hitpoint;
	
	public IntroTutorialBasicBattlePage3(GameObject uiObject)
	{
		this.uiObject = uiObject;
		this.hitpoint = GameObject.FindWithTag("Trap").GetComponent<ObstacleHitpoint>();
	}
	
	public override void Destroy()
	{
		
	}
	
	public override void ShowWindow(bool show)
	{
		uiObject.SetActive(show);
		
		if(show)
		{
			hit = hitpoint.GetHitPoint;
			IntroTutorialBasicBattle.Instance.StartCoroutine(hitPointCheck());
		}
		
		base.ShowWindow(show);
	}
	
	public override void UpdateData()
	{
		
	}
	
	private IEnumerator hitPointCheck()
	{
		// Polls once per frame until HitCount hit points have been lost since this page was shown.
		while(hit - hitpoint.GetHitPoint < HitCount)
		{
			yield return null;
		}
		End ();
	}
	
	private void End()
	{
		ShowWindow(false);
		GameObject.Find("Main Camera").GetComponent<Animation>().Play("00_CameraFadeIn");
		IntroTutorialBasicBattle.Instance.StartCoroutine(AnimationCheck());
	}
	
	private IEnumerator AnimationCheck()
	{
		Animation ani = GameObject.Find("Main Camera").GetComponent<Animation>();
		// Waits on the fade-in started in End, so the next event begins only after the camera has
		// faded back in.
		while(ani.isPlaying)
		{
			yield return null;
		}
		
		UIManagerBase<BattleUIManager>.Instance.MainCamera = false;
		DirectionSetting.Instance.NextEvent();
		
		// Destroying the host comes last because this coroutine and the static Instance both
		// depend on it.
		IntroTutorialBasicBattle.Instance.DestroySelf();
	}
}
