/*
 * Controls stage gates, where each child of GateRoot gives a pair of BlockEvents from its
 * Gate_Root and Gate_Check children. EnemyDieCheck polls once per frame until every monster group
 * is cleared, then opens all gates and starts GateCheck. GateCheck polls until some gate has both
 * BlockEvent states true, then closes that one gate. Each polling coroutine restarts itself by
 * name, and OnDestroy stops them all.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HashinaGateManager : MonoBehaviour {

	public Transform GateRoot;
	public List<Transform> MonsterGroup = new List<Transform>();

	private List<List<BlockEvent>> gateList = new List<List<BlockEvent>>();

	void Awake() {
		int tempCount = 0;
		for(int i=0; i<GateRoot.childCount; i++) {
			gateList.Add(new List<BlockEvent>());
		
			// Index 0 is Gate_Root and index 1 is Gate_Check; GateCheck and EnemyDieCheck read the
			// pair by these positions.
			gateList[tempCount].Add(GateRoot.GetChild(i).FindChild("Gate_Root").GetComponent<BlockEvent>());
			gateList[tempCount].Add(GateRoot.GetChild(i).FindChild("Gate_Check").GetComponent<BlockEvent>());

			tempCount++;
		}
	}

	void Start () {
		StartCoroutine("EnemyDieCheck");
	}

	void OnDestroy() {
		StopAllCoroutines();
	}

	IEnumerator GateCheck() {
		int tempCount = 0;
		foreach(List<BlockEvent> gate in gateList) {
			if(gate[0].State && gate[1].State) {
				gate[0].GetComponent<Collider>().isTrigger = false;

				GameObject gObj = gate[0].transform.parent.FindChild("B_Door").gameObject;
				gObj.SetActive(true);

				StartCoroutine("GateAppear", gObj);
				break;
			}
			tempCount++;
		}
		// tempCount is below the gate count only when the loop broke on a gate it closed, and that
		// ends the polling.
		if(tempCount < gateList.Count) {
			yield break;
		}

		yield return null;
		StartCoroutine("GateCheck");
	}

	IEnumerator EnemyDieCheck () {
		int cnt = 0;

		foreach(Transform tf in MonsterGroup) {
			// Entries left null in the inspector are skipped and counted as cleared, so they do
			// not hold back the check at the end.
			if(tf==null) {
				cnt++;
				continue;
			}

			int allCnt = 0;

			for(int i=0; i<tf.childCount; i++) {
				if(tf.GetChild(i).childCount > 0) {
					GameObject enemyObj = tf.GetChild(i).GetChild(0).gameObject;

					// An enemy counts as cleared when EnemyManager knows it and it is dead. An
					// unknown object is checked one level deeper, and a slot with nothing under it
					// counts as cleared.
					if(EnemyManager.Instance.GetEnemy(enemyObj) != null) {
						if(EnemyManager.Instance.GetEnemy(enemyObj).m_AI.IsDie) {
							allCnt++;
						}
					} else {
						if(enemyObj.transform.childCount > 0) {
							enemyObj = enemyObj.transform.GetChild(0).gameObject;
							if(EnemyManager.Instance.GetEnemy(enemyObj) != null && EnemyManager.Instance.GetEnemy(enemyObj).m_AI.IsDie) {
								allCnt++;
							}
						} else {
							allCnt++;
						}
					}
				} else {
					allCnt++;
				}
			}

			// A group is cleared only when every slot counted: with 4 children and 3 dead enemies,
			// it is not.
			if(allCnt == tf.childCount) {
				cnt++;
			}
		}

		if(MonsterGroup.Count == cnt) {
			foreach(List<BlockEvent> gate in gateList) {
				gate[0].GetComponent<Collider>().isTrigger = true;
				GameObject gObj = gate[0].transform.parent.FindChild("B_Door").gameObject;
				StartCoroutine("GateDisappear", gObj);
			}

			StartCoroutine("GateCheck");
			yield break;
		}

		yield return null;
		StartCoroutine("EnemyDieCheck");
	}

	IEnumerator GateAppear(GameObject go) {
		// Stops a running open coroutine so it cannot deactivate the door after the close starts.
		StopCoroutine("GateDisappear");
		go.GetComponent<Animation>().Play("EF_GateClose");
		UIManagerBase<BattleUIManager>.Instance.m_BattleMessageWindow.SetUIMessage(Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A1332), 0f);
		SoundManager.Instance.PlayEffect("Effect/Etc/SkyGate_03", 0f);
		yield return null;
	}

	IEnumerator GateDisappear(GameObject go) {
		go.GetComponent<Animation>().Play("EF_GateOpen");
		UIManagerBase<BattleUIManager>.Instance.m_BattleMessageWindow.SetUIMessage(Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A1333), 0f);
		SoundManager.Instance.PlayEffect("Effect/Etc/SkyGate_01", 0f);

		while (true) {
			if(!go.GetComponent<Animation>().IsPlaying("EF_GateOpen")) {
				go.SetActive(false);
				break;
			}

			yield return null;
		}
	}
}
