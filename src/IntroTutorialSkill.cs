/*
 * Skill tutorial step: Awake hooks presses on the Skill 02 button, turns the main camera flag on
 * and plays the fade-out. The first press-down unhooks the handler and, two seconds later, plays
 * the fade-in. When that animation stops, it clears the camera flag, advances DirectionSetting and
 * destroys this object.
 */
using UnityEngine;
using System.Collections;

using Window;
using System.Collections.Generic;

public class IntroTutorialSkill : MonoBehaviour {

    private GameObject skill02;
	
	void Awake()
	{
        skill02 = UIManagerBase<BattleUIManager>.Instance.m_BattleSkillWindow.GetGameObject.transform.FindChild("SkillBox").FindChild("Skill 02").FindChild("Skill").gameObject;
        UIEventListener.Get(skill02).onPress += PressButton;

		UIManagerBase<BattleUIManager>.Instance.MainCamera = true;
		
		GameObject.Find("Main Camera").GetComponent<Animation>().Play("00_CameraFadeOut");
	}

	private void PressButton(GameObject go, bool state)
	{
        if (state)
        {
            // Started by name with a 2 second delay; unhooking right after stops later presses
            // from starting more timers.
            StartCoroutine("DelayDestroy", 2.0f);
            UIEventListener.Get(skill02).onPress -= PressButton;
        }
	}

	private IEnumerator DelayDestroy(float time)
	{
		yield return new WaitForSeconds(time);
		GameObject.Find("Main Camera").GetComponent<Animation>().Play("00_CameraFadeIn");
		StartCoroutine("AnimationCheck");
	}

	private IEnumerator AnimationCheck()
	{
		Animation ani = GameObject.Find("Main Camera").GetComponent<Animation>();
		while(ani.isPlaying)
		{
			yield return null;
		}
		
		UIManagerBase<BattleUIManager>.Instance.MainCamera = false;
		DirectionSetting.Instance.NextEvent();

        Destroy(gameObject);
	}
}
