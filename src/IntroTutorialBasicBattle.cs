/*
 * Hosts the three-page basic battle tutorial. Awake turns the battle UI's main camera flag on,
 * plays the camera fade-out, builds the three page windows from the children of TutorialCamera and
 * shows only page 1. The pages reach each other through the static Instance and also use it to run
 * their coroutines, and page 3 ends the tutorial by calling DestroySelf.
 */
using UnityEngine;

public class IntroTutorialBasicBattle : MonoBehaviour {

	public IntroTutorialBasicBattlePage1 page1;
	public IntroTutorialBasicBattlePage2 page2;
	public IntroTutorialBasicBattlePage3 page3;

	private Transform myTransform;

	private static IntroTutorialBasicBattle instance = null;
	public static IntroTutorialBasicBattle Instance
	{
		get
		{
			return instance;
		}
	}

	void Awake()
	{
		// Set first so that page constructors and later page callbacks can reach this object; a
		// later Awake of another copy would replace it.
		instance = this;
		myTransform = transform;

		UIManagerBase<BattleUIManager>.Instance.MainCamera = true;

		GameObject.Find("Main Camera").GetComponent<Animation>().Play("00_CameraFadeOut");

		page1 = new IntroTutorialBasicBattlePage1(myTransform.FindChild("TutorialCamera").FindChild("Page 01").gameObject);
		page2 = new IntroTutorialBasicBattlePage2(myTransform.FindChild("TutorialCamera").FindChild("Page 02").gameObject);
		page3 = new IntroTutorialBasicBattlePage3(myTransform.FindChild("TutorialCamera").FindChild("Page 03").gameObject);

		page1.ShowWindow(true);
		page2.ShowWindow(false);
		page3.ShowWindow(false);
	}

	public void DestroySelf()
	{
		Destroy(gameObject);
	}

}
