/*
 * Runs the free battle step. Awake turns on the battle UI's main camera flag, plays the fade-out,
 * restarts the player's Regeneration coroutine with 0.1 and polls until all enemies are dead. End
 * is reached from that poll or from IntroTutorialElga; it stops the poll, plays the fade-in and
 * waits for it, then clears the camera flag, advances DirectionSetting and destroys this object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IntroTutorialFreeBattle : MonoBehaviour {

	private static IntroTutorialFreeBattle instance = null;
	public static IntroTutorialFreeBattle Instance
	{
		get
		{
			return instance;
		}
	}

	void OnApplicationQuit()
	{
		instance = null;
	}

	void Awake()
	{
		instance = this;

		UIManagerBase<BattleUIManager>.Instance.MainCamera = true;
		
		GameObject.Find("Main Camera").GetComponent<Animation>().Play("00_CameraFadeOut");

		PlayerHealth player = CharacterManager.Instance.Player.GetComponent<PlayerHealth>();

        // Stopping first keeps the player from running two name-started Regeneration coroutines at
        // once.
        player.StopCoroutine("Regeneration");
		player.StartCoroutine("Regeneration", 0.1f);

        StartCoroutine("EnemyDieCheck");
	}

	private IEnumerator EnemyDieCheck()
	{
		while(!EnemyManager.Instance.IsAllEnemyDie)
		{
			yield return null;
		}

		End ();
	}

	public void End()
	{
        // When End is called from outside, this stops the poll so that it cannot call End a second
        // time.
        StopCoroutine("EnemyDieCheck");

		GameObject.Find("Main Camera").GetComponent<Animation>().Play("00_CameraFadeIn");

		StartCoroutine(AnimationCheck());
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
