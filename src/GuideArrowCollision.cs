/*
 * Tracks the enemy colliders inside this trigger box and sets isCollision while any remain.
 * isPortalCol follows result box and portal triggers. Each physics step drops entries whose
 * collider is destroyed or whose AI reports death.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(BoxCollider))]
public class GuideArrowCollision : MonoBehaviour {
	public bool isCollision = false;
	public bool isPortalCol = false;
	
	Dictionary<Collider, AI> enemyDic = new Dictionary<Collider, AI>();

	void OnTriggerEnter(Collider col) {
		if(col.tag == "Enemy") {
			if(!enemyDic.ContainsKey(col)) {
				// The dictionary holds each collider once, so repeated enter events do not count
				// twice.
				enemyDic.Add(col, col.GetComponent<AI>());
				checkCollision();
			}
		}
		
		if(col.tag == "ResultBox" || col.tag == "Portal") {
			isPortalCol = true;
		}
	}
	
	void OnTriggerExit(Collider col) {
		if(col.tag == "Enemy") {
			if(enemyDic.ContainsKey(col)) {
				enemyDic.Remove(col);
				checkCollision();
			}
		}
		
		if(col.tag == "ResultBox" || col.tag == "Portal") {
			isPortalCol = false;
		}
	}

	// 몬스터가 제거되었는지 존재하는지 체크
	void FixedUpdate() {
		// Dead entries are collected first and removed afterwards, because a Dictionary cannot be
		// changed while it is enumerated.
		List<Collider> enemyList = new List<Collider>();

		foreach(KeyValuePair<Collider, AI> pair in enemyDic) {
			if(pair.Key == null || pair.Value.IsDie){
				enemyList.Add(pair.Key);
			}
		}

		foreach(Collider col in enemyList) {
			enemyDic.Remove(col);
		}

		if(enemyList.Count > 0) {
			checkCollision();
		}
	}

	void checkCollision() {
		if(enemyDic.Count > 0) {
			isCollision = true;
		} else {
			isCollision = false;
		}
	}
}
