/*
 * Lazily resolved singleton that shows the bonus-stage and clear panels. Instance returns an
 * instance found in the scene, or else loads and instantiates the UI prefab. Awake finds the two
 * panels by name and hides them, and each Show method turns one panel on.
 */
using UnityEngine;

public sealed class BonusStageUIManager : MonoBehaviour
{
	#region Singleton
	private static BonusStageUIManager	instance;
	
	private BonusStageUIManager() {}
	
	public static BonusStageUIManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(BonusStageUIManager)) as BonusStageUIManager;
				if (instance == null)
				{
					instance = Singleton<BundlePatchManager>.Instance.ResourcesLoadAndInstantiate<GameObject>("Public/UI/Etc/BonusStage UI").GetComponent<BonusStageUIManager>();
				}
			}
			
			return instance;
		}
	}
	#endregion
	
	private GameObject	BonusStageGO;
	private GameObject	BonusClearGO;
	
	void OnDestroy()
	{
		// Clearing the static reference lets the next Instance access find or load a new object.
		instance = null;
	}
	
	void Awake()
	{
		UIPanel[] panels = GetComponentsInChildren<UIPanel>();
		foreach (UIPanel panel in panels)
		{
			switch (panel.name)
			{
			case "BonusStage":
				BonusStageGO = panel.gameObject;
				break;
			case "Clear":
				BonusClearGO = panel.gameObject;
				break;
			}
		}
		
		BonusStageGO.SetActive(false);
		BonusClearGO.SetActive(false);
	}
	
	public void ShowBonusStage()
	{
		BonusStageGO.SetActive(true);
	}
	
	public void ShowBonusClear()
	{
		BonusClearGO.SetActive(true);
	}
}
