using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The monsters of the loaded scene. A monster is registered (AddEnemy) when it is placed or
/// spawned and leaves the list (RemoveEnemy) once its death is over or its group is switched off;
/// the portal opens when every registered monster is dead, and the spawners cap the living count
/// (GetEnemyCount). Sits in the stage's scene; StageManager adds one when the scene has none.
/// </summary>
public class EnemyManager : NonCreateSingleton<EnemyManager>
{
	private List<EnemyObjectData> enableEnemyList = new List<EnemyObjectData>();

	/// <summary>
	/// Monsters set up by InitEnemy; each is set up once while it is registered.
	/// </summary>
	private List<EnemyObjectData> initializedList = new List<EnemyObjectData>();

	/// <summary>
	/// The registered monsters (destroyed ones are dropped on each read).
	/// </summary>
	public List<EnemyObjectData> EnableEnemyList
	{
		get
		{
			enableEnemyList.RemoveAll(isGone);
			return enableEnemyList;
		}
	}

	/// <summary>
	/// Registered monsters that are not dead: the spawners' cap on living monsters.
	/// </summary>
	public int GetEnemyCount
	{
		get
		{
			int count = 0;
			foreach (EnemyObjectData data in EnableEnemyList)
			{
				if (!isDead(data))
				{
					count++;
				}
			}
			return count;
		}
	}

	/// <summary>
	/// True when no registered monster is alive (also when none is registered). A registered
	/// object without an AI (a portal) counts as alive until it removes itself.
	/// </summary>
	public bool IsAllEnemyDie
	{
		get
		{
			return GetEnemyCount == 0;
		}
	}

	/// <summary>
	/// Registers a monster (the object carrying its AI; its parent names it). With isSpawn the
	/// monster has just been placed: it and the objects above it are switched on, and it is
	/// set up once (InitEnemy). Registering a monster twice keeps one entry.
	/// </summary>
	public void AddEnemy(GameObject enemy, bool isSpawn = false)
	{
		if (enemy == null)
		{
			return;
		}

		EnemyObjectData data = GetEnemy(enemy);
		if (data == null)
		{
			if (enemy.transform.parent == null)
			{
				Constants.LogError("EnemyManager.AddEnemy: a monster needs a parent object: ", enemy.name);
				return;
			}

			data = new EnemyObjectData(enemy);
			enableEnemyList.Add(data);
		}

		if (isSpawn)
		{
			Transform tf = enemy.transform;
			while (tf != null)
			{
				if (!tf.gameObject.activeSelf)
				{
					tf.gameObject.SetActive(true);
				}
				tf = tf.parent;
			}

			InitEnemy(data);
		}
	}

	/// <summary>
	/// Sets a registered monster up for play, once: its name from its StageMonster, the stage's
	/// quest system changes, then its attack and status (which refills its health).
	/// </summary>
	public void InitEnemy(EnemyObjectData data)
	{
		if (data == null || initializedList.Contains(data))
		{
			return;
		}
		initializedList.Add(data);

		EnemyStatus status = data.m_GameObject.GetComponent<EnemyStatus>();
		if (data.m_StageMonster != null && status != null && string.IsNullOrEmpty(status.EnemyName))
		{
			data.SetEnemyName(data.m_StageMonster.MonsterName);
		}

		StageManager stage = StageManager.Instance;
		if (stage != null && stage.m_QuestSystemData != null)
		{
			data.SetQuestSystemData(stage.m_QuestSystemData);
		}

		// An object without a monster's parts (a black portal) has nothing to set up.
		if (data.m_EnemyAttack != null || status != null)
		{
			data.StartInit();
		}
	}

	/// <summary>
	/// The registered entry of a monster, or null.
	/// </summary>
	public EnemyObjectData GetEnemy(GameObject enemy)
	{
		if (enemy == null)
		{
			return null;
		}

		foreach (EnemyObjectData data in enableEnemyList)
		{
			if (data.m_GameObject == enemy)
			{
				return data;
			}
		}
		return null;
	}

	/// <summary>
	/// Takes a monster off the list; the object itself is left alone.
	/// </summary>
	public void RemoveEnemy(GameObject enemy)
	{
		EnemyObjectData data = GetEnemy(enemy);
		if (data != null)
		{
			enableEnemyList.Remove(data);
			initializedList.Remove(data);
		}
	}

	/// <summary>
	/// Message form of RemoveEnemy (EnemySpawner sends it for its templates).
	/// </summary>
	void removeEnemy(GameObject enemy)
	{
		RemoveEnemy(enemy);
	}

	/// <summary>
	/// Pauses (stop) or resumes every registered monster's AI.
	/// </summary>
	public void EnemyAllStop(bool stop)
	{
		foreach (EnemyObjectData data in EnableEnemyList)
		{
			if (data.m_AI != null)
			{
				data.m_AI.AIPause = stop;
			}
		}
	}

	/// <summary>
	/// Kills every registered monster that is still alive.
	/// </summary>
	public void EnemyAllDie()
	{
		foreach (EnemyObjectData data in new List<EnemyObjectData>(EnableEnemyList))
		{
			if (data.m_AI != null && !data.m_AI.IsDie)
			{
				data.m_AI.IsDie = true;
			}
		}
	}

	/// <summary>
	/// Removes every registered monster from the field: the monster's object, with the StageMonster
	/// object holding it, is destroyed and the list is emptied.
	/// </summary>
	public void DestroyAllMonster()
	{
		foreach (EnemyObjectData data in EnableEnemyList)
		{
			GameObject go = data.m_GameObject;
			Transform parent = go.transform.parent;
			if (parent != null && parent.GetComponent<StageMonster>() != null)
			{
				go = parent.gameObject;
			}
			Destroy(go);
		}

		enableEnemyList.Clear();
		initializedList.Clear();
	}

	static bool isGone(EnemyObjectData data)
	{
		return data == null || data.m_GameObject == null;
	}

	static bool isDead(EnemyObjectData data)
	{
		return data.m_AI != null && data.m_AI.IsDie;
	}
}
