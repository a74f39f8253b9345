/*
 * Drives the battle guide arrow window from two child triggers, BC and SC. Update picks left,
 * right or none from their flags and ArrowReverse, and the Result setter shows or hides the window
 * to match.
 */
using UnityEngine;

/// <summary>
/// 던전에서 스킬시전 위치 가이드 화살표
/// </summary>
public class GuideArrow : MonoBehaviour {
	Transform myTransform;
	GuideArrowCollision sc;
	GuideArrowCollision bc;

	public bool ArrowReverse = false;

	[SerializeField] private float prevTime = 0.0f;
	[SerializeField] private char result = 'N'; // L = left, R = right, N = none
	private char Result {
		get {
			return result;
		}

		set {
			if(result != value) {
				// N applies at once. L or R applies only after it has been requested for
				// changeTime seconds of real time, because prevTime keeps refreshing while the old
				// value is still being requested. With changeTime 1, a side must hold for about
				// one second.
				if(value == 'N' || Time.realtimeSinceStartup - prevTime >= changeTime) {
					prevTime = Time.realtimeSinceStartup;
					result = value;

					switch(Result) {
					case 'L': {
						UIManagerBase<BattleUIManager>.Instance.m_BattleGuideArrowWindow.ShowWindow(true, true);
						break;
					}
					case 'R': {
						UIManagerBase<BattleUIManager>.Instance.m_BattleGuideArrowWindow.ShowWindow(true, false);
						break;
					}
					case 'N': {
						UIManagerBase<BattleUIManager>.Instance.m_BattleGuideArrowWindow.ShowWindow(false);
						break;
					}
					}
				}
			} else {
				prevTime = Time.realtimeSinceStartup;
			}
		}
	}
	[SerializeField] private float changeTime = 1.0f;


	void Awake () {
		myTransform = transform;

		// Saftyarea collision
		sc = myTransform.FindChild ("SC").gameObject.GetComponent<GuideArrowCollision> ();
		sc.GetComponent<Collider>().isTrigger = true;

		// Both enemy collision
		bc = myTransform.FindChild ("BC").gameObject.GetComponent<GuideArrowCollision> ();
		bc.GetComponent<Collider>().isTrigger = true;

		prevTime = Time.realtimeSinceStartup;
	}

	void Update() {
		// 차단과 콜라이더 충돌이 동시에 될 수도 있음
		if (UIManagerBase<BattleUIManager>.Instance.IsLeagueMode) return;
		
		// An enemy in BC wins. Otherwise SC touching an enemy, portal or result box hides the
		// arrow, and a clear SC points the opposite way.
		if(bc.isCollision) {
			if (ArrowReverse == false) {
				Result = 'L';
			} else {
				Result = 'R';
			}
		} else {
			if(sc.isCollision || sc.isPortalCol) {
				Result = 'N';
			} else {
				if (ArrowReverse == true) {
					Result = 'L';
				} else {
					Result = 'R';
				}
			}
		}
	}

	void OnDestroy() {
		if(UIManagerBase<BattleUIManager>.Instance != null) {
			UIManagerBase<BattleUIManager>.Instance.m_BattleGuideArrowWindow.ShowWindow (false);
		}
	}
}
