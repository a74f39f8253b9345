/*
 * Spawns copies of monster group templates in round-robin order and registers each spawned enemy
 * with EnemyManager. On Awake the scene's own templates are deactivated, and on Start their
 * enemies are removed from EnemyManager. In both cases an enemy is the first child of each child
 * of a group. It can also spawn a bonus box.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemySpawner : MonoBehaviour {

	private EnemySpawner() {
	}

	static EnemySpawner instance = null;
	public static EnemySpawner Instance {
		get {
			if (null == instance) {
				// Found in the scene on first access and cached; OnApplicationQuit clears the
				// cache.
				instance = FindObjectOfType(typeof(EnemySpawner)) as EnemySpawner;
				if (null == instance) {
					Constants.LogError("Fail to get EnemySpawner Instance");
				}
			}
			return instance;
		}
	}
	
	void OnApplicationQuit () {
		
		instance = null;
	} 

	public List<GameObject> SpawnMonsterList;
	public GameObject BonusBox;

	private int index = 0;

	void Awake() {
		foreach(GameObject go in SpawnMonsterList) {
			go.SetActive(false);
		}
	}

	// Use this for initialization
	void Start () {
		foreach(GameObject go in SpawnMonsterList) {
			Transform tr = go.transform;
			for(int i=0; i<tr.childCount; i++) {
				if(tr.GetChild(i).childCount > 0) {
					EnemyManager.Instance.SendMessage("removeEnemy", tr.GetChild(i).GetChild(0).gameObject, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}

	public void SpawnMonster() {
		Transform tr = ((GameObject)Instantiate(SpawnMonsterList[index])).transform;
		tr.gameObject.SetActive(true);
		// The index wraps to 0 after the last entry, so with three groups the spawns use 0, 1, 2,
		// 0.
		index++;
		if(index >= SpawnMonsterList.Count) {
			index = 0;
		}

		for(int i=0; i<tr.childCount; i++) {
			if(tr.GetChild(i).childCount > 0) {
				EnemyManager.Instance.AddEnemy(tr.GetChild(i).GetChild(0).gameObject, true);
			}
		}
	}

	public void SpawnBonusBox() {
		Instantiate(BonusBox);
	}
}
