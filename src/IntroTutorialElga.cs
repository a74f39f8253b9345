/*
 * Boss controller for the intro tutorial: Start pauses the enemies and hides the boss window until
 * GamePause(false) is called from elsewhere. That call unpauses the enemies, shows the boss window
 * and starts polling the boss HP. When the HP percentage falls to EventRate or below, the enemies
 * are paused again and the free battle is ended if one exists.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(EnemyHealth))]
public class IntroTutorialElga : MonoBehaviour {

	private static IntroTutorialElga instance = null;
	public static IntroTutorialElga Instance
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

	[Tooltip("HP 이벤트 호출", "HP가 해당 퍼센테이지 아래로 떨어질 때 호출")]
	public float EventRate = 0.0f;

	private EnemyHealth mEnemyHealth;
	
	void Awake()
	{
		instance = this;
	}
	
	void Start()
	{
		mEnemyHealth = GetComponent<EnemyHealth>();

		GamePause(true);
	}

	void OnDestroy()
	{
		instance = null;
	}

	public void GamePause(bool isPause)
	{
		enemyPause (isPause);
		showBossBattleUI(!isPause);
		
		if (!isPause)
		{
			// Started by name so it can be stopped by name; each unpause starts another poll.
			StartCoroutine("checkBossHP");
		}
	}

	private void enemyPause(bool isPause)
	{
		if (CharacterManager.Instance != null)
		{
			CharacterManager.Instance.EnemyPause (isPause);
		}
	}

	private void showBossBattleUI(bool isShow)
	{
		if (UIManagerBase<BattleUIManager>.Instance != null)
		{
			UIManagerBase<BattleUIManager>.Instance.m_BattleBossWindow.ShowWindow(isShow);
		}
	}

	private IEnumerator checkBossHP()
	{
		// With the default EventRate of 0, the loop waits until CurrentHPPer reaches 0 or below.
		while(mEnemyHealth.CurrentHPPer > EventRate)
		{
			yield return null;
		}

		enemyPause(true);
		
		if(IntroTutorialFreeBattle.Instance != null)
		{
			IntroTutorialFreeBattle.Instance.End ();
		}
	}
}
