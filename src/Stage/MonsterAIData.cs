using UnityEngine;
using System.Collections.Generic;
using static Constants.StatusEnum;
using static AI;

namespace Stage {
	// 몬스터 AI 데이터 파일
	public class MonsterAIData {
		/// <summary>
		/// Per-AI tuning values: distances are world units, times seconds, built from
		/// MonsterAIDataHelper.
		/// </summary>
		public string AICode;							//AI 코드 고유값
		public E_Monster MonsterType;
		public AIMode e_AIMode;							// AI유형
		public float Cognizance;						// 인지범위
		public float Area1Distance;						// 스킬1 사용 범위
		public float MinAttackDistance;					// 공격 사거리
		public float MaxAttackDistance;					// 몬스터 서로의 최대 간격
		public float StopTime;							// 몬스트가 이동 없이 서로 대치 상태 시간( 기본공격 타임 텀 )
		public float AttackAbleTime;					// 몬스터가 공격 후 다음 기본 공격을 할 수 있는 대기 시간 MonsterActionController.cs에서 사용중 (실제로 사용 시간을 체크하는 메소드를 Idle에서 호출)
		public float AttackCoolTime;					// 공격 쿨타임
		public float AttackBeforeDelay;					// 공격전 지연시간
		public float AttackAfterDelay;					// 공격후 지연시간
		public float TargetChangeTime;					// 타겟 변경 간격 AI는 TargetChangeTime마다 한번씩 타겟을 변경한다.
		public float DamageCoolDown;					// 몬스터 피격 무적타임
		public string ThrowObject;						// 던지기 스킬 오브젝트 리스트
		public float SkillAbleTime;						// 다음 스킬을 사용 가능 시간
		public string Area1DecisionSkill;				// 범위 1 스킬 판정 유무
		public float Area2Distance;						// 범위 2 거리
		/// <summary>
		/// Kept as a list, while the helper row stores skills in a single string.
		/// </summary>
		public List<string> SkillList;					// 스킬 리스트
		public string Area2DecisionSkill;				// 범위 2 상황에서 스킬을 사용하는 재량이 있다면
		public float TimeCheckTime;						// 같은 타겟 유지 시간
		public int DecisionPoint;						// 판단 기준 값
		public bool RecoveryUse;						// 체력회복을 눈에 보이는 게이지로 사용하는 여부
		public float RecoverySpeed;						// 체력회복 속도
		public int RecoveryValue;						// 체력회복 수치
		public int PhaseChange;							// 페이즈 변경 수치
		public string PhaseNextAI;						// 다음 페이즈의 AI
	}
}
