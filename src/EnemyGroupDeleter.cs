/*
 * When the object is disabled, removes from EnemyManager the first child of each child slot that
 * has one.
 */
using UnityEngine;

public class EnemyGroupDeleter : MonoBehaviour {

	private Transform myTransform;

	void Awake () {
		myTransform = transform;
	}

	void OnDisable () {
		for (int i=0; i<myTransform.childCount; i++) {
			if(myTransform.GetChild(i).childCount>0 && EnemyManager.Instance != null)
				EnemyManager.Instance.RemoveEnemy(myTransform.GetChild(i).GetChild(0).gameObject);
		}
	}
}
