/*
 * Animates one pet's experience bar on the result screen. Awake reads the pet linked to this slot
 * and keeps its level and exp as the starting values. ShowPetAnimation reads the same pet again
 * for the final values and starts startAnimation. That coroutine fills the bar one level segment
 * at a time, shows the level-up object at the final level, then calls OnFinishedAnimate after one
 * second. Timing uses Time.realtimeSinceStartup, so the fill is not affected by Time.timeScale.
 */
using UnityEngine;
using System.Collections;

public class ResultPetWindow : MonoBehaviour
{
	private const int LimitLevel = 30;

	public System.Action OnFinishedAnimate;

	private GameObject myGameObject;
	private Transform myTransform;
	private GameObject goLevelUp;
	private UISlider sliderExp;

	private bool isPet;
	private int myIndex;
	private int preLevel;
	private int preExp;
	private int curLevel;
	private int curExp;

	private float lastRealTime;
	private float runningTime;
	private float percentage;
	private float totalTime;
	private float maxTotalTime = 0.7f;
	private float minExpPercentage;
	private float maxExpPercentage;
	private int updateLevel;

	private void Awake()
	{
		myGameObject = gameObject;
		myTransform = transform;
		// The GameObject name must parse as an integer, or int.Parse throws; a child named "1"
		// maps to pet slot 0.
		myIndex = int.Parse (name) - 1;	//index = name
		init ();
	}

	private void OnDestroy()
	{
		StopCoroutine ("startAnimation");
	}
	
	//prefab안 갗은 애들 초기화를 시키므로 쌓일 필요가 없음.
	private void init()
	{
		// The slot stays hidden until ShowPetAnimation shows it.
		setActive (false);

		//펫 정보
		var petData = NonCreateSingleton<PetManager>.Instance.GetLinkPet (myIndex);
		// With no linked pet, isPet stays false and sliderExp and goLevelUp stay unset, so
		// ShowPetAnimation does nothing.
		if (petData != null)
		{
			isPet = true;
			sliderExp = myTransform.FindChild ("Exp Bar").GetComponent<UISlider>();
			goLevelUp = myTransform.FindChild ("ani").gameObject;

			preLevel = petData.Level;
			preExp = petData.Exp;

			var textureGrade = myTransform.FindChild ("grade").GetComponent<UITexture> ();
			var textureThumbnail = myTransform.FindChild ("thumbnail").GetComponent<UITexture> ();
			//등급
			setTexture (textureGrade, "P_Grade0" + (int)petData.m_PetItem.E_Grade);
			//아이콘
			setTexture (textureThumbnail, petData.m_PetItem.IconThumbnail);
		}
	}

	private void setTexture(UITexture texture, string textureName)
	{
		if (texture != null)
		{
			string path = "Public/UI/Pet/PetThumbnail/" + textureName;
			Texture t = Singleton<BundlePatchManager>.Instance.ResourcesLoad<Texture>(path);
			if (t != null)
			{
				texture.mainTexture = t;
				texture.MakePixelPerfect ();
			}
			else
			{
				Constants.LogError("Texture가 존재하지 않습니다 : ", path);
			}
		}
	}

	public void ShowPetAnimation()
	{
		// This guard keeps startAnimation from touching sliderExp and goLevelUp, which are only
		// found when a pet exists.
		if (isPet)
		{
			var petData = NonCreateSingleton<PetManager>.Instance.GetLinkPet(myIndex);
			if (petData != null)
			{
				//얻은 값으로 레벨 갱신 해줌.
				curLevel = petData.Level;
				curExp = petData.Exp;
			}
			
			setActive (true);
			
			// The coroutine is started by name so that OnDestroy can stop it with the same string.
			StartCoroutine ("startAnimation");
		}
	}

	private void setActive(bool isActive)
	{
		if (myGameObject.activeSelf == isActive)
		{
			return;
		}
		
		myGameObject.SetActive (isActive);
	}

	private IEnumerator startAnimation()
	{
		goLevelUp.SetActive (false);
		calcurateExpInfo (true);

		while(true)
		{
			if (percentage < 1)
			{
				//Exp
				sliderExp.sliderValue = Mathf.Lerp (minExpPercentage, maxExpPercentage, percentage);
				updatePercentage ();
			}
			else
			{
				// When a segment reaches 100%, the next level's segment starts, until updateLevel
				// catches up with curLevel.
				if (updateLevel < curLevel)
				{
					calcurateExpInfo(false);
					//레벨 업
					showLevelUp();
				}
				else
				{
					//while문 탈출
					break;
				}
			}
			yield return null;
		}

		yield return new WaitForSeconds(1);

		//call back
		if (OnFinishedAnimate != null)
		{
			OnFinishedAnimate();
		}
	}

	private void updatePercentage()
	{
		// Real-time deltas are summed, so the bar still moves while the game is paused by
		// timeScale.
		runningTime += Time.realtimeSinceStartup - lastRealTime;
		percentage = runningTime / totalTime;
		lastRealTime = Time.realtimeSinceStartup;
	}

	private void calcurateExpInfo(bool isFirst)
	{
		runningTime = 0;
		percentage = 0;
		lastRealTime = Time.realtimeSinceStartup;
		// The first call starts at the old level and each later call moves up one level. The level
		// is capped at LimitLevel before the status data is looked up.
		updateLevel = isFirst ? preLevel : updateLevel + 1;
		updateLevel = updateLevel > LimitLevel ? LimitLevel : updateLevel;

		var statusData = PetDataManager.Instance.GetPetStatusData ((byte)updateLevel);
		int maxExp = statusData.NeedExpPoint;
		// Example: with preLevel 3, preExp 40, NeedExpPoint 100, curLevel 4 and curExp 20 (level 4
		// needs 200), the first segment runs 0.4→1.0 over 0.7 s. The next segment runs 0→0.1 over
		// 0.07 s.
		int minExp = isFirst ? preExp : 0;
		int updateExp = updateLevel == curLevel ? curExp : maxExp;

		minExpPercentage = (float)minExp / (float)maxExp;
		maxExpPercentage = (float)updateExp / (float)maxExp;
		// A full bar takes maxTotalTime (0.7 s), and a partial fill takes that fraction of it.
		totalTime = maxExpPercentage * maxTotalTime;
	}

	private void showLevelUp()
	{
		// This fires only at the final level, and only once, because it checks activeSelf.
		if (updateLevel == curLevel && !goLevelUp.activeSelf)
		{
			goLevelUp.SetActive (true);
			SoundManager.Instance.PlayEffect("Pet/Common/Pet_Level_Up");
		}
	}
}
