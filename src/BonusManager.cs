using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The bonus objects of a bonus stage. Each bonus box registers itself when it appears and leaves
/// the list when it is opened; the bonus portal opens once the list is empty and every enemy is
/// dead. The stage's banner shows when a stage with bonus boxes is loaded, and the clear banner
/// when the last box is opened. Hitting one statue closes the others behind their wall: one
/// statue may be chosen.
/// </summary>
public class BonusManager : Singleton<BonusManager>
{
	private List<GameObject> bonusObjectList = new List<GameObject>();

	/// <summary>The bonus objects not yet taken in this scene.</summary>
	public List<GameObject> BonusObjectList
	{
		get
		{
			// Objects of an earlier scene are gone by now.
			bonusObjectList.RemoveAll(go => go == null);
			return bonusObjectList;
		}
	}

	public void AddBonus(GameObject bonus)
	{
		if (bonus == null)
			return;

		bool isFirst = BonusObjectList.Count == 0;
		if (!bonusObjectList.Contains(bonus))
			bonusObjectList.Add(bonus);

		if (isFirst)
		{
			StopCoroutine("showBonusStage");
			StartCoroutine("showBonusStage");
		}
	}

	public void RemoveBonus(GameObject bonus)
	{
		bool wasListed = bonusObjectList.Remove(bonus);
		if (wasListed && BonusObjectList.Count == 0)
			BonusStageUIManager.Instance.ShowBonusClear();
	}

	/// <summary>A statue was hit: the other statues still standing are closed.</summary>
	public void onHitTarget(GameObject target)
	{
		foreach (BonusStatue statue in FindObjectsOfType<BonusStatue>())
		{
			if (statue.gameObject != target && !statue.IsDie && statue.IsEnable)
				statue.Disable();
		}
	}

	/// <summary>Waits a frame so the banner's screen has found its panels first.</summary>
	private IEnumerator showBonusStage()
	{
		yield return null;

		if (BonusObjectList.Count > 0)
			BonusStageUIManager.Instance.ShowBonusStage();
	}
}
