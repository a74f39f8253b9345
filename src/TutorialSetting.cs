/*
 * Runs a tutorial as an ordered list of pages. Awake hides every assigned page and shows the first
 * one. Each NextPage call hides the previous page, unhooks its click handlers, shows the next page
 * and arms that page's advance triggers: a dialog ending, a timed delay, a click on its collider,
 * or a click on a UI object found by path under a UI manager. Clicks go through nextPage, which
 * sends the page's EventMethod to TutorialManager before advancing. When no pages remain, the
 * whole GameObject is destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TutorialSetting : MonoBehaviour {

	/// <summary>
	/// Counts the pages already shown, so after NextPage the current page is PageList[index - 1].
	/// </summary>
	int index;
	/// <summary>
	/// Reset to zero on every NextPage; SetFindPathGO treats zero as meaning the tf it receives is
	/// the root that retries restart from.
	/// </summary>
	int count;
	/// <summary>
	/// The object found by path whose onClick was hooked; NextPage unhooks it so a target from an
	/// old page cannot advance the tutorial again.
	/// </summary>
	GameObject targetGO;

	/// <summary>
	/// Chooses which UI manager's transform is the root for targetPath; NONE and KaKaoUI fall to
	/// the default case, so no path lookup is done for them.
	/// </summary>
	public enum E_UIList
	{
		NONE,
		AchievementUI,
		ArmorShopUI,
		WeaponShopUI,
		BattleUI,
		FriendUI,
		KaKaoUI,
		LeagueUI,
		LetterUI,
		MissionUI,
		SkillUI,
		StorageUI,
		UsableShopUI,
		InvenUI,
		GuildUI,
	}

	[System.Serializable]
	public class TutorialObject{
		[Tooltip("구분용 이름", "구분용 이름입니다.\n게임상에서 사용되지는 않습니다.")]
		public string Name;
		[Tooltip("페이지", "페이지입니다.", typeof(GameObject))]
		public GameObject page;

		[Tooltip("대화창 보이기", "대화창을 띄우고 싶으면 체크합니다.")]
		public bool isDialog;
		[Tooltip("대화 씬이름", "입력하지 않으면 Tutorial로 자동설정됩니다.")]
		public string SceneName;
		[Tooltip("대화 이름", "대화의 이름입니다 (씬이름_대화이름_영역이름)")]
		public string DialogName;
		[Tooltip("대화 영역 이름", "대화의 영역이름입니다. (씬이름_대화이름_영역이름)")]
		public string AreaName;

		[Tooltip("이벤트 Collider", "설정된 Collider를 누르면 다음페이지로 넘어갑니다.", typeof(GameObject))]
		public GameObject Collider;

		[Tooltip("타겟 UI", "선택한 UI에 맞게 UI 경로로 찾아들어가서 다음페이지로 넘어가는 이벤트를 등록합니다.", typeof(E_UIList))]
		public E_UIList targetUI;
		[Tooltip("타겟 경로", "UI 경로입니다. (Camera/Anchor/Panel/Button)")]
		public string targetPath;

		[Tooltip("자동 다음페이지", "설정된 시간 뒤에 자동으로 다음페이지로 넘어갑니다.")]
		public float AutoNextDelay;

		[Tooltip("이벤트 함수", "TutorialManager에 있는 이벤트 함수를 호출합니다.")]
		public string EventMethod;
	}

	public List<TutorialObject> PageList = new List<TutorialObject>();
	void Awake()
	{
		// Editor only: an atlas material whose shader name contains "Transparent Colored" is given
		// the shader found by the name "Unlit/Transparent Colored".
		if (Application.platform == RuntimePlatform.WindowsEditor
			|| Application.platform == RuntimePlatform.OSXEditor)
		{
			UISprite[] sprites = GetComponentsInChildren<UISprite>();
			foreach(UISprite sprite in sprites)
			{
				if(sprite != null && sprite.atlas != null && sprite.atlas.spriteMaterial.shader.name.Contains("Transparent Colored"))
				{
					sprite.atlas.spriteMaterial.shader = Shader.Find("Unlit/Transparent Colored");
				}
			}
		}

		// Every page starts hidden so only the page NextPage activates is visible; null pages
		// are skipped here, as in NextPage.
		foreach (TutorialObject t in PageList)
		{
			if (t.page)
			{
				t.page.SetActive(false);
			}
		}
		// Shows PageList[0]; with an empty list this call destroys the object at once.
		NextPage();
	}

	public void NextPage()
	{
		count = 0;
		if( PageList.Count > index)
		{
			TutorialObject t = PageList[index];
			// Cancels a pending timer or dialog check from the previous page so it cannot skip
			// the page being shown now.
			StopCoroutine("AutoNextDelay");
			StopCoroutine("DialogCheck");
			// index - 1 is the page shown by the previous call; for example, on the second call
			// index is 1, so PageList[0] is hidden and its collider is unhooked.
			if( index - 1 >= 0 && PageList[index-1].page)
			{
				PageList[index-1].page.SetActive(false);
			}
			if( index - 1 >= 0 && PageList[index-1].Collider)
			{
				UIEventListener.Get(PageList[index-1].Collider).onClick -= nextPage;
			}
			if (targetGO)
			{
				UIEventListener.Get(targetGO).onClick -= nextPage;
			}
			targetGO = null;
			// Incremented before the triggers are armed, so nextPage and the coroutines read this
			// page as PageList[index - 1].
			index++;
			if(t.page)
			{
				t.page.SetActive(true);
			}
			if (t.Collider)
			{
				UIEventListener.Get(t.Collider).onClick += nextPage;
			}

			// A dialog page ignores AutoNextDelay, but its collider and targetUI are still armed,
			// and whichever trigger fires first advances the page.
			if(t.isDialog)
			{
				DialogManager.Instance.SetScenario(string.IsNullOrEmpty(t.SceneName) ? "Tutorial" : t.SceneName, t.DialogName, t.AreaName);
				StartCoroutine("DialogCheck");
			}
			else if (t.AutoNextDelay > 0)
			{
				// Started by name so that StopCoroutine("AutoNextDelay") in the next call can
				// cancel it.
				StartCoroutine("AutoNextDelay", t.AutoNextDelay);
			}

			// The path is looked up only when the chosen manager's Instance exists; otherwise no
			// target is hooked and the page relies on its other triggers.
			switch (t.targetUI)
			{
				case E_UIList.AchievementUI:
					if (AchievementUIManager.Instance != null)
					{
						SetFindPathGO(t.targetPath, AchievementUIManager.Instance.transform);
					}
					break;
				case E_UIList.ArmorShopUI:
					if (ArmorShopUIManager.Instance != null)
					{
						SetFindPathGO(t.targetPath, ArmorShopUIManager.Instance.transform);
					}
					break;
				case E_UIList.BattleUI:
					if (BattleUIManager.Instance != null)
					{
						SetFindPathGO(t.targetPath, BattleUIManager.Instance.transform);
					}
					break;
				case E_UIList.FriendUI:
					if (FriendUIManager.Instance != null)
					{
						SetFindPathGO(t.targetPath, FriendUIManager.Instance.transform);
					}
					break;
				case E_UIList.LeagueUI:
					if (LeagueUIManager.Instance != null)
					{
						SetFindPathGO(t.targetPath, LeagueUIManager.Instance.transform);
					}
					break;
				case E_UIList.LetterUI:
					if (LetterUIManager.Instance != null)
					{
						SetFindPathGO(t.targetPath, LetterUIManager.Instance.transform);
					}
					break;
				case E_UIList.MissionUI:
					if (MissionUIManager.Instance != null)
					{
						SetFindPathGO(t.targetPath, MissionUIManager.Instance.transform);
					}
					break;
				case E_UIList.SkillUI:
					if (SkillUIManager.Instance != null)
					{
						SetFindPathGO(t.targetPath, SkillUIManager.Instance.transform);
					}
					break;
				case E_UIList.StorageUI:
					if (StorageUIManager.Instance != null)
					{
						SetFindPathGO(t.targetPath, StorageUIManager.Instance.transform);
					}
					break;
				case E_UIList.UsableShopUI:
					if (UsableShopUIManager.Instance != null)
					{
						SetFindPathGO(t.targetPath, UsableShopUIManager.Instance.transform);
					}
					break;
				case E_UIList.WeaponShopUI:
					if (WeaponShopUIManager.Instance != null)
					{
						SetFindPathGO(t.targetPath, WeaponShopUIManager.Instance.transform);
					}
					break;
				case E_UIList.InvenUI:
					if (InventoryUIManager.Instance != null)
					{
						SetFindPathGO(t.targetPath, InventoryUIManager.Instance.transform);
					}
					break;
				case E_UIList.GuildUI:
					if (GuildUIManager.Instance != null)
					{
						SetFindPathGO(t.targetPath, GuildUIManager.Instance.transform);
					}
					break;
				default:
					break;
			}
		}
		else
		{
			Destroy(this.gameObject);
		}
	}

	IEnumerator AutoNextDelay(float time)
	{
		yield return new WaitForSeconds(time);
		NextPage();
	}

	/// <summary>
	/// Polls once per frame until DialogManager reports the dialog has ended.
	/// </summary>
	IEnumerator DialogCheck()
	{
		while(!DialogManager.Instance.IsEndDialog)
		{
			yield return null;
		}
		NextPage();
	}

	/// <summary>
	/// Unhooks the clicked object first so repeat clicks on it cannot advance again, then sends the
	/// current page's EventMethod, if any, to TutorialManager's GameObject.
	/// </summary>
	void nextPage(GameObject go)
	{
		UIEventListener.Get(go).onClick -= nextPage;
		if (index - 1 >= 0 && index - 1 < PageList.Count)
		{
			string e_m = PageList[index - 1].EventMethod;
			if (string.IsNullOrEmpty(e_m) == false)
			{
				TutorialManager.Instance.SendMessage(e_m);
			}
		}
		NextPage();
	}

	/// <summary>
	/// Walks the slash-separated path one FindChild call per segment; "Camera//Panel" gives two
	/// names because empty entries are dropped. If any segment is missing, it logs and retries from
	/// baseTF.
	/// </summary>
	void SetFindPathGO(string path, Transform tf, Transform baseTF = null)
	{
		if(count == 0)
		{
			baseTF = tf;
		}
		foreach (string value in path.Split(new char[] { '/' }, System.StringSplitOptions.RemoveEmptyEntries))
		{
			// This check runs before each FindChild, so a missing last segment is caught by the
			// check after the loop.
			if (tf == null)
			{
				Constants.Log("Target Path가 잘못되었습니다.\n", value);
				StartCoroutine(RetryFindPath(path, baseTF, baseTF));
				return;
			}
			tf = tf.FindChild(value);
		}

		if(tf == null)
		{
			Constants.Log("Target Path가 잘못되었습니다.\n", path);
			StartCoroutine(RetryFindPath(path, baseTF, baseTF));
			return;
		}
		// Stored so that NextPage can unhook this listener when the page changes.
		targetGO = tf.gameObject;
		UIEventListener.Get(tf.gameObject).onClick += nextPage;
	}

	/// <summary>
	/// Waits 0.01 s and restarts the whole path from the base; each failure schedules another
	/// retry, so a UI built a few frames later is still found.
	/// </summary>
	IEnumerator RetryFindPath(string path, Transform tf, Transform baseTF)
	{
		yield return new WaitForSeconds(0.01f);
		SetFindPathGO(path, tf, baseTF);
	}
}
