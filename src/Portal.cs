/*
 * Stage exit portal that stays hidden, with its collider off, until a clear condition holds. It
 * then shows its children, plays its appear animation and then its loop animation, and drifts
 * slowly upward. A player touching it moves to NextStage once. In a multiplayer mission dungeon it
 * sends a network request instead, and while a dialog is unfinished it does nothing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Portal : TargetAbleBase {

	public bool IsBonus = false;
	public bool IsInfinity = false;

	GameObject myGameObject;
	Animation myAnimation;
	public string NextStage = string.Empty;

	bool once = true;

	List<GameObject> portalChildList = new List<GameObject>();

	// Use this for initialization
	void Start () {
		myGameObject = this.gameObject;
		myAnimation = this.GetComponent<Animation>();
		// A kinematic Rigidbody is added when missing, because Unity sends trigger events only
		// when one side has a Rigidbody.
		if(this.GetComponent<Rigidbody>() == null) {
			myGameObject.AddComponent<Rigidbody>().isKinematic = true;
		}

		for(int i=0; i<this.transform.childCount; i++) {
			portalChildList.Add(this.transform.GetChild(i).gameObject);
		}
		PortalOff();
		StartCoroutine("AllEnemyDieCheck");
	}

	void OnTriggerEnter(Collider col) {
		if(col.tag == "Player" && once) {
			// IF 멀티 던전이고 미션던전일 경우 미션 던전의 Send 함수 호출 다음 스테이지로 이동이 가능하데이터를 서버로 보냄
			if (NonCreateSingleton<MultiDungeonManager>.Instance.IsDungeonPlaying && NonCreateSingleton<MultiDungeonManager>.Instance.DGType == MultiDungeonManager.DungeonType.Mission)
			{
				NonCreateSingleton<MultiDungeonManager>.Instance.SendMissionNewtrokNextZone(this.transform);
				// Returning before once is cleared lets every later player entry send the request
				// again. The dialog branch below also leaves once set.
				return;
			}
			// 인게임 튜토 진행중일 경우 마지막 대사 전까지 이동을 막음
			else if((bool)DialogManager.Instance && !DialogManager.Instance.IsEndDialog) {
				return;
			}
			// 맵 이동
			else {
				if(StageManager.Instance != null) {
					if(StageManager.Instance.m_StageData.StageMode == STAGE_MODE.CountDown) {
						StageManager.Instance.TimePause = true;
					}
					StageManager.Instance.SceneClear(NextStage);
				}
				else if(InfinityTowerManager.Instance != null) {
					InfinityTowerManager.Instance.FloorClear (NextStage);
				}
			}

			SoundManager.Instance.PlayEffect ("Effect/Etc/Portal", 0f);
			once = false;
		}
	}

	void PortalOn() {
		foreach(GameObject go in portalChildList) {
			go.SetActive(true);
		}
		myAnimation.Play("EF_Portal Appear");
		this.GetComponent<Collider>().enabled = true;
		StartCoroutine("PortalAnimation");
		iTween.MoveAdd(myGameObject, iTween.Hash("y", 0.01, "easetype", iTween.EaseType.linear, "time", 50));
	}

	void PortalOff() {
		foreach(GameObject go in portalChildList) {
			go.SetActive(false);
		}
		myAnimation.Stop();
		this.GetComponent<Collider>().enabled = false;
	}

	IEnumerator AllEnemyDieCheck() {
		// This check never opens the portal while a multiplayer dungeon is playing.
		if(NonCreateSingleton<MultiDungeonManager>.Instance.IsDungeonPlaying) {
			yield break;
		}

		// Bonus stages also need every bonus object gone. Infinity tower portals open when there
		// is no tower type instance or it reports clear.
		if(IsBonus) {
			if(BonusManager.Instance.BonusObjectList.Count == 0 && EnemyManager.Instance.IsAllEnemyDie) {
				PortalOn();
				yield break;
			}
		} else if(IsInfinity) {
			if(NonCreateSingleton<InfinityTowerType>.Instance == null || NonCreateSingleton<InfinityTowerType>.Instance.IsClear) {
				PortalOn();
				yield break;
			}
		} else {
			if(EnemyManager.Instance.IsAllEnemyDie) {
				PortalOn();
				yield break;
			}
		}

		yield return null;
		StartCoroutine("AllEnemyDieCheck");
	}

	IEnumerator PortalAnimation() {
		// Waits frame by frame for the appear animation to end, then switches to the looping
		// portal animation.
		if(!myAnimation.IsPlaying("EF_Portal Appear")) {
			myAnimation.Play("EF_Portal");
			yield break;
		}

		yield return null;
		StartCoroutine("PortalAnimation");
	}

	public override bool IsTargetAble ()
	{
		// Not targetable while hidden, because PortalOff stops the animation.
		return (myAnimation.IsPlaying("EF_Portal") || myAnimation.IsPlaying("EF_Portal Appear"));
	}

	public override bool IsAttackAble ()
	{
		return false;
	}

	protected override E_TargetType GetMyType() {
		return E_TargetType.Portal;
	}
}
