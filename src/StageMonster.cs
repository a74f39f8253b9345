using System;
using UnityEngine;

/// <summary>
/// A monster placed on a stage. It sits on the object holding the monster (the monster is its
/// first child), or on the monster itself when that object is a target of its own (a black portal).
/// On Start it registers its monster with EnemyManager and sets it up for play, unless a spawner or
/// the multiplayer dungeon registered it first (the black portal spawners also destroy this
/// component on their copies).
/// When the monster dies (Die) the kill counts for the quests and for the stage run (or the
/// infinity tower's floor).
/// </summary>
public class StageMonster : MonoBehaviour
{
	/// <summary>
	/// Kill reports for the quests: (Monster, grade digit + MonsterName) and (MonsterPrefab, the
	/// prefab's name). QuestManager listens.
	/// </summary>
	public static Action<Constants.QuestEnum.E_CompletionCategory, string> onQuestUpdate;

	[SerializeField]
	private string monsterName = string.Empty;

	/// <summary>
	/// The monster's name for the quests and its sounds; the object's name (without "(Clone)")
	/// when none is set.
	/// </summary>
	public string MonsterName
	{
		get { return string.IsNullOrEmpty(monsterName) ? PrefabName : monsterName; }
		set { monsterName = value; }
	}

	private bool isDie = false;

	public bool IsDie
	{
		get { return isDie; }
	}

	/// <summary>
	/// The object's name without the "(Clone)" that a copy gets.
	/// </summary>
	public string PrefabName
	{
		get { return gameObject.name.Replace("(Clone)", string.Empty).Trim(); }
	}

	/// <summary>
	/// The monster this component stands for.
	/// </summary>
	public GameObject EnemyObject
	{
		get
		{
			if (GetComponent<AI>() != null || GetComponent<TargetAbleBase>() != null || transform.childCount == 0)
			{
				return gameObject;
			}
			return transform.GetChild(0).gameObject;
		}
	}

	void Start()
	{
		GameObject enemy = EnemyObject;
		// Only objects with a parent can be registered (the parent names the monster).
		if (enemy.transform.parent == null)
		{
			return;
		}

		EnemyManager manager = EnemyManager.Instance;
		if (manager == null)
		{
			manager = new GameObject("EnemyManager").AddComponent<EnemyManager>();
		}

		// A monster that a spawner or the multiplayer dungeon has registered is theirs to set up.
		if (manager.GetEnemy(enemy) == null)
		{
			manager.AddEnemy(enemy, true);
		}
	}

	/// <summary>
	/// Called once when the monster dies: the quests hear of the kill, and the stage run counts it
	/// (kill count, dropped gold, experience bar). Later calls do nothing.
	/// </summary>
	public void Die()
	{
		if (isDie)
		{
			return;
		}
		isDie = true;

		if (onQuestUpdate != null)
		{
			int grade = 0;
			EnemyStatus status = EnemyObject.GetComponent<EnemyStatus>();
			if (status != null)
			{
				grade = (int)status.e_Monster;
			}

			onQuestUpdate(Constants.QuestEnum.E_CompletionCategory.Monster, grade.ToString() + MonsterName);
			onQuestUpdate(Constants.QuestEnum.E_CompletionCategory.MonsterPrefab, PrefabName);
		}

		if (StageManager.Instance != null)
		{
			StageManager.Instance.MonsterDie(this);
		}
		else if (InfinityTowerType.Instance != null)
		{
			InfinityTowerType.Instance.DeathCount++;
		}
	}
}
