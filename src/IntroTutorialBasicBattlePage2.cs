/*
 * Second tutorial page: when shown it records the Trap obstacle's hit points and checks each frame
 * until they have dropped by HitCount, then hides itself and shows page 3.
 */
using System;
using System.Collections;
using UnityEngine;

using Window;

[Serializable]
public class IntroTutorialBasicBattlePage2 : WindowObject {

	public int HitCount = 5;

	private int hit;

	private GameObject uiObject;
    private ObstacleHitpoint hitpoint;

	public IntroTutorialBasicBattlePage2(GameObject uiObject)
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
			// The coroutine runs on the host MonoBehaviour because this class is not a component.
			// Example: 100 recorded, HitCount 5, the loop ends once hit points are 95 or lower.
			IntroTutorialBasicBattle.Instance.StartCoroutine(hitPointCheck());
		}
		
		base.ShowWindow(show);
	}
	
	public override void UpdateData()
	{
		
	}
	
	private IEnumerator hitPointCheck()
	{
		while(hit - hitpoint.GetHitPoint < HitCount)
		{
			yield return null;
		}
		End ();
	}
	
	private void End()
	{
        ShowWindow(false);
        IntroTutorialBasicBattle.Instance.page3.ShowWindow(true);
	}
}
