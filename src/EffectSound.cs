/*
 * Plays or stops sounds through the SoundManager singleton, using the float state, truncated to
 * int, as an index into playname. When GameObjectCountList is not empty, Init counts its active
 * objects, and PlayEffect then plays at most that many times until Init runs again.
 */
using UnityEngine;
using System.Collections.Generic;

public class EffectSound : MonoBehaviour {
	
	private AudioSource soruce;

	public float state;	
	public List<string> playname = new List<string>();

	public List<GameObject> GameObjectCountList = new List<GameObject>();
	private int count;
	private int activeCount;
	private GameObject myGameObject;
	void Awake()
	{
		soruce = GetComponent<AudioSource>();
		myGameObject = this.gameObject;
	}
	
	void Init()
	{
		count = 0;
		activeCount = 0;
		foreach (GameObject go in GameObjectCountList)
        {
			if(go.activeSelf == true){
				activeCount++;
			}
		}
	}
	
	void PlayEffect()
	{
		// While an AudioSource exists and the direction has not ended, this stops playname[0]
		// instead of playing anything.
		if(soruce != null && DirectionSetting.Instance != null &&DirectionSetting.Instance.IsEndDirection == false)
		{
			SoundManager.Instance.StopManagedEffect(myGameObject, playname[0]);
		}
		else if((int)state > -1 && playname.Count > (int)state)
		{
			if(GameObjectCountList.Count > 0)
			{
				// Example: three active objects allow three plays, and the fourth call returns
				// silently.
				if(activeCount <=count)
				{
					return ;	
				}
				count ++;	
			}
			SoundManager.Instance.PlayManagedEffect(myGameObject, playname[(int)state], false);
		}
		else
		{
			Constants.LogError("스테이트 값이 맞지 않습니다");
		}
	}
	
	void PlayBGM()
	{
		if((int)state > -1 && playname.Count > (int)state)
		{
			SoundManager.Instance.PlayBgm(playname[(int)state]);
		}
		else
		{
			Constants.LogError("스테이트 값이 맞지 않습니다");
		}
	}

	void StopBGM()
	{
		if(SoundManager.Instance != null )
		{
			SoundManager.Instance.StopBgm();
		}
	}
}
