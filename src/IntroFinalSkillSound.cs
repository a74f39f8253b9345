/*
 * Plays one fixed effect sound when the component starts.
 */
using UnityEngine;

public class IntroFinalSkillSound : MonoBehaviour 
{

	void Start () 
	{
		SoundManager.Instance.PlayEffect("Effect/Direction/Intro/IntroFinalSkill");
	}
}
